using System;

/// <summary>
/// Title data polled by the heartbeat: the timestamps that tell whether cached content is current.
/// </summary>
public interface IHeartBeatData
{
    DateTime MetaDataTimestamp { get; }

    DateTime SoundBankTimestamp { get; }
}

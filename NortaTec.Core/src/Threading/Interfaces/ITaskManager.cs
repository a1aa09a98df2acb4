using System;

namespace NortaTec.Core.Threading.Interfaces
{
    /// <summary>
    /// Runs work on the main thread. StartOnMain may be called from any thread; QueueDelayOnMain always defers.
    /// </summary>
    public interface ITaskManager
    {
        int NextTaskId { get; }

        void StartOnMain(Action action);

        void QueueDelayOnMain(Action action, int delayMs);

        void QueueDelayOnMain(Action action, int taskId, int delayMs);
    }
}

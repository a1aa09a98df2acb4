/*
 * Option enums for the sound engine, used as plain numbers. Several are bit flags meant to be
 * combined with |, and a few members are masks, aliases or counts rather than options.
 */
using UnityEngine;

public enum AkActionOnEventType
{
	AkActionOnEventType_Stop = 0,
    AkActionOnEventType_Pause = 1,
    AkActionOnEventType_Resume = 2,
    AkActionOnEventType_Break = 3,
	AkActionOnEventType_ReleaseEnvelope = 4
};

public enum AkAudioOutputType
{
    AkOutput_None = 0,
    AkOutput_Dummy = 1,
    AkOutput_Main = 2,
    AkOutput_MergeToMain = 3,
    AkOutput_NumBuiltInOutputs = 4,
    AkOutput_Plugin = 5,
}

public enum AkBankContent
{
    AkBankContent_StructureOnly = 0,
	AkBankContent_All = 1
}

public enum AkBusType
{
    AkBusType_Master = 1,
    AkBusType_Primary = 2
}

public enum AkChannelConfigType
{
	AK_ChannelConfigType_Anonymous = 0,
	AK_ChannelConfigType_Standard = 1,
	AK_ChannelConfigType_Ambisonic = 2,
}

public enum AkChannelOrdering
{
	ChannelOrdering_Standard = 0,
	/// <summary>
	/// Has no explicit value, so RunTime is 1.
	/// </summary>
	ChannelOrdering_RunTime
}

public enum AkConnectionType
{
	ConnectionType_Direct = 0,
	ConnectionType_GameDefSend = 1,
	ConnectionType_UserDefSend = 2,
	ConnectionType_CrossDeviceSend = 4
}

public enum AkCurveInterpolation
{
	AkCurveInterpolation_Log3 = 0,
	AkCurveInterpolation_Sine,
	AkCurveInterpolation_Log1,
	AkCurveInterpolation_InvSCurve,
	AkCurveInterpolation_Linear,
	AkCurveInterpolation_SCurve,
	AkCurveInterpolation_Exp1,
	AkCurveInterpolation_SineRecip,
	AkCurveInterpolation_Exp3,

	/// <summary>
	/// An alias equal to Exp3 (8). Constant still follows Exp3 and gets 9.
	/// </summary>
	AkCurveInterpolation_LastFadeCurve = AkCurveInterpolation_Exp3,

	AkCurveInterpolation_Constant
}

/// <summary>
/// Each hook point has its own bit, from 1 up to 64. Num is 7, a count of those points rather than
/// a flag, and it overlaps the bits of Register, Begin and PreProcessMessageQueueForRender.
/// </summary>
public enum AkGlobalCallbackLocation : int
{
	AkGlobalCallbackLocation_Register = 1 << 0,
	AkGlobalCallbackLocation_Begin = 1 << 1,
	AkGlobalCallbackLocation_PreProcessMessageQueueForRender = 1 << 2,
	AkGlobalCallbackLocation_BeginRender = 1 << 3,
	AkGlobalCallbackLocation_EndRender = 1 << 4,
	AkGlobalCallbackLocation_End = 1 << 5,
	AkGlobalCallbackLocation_Term = 1 << 6,
	AkGlobalCallbackLocation_Num = 7
}

public enum AkGroupType
{
	AkGroupType_Switch = 0,
	AkGroupType_State = 1
}

/// <summary>
/// AkMalloc and AkAllocMask share value 1, and AkFixedSizeBlocksMode and AkBlockMgmtMask share 8. A
/// mask picks its field out of a combined value, so (attrs &amp; AkBlockMgmtMask) != 0 tests
/// fixed-size mode.
/// </summary>
public enum AkMemPoolAttributes
{
	AkNoAlloc = 0,
	AkMalloc = (1<<0),
	AkAllocMask = (1<<0),
	AkFixedSizeBlocksMode = (1<<3),
	AkBlockMgmtMask = (1<<3)
}

/// <summary>
/// Flags with bit 3 unused. For example, Peak | RMS | KPower is 1 + 4 + 16 = 21.
/// </summary>
public enum AkMeteringFlags
{
	AK_NoMetering				= (0 << 0),
	AK_EnableBusMeter_Peak		= (1 << 0),
	AK_EnableBusMeter_TruePeak	= (1 << 1),
	AK_EnableBusMeter_RMS		= (1 << 2),
	AK_EnableBusMeter_KPower	= (1 << 4)
};

public enum AkNodeType
{
	AkNodeType_Default = 0,
	AkNodeType_Bus = 1
}

public enum AkPannerType
{
	Ak2D = 0,
	Ak3D = 1
}
public enum AkPanningRule 
{
	AkPanningRule_Speakers = 0,
	AkPanningRule_Headphones = 1
}

public enum AkPositionSourceType
{
	AkUserDef = 0,
	AkGameDef = 1
}

/// <summary>
/// MusicSyncAll covers bits 8 to 14, CallbackBits covers bits 0 to 19, and AudioInterruption shares
/// bit 29 with Monitoring, so a test on one of them can match the other.
/// </summary>
public enum AkUnsupportedCallbackType
{
    AK_SpeakerVolumeMatrix      = 1 << 4,
    AK_MusicSyncAll             = 0x7F00,
    AK_CallbackBits             = 0xFFFFF,
    AK_Monitoring               = 1 << 29,
    AK_Bank                     = 1 << 30,
    AK_AudioInterruption        = (1 << 25) | (1 << 29)
}

public enum DynamicSequenceType
{
	DynamicSequenceType_SampleAccurate = 0,
	DynamicSequenceType_NormalTransition = 1
}

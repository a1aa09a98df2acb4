/*
 * Stands in for the Wwise sound engine's Unity integration (AkSoundEngine, AkBankManager,
 * AkCallbackType): no audio here, each call is written to the log.
 */
using UnityEngine;

/// <summary>
/// Only named as a field type; no member is used.
/// </summary>
public enum AkCallbackType
{
}

public static class AkSoundEngine
{
    public static void SetSwitch(string switchGroup, string switchState, GameObject gameObject)
    {
        Log("SetSwitch " + switchGroup + " = " + switchState, gameObject);
    }

    public static void SetRTPCValue(string name, float value, GameObject gameObject)
    {
        Log("SetRTPCValue " + name + " = " + value, gameObject);
    }

    public static void SetRTPCValue(string name, float value)
    {
        Log("SetRTPCValue " + name + " = " + value, null);
    }

    public static void PostEvent(string eventName, GameObject gameObject)
    {
        Log("PostEvent " + eventName, gameObject);
    }

    public static void PostTrigger(string trigger, GameObject gameObject)
    {
        Log("PostTrigger " + trigger, gameObject);
    }

    public static void SetState(string stateGroup, string state)
    {
        Log("SetState " + stateGroup + " = " + state, null);
    }

    public static void AddBasePath(string basePath)
    {
        Log("AddBasePath " + basePath, null);
    }

    private static void Log(string call, GameObject gameObject)
    {
        Debug.Log("AkSoundEngine." + call + (gameObject != null ? " on " + gameObject.name : string.Empty));
    }
}

public static class AkBankManager
{
    public static void LoadBank(string name, bool decodeBank, bool saveDecodedBank)
    {
        Debug.Log("AkBankManager.LoadBank " + name);
    }
}

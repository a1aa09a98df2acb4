/*
 * Keeps one router that persists across scenes, hears every Unity log message and dispatches it by
 * type. Only exceptions produce output, sent as an analytics custom event holding the start of the
 * stack trace; the other handlers are empty.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class LogRouter : MonoBehaviour
{
    private static LogRouter Instance { get; set; }
    private void Awake()
    {
        // A later copy, such as one in a reloaded scene, destroys itself, so the first instance
        // stays the only one.
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnEnable()
    {
        // Subscription follows the enabled state, so a disabled or destroyed router stops
        // receiving messages.
        Application.logMessageReceived += OnLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= OnLog;
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        switch (type)
        {
            case LogType.Assert:
                LogAssertion(condition, stackTrace);
                break;
            case LogType.Error:
                LogError(condition, stackTrace);
                break;
            case LogType.Exception:
                LogException(condition, stackTrace);
                break;
            case LogType.Warning:
                LogWarning(condition, stackTrace);
                break;
            case LogType.Log:
                LogMessage(condition, stackTrace);
                break;
        }
    }

    private void LogAssertion(string condition, string stackTrace)
    {
    }

    private void LogException(string condition, string stackTrace)
    {
        // Only the trace is sent, capped at 450 characters: a 1200-character trace sends
        // characters 0 to 449, and a 100-character trace is sent whole.
        Analytics.CustomEvent("exception", new Dictionary<string, object>
        {
            {"trace", stackTrace.Substring(0, Mathf.Min(450, stackTrace.Length)) }
        });
    }

    private void LogError(string condition, string stackTrace)
    {
    }

    private void LogWarning(string condition, string stackTrace)
    {
    }

    private void LogMessage(string condition, string stackTrace)
    {
    }
}

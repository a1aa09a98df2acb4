/*
 * A single persistent component that, on Awake, routes Console output and Trace messages to the
 * Unity log according to its flags. It can post every Unity log message to Loggly and start the
 * profile timer, then logs the app version.
 */
using System.Collections;
using System.Diagnostics;
using Assets.Scripts.Models;
using Assets.Utilities;
using NortaTec.Core.ErrorHandling;
using UnityEngine;
using Console = System.Console;
using Debug = UnityEngine.Debug;

public class LoggingHooks : MonoBehaviour
{
	public bool EnableProfileTimer;
	public bool EnableConsoleForwarder = true;
	public bool EnableTraceForwarder = true;
	public bool SendToLoggly;
    
	static LoggingHooks m_instance = null;
    
	void Awake()
	{
		// A later copy removes only itself and leaves the first instance's hooks in place, so the
		// forwarders are installed once.
		if(m_instance != null)
		{
			if(m_instance != this)
				DestroyImmediate(this);
			
			return;
		}
		
		DontDestroyOnLoad(this);
		
		m_instance = this;

		if(EnableConsoleForwarder)
			Console.SetOut(new DebugLogWriter());

		if(EnableTraceForwarder)
			Trace.Listeners.Add(new DebugTraceListener());

		if(SendToLoggly)
			Application.logMessageReceived += SendLogMessageToLoggly;

		if(EnableProfileTimer)
			ProfileTimer.Start();

		LogApplicationData();
	}

	void LogApplicationData()
	{
		// Reads the version asset from Resources. If the asset is missing, the logged text says
		// the version was not found.
		var appVersion = Resources.Load<VersionModel>("version");
		var versionString = "NortaTec.Adventures Version: " + (appVersion != null ? appVersion.toVersionString () : "Version Not Found");
		if(EnableProfileTimer)
		{
			ProfileTimer.Mark(versionString);
		}
		else
		{
			Debug.Log(versionString);
		}
	}

	void SendLogMessageToLoggly(string logString, string stackTrace, LogType type)
	{
		string level = type.ToString();
		// Each log message gets its own form and its own coroutine, carrying the level, text,
		// stack trace, device model and device id.
		WWWForm form = new WWWForm();
		form.AddField("LEVEL", level);
		form.AddField("Message", logString);
		form.AddField("Stack_Trace", stackTrace);
		form.AddField("Device_Model", SystemInfo.deviceModel);
		form.AddField("Device_Id", SystemInfo.deviceUniqueIdentifier);

		StartCoroutine(SendDataToLoggly(form));
	}

	public IEnumerator SendDataToLoggly(WWWForm form)
	{
		WWW sendLog = new WWW("http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/maapp", form);
        
		// Yields until the post completes; the response is never inspected.
		yield return sendLog;
	}
}

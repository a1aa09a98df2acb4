// Stand-in for the Unity engine API (part 3: application, logging, player prefs, device and input).
// The host sets the data paths and reachability; PlayerPrefs live in a text file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static string s_persistentDataPath;

		public static event LogCallback logMessageReceived;

		public static string dataPath { get; set; } = AppContext.BaseDirectory;

		public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		private static string s_temporaryCachePath = Path.Combine(Path.GetTempPath(), "UnityEngineCache");

		/// <summary>
		/// The folder for temporary files (created when read, as the engine keeps it).
		/// </summary>
		public static string temporaryCachePath
		{
			get
			{
				Directory.CreateDirectory(s_temporaryCachePath);
				return s_temporaryCachePath;
			}
			set { s_temporaryCachePath = value; }
		}

		/// <summary>
		/// The folder for saved data (created when read); setting it reloads PlayerPrefs from the new folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				var path = s_persistentDataPath ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
			set
			{
				s_persistentDataPath = value;
				// Unity has no setter for this path. Here, PlayerPrefs values that were not saved
				// are dropped, and the next read loads PlayerPrefs.txt from the new folder.
				PlayerPrefs.Reload();
			}
		}

		/// <summary>
		/// This can be set, and it stays LAN-reachable unless the host changes it. Unity's
		/// read-only property reports the device's real connection.
		/// </summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Debug
	{
		/// <summary>
		/// Where log lines are written (standard error by default); null keeps them off the console.
		/// </summary>
		public static TextWriter Console { get; set; } = System.Console.Error;

		public static void Log(object message)
		{
			Write(LogType.Log, Convert.ToString(message), string.Empty);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			Write(LogType.Warning, string.Format(format, args), string.Empty);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, Convert.ToString(message), Environment.StackTrace);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? string.Empty);
		}

		private static void Write(LogType type, string message, string stackTrace)
		{
			var console = Console;
			if (console != null)
			{
				lock (console)
				{
					console.WriteLine(type == LogType.Log ? message : type + ": " + message);
				}
			}
			Application.RaiseLog(message, stackTrace, type);
		}
	}

	/// <summary>
	/// Player preferences, kept in PlayerPrefs.txt under Application.persistentDataPath (one escaped key and value a line).
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly object s_lock = new object();
		private static Dictionary<string, string> s_values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		internal static void Reload()
		{
			lock (s_lock)
			{
				s_values = null;
			}
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (var line in File.ReadAllLines(FilePath))
						{
							var parts = line.Split('\t');
							if (parts.Length == 2)
							{
								s_values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
							}
						}
					}
				}
				return s_values;
			}
		}

		private static string Get(string key)
		{
			lock (s_lock)
			{
				return Values.TryGetValue(key, out var value) ? value : null;
			}
		}

		private static void Set(string key, string value)
		{
			lock (s_lock)
			{
				Values[key] = value;
			}
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key) ?? defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? string.Empty);
		}

		public static int GetInt(string key, int defaultValue)
		{
			// Values are stored as text, so GetInt also parses a number saved with SetString.
			// Unity gives the default for a key stored as another type.
			return int.TryParse(Get(key), out var value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
		}

		public static void Save()
		{
			// Only Save writes the file, and nothing in this stub saves on quit. Unity also writes
			// PlayerPrefs when the application quits.
			lock (s_lock)
			{
				File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			// This is built from the OS platform and the machine name, not the hardware model that
			// Unity reports.
			get { return Environment.OSVersion.Platform + " " + Environment.MachineName; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return Environment.MachineName + "-" + Environment.UserName; }
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
	}

	public enum KeyCode
	{
		R = 114,
		S = 115
	}

	/// <summary>
	/// No input device: nothing is ever pressed.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// This is whatever Camera FindObjectOfType returns, with no check of the MainCamera
			// tag as Unity makes.
			get { return Object.FindObjectOfType<Camera>(); }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			// The point comes back unchanged, where Unity projects it through the camera;
			// WorldToScreenPoint does the same.
			return position;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	/// <summary>
	/// No bundled resources: every load answers null.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return null;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return GameObject.AllLive(false).SelectMany(g => g.AllObjects()).OfType<T>().ToArray();
		}
	}

	public class TextAsset : Object
	{
		public string text { get; set; }
	}

	/// <summary>
	/// Java bridge of the Android player: not available here, so making a class throws as off Android.
	/// </summary>
	public class AndroidJavaObject
	{
		protected AndroidJavaObject(string className)
		{
			throw new NotSupportedException("Java classes are only available on Android: " + className);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			throw new NotSupportedException(methodName);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			throw new NotSupportedException(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			throw new NotSupportedException(fieldName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}

	/// <summary>
	/// Platform social services (Google Play Games on Android): none here, so sign-in always reports failure.
	/// </summary>
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();

		public class LocalUser
		{
			public void Authenticate(Action<bool, string> callback)
			{
				callback(false, "No social platform");
			}
		}
	}
}

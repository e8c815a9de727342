// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Engine services: Time (on the host's frame clock), Debug (to the console), Application, Screen, SystemInfo,
// Input (no key pressed, no touch), PlayerPrefs (in memory), Resources (TextAssets from Resources/ beside the build).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	// Time runs on the frames the host drives (PlayerLoopHost.RunFrame(deltaTime)); realtimeSinceStartup is the
	// sum of the unscaled frame times, so a run is the same however fast the host calls the frames.
	public static class Time
	{
		static float s_time;
		static float s_deltaTime;
		static float s_unscaledTime;
		static float s_unscaledDeltaTime;
		static float s_timeScale = 1f;
		static int s_frameCount;

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float unscaledTime { get { return s_unscaledTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float smoothDeltaTime { get { return s_deltaTime; } }
		public static float realtimeSinceStartup { get { return s_unscaledTime; } }
		public static float timeSinceLevelLoad { get { return s_time; } }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }
		public static int frameCount { get { return s_frameCount; } }
		public static float timeScale
		{
			get { return s_timeScale; }
			set
			{
				if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
				s_timeScale = value;
			}
		}

		internal static void Advance(float unscaledDelta)
		{
			s_frameCount++;
			s_unscaledDeltaTime = unscaledDelta;
			s_unscaledTime += unscaledDelta;
			s_deltaTime = unscaledDelta * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void ResetState()
		{
			s_time = s_deltaTime = s_unscaledTime = s_unscaledDeltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, null); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, null); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args), null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, null); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args), null); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", null); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message, null); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }

		static void Write(LogType type, object message, string stackTrace)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type.ToString() + ": ";
			Console.Out.WriteLine(prefix + text);
			if (stackTrace != null) Console.Out.WriteLine(stackTrace);
			Application.RaiseLog(text, stackTrace ?? "", type);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 21
	}

	public enum SystemLanguage { ChineseTraditional = 41, Chinese = 6, English = 10, Japanese = 22, Unknown = 43 }

	public static class Application
	{
		internal static string s_loadedLevelName = "";
		internal static string s_pendingLevel;
		internal static AsyncOperation s_pendingOperation;
		static string s_persistentDataPath;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		// Every Debug message, as in Unity; tests may listen to it.
		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback cb = logMessageReceived;
			if (cb != null) cb(condition, stackTrace, type);
		}

		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static bool isLoadingLevel { get { return s_pendingLevel != null; } }

		// The level is loaded at the end of this frame (or at the start of the next one), as in Unity:
		// the objects of the old scene that are not kept by DontDestroyOnLoad are destroyed.
		public static void LoadLevel(string name)
		{
			s_pendingLevel = name;
			s_pendingOperation = null;
		}
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			s_pendingLevel = levelName;
			s_pendingOperation = op;
			return op;
		}

		// From the environment variable UNITY_PERSISTENT_DATA_PATH, else a folder under the system temp folder.
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "LeagueOfMagic", "persistent");
					Directory.CreateDirectory(path);
					s_persistentDataPath = path;
				}
				return s_persistentDataPath;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		public static string temporaryCachePath { get { string p = Path.Combine(Path.GetTempPath(), "LeagueOfMagic", "cache"); Directory.CreateDirectory(p); return p; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseTraditional; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		public static bool internetReachabilityIsNone { get { return false; } }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerLoopHost.QuitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Nothing is drawn, so there is no picture to save.
		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename); }
		public static void CaptureScreenshot(string filename, int superSize) { CaptureScreenshot(filename); }

		internal static void ResetState()
		{
			s_loadedLevelName = "";
			s_pendingLevel = null;
			s_pendingOperation = null;
			s_persistentDataPath = null;
			targetFrameRate = 0;
			runInBackground = false;
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		const int s_width = 1334;
		const int s_height = 750;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static float dpi { get { return 326f; } }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }
		public static ScreenOrientation orientation { get; set; }
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = s_width; r.height = s_height; r.refreshRate = 60; return r; } }
		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

	public static class SystemInfo
	{
		static string s_deviceUniqueIdentifier;

		// Stable per machine and user: a hash of the machine name and the user name.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_deviceUniqueIdentifier == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					StringBuilder sb = new StringBuilder();
					foreach (byte b in hash) sb.Append(b.ToString("x2"));
					s_deviceUniqueIdentifier = sb.ToString();
				}
				return s_deviceUniqueIdentifier;
			}
		}
		public static string deviceModel { get { return "PC (" + Environment.MachineName + ")"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static int graphicsMemorySize { get { return 0; } }
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	// No keyboard, mouse or touch screen: nothing is ever pressed.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static bool GetButton(string buttonName) { return false; }
		public static bool GetButtonDown(string buttonName) { return false; }
		public static bool GetButtonUp(string buttonName) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool anyKey { get { return false; } }
		public static bool anyKeyDown { get { return false; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static bool multiTouchEnabled { get; set; }
		public static bool touchSupported { get { return true; } }
		public static bool mousePresent { get { return false; } }
		public static string inputString { get { return ""; } }
		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279,
		PageUp = 280, PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289,
		F9 = 290, F10 = 291, F11 = 292, F12 = 293, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		RightAlt = 307, LeftAlt = 308, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }
		public static void Save() { }
	}

	// Resources.Load reads the game's files shipped beside the build output under Resources/ (Unity's path, without
	// extension). Text files load as TextAsset; prefabs, art and sound are not in the repo and load as null.
	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		// Unity's Resources paths have no extension and ignore case.
		static string FindFile(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string[] parts = path.Replace('\\', '/').Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			string dir = Root;
			for (int i = 0; i < parts.Length - 1; i++)
			{
				dir = FindEntry(Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0], parts[i], false);
				if (dir == null) return null;
			}
			return Directory.Exists(dir) ? FindEntry(Directory.GetFiles(dir), parts[parts.Length - 1], true) : null;
		}

		static string FindEntry(string[] entries, string name, bool withoutExtension)
		{
			string caseless = null;
			foreach (string e in entries)
			{
				if (e.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string n = withoutExtension ? Path.GetFileNameWithoutExtension(e) : Path.GetFileName(e);
				if (n == name) return e;
				if (caseless == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) caseless = e;
			}
			return caseless;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
			string file = FindFile(path);
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if (ext == ".prefab" || ext == ".png" || ext == ".jpg" || ext == ".wav" || ext == ".mp3" || ext == ".ogg" || ext == ".mat" || ext == ".anim") return null;
			TextAsset asset = new TextAsset(File.ReadAllBytes(file));
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}
}

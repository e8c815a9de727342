// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Engine services: Time (on the host's frame clock), Debug (to the console), Application, Screen, SystemInfo,
// Input (no key pressed), Resources (TextAssets from Resources/ beside the build, blank AudioClips).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	// Time runs on the frames the host drives (PlayerLoopHost.RunFrame(deltaTime)), so a run is the same however
	// fast the host calls the frames.
	public static class Time
	{
		static float s_time;
		static float s_deltaTime;
		static float s_unscaledDeltaTime;
		static float s_timeScale = 1f;
		static int s_frameCount;

		internal static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		internal static int frameCount { get { return s_frameCount; } }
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
			s_deltaTime = unscaledDelta * s_timeScale;
			s_time += s_deltaTime;
		}

		internal static void ResetState()
		{
			s_time = s_deltaTime = s_unscaledDeltaTime = 0f;
			s_timeScale = 1f;
			s_frameCount = 0;
		}
	}

	public enum LogType { Error = 0, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		internal static void LogException(Exception exception) { Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }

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
		WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, WP8Player = 21
	}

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

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			PlayerLoopHost.QuitRequested = true;
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		// Nothing is drawn, so there is no picture to save.
		public static void CaptureScreenshot(string filename) { Debug.Log("Application.CaptureScreenshot: " + filename); }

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
	}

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
		public static Resolution currentResolution { get { Resolution r = new Resolution(); r.width = s_width; r.height = s_height; return r; } }
		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }
	}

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
		// Unity's form for Application.platform (Android): "Android OS <version> ...", the version being the host's
		public static string operatingSystem { get { return "Android OS " + Environment.OSVersion.Version; } }
	}

	// No keyboard, mouse or touch screen: nothing is ever pressed.
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	// Resources.Load reads the game's files shipped beside the build output under Resources/ (Unity's path, without
	// extension). Text files load as TextAsset; prefabs and art are not in the repo and load as null; sound is not in
	// the repo either and loads as a blank, silent AudioClip named by the path's last part.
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
			if (systemTypeInstance == typeof(AudioClip)) return new AudioClip { name = Path.GetFileName(path) };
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

// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Assets and audio: TextAsset, Texture2D, Sprite, AudioClip, a silent AudioSource, AssetBundle, WWW and Caching
// (local files only: file:// URLs are read, http(s) fails with www.error set, there is no network).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		public TextAsset() { m_bytes = new byte[0]; }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public byte[] bytes { get { return m_bytes; } }
		// Like Unity, a UTF-8 byte order mark is not part of the text.
		public string text
		{
			get
			{
				if (m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF) return Encoding.UTF8.GetString(m_bytes, 3, m_bytes.Length - 3);
				return Encoding.UTF8.GetString(m_bytes);
			}
		}
		public override string ToString() { return text; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, ETC_RGB4 = 34 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
	}

	// Holds its size and pixels in memory; nothing is drawn.
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			m_pixels = new Color[Math.Max(0, width * height)];
		}

		public Color GetPixel(int x, int y)
		{
			if (width == 0 || height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return m_pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) return;
			m_pixels[y * width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
		public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_pixels.Length) Array.Copy(colors, m_pixels, colors.Length); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[width * height]; return true; }
		// No image decoder: the data is taken, the picture stays blank.
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
		public byte[] EncodeToPNG() { return new byte[0]; }
	}

	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }
		public Vector4 border { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Contains(Vector3 point) { Vector3 a = min, b = max; return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z; }
		public void Encapsulate(Vector3 point) { Vector3 a = Vector3.Min(min, point), b = Vector3.Max(max, point); center = (a + b) * 0.5f; extents = (b - a) * 0.5f; }
	}

	// Silent: holds its length and name; there are no samples.
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get { return (int)(length * frequency); } }
		public int channels { get { return 2; } }
		public int frequency { get { return 44100; } }
	}

	// Silent: Play/Stop/Pause only change its state.
	public sealed class AudioSource : Behaviour
	{
		bool m_playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public float pitch { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public float time { get; set; }
		public int priority { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool isPlaying { get { return m_playing && clip != null; } }

		public AudioSource() { volume = 1f; pitch = 1f; playOnAwake = true; priority = 128; }

		public void Play() { time = 0f; m_playing = true; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_playing = false; time = 0f; }
		public void Pause() { m_playing = false; }
		public void UnPause() { m_playing = true; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; }
		public static bool pause { get; set; }
	}

	// An AssetBundle read from a local file. Bundles are built by Unity's editor, which this project doesn't have;
	// a bundle file here is a blank placeholder: it names no assets, so LoadAsset gives null.
	public sealed class AssetBundle : Object
	{
		string[] m_assetNames = new string[0];

		public Object mainAsset { get { return null; } }
		public bool isStreamedSceneAssetBundle { get { return false; } }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			AssetBundle b = new AssetBundle();
			b.name = Path.GetFileName(path);
			return b;
		}
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) return null;
			return new AssetBundle();
		}
		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.assetBundle = LoadFromFile(path);
			r.m_isDone = true;
			r.m_progress = 1f;
			return r;
		}

		public bool Contains(string name) { return Array.IndexOf(m_assetNames, name) >= 0; }
		public string[] GetAllAssetNames() { return (string[])m_assetNames.Clone(); }
		public string[] AllAssetNames() { return GetAllAssetNames(); }
		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public Object Load(string name) { return null; }
		public Object Load(string name, Type type) { return null; }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.m_isDone = true;
			r.m_progress = 1f;
			return r;
		}
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get { return asset == null ? new Object[0] : new Object[] { asset }; } }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	// Reads local files (file:// URLs or plain paths) at once; any other URL fails with error set: there is no network.
	public class WWW : IDisposable, IEngineAsync
	{
		string m_url;
		byte[] m_bytes;
		string m_error;
		AssetBundle m_assetBundle;
		bool m_isDone;

		public WWW(string url) { m_url = url; Fetch(); }
		public WWW(string url, byte[] postData) { m_url = url; Fetch(); }
		public WWW(string url, WWWForm form) { m_url = url; Fetch(); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { m_url = url; Fetch(); }

		void Fetch()
		{
			string path = LocalPath(m_url);
			if (path == null) m_error = "Cannot connect to destination host (no network): " + m_url;
			else if (!File.Exists(path)) m_error = "Couldn't open file " + path;
			else m_bytes = File.ReadAllBytes(path);
			m_isDone = true;
		}

		internal static string LocalPath(string url)
		{
			if (url == null) return null;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string p = url.Substring(7);
				if (p.StartsWith("/") && p.Length > 2 && p[2] == ':') p = p.Substring(1);
				return Uri.UnescapeDataString(p);
			}
			if (url.Contains("://")) return null;
			return url;
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_isDone; } }
		bool IEngineAsync.IsDone { get { return m_isDone; } }
		public float progress { get { return m_isDone ? 1f : 0f; } }
		public float uploadProgress { get { return m_isDone ? 1f : 0f; } }
		public string error { get { return m_error; } }
		public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
		public int bytesDownloaded { get { return m_bytes == null ? 0 : m_bytes.Length; } }
		public string text { get { return m_bytes == null ? "" : Encoding.UTF8.GetString(m_bytes); } }
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
		public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (m_bytes != null) t.LoadImage(m_bytes); return t; } }
		public AudioClip audioClip { get { return null; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (m_bytes == null) return null;
				if (m_assetBundle == null) { m_assetBundle = AssetBundle.LoadFromMemory(m_bytes); m_assetBundle.name = Path.GetFileName(LocalPath(m_url) ?? ""); }
				return m_assetBundle;
			}
		}

		// Local files only; what is read is recorded in Caching under its version.
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW w = new WWW(url);
			if (w.m_error == null) Caching.Record(url, version);
			return w;
		}
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return LoadFromCacheOrDownload(url, version); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }

		public void Dispose() { m_bytes = null; }
	}

	public class WWWForm
	{
		Dictionary<string, string> m_fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { m_fields[fieldName] = i.ToString(); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", EscapedFields())); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string>(); } }
		IEnumerable<string> EscapedFields() { foreach (KeyValuePair<string, string> kv in m_fields) yield return Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value); }
	}

	// The cache of downloaded bundles: the versions of what LoadFromCacheOrDownload has read, in memory.
	public static class Caching
	{
		static Dictionary<string, int> s_cached = new Dictionary<string, int>();

		public static bool ready { get { return true; } }
		public static bool enabled { get { return true; } }
		public static long maximumAvailableDiskSpace { get; set; }
		public static long spaceOccupied { get { return 0; } }

		internal static void Record(string url, int version) { lock (s_cached) s_cached[url] = version; }
		public static bool IsVersionCached(string url, int version) { int v; lock (s_cached) return s_cached.TryGetValue(url, out v) && v == version; }
		public static bool CleanCache() { lock (s_cached) s_cached.Clear(); return true; }
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		// No screen: the movie "plays" and returns at once.
		public static bool PlayFullScreenMovie(string path) { return PlayFullScreenMovie(path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor) { return PlayFullScreenMovie(path, bgColor, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return PlayFullScreenMovie(path, bgColor, controlMode, FullScreenMovieScalingMode.AspectFit); }
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
		public static void Vibrate() { }
	}
}

// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Assets and audio: TextAsset, Texture2D, Sprite, AudioClip, a silent AudioSource, AssetBundle, WWW and Caching
// (local files only: file:// URLs are read, http(s) fails with www.error set, there is no network).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		// Like Unity, a UTF-8 byte order mark is not part of the text.
		public string text
		{
			get
			{
				if (m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF) return Encoding.UTF8.GetString(m_bytes, 3, m_bytes.Length - 3);
				return Encoding.UTF8.GetString(m_bytes);
			}
		}
	}

	public enum TextureFormat { ARGB32 = 5 }
	public enum FilterMode { Bilinear = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; }
	}

	// Holds its size; nothing is drawn.
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		// No image decoder: the data is taken, the picture stays blank.
		public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
	}

	public struct Bounds
	{
		Vector3 center;
		Vector3 extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public void Encapsulate(Vector3 point) { Vector3 a = Vector3.Min(min, point), b = Vector3.Max(max, point); center = (a + b) * 0.5f; extents = (b - a) * 0.5f; }
	}

	// Silent: there are no samples.
	public sealed class AudioClip : Object
	{
	}

	// Silent: Play/PlayOneShot/Stop/Pause only change its state (a one-shot plays until Stop); UnPause resumes only
	// a paused source.
	public sealed class AudioSource : Behaviour
	{
		bool m_playing;
		bool m_paused;
		AudioClip m_oneShot;

		public AudioClip clip { get; set; }
		public float volume { get; set; }
		public bool loop { get; set; }
		public bool isPlaying { get { return m_playing && (clip != null || m_oneShot != null); } }

		public void Play() { m_playing = true; m_paused = false; }
		public void PlayOneShot(AudioClip clip) { m_oneShot = clip; m_playing = true; }
		public void Stop() { m_playing = m_paused = false; m_oneShot = null; }
		public void Pause() { m_paused = m_paused || m_playing; m_playing = false; }
		public void UnPause() { m_playing = m_paused; m_paused = false; }
	}

	// An AssetBundle read from a local file. Bundles are built by Unity's editor, which this project doesn't have;
	// a bundle file here is a blank placeholder: it names no assets, so LoadAsset gives null, but a sound asked
	// by name loads as a blank, silent AudioClip of that name.
	public sealed class AssetBundle : Object
	{
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null) return null;
			return new AssetBundle();
		}
		public T LoadAsset<T>(string name) where T : Object { return typeof(T) == typeof(AudioClip) ? new AudioClip { name = name } as T : null; }
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}

	// Reads local files (file:// URLs or plain paths) at once; any other URL fails with error set: there is no network.
	public class WWW : IDisposable, IEngineAsync
	{
		string m_url;
		byte[] m_bytes;
		string m_error;
		AssetBundle m_assetBundle;
		bool m_isDone;

		WWW(string url) { m_url = url; Fetch(); }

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

		bool IEngineAsync.IsDone { get { return m_isDone; } }
		public string error { get { return m_error; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (m_bytes == null) return null;
				if (m_assetBundle == null) { m_assetBundle = AssetBundle.LoadFromMemory(m_bytes); m_assetBundle.name = Path.GetFileName(LocalPath(m_url) ?? ""); }
				return m_assetBundle;
			}
		}

		// Local files only, read each time: nothing is cached.
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public void Dispose() { m_bytes = null; }
	}

	// Nothing is cached (LoadFromCacheOrDownload reads the file each time), so there is nothing to clean.
	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { AspectFit = 1, AspectFill = 2 }

	public static class Handheld
	{
		// No screen: the movie "plays" and returns at once.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}
}

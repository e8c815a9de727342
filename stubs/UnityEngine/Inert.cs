// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Inert parts of the engine on a machine with no screen: attributes, Camera, renderers, colliders, particles,
// animation, the legacy GUI (draws nothing, no button is ever pressed) and the legacy Network (stays disconnected).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		public AddComponentMenu(string menuName, int order) { componentMenu = menuName; componentOrder = order; }
		public string componentMenu { get; private set; }
		public int componentOrder { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TextAreaAttribute : Attribute
	{
		public TextAreaAttribute() { }
		public TextAreaAttribute(int minLines, int maxLines) { }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
		public static string LayerToName(int layer) { return layer == 0 ? "Default" : (layer == 5 ? "UI" : ""); }
		public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : (layerName == "UI" ? 5 : -1); }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	// Nothing is drawn: a camera holds its settings and maps points as an orthographic camera of the screen's size.
	public sealed class Camera : Behaviour
	{
		public Camera() { orthographic = true; orthographicSize = 1f; fieldOfView = 60f; nearClipPlane = 0.3f; farClipPlane = 1000f; cullingMask = -1; rect = new Rect(0f, 0f, 1f, 1f); }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public static Camera current { get { return null; } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public float depth { get; set; }
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public int cullingMask { get; set; }
		public int eventMask { get; set; }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public Rect rect { get; set; }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		public RenderTexture targetTexture { get; set; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			Rect pr = pixelRect;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			return new Vector3(pr.x + (local.x / halfW * 0.5f + 0.5f) * pr.width, pr.y + (local.y / halfH * 0.5f + 0.5f) * pr.height, local.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			float halfH = orthographicSize, halfW = orthographicSize * aspect;
			Vector3 local = new Vector3(((position.x - pr.x) / pr.width - 0.5f) * 2f * halfW, ((position.y - pr.y) / pr.height - 0.5f) * 2f * halfH, position.z);
			return transform.TransformPoint(local);
		}
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			Rect pr = pixelRect;
			return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			return ScreenToWorldPoint(new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z));
		}
		public Vector3 ScreenToViewportPoint(Vector3 position) { Rect pr = pixelRect; return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z); }
		public Vector3 ViewportToScreenPoint(Vector3 position) { Rect pr = pixelRect; return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z); }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward); }
		public void Render() { }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		public Material(Shader shader) { this.shader = shader; color = Color.white; }
		public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; renderQueue = source.renderQueue; }
		public Shader shader { get; set; }
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; }
		public Material material { get; set; }
		public Material sharedMaterial { get; set; }
		public Material[] materials { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; }
		public bool isVisible { get { return false; } }
		public Renderer() { enabled = true; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; }
		public bool isTrigger { get; set; }
		public Collider() { enabled = true; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; }
	}

	// Nothing is drawn: a particle system only holds whether it plays.
	public sealed class ParticleSystem : Component
	{
		bool m_playing;
		public bool isPlaying { get { return m_playing; } }
		public bool isStopped { get { return !m_playing; } }
		public bool loop { get; set; }
		public float duration { get; set; }
		public float startDelay { get; set; }
		public float playbackSpeed { get; set; }
		public int particleCount { get { return 0; } }
		public ParticleSystem() { playbackSpeed = 1f; duration = 5f; }
		public void Play() { m_playing = true; }
		public void Play(bool withChildren) { m_playing = true; }
		public void Stop() { m_playing = false; }
		public void Stop(bool withChildren) { m_playing = false; }
		public void Pause() { m_playing = false; }
		public void Clear() { }
		public void Simulate(float t) { }
		public bool IsAlive() { return m_playing; }
		public bool IsAlive(bool withChildren) { return m_playing; }
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public sealed class AnimationState
	{
		public string name { get; internal set; }
		public AnimationClip clip { get; internal set; }
		public float speed { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	// No clips ship with the repo: an Animation holds what was added to it and which one plays; nothing moves.
	public sealed class Animation : Behaviour, System.Collections.IEnumerable
	{
		System.Collections.Generic.List<AnimationState> m_states = new System.Collections.Generic.List<AnimationState>();
		string m_playing;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return m_playing != null; } }

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_states) if (s.name == name) return s; return null; }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = new AnimationState();
			s.name = newName;
			s.clip = clip;
			s.speed = 1f;
			m_states.Add(s);
		}
		public int GetClipCount() { return m_states.Count; }
		public bool IsPlaying(string name) { return m_playing == name; }
		public bool Play() { if (clip == null) return false; m_playing = clip.name; return true; }
		public bool Play(string animation) { if (this[animation] == null) return false; m_playing = animation; return true; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { m_playing = null; }
		public void Stop(string name) { if (m_playing == name) m_playing = null; }
		public void Sample() { }
		public System.Collections.IEnumerator GetEnumerator() { return m_states.GetEnumerator(); }
	}

	// ---- legacy GUI: draws nothing; no button is ever pressed ----

	public class GUIContent
	{
		public string text;
		public Texture image;
		public string tooltip;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public static GUIContent none { get { return new GUIContent(""); } }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; richText = other.richText; wordWrap = other.wordWrap; }
		public int fontSize { get; set; }
		public bool richText { get; set; }
		public bool wordWrap { get; set; }
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUI
	{
		public static Color color { get; set; }
		public static Color contentColor { get; set; }
		public static Color backgroundColor { get; set; }
		public static bool enabled { get; set; }
		public static int depth { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static void Box(Rect position, string text) { }
		public static string TextField(Rect position, string text) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; }
		public Color color { get; set; }
		public int fontSize { get; set; }
		public Vector2 pixelOffset { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	// ---- legacy Network: never connected ----

	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }

	public enum NetworkConnectionError
	{
		NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18,
		ConnectionBanned = 22, AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2,
		IncorrectParameters = -3, EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69,
		NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get { return "0.0.0.0"; } }
		public int port { get { return 0; } }
		public override string ToString() { return "0"; }
	}

	public sealed class Network
	{
		public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
		public static bool isServer { get { return false; } }
		public static bool isClient { get { return false; } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			Debug.Log("Network.InitializeServer: no network here");
			return NetworkConnectionError.CreateSocketOrThreadFailure;
		}
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			Debug.Log("Network.Connect: no network here");
			return NetworkConnectionError.ConnectionFailed;
		}
		public static NetworkConnectionError Connect(string[] IPs, int remotePort) { return Connect(IPs.Length > 0 ? IPs[0] : "", remotePort); }
		public static bool HavePublicAddress() { return false; }
		public static void Disconnect() { }
		public static void Disconnect(int timeout) { }
	}
}

namespace UnityEngine.UI
{
	// The game only names this namespace in `using` lines.
	internal static class NamespaceMarker
	{
	}
}

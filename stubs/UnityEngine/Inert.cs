// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Inert parts of the engine on a machine with no screen: attributes, Camera, colliders, particles,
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
		internal Type m_Type0;
		internal Type m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }
		public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : (layerName == "UI" ? 5 : -1); }
	}

	// Nothing is drawn: a camera only holds its settings.
	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; }
		public float fieldOfView { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; }
		public Collider() { enabled = true; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
	}

	// Nothing is drawn: a particle system does nothing.
	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop() { }
		public void Stop(bool withChildren) { }
	}

	// No clips ship with the repo and none is ever added: an Animation has nothing to play; nothing moves.
	public sealed class Animation : Behaviour
	{
		public bool Play() { return false; }
		public void Stop() { }
	}

	// ---- legacy GUI: draws nothing; no button is ever pressed ----

	public sealed class GUILayoutOption
	{
	}

	public class GUI
	{
		public static Color contentColor { get; set; }

		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
	}

	public sealed class GUIText : Behaviour
	{
		public string text { get; set; }
	}

	// ---- legacy Network: never connected ----

	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2 }

	public enum NetworkConnectionError { ConnectionFailed = 15, CreateSocketOrThreadFailure = -2 }

	public struct NetworkPlayer
	{
		public string ipAddress { get { return "0.0.0.0"; } }
	}

	public sealed class Network
	{
		public static NetworkPeerType peerType { get { return NetworkPeerType.Disconnected; } }
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }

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
		public static bool HavePublicAddress() { return false; }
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

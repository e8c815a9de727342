// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// Core objects: Object (Unity's == null semantics, Destroy, Instantiate, DontDestroyOnLoad),
// GameObject, Component, Behaviour, MonoBehaviour (messages called by reflection, coroutines) and Transform.
// The frames are driven by PlayerLoopHost (PlayerLoop.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's core object model. Object hands out instance IDs and treats a destroyed
	/// object as equal to null. GameObject puts its Transform first in its component list and
	/// registers itself and each added MonoBehaviour with PlayerLoopHost. Transform keeps the
	/// parent and child links. Activation, enabling and reparenting report their changes to
	/// PlayerLoopHost through ActivationChanged, AwakeAndEnable and Disable. Destroy only hands the
	/// object to PlayerLoopHost, so the object stays alive until PlayerLoopHost acts on it.
	/// </summary>
	public enum SendMessageOptions { DontRequireReceiver = 1 }

	public class Object
	{
		static int s_nextInstanceID;

		internal int m_instanceID;
		internal bool m_destroyed;
		internal string m_name;

		public Object()
		{
			m_instanceID = ++s_nextInstanceID;
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return this == o;
		}
		public override int GetHashCode() { return m_instanceID; }

		internal static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }

		// A destroyed Object compares equal to null, like in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = !IsAlive(x);
			bool yNull = !IsAlive(y);
			if (xNull && yNull) return true;
			if (xNull || yNull) return false;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return IsAlive(exists); }

		// Destroy happens at the end of the current frame.
		public static void Destroy(Object obj) { PlayerLoopHost.ScheduleDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null))
			{
				Component c = target as Component;
				if (!ReferenceEquals(c, null)) go = c.gameObject;
			}
			if (!IsAlive(go)) return;
			go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

		internal Object ShallowClone() { Object o = (Object)MemberwiseClone(); o.m_instanceID = ++s_nextInstanceID; o.m_destroyed = false; return o; }
	}

	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			m_name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			PlayerLoopHost.s_gameObjects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf) return false;
				Transform p = m_transform.m_parent;
				return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_destroyed || m_activeSelf == value) return;
			bool before = activeInHierarchy;
			m_activeSelf = value;
			bool after = activeInHierarchy;
			if (before != after) PlayerLoopHost.ActivationChanged(this, after);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform)) return m_transform;
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				PlayerLoopHost.s_behaviours.Add(mb);
				if (activeInHierarchy) PlayerLoopHost.AwakeAndEnable(mb);
			}
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components)
				if (IsAlive(c) && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (!ReferenceEquals(c, null)) return c;
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				c = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (!ReferenceEquals(c, null)) return c;
			}
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }

		Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.CollectInChildren(type, includeInactive, list);
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (!ReferenceEquals(c, null)) return c;
			}
			return null;
		}
		internal T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		internal static T[] Cast<T>(Component[] comps)
		{
			T[] r = new T[comps.Length];
			for (int i = 0; i < comps.Length; i++) r[i] = (T)(object)comps[i];
			return r;
		}

		// Like Unity, inactive objects get no messages.
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored here, whatever its value. Unity reads it to decide
			// whether a message that no component receives is an error.
			if (m_destroyed || !activeInHierarchy) return;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (IsAlive(mb)) PlayerLoopHost.SendUserMessage(mb, methodName, value);
			}
		}

		// Finds an active GameObject by name, or by path ("a/b", "/root/child").
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in PlayerLoopHost.s_gameObjects.ToArray())
					if (IsAlive(go) && go.m_name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			string rest = string.Join("/", parts, 1, parts.Length - 1);
			foreach (GameObject go in PlayerLoopHost.s_gameObjects.ToArray())
			{
				if (!IsAlive(go) || go.m_name != parts[0]) continue;
				if (fromRoot && !ReferenceEquals(go.m_transform.m_parent, null)) continue;
				Transform t = rest.Length == 0 ? go.m_transform : go.m_transform.Find(rest);
				if (!ReferenceEquals(t, null) && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.m_transform; } }

		internal override string GetName() { return ReferenceEquals(m_gameObject, null) ? m_name : m_gameObject.m_name; }
		internal override void SetName(string value) { if (ReferenceEquals(m_gameObject, null)) m_name = value; else m_gameObject.m_name = value; }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (ReferenceEquals(mb, null) || m_destroyed || ReferenceEquals(m_gameObject, null) || !m_gameObject.activeInHierarchy) return;
				if (value) PlayerLoopHost.AwakeAndEnable(mb);
				else PlayerLoopHost.Disable(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoopHost.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = MessageCache.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			return PlayerLoopHost.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return ReferenceEquals(m_parent, null) ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = ReferenceEquals(m_parent, null) ? value : m_parent.InverseTransformPoint(value); }
		}
		internal Quaternion rotation
		{
			get { return ReferenceEquals(m_parent, null) ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = ReferenceEquals(m_parent, null) ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale
		{
			get { return ReferenceEquals(m_parent, null) ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return ReferenceEquals(m_parent, null) ? local : m_parent.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
			return ReferenceEquals(m_parent, null) ? v : m_parent.TransformPoint(v);
		}
		Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = ReferenceEquals(m_parent, null) ? p : m_parent.InverseTransformPoint(p);
			v = Quaternion.Inverse(m_localRotation) * (v - m_localPosition);
			return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}
		internal Transform root
		{
			get { Transform t = this; while (!ReferenceEquals(t.m_parent, null)) t = t.m_parent; return t; }
		}
		public int childCount { get { return m_children.Count; } }

		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (!IsAlive(parent)) parent = null;
			if (ReferenceEquals(parent, m_parent)) return;
			for (Transform t = parent; !ReferenceEquals(t, null); t = t.m_parent)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("Cannot make " + name + " a child of its own child.");
					return;
				}
			}
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (!ReferenceEquals(m_parent, null)) m_parent.m_children.Remove(this);
			m_parent = parent;
			if (!ReferenceEquals(parent, null)) parent.m_children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = ReferenceEquals(parent, null) ? Vector3.one : parent.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool isActive = gameObject.activeInHierarchy;
			if (wasActive != isActive) PlayerLoopHost.ActivationChanged(gameObject, isActive);
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}

		// Finds a child (active or not) by name or by path "a/b".
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (Transform c in t.m_children)
				{
					if (c.gameObject.m_name == part) { found = c; break; }
				}
				if (ReferenceEquals(found, null)) return null;
				t = found;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void DetachChildren()
		{
			foreach (Transform c in m_children.ToArray()) c.SetParent(null, true);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		void SetSiblingIndex(int index)
		{
			if (ReferenceEquals(m_parent, null)) return;
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		// Enumerates the children by index, as Unity does.
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_children.Count; i++) yield return m_children[i];
		}
	}

	internal class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	// Calls Unity's messages (Awake, Start, Update, ...) by name, public or private, declared on the script's classes.
	internal static class MessageCache
	{
		static Dictionary<Type, Dictionary<string, MethodInfo>> s_cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// argType: null for a message without argument, else the type of its one argument (OnApplicationPause(bool)).
		internal static MethodInfo FindLifecycle(Type type, string name, Type argType)
		{
			Dictionary<string, MethodInfo> perType;
			MethodInfo found = null;
			lock (s_cache)
			{
				if (!s_cache.TryGetValue(type, out perType)) { perType = new Dictionary<string, MethodInfo>(); s_cache[type] = perType; }
				if (perType.TryGetValue(name, out found)) return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (argType == null ? ps.Length == 0 : (ps.Length == 1 && ps[0].ParameterType == argType)) { found = m; break; }
				}
				if (found != null) break;
			}
			lock (s_cache) { perType[name] = found; }
			return found;
		}

		// A method taking no argument, or one argument that the value fits (the most derived class first).
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			MethodInfo best = null;
			int bestScore = 0;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					int score = 0;
					if (ps.Length == 0) score = 1;
					else if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value)) score = 2;
					else if (ps.Length == 1 && value == null && !ps[0].ParameterType.IsValueType) score = 1;
					if (score > bestScore) { best = m; bestScore = score; }
				}
			}
			return best;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}

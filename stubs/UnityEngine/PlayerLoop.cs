// Stand-in for the Unity engine (UnityEngine), written for this project: only the members the game calls.
// The player loop: PlayerLoopHost is what a host (examples/UnityHost, the tests) calls once a frame in place of Unity.
// Also the yield instructions and coroutines, the deferred Destroy, Instantiate's deep copy and level loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Something a coroutine can wait on until it is done (AsyncOperation, WWW).
	internal interface IEngineAsync
	{
		bool IsDone { get; }
	}

	public class AsyncOperation : YieldInstruction, IEngineAsync
	{
		internal bool m_isDone;
		internal float m_progress;

		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_progress; } }
		bool IEngineAsync.IsDone { get { return m_isDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal List<IEnumerator> m_stack = new List<IEnumerator>();
		internal object m_wait;
		internal int m_yieldFrame;
		internal float m_resumeTime;
		internal bool m_waitEndOfFrame;
		internal int m_endOfFrame;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_stack.Add(routine);
		}

		internal bool IsReady(bool endOfFramePhase)
		{
			if (m_waitEndOfFrame) return endOfFramePhase && Time.frameCount >= m_endOfFrame;
			if (endOfFramePhase || Time.frameCount <= m_yieldFrame) return false;
			if (m_wait is WaitForSeconds) return Time.time >= m_resumeTime;
			Coroutine c = m_wait as Coroutine;
			if (c != null) return c.m_done;
			IEngineAsync a = m_wait as IEngineAsync;
			if (a != null) return a.IsDone;
			return true;
		}

		// Runs the routine (and the IEnumerators it yields, nested) up to its next yield.
		internal void Step()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack[m_stack.Count - 1];
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					m_done = true;
					return;
				}
				if (m_done) return;
				if (!moved)
				{
					m_stack.RemoveAt(m_stack.Count - 1);
					if (m_stack.Count == 0) { m_done = true; return; }
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { m_stack.Add(nested); continue; }
				SetWait(y);
				return;
			}
		}

		void SetWait(object y)
		{
			m_wait = y;
			m_yieldFrame = Time.frameCount;
			m_waitEndOfFrame = y is WaitForEndOfFrame;
			if (m_waitEndOfFrame)
				m_endOfFrame = PlayerLoopHost.s_inFrame && !PlayerLoopHost.s_endOfFramePhase ? Time.frameCount : Time.frameCount + 1;
			WaitForSeconds w = y as WaitForSeconds;
			if (w != null) m_resumeTime = Time.time + w.m_Seconds;
		}
	}

	public static class PlayerLoopHost
	{
		internal static List<GameObject> s_gameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<Object> s_pendingDestroys = new List<Object>();
		internal static bool s_inFrame;
		internal static bool s_endOfFramePhase;

		// Set by Application.Quit(); the host reads it and then calls Quit().
		public static bool QuitRequested { get; internal set; }
		// Raised when a level has been loaded (LoadLevel/LoadLevelAsync), after the old scene's objects are gone:
		// the host puts the new scene's objects in here.
		public static event Action<string> LevelLoaded;

		// One frame: advances Time, loads a requested level, runs pending Starts, Update, coroutines,
		// LateUpdate, end-of-frame coroutines, then the Destroys due.
		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			s_inFrame = true;
			s_endOfFramePhase = false;
			try
			{
				PerformPendingLoad();
				RunStarts();
				// Only Start, Update, coroutines and LateUpdate are run in this stub; Unity's
				// player loop also sends FixedUpdate at a fixed timestep and OnGUI each frame, and
				// neither message is ever sent here.
				ForEachActive("Update");
				RunCoroutines(false);
				ForEachActive("LateUpdate");
				s_endOfFramePhase = true;
				RunCoroutines(true);
				ProcessDestroys();
				PerformPendingLoad();
			}
			finally
			{
				s_inFrame = false;
				s_endOfFramePhase = false;
			}
		}

		// Loads a level at once, outside a frame (as Unity does with the first scene when the player starts):
		// sets Application.loadedLevelName, drops the old scene's objects and raises LevelLoaded.
		public static void LoadLevelNow(string name)
		{
			Application.LoadLevel(name);
			PerformPendingLoad();
		}

		// What Unity does when the application quits: OnApplicationQuit on every live behaviour, then every object is destroyed.
		public static void Quit()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (Object.IsAlive(mb) && mb.m_awoken && mb.m_gameObject.activeInHierarchy) SendLifecycle(mb, "OnApplicationQuit");
			QuitRequested = true;
			foreach (GameObject go in s_gameObjects.ToArray())
				if (Object.IsAlive(go) && ReferenceEquals(go.m_transform.m_parent, null)) DestroyGameObject(go);
			s_pendingDestroys.Clear();
		}

		// Sends OnApplicationPause(paused) to every live behaviour.
		public static void SetApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

		// Drops every object and all scene, time and application state (no messages are sent).
		public static void Reset()
		{
			foreach (GameObject go in s_gameObjects)
			{
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
			}
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_pendingDestroys.Clear();
			s_inFrame = false;
			s_endOfFramePhase = false;
			QuitRequested = false;
			LevelLoaded = null;
			Time.ResetState();
			Application.ResetState();
		}

		static void Broadcast(string message, bool value)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!Object.IsAlive(mb) || !mb.m_awoken || !mb.m_gameObject.activeInHierarchy) continue;
				MethodInfo m = MessageCache.FindLifecycle(mb.GetType(), message, typeof(bool));
				if (m != null) MessageCache.Call(mb, m, new object[] { value });
			}
		}

		// ---- messages ----

		internal static void SendLifecycle(MonoBehaviour mb, string message)
		{
			MethodInfo m = MessageCache.FindLifecycle(mb.GetType(), message, null);
			if (m == null) return;
			object result = MessageCache.Call(mb, m, null);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && message == "Start" && Object.IsAlive(mb)) StartCoroutine(mb, routine);
		}

		internal static bool SendUserMessage(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = MessageCache.FindMethod(mb.GetType(), methodName, value);
			if (m == null) return false;
			object result = MessageCache.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			IEnumerator routine = result as IEnumerator;
			if (routine != null && Object.IsAlive(mb)) StartCoroutine(mb, routine);
			return true;
		}

		internal static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!Object.IsAlive(mb)) return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				SendLifecycle(mb, "Awake");
			}
			if (Object.IsAlive(mb) && mb.m_enabled && !mb.m_onEnabled && mb.m_gameObject.activeInHierarchy)
			{
				mb.m_onEnabled = true;
				SendLifecycle(mb, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_onEnabled) return;
			mb.m_onEnabled = false;
			SendLifecycle(mb, "OnDisable");
		}

		// go's activeInHierarchy has just become `active`: Awake/OnEnable or OnDisable down its tree.
		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!Object.IsAlive(mb)) continue;
				if (active)
				{
					if (go.activeInHierarchy) AwakeAndEnable(mb);
				}
				else
				{
					Disable(mb);
					StopAllCoroutines(mb);
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				GameObject cg = child.gameObject;
				if (Object.IsAlive(cg) && cg.m_activeSelf && cg.activeInHierarchy == active) ActivationChanged(cg, active);
			}
		}

		static void RunStarts()
		{
			bool any = true;
			for (int pass = 0; any && pass < 100; pass++)
			{
				any = false;
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
				{
					if (!Object.IsAlive(mb) || mb.m_started || !mb.m_awoken || !mb.m_enabled || !mb.m_gameObject.activeInHierarchy) continue;
					mb.m_started = true;
					any = true;
					SendLifecycle(mb, "Start");
				}
			}
		}

		static void ForEachActive(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!Object.IsAlive(mb) || !mb.m_started || !mb.m_enabled || !mb.m_gameObject.activeInHierarchy) continue;
				SendLifecycle(mb, message);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			s_coroutines.Add(co);
			co.Step();
			return co;
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
				if (ReferenceEquals(co.m_owner, owner)) co.m_done = true;
		}

		static void RunCoroutines(bool endOfFramePhase)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (!Object.IsAlive(co.m_owner)) { co.m_done = true; continue; }
				if (co.IsReady(endOfFramePhase)) co.Step();
			}
			s_coroutines.RemoveAll(delegate (Coroutine c) { return c.m_done; });
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			s_pendingDestroys.Add(obj);
		}

		static void ProcessDestroys()
		{
			// (a Destroy called from OnDestroy is done in the next round)
			while (s_pendingDestroys.Count > 0)
			{
				Object[] due = s_pendingDestroys.ToArray();
				s_pendingDestroys.Clear();
				foreach (Object obj in due) DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null)) { DestroyGameObject(go); return; }
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = obj as Component;
			if (!ReferenceEquals(c, null)) { DestroyComponent(c); return; }
			obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) ActivationChanged(go, false);
			SendOnDestroy(go);
			Transform parent = go.m_transform.m_parent;
			if (!ReferenceEquals(parent, null)) parent.m_children.Remove(go.m_transform);
			go.m_transform.m_parent = null;
			MarkDestroyed(go);
		}

		static void SendOnDestroy(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (Object.IsAlive(mb) && mb.m_awoken) SendLifecycle(mb, "OnDestroy");
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				if (Object.IsAlive(child)) SendOnDestroy(child.gameObject);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform child in go.m_transform.m_children.ToArray()) MarkDestroyed(child.gameObject);
			foreach (Component c in go.m_components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null)) Forget(mb);
				c.m_destroyed = true;
			}
			go.m_destroyed = true;
			s_gameObjects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				Disable(mb);
				if (mb.m_awoken) SendLifecycle(mb, "OnDestroy");
				Forget(mb);
			}
			c.m_gameObject.m_components.Remove(c);
			c.m_destroyed = true;
		}

		static void Forget(MonoBehaviour mb)
		{
			StopAllCoroutines(mb);
			s_behaviours.Remove(mb);
		}

		// ---- levels ----

		internal static void PerformPendingLoad()
		{
			string level = Application.s_pendingLevel;
			if (level == null) return;
			AsyncOperation op = Application.s_pendingOperation;
			Application.s_pendingLevel = null;
			Application.s_pendingOperation = null;
			foreach (GameObject go in s_gameObjects.ToArray())
				if (Object.IsAlive(go) && ReferenceEquals(go.m_transform.m_parent, null) && !go.m_dontDestroyOnLoad) DestroyGameObject(go);
			Application.s_loadedLevelName = level;
			// No OnLevelWasLoaded message goes to the behaviours in this stub, unlike Unity, which
			// sends it to the new scene's objects after a level loads. The new scene's objects
			// come only from whatever the host's LevelLoaded handler creates.
			if (LevelLoaded != null) LevelLoaded(level);
			if (op != null)
			{
				// The operation's progress stays at 0 until the load runs and then jumps straight
				// to 1. In Unity, progress rises in steps while the level loads.
				op.m_progress = 1f;
				op.m_isDone = true;
			}
		}
	}

	// Instantiate: a deep copy of a GameObject tree. Components are copied member by member; fields (and arrays, lists
	// and [Serializable] objects in them) that point into the copied tree are pointed at the copies. Awake runs on the copy.
	internal static class Cloner
	{
		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Instantiate(Object original)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (ReferenceEquals(srcGo, null) && ReferenceEquals(srcComp, null))
			{
				Object copy = original.ShallowClone();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			if (ReferenceEquals(srcGo, null)) srcGo = srcComp.gameObject;

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> clones = new List<Component>();
			GameObject root = CopyTree(srcGo, null, map, clones);
			root.m_name = srcGo.m_name + "(Clone)";
			foreach (Component c in clones) RemapFields(c, map);

			if (root.activeInHierarchy) PlayerLoopHost.ActivationChanged(root, true);
			return ReferenceEquals(srcComp, null) ? (Object)root : (Object)map[srcComp];
		}

		static GameObject CopyTree(GameObject src, GameObject parentCopy, Dictionary<object, object> map, List<Component> clones)
		{
			GameObject go = new GameObject(src.m_name);
			go.m_activeSelf = src.m_activeSelf;
			Transform t = go.m_transform, st = src.m_transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = go;
			map[st] = t;
			if (!ReferenceEquals(parentCopy, null))
			{
				t.m_parent = parentCopy.m_transform;
				parentCopy.m_transform.m_children.Add(t);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform || !Object.IsAlive(c)) continue;
				// MemberwiseClone copies every field as it stands, private and non-serialized ones
				// included. Any reference that RemapFields does not re-point stays shared between
				// the original and the copy, such as a dictionary or an instance of a class
				// without [Serializable]. Unity's Instantiate copies only serialized fields and
				// leaves the others at the values their constructor and field initializers give.
				Component copy = (Component)c.ShallowClone();
				copy.m_gameObject = go;
				MonoBehaviour mb = copy as MonoBehaviour;
				if (!ReferenceEquals(mb, null))
				{
					mb.m_awoken = false;
					mb.m_started = false;
					mb.m_onEnabled = false;
					PlayerLoopHost.s_behaviours.Add(mb);
				}
				go.m_components.Add(copy);
				map[c] = copy;
				clones.Add(copy);
			}
			foreach (Transform child in st.m_children.ToArray())
				if (Object.IsAlive(child)) CopyTree(child.gameObject, go, map, clones);
			return go;
		}

		static void RemapFields(object target, Dictionary<object, object> map)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(target);
					object nv = CopyValue(v, map, 0);
					if (!ReferenceEquals(v, nv)) f.SetValue(target, nv);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null) return null;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			if (v is Object) return v;
			Type vt = v.GetType();
			if (vt.IsValueType || v is string) return v;
			Delegate d = v as Delegate;
			if (d != null) return RebindDelegate(d, map);
			if (depth > 7) return v;
			if (vt.IsArray)
			{
				Array src = (Array)v;
				if (src.Rank != 1) return v;
				Array copy = (Array)src.Clone();
				map[v] = copy;
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(vt);
				map[v] = copy;
				foreach (object item in src) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (vt.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable) && vt.Assembly != typeof(object).Assembly)
			{
				object copy = s_memberwiseClone.Invoke(v, null);
				map[v] = copy;
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object fv = f.GetValue(copy);
						object nv = CopyValue(fv, map, depth + 1);
						if (!ReferenceEquals(fv, nv)) f.SetValue(copy, nv);
					}
				}
				return copy;
			}
			return v;
		}

		// A delegate on a component of the copied tree calls the copy's method instead.
		static Delegate RebindDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate[] parts = d.GetInvocationList();
			bool changed = false;
			for (int i = 0; i < parts.Length; i++)
			{
				object target = parts[i].Target;
				object mapped;
				if (target != null && map.TryGetValue(target, out mapped))
				{
					parts[i] = Delegate.CreateDelegate(parts[i].GetType(), mapped, parts[i].Method);
					changed = true;
				}
			}
			return changed ? Delegate.Combine(parts) : d;
		}
	}
}

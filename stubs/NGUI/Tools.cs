// Stand-in for NGUI (Tasharen Entertainment's UI kit for Unity), written for this project from its callers in src/:
// only the members the game calls. Helpers: EventDelegate, RealTime, NGUITools, NGUIMath.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A call to make later: a delegate, or a method of a behaviour by name with its parameters
// (the game sets parameters[i].value, e.g. the tween that finished).
public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public object value;
	}

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	Parameter[] mParameters;
	MethodInfo mMethod;
	bool mCached = false;

	// dropped from its list once it has run
	internal bool oneShot = false;

	public EventDelegate(Callback call)
	{
		mCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	bool isValid
	{
		get { return mCallback != null || (!ReferenceEquals(mTarget, null) && !string.IsNullOrEmpty(mMethodName)); }
	}

	// one slot per parameter of the method
	public Parameter[] parameters
	{
		get
		{
			Cache();
			return mParameters;
		}
	}

	void Cache()
	{
		if (mCached)
			return;
		mCached = true;
		if (mCallback != null || ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName))
		{
			mParameters = new Parameter[0];
			return;
		}

		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		for (System.Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			mMethod = t.GetMethod(mMethodName, flags | BindingFlags.DeclaredOnly);

		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			mParameters = new Parameter[0];
			return;
		}

		mParameters = new Parameter[mMethod.GetParameters().Length];
		for (int i = 0; i < mParameters.Length; ++i)
			mParameters[i] = new Parameter();
	}

	// runs the call; false when there is nothing to run (no method, or its behaviour was destroyed)
	bool Execute()
	{
		if (mCallback != null)
		{
			if (!ReferenceEquals(mTarget, null) && mTarget == null)
				return false;
			mCallback();
			return true;
		}

		Cache();
		if (mMethod == null || mTarget == null)
			return false;

		object[] args = null;
		if (mParameters.Length > 0)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < mParameters.Length; ++i)
				args[i] = mParameters[i].value;
		}
		mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	bool Same(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	bool Same(EventDelegate del)
	{
		if (del.mCallback != null)
			return Same(del.mCallback);
		return mCallback == null && ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
	}

	static internal bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.isValid)
					return true;
			}
		}
		return false;
	}

	// runs every delegate of the list in order; one-shot ones are removed after running
	static internal void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;

		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();

				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	static public EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	static public EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
			return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Same(callback))
				return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	static public void Add(List<EventDelegate> list, EventDelegate ev)
	{
		Add(list, ev, ev.oneShot);
	}

	// adds a copy (same method and parameters) unless the list already calls that method
	static public void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null)
			return;
		if (ev.mCallback != null)
		{
			Add(list, ev.mCallback, oneShot);
			return;
		}
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Same(ev))
				return;
		}
		EventDelegate copy = new EventDelegate(ev.mTarget, ev.mMethodName);
		copy.oneShot = oneShot;
		if (ev.mCached)
		{
			copy.mCached = true;
			copy.mMethod = ev.mMethod;
			copy.mParameters = ev.mParameters;
		}
		list.Add(copy);
	}
}

// Time that runs whatever the time scale (NGUI's tweens and springs run on it).
public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUITools
{
	// detaches and destroys every child
	static public void DestroyChildren(this Transform t)
	{
		while (t.childCount != 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null, false);
			Object.Destroy(child.gameObject);
		}
	}
}

public static class NGUIMath
{
	// where the pivot sits inside a widget: x 0 (left) .. 1 (right), y 0 (bottom) .. 1 (top)
	static internal Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;

		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		else v.x = 0f;

		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		else v.y = 0f;

		return v;
	}

	// the box around every active widget under relativeTo, in relativeTo's own space
	static public Bounds CalculateRelativeWidgetBounds(Transform relativeTo)
	{
		UIWidget[] widgets = relativeTo.GetComponentsInChildren<UIWidget>();
		bool any = false;
		Vector3 vMin = Vector3.zero;
		Vector3 vMax = Vector3.zero;

		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled)
				continue;

			Vector2 offset = w.pivotOffset;
			float x0 = -offset.x * w.width;
			float y0 = -offset.y * w.height;
			float x1 = x0 + w.width;
			float y1 = y0 + w.height;
			Vector3[] corners = { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };

			for (int c = 0; c < 4; ++c)
			{
				Vector3 p = corners[c];
				for (Transform t = w.transform; t != null && t != relativeTo; t = t.parent)
					p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);

				if (!any)
				{
					any = true;
					vMin = p;
					vMax = p;
				}
				else
				{
					vMin = Vector3.Min(vMin, p);
					vMax = Vector3.Max(vMax, p);
				}
			}
		}

		if (!any)
			return new Bounds(Vector3.zero, Vector3.zero);

		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}

	// the share of the way a spring covers in deltaTime
	static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i)
			cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	static internal Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}
}

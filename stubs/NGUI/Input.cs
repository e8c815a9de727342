// Stand-in for NGUI (Tasharen Entertainment's UI kit for Unity), written for this project from its callers in src/:
// only the members the game calls. Input: UICamera, UIEventListener, UIToggle, UIInput, UIDragDropItem.
// There is no screen or pointer here: events reach objects through UICamera.Notify (as the game's tutorials send
// "OnClick"), which sends the message to the object's behaviours.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// one pointer (mouse or finger) and what it is over
	public class MouseOrTouch
	{
		public Vector2 pos;
		public GameObject current;
	}

	// the pointer of the event being handled (the mouse when no event is)
	static public MouseOrTouch currentTouch = new MouseOrTouch();
	static public Vector2 lastEventPosition = Vector2.zero;

	// the layers whose objects receive events (0: the user can't touch anything)
	public LayerMask eventReceiverMask = -1;

	// finds what the pointer is over: nothing is drawn on a machine with no screen, so it is over nothing
	static public void Raycast(MouseOrTouch touch)
	{
		touch.current = null;
		lastEventPosition = touch.pos;
	}

	// sends an event (e.g. "OnClick") to the behaviours of an active object, as the pointer would
	static public void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null)
			onPress(gameObject, isPressed);
	}

	// the object's listener, added the first time
	static public UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIToggle : MonoBehaviour
{
	// the toggles that are enabled (a group is looked up among them)
	static List<UIToggle> s_list = new List<UIToggle>();

	// the toggle whose onChange delegates are running
	static public UIToggle current;

	// toggles of the same non-zero group are exclusive: checking one unchecks the others
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted)
				startsActive = value;
			else if (group == 0 || value || optionCanBeNone)
				Set(value);
		}
	}

	void OnEnable()
	{
		s_list.Add(this);
	}

	void OnDisable()
	{
		s_list.Remove(this);
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled)
			value = !value;
	}

	void Set(bool state)
	{
		// before Start it only records the value (Start sets it and runs onChange)
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			return;
		}
		if (mIsActive == state)
			return;

		if (group != 0 && state)
		{
			for (int i = 0; i < s_list.Count; )
			{
				UIToggle other = s_list[i];
				if (other != this && other.group == group)
					other.Set(false);
				if (s_list.Count > i && s_list[i] == other)
					++i;
			}
		}

		mIsActive = state;

		if (current == null)
		{
			current = this;
			if (EventDelegate.IsValid(onChange))
				EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UIInput : MonoBehaviour
{
	// the label that shows what was typed
	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";

	void Awake()
	{
		if (label == null)
			label = GetComponentInChildren<UILabel>();
	}

	// what was typed: shown on the label, onChange runs when it changes
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null)
				value = "";
			if (mValue == value)
				return;

			mValue = value;
			if (label != null)
				label.text = value;

			if (EventDelegate.IsValid(onChange))
				EventDelegate.Execute(onChange);
		}
	}
}

// An object the player drags and drops onto another (the drop surface becomes its parent).
public class UIDragDropItem : MonoBehaviour
{
	// can the item be dragged now
	public bool interactable = true;

	protected Transform mParent;
	protected bool mDragging = false;

	protected virtual void OnDisable()
	{
		if (mDragging)
			StopDragging(null);
	}

	// drag messages (sent by the pointer through UICamera.Notify)
	protected virtual void OnDragStart()
	{
		if (!interactable || !enabled || mDragging)
			return;
		mDragging = true;
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (mDragging)
			transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected virtual void OnDragEnd()
	{
		if (mDragging)
			StopDragging(UICamera.currentTouch.current);
	}

	public void StopDragging(GameObject surface)
	{
		mDragging = false;
		OnDragDropRelease(surface);
	}

	protected virtual void OnDragDropStart()
	{
		mParent = transform.parent;
	}

	// dropped on a surface: the surface becomes the parent; dropped on nothing: back to where it came from
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (surface != null)
		{
			transform.parent = surface.transform;
			Vector3 pos = transform.localPosition;
			pos.z = 0f;
			transform.localPosition = pos;
		}
		else
		{
			transform.parent = mParent;
		}
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd()
	{
	}
}

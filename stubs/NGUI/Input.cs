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
}

public class UIToggle : MonoBehaviour
{
	// the toggle whose onChange delegates are running
	static public UIToggle current;

	bool startsActive = false;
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
			else
				Set(value);
		}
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
	public List<EventDelegate> onChange = new List<EventDelegate>();
}

// An object the player drags and drops onto another: there is no pointer here, so no drag ever starts.
public class UIDragDropItem : MonoBehaviour
{
	// can the item be dragged now
	public bool interactable = true;

	protected virtual void OnDisable()
	{
	}

	protected virtual void OnDragDropStart()
	{
	}

	protected virtual void OnDragDropEnd()
	{
	}
}

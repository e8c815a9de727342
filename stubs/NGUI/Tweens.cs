// Stand-in for NGUI (Tasharen Entertainment's UI kit for Unity), written for this project from its callers in src/:
// only the members the game calls. Tweens: UITweener, TweenPosition, TweenAlpha, SpringPanel, SpringPosition,
// AnimationOrTween.Direction. They are MonoBehaviours: the engine stand-in's player loop calls their Update, which
// moves the value over time and, at the end, disables the tween and runs its onFinished delegates.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1,
	}
}

public abstract class UITweener : MonoBehaviour
{
	// the tween whose onFinished delegates are running
	static UITweener current;

	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	// change of the factor per second: +1/duration forward, -1/duration in reverse
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	// 0 at the start, 1 at the end
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public Direction direction
	{
		get { return amountPerDelta < 0f ? Direction.Reverse : Direction.Forward; }
	}

	void Start()
	{
		Update();
	}

	void Update()
	{
		// NGUI tweens ignore the time scale by default: they run on real time
		float delta = RealTime.deltaTime;
		mFactor += amountPerDelta * delta;

		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;

			if (current != this)
			{
				UITweener before = current;
				current = this;

				// one-shot delegates are dropped, the others stay for the next run
				List<EventDelegate> finished = onFinished;
				onFinished = new List<EventDelegate>();
				EventDelegate.Execute(finished);
				for (int i = 0; i < finished.Count; ++i)
				{
					EventDelegate ed = finished[i];
					if (ed != null && !ed.oneShot)
						EventDelegate.Add(onFinished, ed, ed.oneShot);
				}

				current = before;
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
			mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	internal abstract void OnUpdate(float factor, bool isFinished);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	internal override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenAlpha : UITweener
{
	float from = 1f;
	float to = 1f;

	// sets the alpha of the widget or panel on the same object
	internal override void OnUpdate(float factor, bool isFinished)
	{
		float value = Mathf.Lerp(from, to, factor);
		UIWidget w = GetComponent<UIWidget>();
		if (w != null)
		{
			w.alpha = value;
			return;
		}
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
			p.alpha = value;
	}
}

// Springs a scroll view's panel to a position: the panel moves, its clip region moves the other way.
public class SpringPanel : MonoBehaviour
{
	Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update()
	{
		float delta = RealTime.deltaTime;
		Vector3 before = transform.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);

		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}

		transform.localPosition = after;

		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 offset = after - before;
			Vector2 cr = panel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			panel.clipOffset = cr;
		}
	}

	static public SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

// Springs an object's local position to a target.
public class SpringPosition : MonoBehaviour
{
	Vector3 target = Vector3.zero;
	float strength = 10f;

	void Update()
	{
		float delta = RealTime.deltaTime;
		Vector3 after = NGUIMath.SpringLerp(transform.localPosition, target, strength, delta);
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
	}

	static public SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
			sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

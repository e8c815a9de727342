/*
 * Subclasses store a target through the setTarget delegate and provide Capture and Apply. Begin
 * reuses or adds the component, then either applies the end value and finishes at once, or
 * captures the start and restarts the timer. Update applies DampCurve(rate) each frame and
 * finishes once the rate reaches 1.
 */
using UnityEngine;

// 移至目標 (TTPosition, TTScale, TTRotation 共用): 由目前的值過渡到目標值.
// 同一物件再次呼叫時沿用原本的元件, 改為新目標, 兩次的 onFinish 都會在抵達時呼叫.
public abstract class TTBase : MonoBehaviour
{
	private float m_time;
	private float m_t;
	private GameObjectDelegate m_onFinish;

	private void Update()
	{
		m_t += Time.deltaTime;
		float rate = (m_t / m_time);
		bool finished = false;
		if (rate >= 1)
		{
			rate = 1;
			finished = true;
		}

		Apply(Utils.DampCurve(rate));

		if (finished)
		{
			Finish();
		}
	}

	private void Finish()
	{
		// The callbacks are taken and cleared before they run, so each runs once even if Finish is
		// reached again.
		GameObjectDelegate call = m_onFinish;
		m_onFinish = null;
		Destroy(this);
		if (call != null)
		{
			call(gameObject);
		}
	}

	// 記下起點, 之後 Apply(0..1) 由起點到目標
	protected abstract void Capture();
	protected abstract void Apply(float rate);

	protected static void Begin<T>(GameObject go, float time, GameObjectDelegate onFinish, bool immediate, System.Action<T> setTarget) where T : TTBase
	{
		T script = go.GetComponent<T>();
		// The immediate path also fires callbacks that are still waiting from an earlier Begin on
		// the same component.
		if (time <= 0f || immediate || !go.activeInHierarchy)
		{
			if (script == null)
			{
				script = go.AddComponent<T>();
			}
			setTarget(script);
			script.Apply(1f);
			script.m_onFinish += onFinish;
			script.Finish();
			return;
		}

		if (script == null)
		{
			script = go.AddComponent<T>();
		}
		setTarget(script);
		// The start is taken from the current value, so a second Begin during a move continues
		// smoothly from wherever the object is now.
		script.Capture();
		script.m_time = time;
		script.m_t = 0f;
		script.m_onFinish += onFinish;
	}
}

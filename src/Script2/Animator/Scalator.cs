/*
 * Scales the object uniformly in a straight line from initScale to targetScale over time, then
 * calls onFinish and removes itself. When ignoreTimeScale is set, RealTime.deltaTime is used
 * instead of Time.deltaTime.
 */
using UnityEngine;

public class Scalator : MonoBehaviour
{
	private float m_initScale;
	private float m_scaleDiff;
	private float m_time;
	private bool m_ignoreTimeScale;
	private VoidDelegate 	m_onFinish;

	private float m_t;

	private void Update()
	{
		m_t += m_ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		// With an initial scale of 1, a target of 2 and a time of 0.5, at m_t 0.25 the rate is 0.5
		// and the scale is 1.5.
		float rate = (m_t / m_time);
		bool finished = false;
		if (rate >= 1)
		{
			rate = 1;
			finished = true;
		}

		float currScale = m_initScale + m_scaleDiff * rate;
		transform.localScale = Utils.ToVector3(currScale);

		if (finished)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}
			
			Destroy(this);
		}
	}

	public void Begin(float initScale, float targetScale, float time, bool ignoreTimeScale, VoidDelegate onFinish)
	{
		m_initScale = initScale;
		m_scaleDiff = targetScale - initScale;

		m_time = time;
		m_ignoreTimeScale = ignoreTimeScale;

		m_onFinish = onFinish;

		// The initial scale is applied now, before the first Update runs.
		transform.localScale = Utils.ToVector3(initScale);
	}

	public static void Begin(GameObject go, float initScale, float targetScale, float time, bool ignoreTimeScale, VoidDelegate onFinish)
	{
		Scalator scalator = go.AddComponent<Scalator>();
		scalator.Begin(initScale, targetScale, time, ignoreTimeScale, onFinish);
	}

	public static void Begin(GameObject go, float initScale, float targetScale, float time, VoidDelegate onFinish)
	{
		// This overload always uses scaled time.
		Begin(go, initScale, targetScale, time, false, onFinish);
	}
}

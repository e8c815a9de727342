/*
 * Fades the UIWidget on the same GameObject from a start alpha to a target alpha over a set time,
 * then runs an optional callback and removes itself. The static Begin adds the component and hands
 * off to the instance Begin, which stores the start value and the difference. Update then grows
 * the elapsed time each frame and caps the rate at 1.
 */
using UnityEngine;

public class Alphator : MonoBehaviour
{
	private float m_initAlpha;
	private float m_alphaDiff;
	private float m_time;
	private VoidDelegate 	m_onFinish;

	private UIWidget m_widget;

	private float m_t;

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

		float currAlpha = m_initAlpha + m_alphaDiff * rate;
		m_widget.alpha = currAlpha;

		if (finished)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}
			
			Destroy(this);
		}
		
	}

	public void Begin(float initAlpha, float targetAlpha, float time, VoidDelegate onFinish)
	{
		m_initAlpha = initAlpha;
		m_alphaDiff = targetAlpha - initAlpha;

		m_time = time;

		m_onFinish = onFinish;

		m_widget = GetComponent<UIWidget>();

		// With no widget there is nothing to fade, so the callback runs at once and the component
		// removes itself before Update can touch a null widget.
		if (m_widget == null)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}
			
			Destroy(this);
		}
		else
		{
			m_widget.alpha = initAlpha;
		}
	}

	public static void Begin(GameObject go, float initAlpha, float targetAlpha, float time, VoidDelegate onFinish = null)
	{
		Alphator alphator = go.AddComponent<Alphator>();
		alphator.Begin(initAlpha, targetAlpha, time, onFinish);
	}
}

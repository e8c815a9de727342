/*
 * Tweens the UIWidget's color from a start color to a target color over a set time, then runs an
 * optional callback and removes itself. The static Begin adds the component and calls the instance
 * Begin. Update adds difference times rate, capped at 1, to the start color, component by
 * component.
 */
using UnityEngine;

public class Colorizer : MonoBehaviour
{
	private Color m_initColor;
	private Color m_colorDiff;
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

		Color currColor = m_initColor + m_colorDiff * rate;
		m_widget.color = currColor;

		if (finished)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}
			
			Destroy(this);
		}
		
	}

	public void Begin(Color initColor, Color targetColor, float time, VoidDelegate onFinish)
	{
		m_initColor = initColor;
		m_colorDiff = targetColor - initColor;

		m_time = time;

		m_onFinish = onFinish;

		m_widget = GetComponent<UIWidget>();

		// With no widget there is nothing to tint, so the callback runs at once and the component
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
			m_widget.color = initColor;
		}
	}

	public static void Begin(GameObject go, Color initColor, Color targetColor, float time, VoidDelegate onFinish = null)
	{
		Colorizer colorizer = go.AddComponent<Colorizer>();
		colorizer.Begin(initColor, targetColor, time, onFinish);
	}
}

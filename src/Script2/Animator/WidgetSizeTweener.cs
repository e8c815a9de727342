/*
 * Resizes a UIWidget over time. Begin records its current width and height plus the targets, and
 * Update interpolates both by elapsed time, rounds to whole pixels and removes the component once
 * rate reaches 1. It adds no component itself, so the caller adds it and calls Begin before the
 * first Update, which reads m_widget.
 */
using UnityEngine;

// 改變 UIWidget 的寬高
public class WidgetSizeTweener : MonoBehaviour
{
	private UIWidget m_widget;
	private int m_initWidth;
	private int m_initHeight;
	private int m_targetWidth;
	private int m_targetHeight;
	private float m_time;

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

		m_widget.width = Utils.RoundToInt(Utils.Lerp(m_initWidth, m_targetWidth, rate));
		m_widget.height = Utils.RoundToInt(Utils.Lerp(m_initHeight, m_targetHeight, rate));

		if (finished)
		{
			Destroy(this);
		}
	}

	public void Begin(UIWidget widget, float time, int width, int height)
	{
		m_widget = widget;
		m_initWidth = widget.width;
		m_initHeight = widget.height;
		m_targetWidth = width;
		m_targetHeight = height;
		m_time = time;
	}
}

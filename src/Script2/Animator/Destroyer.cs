/*
 * Animates a transform's local position, uniform scale and, if a UIWidget is present, its alpha
 * toward target values over a duration. It then runs an optional callback and destroys the whole
 * GameObject. The static Begin adds the component and captures the start values. m_destroyed makes
 * the callback run only once.
 */
using UnityEngine;

public class Destroyer : MonoBehaviour
{
	private Vector3				   m_initPos;
	private Vector3				   m_targetPos;
	
	private float				   m_initScale;
	private float				   m_targetScale;
	
	private float				   m_initAlpha;
	private float				   m_targetAlpha;

	private UIWidget			   m_widget;
	
	private VoidDelegate		   m_onFinish;
	
	private float 				   m_duration;
	
	private float 					m_t;

	private bool					m_destroyed;

	public void Begin(Vector3 targetPos, float targetScale, float targetAlpha, float duration, VoidDelegate onFinish)
	{
		m_initPos = transform.localPosition;
		m_targetPos = targetPos;
		
		m_initScale = transform.localScale.ToFloat();
		m_targetScale = targetScale;

		m_widget = GetComponent<UIWidget>();
		
		if (m_widget != null)
		{
			m_initAlpha = m_widget.alpha;
			m_targetAlpha = targetAlpha;
		}

		m_onFinish = onFinish;
		
		m_duration = duration;
		m_t = 0;
	}

	private void OnDisable()
	{
		// Destroying the GameObject also disables this component, so the flag stops that later
		// OnDisable from calling the callback a second time. If the object is disabled before the
		// tween ends, the callback still runs and the object is destroyed.
		if (!m_destroyed)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}

			m_destroyed = true;
			Destroy(gameObject);
		}
	}

	private void Update()
	{
		m_t += Time.deltaTime;

		// The rate is capped at 1: with a duration of 0.5 and m_t at 0.6 it is 1, so every value
		// lands exactly on its target.
		float rate = Utils.Min<float>((m_t /  m_duration), 1f);

		transform.localPosition = Utils.Lerp(m_initPos, m_targetPos, rate);
		transform.localScale = Utils.Lerp(m_initScale, m_targetScale, rate).ToVector3();

		if (m_widget != null)
		{
			m_widget.alpha = Utils.Lerp(m_initAlpha, m_targetAlpha, rate);
		}
		
		if (m_t >= m_duration)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}

			m_destroyed = true;
			Destroy(gameObject);
		}
	}

	public static Destroyer Begin(Transform target, Vector3 targetPos, float targetScale, float targetAlpha, float duration, VoidDelegate onFinish = null)
	{
		Destroyer destroyer = target.gameObject.AddComponent<Destroyer>();
		
		destroyer.Begin(targetPos, targetScale, targetAlpha, duration, onFinish);
		
		return destroyer;
	}
}

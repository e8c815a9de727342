/*
 * Layer_0 shows or hides the object through SetActive. BeginTweenScale eases localScale toward a
 * target over time in Update, following DampCurve.
 */
using UnityEngine;

// 控制清單中的物件是否顯示 (篩選用, 之後由 UIGrid 重新排列), 以及縮放過渡
public class ActiveControl : MonoBehaviour
{
	private bool m_layer0 = true;

	private Vector3 m_initScale;
	private Vector3 m_targetScale;
	private float m_scaleTime;
	private float m_scaleT;
	private bool m_scaling;

	public bool Layer_0
	{
		get { return m_layer0; }
		set
		{
			m_layer0 = value;
			gameObject.SetActive(m_layer0);
		}
	}

	public void BeginTweenScale(float time, Vector3 scale)
	{
		// Update never runs on an inactive object, so a zero time or a hidden object snaps
		// straight to the target.
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			transform.localScale = scale;
			m_scaling = false;
			return;
		}
		m_initScale = transform.localScale;
		m_targetScale = scale;
		m_scaleTime = time;
		m_scaleT = 0f;
		m_scaling = true;
	}

	private void Update()
	{
		if (m_scaling)
		{
			m_scaleT += Time.deltaTime;
			float rate = Utils.Saturate(m_scaleT / m_scaleTime);
			transform.localScale = Utils.Lerp(m_initScale, m_targetScale, Utils.DampCurve(rate));
			// The tween stops on the frame where the clamped rate reaches 1.
			m_scaling = rate < 1f;
		}
	}

	private void OnDisable()
	{
		if (m_scaling)
		{
			// If the object is hidden during a tween, it jumps to the target scale, so it never
			// stays at a scale partway through.
			transform.localScale = m_targetScale;
			m_scaling = false;
		}
	}
}

/*
 * Wobbles localPosition around a given point with two sine waves, can also swell the uniform
 * scale, and at the end restores the point (and the initial scale when scaling), calls onFinish
 * and removes itself. One static Begin moves position only, while the other always scales.
 */
using UnityEngine;

// 震動: 在初始位置附近來回晃動 (可選擇同時縮放), 結束時回到初始位置與縮放
public class Shaker : MonoBehaviour
{
	private Vector3 m_initPos;
	private float m_initScale;
	private float m_degree;			// 位移幅度
	private float m_scaleRatio;		// 縮放到初始縮放的幾倍 (中途最大, 結束時回到初始)
	private bool m_scaling;
	private float m_frequency;
	private bool m_decay;			// 幅度隨時間遞減
	private float m_time;
	private VoidDelegate 	m_onFinish;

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

		if (finished)
		{
			// The resting point is set on the last frame instead of the final sine offset.
			transform.localPosition = m_initPos;
			if (m_scaling)
			{
				transform.localScale = Utils.ToVector3(m_initScale);
			}

			if (m_onFinish != null)
			{
				m_onFinish();
			}
			
			Destroy(this);
			return;
		}

		// With decay on, degree 10 at rate 0.25 gives an amplitude of 7.5.
		float amplitude = m_decay ? m_degree * (1f - rate) : m_degree;
		float phase = 2f * Mathf.PI * m_frequency * m_t;
		// The y wave runs 1.3 times faster with a 0.5 radian shift, so the path is not a straight
		// diagonal. At 2 Hz and m_t 0.25, the x phase is π.
		transform.localPosition = m_initPos + new Vector3(Mathf.Sin(phase), Mathf.Sin(phase * 1.3f + 0.5f), 0f) * amplitude;
		if (m_scaling)
		{
			// The bump is 0 at the start and end and 1 halfway through. With initScale 2 and a
			// ratio of 1.5, the scale at rate 0.5 is 3.
			float bump = Mathf.Sin(Mathf.PI * rate);
			transform.localScale = Utils.ToVector3(m_initScale * Utils.Lerp(1f, m_scaleRatio, bump));
		}
	}

	public void Begin(Vector3 initPos, float initScale, float degree, float scaleRatio, bool scaling, float frequency, bool decay, float time, VoidDelegate onFinish)
	{
		m_initPos = initPos;
		m_initScale = initScale;
		m_degree = degree;
		m_scaleRatio = scaleRatio;
		m_scaling = scaling;
		m_frequency = frequency;
		m_decay = decay;

		m_time = time;

		m_onFinish = onFinish;
	}

	public static void Begin(GameObject go, Vector3 initPos, float degree, float frequency, bool decay, float time, VoidDelegate onFinish)
	{
		Shaker shaker = go.AddComponent<Shaker>();
		// Scaling is off, so the initial scale of 1 and ratio of 1 never touch localScale.
		shaker.Begin(initPos, 1f, degree, 1f, false, frequency, decay, time, onFinish);
	}

	public static void Begin(GameObject go, Vector3 initPos, float initScale, float degree, float scaleRatio, float frequency, bool decay, float time, VoidDelegate onFinish)
	{
		Shaker shaker = go.AddComponent<Shaker>();
		shaker.Begin(initPos, initScale, degree, scaleRatio, true, frequency, decay, time, onFinish);
	}
}

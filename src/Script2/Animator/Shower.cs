/*
 * Brings the object from `from` to `to` during the first 30% of the time, easing with DampCurve,
 * holds it there until the time is up, then calls onFinish with the object and removes itself.
 */
using UnityEngine;

// 展示卡片: 由起點拉到展示位置, 停留到時間結束後通知
public class Shower : MonoBehaviour
{
	private const float c_moveRate = 0.3f;	// 前段用來移動的時間比例

	private Vector3 m_from;
	private Vector3 m_to;
	private float m_time;
	private GameObjectDelegate m_onFinish;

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

		// With a time of 2 and m_t 0.3, the rate is 0.15 and the move fraction is DampCurve(0.5).
		// From a rate of 0.3 onward, the saturated value is 1 and the object stays at `to`.
		float moveRate = Utils.DampCurve(Utils.Saturate(rate / c_moveRate));
		transform.localPosition = Utils.Lerp(m_from, m_to, moveRate);

		if (finished)
		{
			if (m_onFinish != null)
			{
				m_onFinish(gameObject);
			}

			Destroy(this);
		}
	}

	public void Begin(Vector3 from, Vector3 to, float time, GameObjectDelegate onFinish)
	{
		m_from = from;
		m_to = to;
		m_time = time;
		m_onFinish = onFinish;

		transform.localPosition = from;
	}

	public static Shower Begin(Transform target, Vector3 from, Vector3 to, float time, GameObjectDelegate onFinish)
	{
		Shower shower = target.gameObject.AddComponent<Shower>();
		shower.Begin(from, to, time, onFinish);
		return shower;
	}
}

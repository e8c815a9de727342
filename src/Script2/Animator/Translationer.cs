/*
 * Moves an object's local position from a start to a target over a set time. The static Begin adds
 * a Translationer component and configures it. Update advances the elapsed time each frame and
 * shapes the progress with GetCurve. At the end the component runs the finish callback and removes
 * itself, leaving the GameObject in place. Each call adds its own component, so two moves started
 * on one object both write its position every frame.
 */
using UnityEngine;

// 位移的過渡曲線
public enum TransitionMethod
{
	TM_Linear,
	TM_Damping01,			// 先快後慢
	TM_Damping02,			// 先快後慢 (較強)
	TM_ReverseDamping01,	// 先慢後快
	TM_ReverseDamping02,	// 先慢後快 (較強)
}

public class Translationer : MonoBehaviour
{
	private Vector3 m_initPos;
	private Vector3 m_posDiff;
	private float m_time;
	private TransitionMethod m_method;
	private VoidDelegate 	m_onFinish;

	private float m_t;

	private void Update()
	{
		m_t += Time.deltaTime;
		float rate = (m_t / m_time);
		bool finished = false;
		// Clamping rate at 1 makes the last frame land exactly on the target before finishing.
		if (rate >= 1)
		{
			rate = 1;
			finished = true;
		}

		transform.localPosition = m_initPos + m_posDiff * GetCurve(m_method, rate);

		if (finished)
		{
			if (m_onFinish != null)
			{
				m_onFinish();
			}
			
			Destroy(this);
		}
	}

	/// <summary>
	/// The damping curves mirror the reverse ones: 1 minus the same power of 1 - rate. Linear and
	/// any unlisted method return rate unchanged.
	/// </summary>
	public static float GetCurve(TransitionMethod method, float rate)
	{
		switch (method)
		{
			case TransitionMethod.TM_Damping01:			return 1f - Utils.Pow(1f - rate, 2f);
			case TransitionMethod.TM_Damping02:			return 1f - Utils.Pow(1f - rate, 4f);
			case TransitionMethod.TM_ReverseDamping01:	return Utils.Pow(rate, 2f);
			case TransitionMethod.TM_ReverseDamping02:	return Utils.Pow(rate, 4f);
		}
		return rate;
	}

	public void Begin(Vector3 initPos, Vector3 targetPos, float time, TransitionMethod method, VoidDelegate onFinish)
	{
		m_initPos = initPos;
		m_posDiff = targetPos - initPos;

		m_time = time;
		m_method = method;

		m_onFinish = onFinish;

		// Places the object at the start right away, so it does not show its old position until
		// the first Update.
		transform.localPosition = initPos;
	}

	public static void Begin(GameObject go, Vector3 initPos, Vector3 targetPos, float time, TransitionMethod method = TransitionMethod.TM_Linear, VoidDelegate onFinish = null)
	{
		Translationer translationer = go.AddComponent<Translationer>();
		translationer.Begin(initPos, targetPos, time, method, onFinish);
	}

	public static void Begin(GameObject go, Vector3 initPos, Vector3 targetPos, float time, VoidDelegate onFinish)
	{
		Begin(go, initPos, targetPos, time, TransitionMethod.TM_Linear, onFinish);
	}
}

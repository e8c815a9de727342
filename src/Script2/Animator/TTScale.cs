/*
 * Uniform-scale tween built on TTBase. Capture reads the current scale through Utils.XYToFloat as
 * the start, and Apply moves linearly toward the target: from 1 to 2 at rate 0.25 gives 1.25,
 * which Utils.ToVector3 turns back into a scale.
 */
using UnityEngine;

public class TTScale : TTBase
{
	private float m_from;
	private float m_target;

	protected override void Capture()
	{
		m_from = Utils.XYToFloat(transform.localScale);
	}

	protected override void Apply(float rate)
	{
		transform.localScale = Utils.ToVector3(m_from + (m_target - m_from) * rate);
	}

	public static void Begin(GameObject go, float target, float time, GameObjectDelegate onFinish = null, bool immediate = false)
	{
		Begin<TTScale>(go, time, onFinish, immediate, delegate(TTScale s) { s.m_from = target; s.m_target = target; });
	}

	public static void Begin(GameObject go, float target, GameObjectDelegate onFinish, bool immediate)
	{
		Begin(go, target, InputManager.TransitionTime, onFinish, immediate);
	}
}

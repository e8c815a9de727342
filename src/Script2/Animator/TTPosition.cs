/*
 * Moves localPosition toward a target through TTBase. setTarget puts the target into both m_from
 * and m_target, so the immediate path lands exactly on it, while the timed path's Capture replaces
 * m_from with the current position. The second overload uses InputManager.TransitionTime.
 */
using UnityEngine;

public class TTPosition : TTBase
{
	private Vector3 m_from;
	private Vector3 m_target;

	protected override void Capture()
	{
		m_from = transform.localPosition;
	}

	protected override void Apply(float rate)
	{
		transform.localPosition = m_from + (m_target - m_from) * rate;
	}

	public static void Begin(GameObject go, Vector3 target, float time, GameObjectDelegate onFinish = null, bool immediate = false)
	{
		Begin<TTPosition>(go, time, onFinish, immediate, delegate(TTPosition s) { s.m_from = target; s.m_target = target; });
	}

	public static void Begin(GameObject go, Vector3 target, GameObjectDelegate onFinish, bool immediate)
	{
		Begin(go, target, InputManager.TransitionTime, onFinish, immediate);
	}
}

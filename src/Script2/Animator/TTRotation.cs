/*
 * Rotation tween built on TTBase. Capture records the object's current local rotation as the
 * start. Apply sets the rotation by spherical interpolation toward the target, and
 * Quaternion.Slerp clamps rate to 0..1.
 */
using UnityEngine;

public class TTRotation : TTBase
{
	private Quaternion m_from;
	private Quaternion m_target;

	protected override void Capture()
	{
		m_from = transform.localRotation;
	}

	protected override void Apply(float rate)
	{
		transform.localRotation = Quaternion.Slerp(m_from, m_target, rate);
	}

	public static void Begin(GameObject go, Quaternion target, float time, GameObjectDelegate onFinish, bool immediate)
	{
		Begin<TTRotation>(go, time, onFinish, immediate, delegate(TTRotation s) { s.m_from = target; s.m_target = target; });
	}

	public static void Begin(GameObject go, Quaternion target, GameObjectDelegate onFinish, bool immediate)
	{
		// Uses the shared InputManager.TransitionTime as the duration.
		Begin(go, target, InputManager.TransitionTime, onFinish, immediate);
	}
}

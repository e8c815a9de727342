/*
 * Turns the object around an axis from one angle to another, with optional easing. Begin adds the
 * component, and SetupRotation either finishes at once or stores the motion for Update. When time
 * runs out, the exact final angle is set, the callback runs, and the component removes itself.
 */
using UnityEngine;

// 繞軸旋轉 (由 WheelRotate 簡化而來)
public class Rotate : MonoBehaviour
{
	public enum Method
	{
		Linear,
		Damping_Type1,		// 先快後慢
		Damping_Type2,		// 慢-快-慢
	}

	private Vector3 m_axis;
	private float m_fromDegree;
	private float m_toDegree;
	private float m_time;
	private Method m_method;
	private GameObjectDelegate m_callBack;
	private float m_t;

	private void Update()
	{
		m_t += Time.deltaTime;
		if (m_t >= m_time)
		{
			// The exact final angle is set here, since m_t has passed m_time and the eased
			// fraction is never computed on this frame.
			transform.localRotation = Quaternion.AngleAxis(m_toDegree, m_axis);
			if (m_callBack != null)
			{
				m_callBack(gameObject);
			}
			Destroy(this);
		}
		else
		{
			// With time 2 and m_t 0.5, t is 0.25, so a Linear turn from 0 to 90 degrees is at
			// 22.5. Linear has no case, so t stays as it is.
			float t = m_t / m_time;
			switch (m_method)
			{
				case Method.Damping_Type1: t = Utils.DampCurve(t); break;
				case Method.Damping_Type2: t = Utils.SmoothStep(t); break;
			}
			float degree = m_fromDegree + (m_toDegree - m_fromDegree) * t;
			transform.localRotation = Quaternion.AngleAxis(degree, m_axis);
		}
	}

	public void SetupRotation(Vector3 axis, float degreeFrom, float degreeTo, float time, Method method, GameObjectDelegate callBack)
	{
		// With a zero time or an inactive object, Update would never run, so the final angle, the
		// callback and the self-removal all happen here.
		if (time <= 0f || !gameObject.activeInHierarchy)
		{
			transform.localRotation = Quaternion.AngleAxis(degreeTo, axis);
			if (callBack != null)
			{
				callBack(gameObject);
			}
			Destroy(this);
		}
		else
		{
			m_t = 0.0f;
			// The start angle is set now, so the object does not show its old rotation for a
			// frame.
			transform.localRotation = Quaternion.AngleAxis(degreeFrom, axis);

			m_axis = axis;
			m_fromDegree = degreeFrom;
			m_toDegree = degreeTo;
			m_time = time;
			m_method = method;
			m_callBack = callBack;
		}
	}

	public static Rotate Begin(Transform target, Vector3 axis, float degreeFrom, float degreeTo, float time, Method method, GameObjectDelegate callBack)
	{
		Rotate script = target.gameObject.AddComponent<Rotate>();
		script.SetupRotation(axis, degreeFrom, degreeTo, time, method, callBack);
		return script;
	}
}

/*
 * Spins a transform about a normalized local axis, starting at an initial angle and, after a start
 * delay, turning at a speed that grows by m_accelerate each second.
 */
using UnityEngine;

public class AC_Rotation : MonoBehaviour
{
	public Vector3 m_axis = new Vector3(0,1,0);
	public float m_startDelay;
	public float m_speed;
	public float m_accelerate;

	public float m_initialAngle;

	private float m_currentAngle;
	private float m_currentSpeed;

	private float m_t;

	private void Awake()
	{
		m_axis.Normalize();

		transform.localRotation = Quaternion.AngleAxis(m_initialAngle,m_axis);

		m_currentAngle = m_initialAngle;
		m_currentSpeed = m_speed;

		m_t = 0;
	}

	private void Update()
	{
		if (m_t >= m_startDelay)
		{
			m_currentSpeed += m_accelerate * Time.deltaTime;
			m_currentAngle += m_currentSpeed * Time.deltaTime;
			transform.localRotation = Quaternion.AngleAxis(m_currentAngle,m_axis);
		}
		else
		{
			m_t += Time.deltaTime;

			if (m_t >= m_startDelay)
			{
				// The part of the frame after the delay is applied at once so the start is not
				// lost: with delay 1 and m_t going from 0.98 to 1.01, 0.01 s of motion is added.
				float remain = m_t - m_startDelay;
				m_currentSpeed += m_accelerate * remain;
				m_currentAngle += m_currentSpeed * remain;
				transform.localRotation = Quaternion.AngleAxis(m_currentAngle,m_axis);
			}
		}
	}
}

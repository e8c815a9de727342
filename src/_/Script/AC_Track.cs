/*
 * Plays a Track_Vector3 on the local position, looping by subtracting the last node time when
 * m_loop is set. With no nodes, the position is left untouched.
 */
using UnityEngine;

public class AC_Track : MonoBehaviour
{
	public Track_Vector3							m_track;
	public bool										m_loop;

	private float 									m_t;
	private float 									m_time;

	private void Awake()
	{
		if (m_track.m_listNodes.Count > 0)
		{
			m_time = m_track.GetLastTime();
		}
	}

	private void Update()
	{
		m_t += Time.deltaTime;

		if (m_track.m_listNodes.Count > 0)
		{
			if (m_loop)
			{
				if (m_t > m_time)
				{
					m_t -= m_time;
				}
			}

			transform.localPosition = m_track.GetValue(m_t);
		}
	}
}

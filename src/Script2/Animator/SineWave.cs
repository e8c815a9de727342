/*
 * While enabled, offsets the position captured in OnEnable by m_amplify × sin(2π·f·t), along y or
 * along x, and restores that position in OnDisable.
 */
using UnityEngine;

// 待機時上下 (或左右) 緩慢浮動
public class SineWave : MonoBehaviour
{
	public float m_amplify = 5f;
	public float m_frequency = 0.2f;
	public bool m_horizontal = false;

	private Vector3 m_initPos;
	private float m_t;

	private void OnEnable()
	{
		m_initPos = transform.localPosition;
		m_t = 0f;
	}

	private void OnDisable()
	{
		transform.localPosition = m_initPos;
	}

	private void Update()
	{
		m_t += Time.deltaTime;
		// The defaults of 5 units and 0.2 Hz give one full swing every 5 seconds.
		float offset = m_amplify * Mathf.Sin(2f * Mathf.PI * m_frequency * m_t);
		transform.localPosition = m_initPos + (m_horizontal ? new Vector3(offset, 0f, 0f) : new Vector3(0f, offset, 0f));
	}
}

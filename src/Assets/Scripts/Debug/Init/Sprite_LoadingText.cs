/*
 * Shows a loading text whose trailing dots cycle through zero to three, changing once per second
 * of real time.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class Sprite_LoadingText : MonoBehaviour
{
	private string m_text;
	private float m_t = 0;
	private int m_index = 0;
	private float m_perioid = 1;

	public void SetText(string text)
	{
		m_text = text;
		GetComponent<UILabel>().text = text;
	}

	void Update()
	{
		string[] t = new string[] { "", ".", "..", "..." };
		m_t += RealTime.deltaTime;
		if (m_t > m_perioid)
		{
			m_t -= m_perioid;
			m_index = (m_index + 1) % 4;
			GetComponent<UILabel>().text = m_text + t[m_index];
		}
	}
}

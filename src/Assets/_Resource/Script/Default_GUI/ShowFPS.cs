/*
 * Every m_updateInterval seconds, rewrites the attached GUIText with a diagnostic readout: current
 * resolution, window size, DPI, an FPS estimate and each supported resolution.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class ShowFPS : MonoBehaviour {
	float m_t;
	public float m_updateInterval = 0.5f;
	// Use this for initialization
	void Start () {
		// Starting at the interval means the first Update passes the check, so the text appears on
		// the first frame.
		m_t = m_updateInterval;
	}
	
	// Update is called once per frame
	void Update () {
		m_t += Time.deltaTime;
		if( m_t > m_updateInterval )
		{
			string displayText = string.Empty;
			Resolution current = Screen.currentResolution;
			float dpi = Screen.dpi;
			displayText += "Resolution = (" + System.Convert.ToString(current.width) +", " + System.Convert.ToString(current.height) + ")\n";
			displayText += "Windows size = (" + System.Convert.ToString(Screen.width) +", " + System.Convert.ToString(Screen.height) + ")\n";
			displayText += "DPI = " + System.Convert.ToString(dpi) + "\n";
			// Uses only this frame's delta, not an average: a 0.02 s frame shows 50.
			displayText += "FPS = " + System.Convert.ToString(1.0f / Time.deltaTime) + "\n";
			displayText += "Supported Resolution:\n";
			Resolution[] supportedResolution = Screen.resolutions;
			foreach( Resolution r in supportedResolution )
			{
				displayText += "(" + System.Convert.ToString(r.width) + ", " + System.Convert.ToString(r.height) + ")\n";
			}

			GetComponent<GUIText>().text = displayText;
			// Subtracting keeps the leftover time: 0.53 against 0.5 carries 0.03 into the next
			// count.
			m_t -= m_updateInterval;
		}
	}
}

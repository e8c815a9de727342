/*
 * Caches the bar and label components from the assigned objects in Awake so SetProgress and
 * SetLabel can write them.
 */
using UnityEngine;

public class ProgressBarController : MonoBehaviour {
    public GameObject m_stringObject;
    public GameObject m_progressBarObject;

    private UIProgressBar m_progressBar;
    private UILabel m_label;

    void Awake() {
        if (m_progressBarObject != null) {
            m_progressBar = m_progressBarObject.GetComponent<UIProgressBar>();
        }
        if (m_stringObject != null) {
            m_label = m_stringObject.GetComponent<UILabel>();
        }
    }

    public void SetProgress(float progress) { 
        // Needs m_progressBarObject set with a UIProgressBar; otherwise the field stays null and
        // this throws.
        m_progressBar.value = progress;
    }

    public void SetLabel(string text) {
        m_label.text = text;
    }
}

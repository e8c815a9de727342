/*
 * Draws a target marker whose four corner sprites slide inward while the widget fades in over
 * m_aimedTime seconds. After that, the whole widget pulses its alpha in the same way as the source
 * marker.
 */
using UnityEngine;

public class Sprite_TargetCaster : MonoBehaviour
{
    UIWidget m_root;
    UISprite m_topLeft;
    UISprite m_topRight;
    UISprite m_bottomLeft;
    UISprite m_bottomRight;
    float m_t;
    bool m_aimed;

    float m_aimedTime = .8f;

    void Awake ()
    {
        m_root = GetComponent<UIWidget> ();
        m_topLeft = transform.Find ("TopLeft").GetComponent<UISprite> ();
        m_topRight = transform.Find ("TopRight").GetComponent<UISprite> ();
        m_bottomLeft = transform.Find ("BottomLeft").GetComponent<UISprite> ();
        m_bottomRight = transform.Find ("BottomRight").GetComponent<UISprite> ();

        // 124 equals 93 + 31, the offset Update computes when Utils.DampCurve returns 0, so the
        // corners start where the animation begins.
        float rootSize = 124.0f;
        m_topLeft.transform.localPosition = new Vector3 (-rootSize, rootSize, 0.0f);
        m_topRight.transform.localPosition = new Vector3 (rootSize, rootSize, 0.0f);
        m_bottomLeft.transform.localPosition = new Vector3 (-rootSize, -rootSize, 0.0f);
        m_bottomRight.transform.localPosition = new Vector3 (rootSize, -rootSize, 0.0f);

        m_t = 0.0f;
        m_aimed = false;
    }

    void Update ()
    {
        m_t += Time.deltaTime;
        if (!m_aimed) {
            float t;
            if (m_t >= m_aimedTime) {
                t = 1.0f;
                m_aimed = true;
                m_t = 0.0f;
            }
            else {
                t = m_t / m_aimedTime;
            }
            // A DampCurve value of 0 puts the corners at ±124 and a value of 1 at ±31; at 0.4
            // seconds t is 0.5.
            float scale = 93.0f * (1.0f - Utils.DampCurve (t)) + 31.0f;
            m_topLeft.transform.localPosition = new Vector3 (-scale, scale, 0.0f);
            m_topRight.transform.localPosition = new Vector3 (scale, scale, 0.0f);
            m_bottomLeft.transform.localPosition = new Vector3 (-scale, -scale, 0.0f);
            m_bottomRight.transform.localPosition = new Vector3 (scale, -scale, 0.0f);

            m_root.alpha = t;
        } else {
            // Alpha runs between 0.2 and 1.0 with a 2.5 second period.
            float alpha = 0.6f + Mathf.Sin (m_t * Mathf.PI * 0.8f + Mathf.PI)*0.4f;
            m_root.alpha = alpha;
        }
    }
}

/*
 * Shrinks and fades in a source marker over m_aimedTime seconds, then pulses its alpha until it is
 * removed.
 */
using UnityEngine;

public class Sprite_SourceCaster : MonoBehaviour
{
    UISprite m_sprite;
    float m_t;
    bool m_aimed;

    float m_aimedTime =.8f;

    void Awake ()
    {
        m_sprite = GetComponent<UISprite> ();
        transform.localScale = Utils.ToVector3 (2.0f);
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
                t = m_t/m_aimedTime;
            }
            float scale = 2.0f - Utils.DampCurve (t);
            transform.localScale = Utils.ToVector3 (scale);

            m_sprite.alpha = t;
        }
        else {
            // Alpha swings between 0.2 and 1.0 every 2.5 seconds, starting at 0.6 and dipping
            // first because m_t was reset to 0.
            float alpha = 0.6f + Mathf.Sin (m_t * Mathf.PI * 0.8f + Mathf.PI)*0.4f;
            m_sprite.alpha = alpha;
        }
    }
}

/*
 * Makes this object pulse, faster and stronger as m_degree rises. At each period boundary a
 * particle burst plays and the scale jumps out, then settles in a damped wobble. Destroying the
 * component removes the effect and resets the scale.
 */
using UnityEngine;

public class OutOfCard : MonoBehaviour {
    private float m_period = 1.5f;
    private float m_vibrateTime = 0.5f;
    public float m_degree = 1.0f;

    private float m_t;
    private ParticleSystem m_effect;

    void Awake() {
        var res = Resources.Load<GameObject>("Prefabs/Effect/UI/CardRun");
        m_effect = UITools.AddGameObject(res, this.transform).GetComponent<ParticleSystem>();
    }

    void OnDestroy() {
        GameObject.Destroy(m_effect.gameObject);
        this.transform.localScale = Vector3.one;
    }

    void Update() {
        m_t += Time.deltaTime;
    
        float quickness = Mathf.Pow(m_degree, 0.8f);
        // Degree 1 gives a 0.5 s period; the floor of 0.1 caps the period at 5 s.
        m_period = 0.5f / Utils.Max(quickness, 0.1f);
        
        bool toPlay = false;
        while (m_t > m_period) {
            m_t -= m_period;
            toPlay = true;
        }
        if (toPlay) {
            m_effect.Play();
        }

        float x = Utils.Saturate(m_t / m_vibrateTime);
        float vibrate = Mathf.Cos(x*Mathf.PI*2*3.5f*quickness) * Mathf.Exp(-5*x);
        this.transform.localScale = (1 + vibrate*quickness).ToVector3();
    }
}

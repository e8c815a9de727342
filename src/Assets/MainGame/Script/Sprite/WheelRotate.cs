/*
 * Rotates a transform about one axis in three timed phases, then removes itself. First comes an
 * eased spin from the start angle to the target over m_time, with ticking sounds. Next is a
 * one-second decaying wobble around the target, then a hold of m_stopTime before the finish
 * callback. Begin adds a fresh component and configures it through SetupRotation, and the
 * almost-there callback fires when the wobble starts.
 */
using UnityEngine;

public class WheelRotate : MonoBehaviour
{
    /// <summary>
    /// m_k1 is passed to Utils.PowLerp for the spin easing; m_k2 is the length of the wobble in
    /// seconds.
    /// </summary>
    private const float m_k1 = 0.1f;
	private const float m_k2 = 1.0f;
	
	private Vector3 m_axis;
	private float m_fromDegree;
	private float m_relayDegree;
	private float m_toDegree;
	private float m_time;
    private float m_stopTime;
	private GameObjectDelegate m_callBack;
    private GameObjectDelegate m_almostThere;
	private float m_t;
    private float m_previousSoundDegree;
    private float m_soundInterval;
    private bool m_endSoundPlayed;

    private void Update()
    {
        float dt = Time.deltaTime;
        m_t += dt;
        if (m_t >= m_time)
        {
            if (m_t < m_time + m_k2)
            {
                float t = (m_t - m_time) / m_k2;
                // Decaying wobble: three sine cycles over the phase, at most 2 degrees, shrinking
                // by (1-t)^2. At t=0.25 it is -1 * 2 * 0.5625 = -1.125 degrees.
                float degreeDelta = Mathf.Sin(6 * Mathf.PI * t) * 2.0f * Utils.Pow(1 - t, 2.0f);
				transform.localRotation = Quaternion.AngleAxis(m_toDegree + degreeDelta, m_axis);
                // The sound and the almost-there callback fire once, on the first frame of the
                // wobble.
                if (!m_endSoundPlayed)
                {
                    m_endSoundPlayed = true;
                    SoundPlayer.Play("TalentUnlock");
                    if (m_almostThere != null)
                    {
                        m_almostThere(gameObject);
                    }
                }
            }
            else
            {
                transform.localRotation = Quaternion.AngleAxis(m_toDegree, m_axis);
                // After the hold, the finish callback runs and only this component is destroyed,
                // so the final rotation stays.
                if (m_t >= m_time + m_k2 + m_stopTime)
                {
                    if (m_callBack != null)
                    {
                        m_callBack(gameObject);
                    }
                    Destroy(this);
                }
            }
        }
        else
        {
            float t = m_t / m_time;
			t = Utils.PowLerp(0.0f, 1.0f, t, m_k1);
            float degree = m_fromDegree + (m_toDegree - m_fromDegree) * t;
			transform.localRotation = Quaternion.AngleAxis(degree, m_axis);
            // A tick plays when the wheel has moved more than 30 degrees since the last tick and
            // more than 0.25 s have passed.
            if (Utils.Abs(m_previousSoundDegree - degree) > 30 && m_t - m_soundInterval > 0.25f)
            {
                m_previousSoundDegree = degree;
                m_soundInterval = m_t;
                SoundPlayer.Play("Appear", 4);
            }
        }
    }

    public void SetupRotation(Vector3 axis, float degreeFrom, float degreeTo, float time, float stopTime, GameObjectDelegate almostThere, GameObjectDelegate callBack)
    {
        // With no duration, or on an inactive object where Update would not run, it snaps to the
        // target and fires both callbacks at once.
        if (time <= 0f || !gameObject.activeInHierarchy)
        {
            transform.localRotation = Quaternion.AngleAxis(degreeTo, axis);
            if (almostThere != null)
            {
                almostThere(gameObject);
            }
            if (callBack != null)
            {
                callBack(gameObject);
            }
            Destroy(this);
        }
        else
        {
			// Fields not set here keep their defaults, because Begin always adds a new component.
			m_t = 0.0f;
			transform.localRotation = Quaternion.AngleAxis(degreeFrom, axis);
			
			m_axis = axis;
			m_fromDegree = degreeFrom;
			m_toDegree = degreeTo;
			m_time = time;
            m_stopTime = stopTime;
			m_callBack = callBack;
            m_almostThere = almostThere;
        }
    }
	
	public static WheelRotate Begin(Transform target, Vector3 axis, float degreeFrom, float degreeTo, float time, float stopTime, GameObjectDelegate almostThere, GameObjectDelegate callBack)
	{
		WheelRotate script = target.gameObject.AddComponent<WheelRotate>();
		script.SetupRotation(axis, degreeFrom, degreeTo, time, stopTime, almostThere, callBack);
		return script;
	}
}

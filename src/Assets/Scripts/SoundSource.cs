/*
 * Repeats a sound by name. Begin plays it once immediately, Update plays it again each time the
 * accumulated time passes the interval, and a non-looping run ends once its total time has passed.
 * Ending, whether here or through Terminate, calls the finish callback with the stored message and
 * removes this component.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour 
{
    private string          m_audioClipName;
    private bool            m_loop;
    private float           m_interval;
    private float           m_time;
    private int             m_randomize;
    private ObjectDelegate  m_onFinish;
    private object          m_message;

    private float           m_t             = 0f;
    private float           m_usedT         = 0f;

    private bool            m_running;

    public void Begin(string audioClipName, bool loop, float interval, float time, int randomize, ObjectDelegate onFinish, object message)
    {
        m_audioClipName     = audioClipName;
        m_loop              = loop;
        m_interval          = interval;
        m_time              = time;
        m_randomize         = randomize;
        m_onFinish          = onFinish;
        m_message           = message;
        SoundPlayer.Play(audioClipName, randomize);
        m_running           = true;
    }
    public void Terminate()
    {
        // The running check means the callback fires only once, even when Terminate is called
        // after a natural end in the same frame.
        if(m_running)
        {
            m_running = false;
            if(m_onFinish != null)
            {
                m_onFinish(m_message);
            }
            Destroy(this);
        }
    }

    void Update()
    {
        if(m_running)
        {
            m_t             += RealTime.deltaTime;
            m_usedT         += RealTime.deltaTime;
            // Subtracting keeps the remainder: with interval 0.5 and frames of 0.3, repeats happen
            // at 0.6 and 1.2 seconds. At most one play happens per frame, and an interval of 0
            // plays every frame.
            if(m_t > m_interval)
            {
                SoundPlayer.Play(m_audioClipName, m_randomize);
                m_t         -= m_interval;
            }

            if(!m_loop && m_usedT > m_time)
            {
                m_running   = false;
                if(m_onFinish != null)
                {
                    m_onFinish(m_message);
                }
                Destroy(this);
            }
        }
    }
}

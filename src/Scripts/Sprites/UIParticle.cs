/*
 * Wraps a UI particle prefab with its sound and lifetime. Play loads the prefab by Resources path,
 * adds it under a parent at offset (0, 0, -300) and calls Begin; PlayTo adds it under the start
 * transform and moves it toward a target. When the prefab is missing or lacks UIParticle, the
 * callback runs at once and null is returned. EndParticle runs the stored callback and destroys
 * the object.
 */
using UnityEngine;

public class UIParticle : MonoBehaviour
{
    /// <summary>
    /// Lifetime in seconds; with m_autoDestroy, Update counts it down and ends the effect below
    /// zero. PlayTo also uses it as travel time.
    /// </summary>
    public float m_duration;

    public bool m_autoDestroy = true;
    public string m_soundSource = string.Empty;
    /// <summary>
    /// When true, Begin skips sound, and Update starts the ParticleSystem and sound on the first
    /// frame instead.
    /// </summary>
    public bool m_playManually = false;

    private VoidDelegate m_onFinish;
    private bool m_firstTimePlay = true;


    public void Begin(VoidDelegate onFinish)
    {
        m_onFinish = onFinish;

        if (m_playManually == false)
        {
            var soundPlayer = this.GetComponent<SoundPlayer>();
            if (soundPlayer != null)
            {
                soundPlayer.ProcessSound();
            }

            if (m_soundSource != string.Empty)
            {
                SoundPlayer.Play(m_soundSource);
            }
        }
    }

    /// <summary>
    /// Disabling an auto-destroy particle ends it at once and runs the callback.
    /// </summary>
    void OnDisable()
    {
        if (m_autoDestroy)
        {
            this.EndParticle();
        }
    }

    void Update()
    {
        if (m_playManually && m_firstTimePlay)
        {
            var ps = this.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Play(true);
            }

            if (m_soundSource != string.Empty)
            {
                SoundPlayer.Play(m_soundSource);
            }
            
            m_firstTimePlay = false;
        }

        if (m_autoDestroy)
        {

            m_duration -= Time.deltaTime;

            if (m_duration < 0)
            {
                this.EndParticle();
            }
        }
    }

    public void EndParticle()
    {
        // Cleared first so the OnDisable that comes with destruction does not end the particle a
        // second time.
        m_autoDestroy = false;

        if (m_onFinish != null)
        {
            m_onFinish();
        }

        GameObject.Destroy(this.gameObject);
    }

    public static UIParticle Play(string pathName, Transform parent, VoidDelegate onFinish = null)
    {
        GameObject prefab = Resources.Load<GameObject>(pathName);
        
        if (prefab != null && prefab.GetComponent<UIParticle>() != null)
        {
            GameObject child = prefab.AddGameObject(parent, new Vector3(0, 0, -300));
            var uiParticle = child.GetComponent<UIParticle>();
            uiParticle.Begin(onFinish);
            return uiParticle;
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }


        return null;
    }

    /// <summary>
    /// The destination is converted into the start transform's local space because the effect is
    /// parented there; both ends keep the -300 depth offset, and arrival calls EndParticle.
    /// </summary>
    public static UIParticle PlayTo(string pathName, Transform from, Transform to, VoidDelegate onFinish)
    {
        GameObject prefab = Resources.Load<GameObject>(pathName);

        if (prefab != null && prefab.GetComponent<UIParticle>() != null)
        {
            var insideOffset = new Vector3(0, 0, -300);
            var destination = from.worldToLocalMatrix.MultiplyPoint3x4(to.position);

            GameObject child = prefab.AddGameObject(from, insideOffset);

            var uiParticle = child.GetComponent<UIParticle>();
            Translationer.Begin(child, insideOffset, destination + insideOffset, uiParticle.m_duration, uiParticle.EndParticle);

            uiParticle.Begin(onFinish);
            return uiParticle;
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }


        return null;
    }
}

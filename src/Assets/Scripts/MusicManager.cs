/*
 * Plays background music on one persistent object that has two AudioSources, cross-fading from the
 * old clip to a new one. PlayByIndex and PlayByName load a clip from the sound asset bundle when
 * it exists, or from Resources otherwise. They skip the clip when it matches the current one, and
 * otherwise start PlayByAudioClip at once or queue it while a fade runs. PlayByAudioClip swaps the
 * two sources so the new clip goes on the idle one, and the MusicFade coroutine ramps both
 * volumes, stops the outgoing source and then starts the next queued clip. The static Pause and
 * Resume, and the player's music setting through OnMusicChanged, act on both sources.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour 
{
    /// <summary>
    /// Full music volume: each fade step scales both sources by it, and a finished fade leaves the
    /// incoming source at exactly this value.
    /// </summary>
    public static float s_volume = 0.7f;

    public MusicDefinition  m_musicDefinition;
    public AudioSource      m_prevSrc;
    public AudioSource      m_currSrc;
    public static MusicManager s_this;
    
    /// <summary>
    /// True while MusicFade runs; during that time PlayByIndex and PlayByName queue their clips
    /// instead of starting a second cross-fade.
    /// </summary>
    bool                    m_fading;
    /// <summary>
    /// Set by Pause and cleared by Resume; while it is true MusicFade stops advancing its timer.
    /// </summary>
    bool                    m_pausing;
    struct AudioClipPack
    {
        public AudioClip    m_audioClip;
        public float        m_fadeTime;
    };
    /// <summary>
    /// Clips requested during a fade, played one after another in request order, each with its own
    /// fade time.
    /// </summary>
    Queue<AudioClipPack>    m_audioClipQueue = new Queue<AudioClipPack>();

    public static void Pause()
    {
        if(s_this != null && !s_this.m_pausing)
        {
            if(s_this.m_prevSrc != null)
            {
                s_this.m_prevSrc.Pause(); 
            }
            if(s_this.m_currSrc != null)
            {
                s_this.m_currSrc.Pause(); 
            }
            
            s_this.m_pausing = true;
        }
    }
    public static void Resume()
    {
        if(s_this != null && s_this.m_pausing)
        {
            if(s_this.m_prevSrc != null)
            {
                s_this.m_prevSrc.UnPause(); 
            }
            if(s_this.m_currSrc != null)
            {
                s_this.m_currSrc.UnPause(); 
            }
            
            s_this.m_pausing = false;
        }
    }
    void Awake()
    {
        // Only the first instance survives scene loads; a later copy destroys its whole GameObject
        // before it touches the static field or the event.
        if(s_this != null && s_this != this)
        {
            Destroy(this.gameObject);
            return;
        }
        s_this = this;
        DontDestroyOnLoad(this.gameObject);
        // Needs at least two AudioSource components on this object; the first starts as the
        // outgoing source and the second as the current one.
        AudioSource[] srcArr    = GetComponents<AudioSource>();
        m_prevSrc = srcArr[0];
        m_currSrc = srcArr[1];

        // OnDestroy removes this handler only for the instance that owns s_this.
        MainGameRoot.s_playerSettings.m_evt_MusicChanged += OnMusicChanged;
    }
    void OnDestroy()
    {
        if(s_this == this)
        {
            if(MainGameRoot.s_playerSettings != null)
            {
                MainGameRoot.s_playerSettings.m_evt_MusicChanged -= OnMusicChanged;
            }

            s_this          = null;
        }
    }
    void OnMusicChanged(bool val)
    {
        // Turning music on restarts only the current source; turning it off also stops the source
        // that may still be fading out.
        if(val)
        {
            m_currSrc.enabled = true;
            m_prevSrc.enabled = true;
            m_currSrc.Play();
        }
        else
        {
            m_currSrc.enabled = false;
            m_prevSrc.enabled = false;
            m_currSrc.Stop();
            m_prevSrc.Stop();
        }
    }
    public void SetCurrentMusicDefinition(MusicDefinition mDef)
    {
        m_musicDefinition = mDef;
        if(mDef != null && mDef.m_defaultIndex > -1)
        {
            PlayByIndex(mDef.m_defaultIndex, 5f);
        }
    }

    public void PlayByIndex(int index, float fadeTime = 5f)
    {
        if(index > -1 && m_musicDefinition != null && index < m_musicDefinition.m_availableMusic.Count)
        {
            string audioClipName    = m_musicDefinition.m_availableMusic[index];
            AudioClip ac            = MainGameRoot.s_ab_Sound != null ? MainGameRoot.s_ab_Sound.LoadAsset<AudioClip>(audioClipName) as AudioClip : Resources.Load<AudioClip>("Sound/Music/" + audioClipName);

            if(ac != null)
            {
                // The name is compared with the clip on the current source, which during a fade is
                // the incoming clip, so asking again for the clip already playing or fading in
                // does nothing.
                if(m_currSrc.clip == null || (!audioClipName.Equals(m_currSrc.clip.name)))
                {
                    if(m_fading)
                    {
                        m_audioClipQueue.Enqueue(new AudioClipPack(){m_audioClip = ac, m_fadeTime = fadeTime});
                    }
                    else
                    {
                        PlayByAudioClip(ac, fadeTime);
                    }
                }
            }
        }
    }
    public void PlayByName(string musicName, float fadeTime = 5f)
    {
        if(musicName != string.Empty)
        {
            AudioClip ac            = MainGameRoot.s_ab_Sound != null ? MainGameRoot.s_ab_Sound.LoadAsset<AudioClip>(musicName) as AudioClip : Resources.Load<AudioClip>("Sound/Music/" + musicName);

            if(ac != null)
            {
                if(m_currSrc.clip == null || (!musicName.Equals(m_currSrc.clip.name)))
                {
                    if(m_fading)
                    {
                        m_audioClipQueue.Enqueue(new AudioClipPack(){m_audioClip = ac, m_fadeTime = fadeTime});
                    }
                    else
                    {
                        PlayByAudioClip(ac, fadeTime);
                    }
                }
            }
        }
    }
    void PlayByAudioClip(AudioClip ac, float fadeTime)
    {
        // After the swap, the previously current source becomes the one faded out, and the new
        // clip goes on the other source.
        SwapSource();
        m_currSrc.clip = ac;
        // When music is off, the clip is only assigned and no fade starts, so OnMusicChanged(true)
        // can start it later.
        if(MainGameRoot.s_playerSettings.Music)
        {
            m_currSrc.Play();
            StartCoroutine(MusicFade(m_currSrc, m_prevSrc, fadeTime));
        }
    }

    void SwapSource()
    {
        AudioSource tmp = m_prevSrc;
        m_prevSrc = m_currSrc;
        m_currSrc = tmp;
    }

    System.Collections.IEnumerator MusicFade(AudioSource srcIn, AudioSource srcOut, float time)
    {
        m_fading = true;
        float t = 0f;
        while(t < time)
        {
            // Example: with time 5 and s_volume 0.7, at t 2.5 the ratio is 0.5 and both sources
            // sit at 0.35. A time of 0 or less skips the loop and sets the final volumes at once.
            float ratio = t/time;
            srcIn.volume    = ratio * s_volume;
            srcOut.volume   = (1f -ratio) * s_volume;
            // While paused the timer stays put, so the fade continues from the same point after
            // Resume.
            t += s_this.m_pausing ? 0f : RealTime.deltaTime;
            yield return null;
        }

        srcIn.volume    = s_volume;
        srcOut.volume   = 0;

        if(!srcIn.isPlaying)
        {
            srcIn.Play();
        }

        if(srcOut.isPlaying)
        {
            srcOut.Stop();
            if(srcOut.clip != null)
            {
                srcOut.clip     = null;
            }
        }

        if(m_audioClipQueue.Count > 0)
        {
            AudioClipPack acPack = m_audioClipQueue.Dequeue();
            // The flag is cleared before the next PlayByAudioClip because that call starts a new
            // MusicFade, which sets it again. Clearing it afterwards would drop the flag of the
            // fade just begun.
            m_fading        = false;
            PlayByAudioClip(acPack.m_audioClip, acPack.m_fadeTime);
        }
        else
        {
            m_fading        = false;
        }
    }
}

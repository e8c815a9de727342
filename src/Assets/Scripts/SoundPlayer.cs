/*
 * A per-object sound trigger plus static helpers, all gated on the player's sound setting.
 * ProcessSound picks a route. An assigned clip plays as a one-shot, or as a SoundManager loop
 * whose handle this component keeps. Without a clip, the clip name goes to a repeating
 * SoundSource, a random numbered variant, or a single clip from the sound asset bundle. OnDestroy
 * stops any loop the component still owns.
 */
using UnityEngine;

public class SoundPlayer : MonoBehaviour 
{
    public static float     s_volum = 1f;
    public static float     s_pitch = 1f;
    /// <summary>
    /// Used by Play(name, randomize) to pick which numbered variant to load.
    /// </summary>
    public static System.Random s_rng   = new System.Random(); 

    public AudioClip    m_audioClip;
    public bool         m_loop;
    /// <summary>
    /// Number of numbered variants of m_audioClipName; when above zero, one is chosen at random.
    /// </summary>
    public int          m_randomize;
    public string       m_audioClipName;

    public bool         m_continuous    = false;
    public float        m_interval      = 0f;
    public float        m_continuousTime = 0f;

    public bool         m_fadeInHead    = false;
    public float        m_fadeTime      = 0f;

    /// <summary>
    /// Handle of the loop this component started, or -1 when none is running.
    /// </summary>
    private int         m_loopHandle    = -1;

    void OnDestroy()
    {
        // The stop is skipped once the SoundManager is gone, because StopLoopByHandle dereferences
        // it.
        if(m_loopHandle >= 0 && SoundManager.s_this != null)
        {
            SoundManager.StopLoopByHandle(m_loopHandle);
            m_loopHandle = -1;
        }
    }
    
    void OnClick()
    {
        ProcessSound();
    }

    public void ProcessSound()
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            if(m_audioClip != null)
            {
                if(m_loop)
                {
                    // Stops this component's previous loop first, so repeated triggers do not
                    // stack loops.
                    if(m_loopHandle >= 0)
                    {
                        SoundManager.StopLoopByHandle(m_loopHandle);
                    }
                    m_loopHandle = SoundManager.PlayLoop(m_audioClip);
                }
                else
                {
                    SoundManager.Play(m_audioClip);
                }
            }
            else
            {
                if(m_continuous)
                {
                    // The loop flag is reused here: with loop set, the repeating sound runs until
                    // it is stopped by handle; otherwise it runs for m_continuousTime seconds.
                    PlayContinuous(m_audioClipName, m_loop, m_interval, m_continuousTime, m_randomize);
                }
                else if(m_randomize > 0)
                {
                    Play(m_audioClipName, m_randomize);
                }
                else
                {
                    Play(m_audioClipName);
                }
            }
        }
    }

    public void Play()
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            SoundManager.Play(m_audioClip);
        }
    }
    public static void Play(AudioClip ac)
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            SoundManager.Play(ac);
        }
    }
    public static AudioSource PlayFromResources(string name)
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            // Loads from Resources under Sound/, not from the sound asset bundle.
            AudioClip ac     = Resources.Load<AudioClip>("Sound/" + name);
            if(ac != null)
            {
                return SoundManager.Play(ac);
            }
            else
            {
                Debug.Log("Cannot find the sound with name " + name);
            }
        }
        return null;
    }
    public static AudioSource Play(string name)
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            // Needs the sound asset bundle to be loaded; the lookup uses only what
            // LastStringInPath returns for the name.
            AudioClip ac     = MainGameRoot.s_ab_Sound.LoadAsset<AudioClip>(name.LastStringInPath());
            if(ac != null)
            {
                return SoundManager.Play(ac);
            }
            else
            {
                Debug.Log("Cannot find the sound with name " + name);
            }
        }
        return null;
    }
    public static AudioSource Play(string name, int randomize)
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            if(randomize > 0)
            {
                // Next() is never negative, so r runs from 0 to randomize - 1; with randomize 3,
                // the asset looked up is the reduced name followed by _0, _1 or _2.
                int r = s_rng.Next() % randomize;
                AudioClip ac = MainGameRoot.s_ab_Sound.LoadAsset<AudioClip>(name.LastStringInPath() + "_" + r);
                if(ac != null)
                {
                    return SoundManager.Play(ac);
                }
                else
                {
                    Debug.Log("Cannot find the sound with name " + name + "_" + r);
                }
            }
            else
            {
                // This fallback plays the plain clip, but the method then returns null rather than
                // that clip's AudioSource.
                Play(name);
            }
        }

        return null;
    }
    public static int PlayLoop(string name)
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {
            AudioClip ac    = MainGameRoot.s_ab_Sound.LoadAsset<AudioClip>(name.LastStringInPath());
            if(ac != null)
            {
                // Returns the SoundManager handle for StopLoopByHandle, or -1 when sound is off or
                // the clip is missing.
                return SoundManager.PlayLoop(ac);
            }
            else
            {
                Debug.Log("Cannot find the sound with name " + name);
            }
        }
        return -1;
    }
    public static void StopLoopByHandle(int handle)
    {
        SoundManager.StopLoopByHandle(handle);
    }
    public static int PlayContinuous(string audioClipName, bool loop, float interval, float time, int randomize = 0)
    {
        if(MainGameRoot.s_playerSettings.Sound)
        {   
            return SoundManager.PlayContinuous(audioClipName, loop, interval, time, randomize);
        }
        return -1;
    }
    // 音效的輸出通道 (音效都由 SoundManager 播放, 只有一個通道)
    public enum Bus { SE }
    /// <summary>
    /// The bus argument is not used, and no variant is randomized on this path.
    /// </summary>
    public static int PlayContinuous(string audioClipName, bool loop, float interval, float time, Bus bus)
    {
        return PlayContinuous(audioClipName, loop, interval, time);
    }
    public static void StopContinuousByHandle(int handle)
    {
        SoundManager.StopContinuousByHandle(handle);
    }
}

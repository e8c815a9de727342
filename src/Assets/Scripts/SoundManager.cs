/*
 * Owns the audio sources for sound effects. One shared source plays one-shot clips, each looping
 * clip gets its own added AudioSource, and each repeating sound gets its own SoundSource
 * component; loops and repeating sounds are tracked by integer handles. The static methods go
 * through the first instance that woke, so PlayLoop, PlayContinuous and both Stop methods need
 * that instance to exist.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour 
{    
    public static SoundManager  s_this              = null;
    public static AudioSource   s_source;           //for normal audioClip play

    /// <summary>
    /// One counter feeds both maps, so a handle is unique across loops and repeating sounds until
    /// the counter wraps.
    /// </summary>
    private int                 m_handle            = 0;
    private Dictionary<int, AudioSource> m_audioSrcMap = new Dictionary<int, AudioSource>();
    private Dictionary<int, SoundSource> m_soundSrcMap = new Dictionary<int, SoundSource>();

    void Awake()
    {
        if(s_this == null)
        {
            s_this      = this;
            s_source    = gameObject.AddComponent<AudioSource>();
        }
    }

    public static AudioSource Play(AudioClip ac)
    {
        AudioSource source  = s_source;
        if(source != null)
        {
            source.PlayOneShot(ac);
        }

        return source;
    }

    public static int PlayLoop(AudioClip ac)
    {
        AudioSource source = s_this.gameObject.AddComponent<AudioSource>();
        if(source != null)
        {
            source.clip = ac;
            source.loop = true;
            source.Play();

            int handle = s_this.m_handle;
            s_this.m_audioSrcMap.Add(handle, source);
            // Wraps before overflow: from int.MaxValue - 1 the next value is int.MaxValue %
            // int.MaxValue, which is 0, so handles stay between 0 and int.MaxValue - 1.
            s_this.m_handle = (s_this.m_handle + 1) % int.MaxValue;

            return handle;
        }
        return -1;
    }

    public static void StopLoopByHandle(int handle)
    {
        // Unknown or already stopped handles are ignored; the AudioSource component is destroyed
        // rather than reused.
        if(s_this.m_audioSrcMap.ContainsKey(handle))
        {
            AudioSource source = s_this.m_audioSrcMap[handle];
            source.Stop();
            Destroy(source);
            s_this.m_audioSrcMap.Remove(handle);
        }
    }

    public static int PlayContinuous(string audioClipName, bool loop, float interval, float time, int randomize)
    {
        SoundSource soundSource = s_this.gameObject.AddComponent<SoundSource>();
        if(soundSource != null)
        {
            int handle = s_this.m_handle;
            s_this.m_soundSrcMap.Add(handle, soundSource);
            s_this.m_handle = (s_this.m_handle + 1) % int.MaxValue;

            // The handle is passed to Begin as the message. OnFinishPlayContinuous casts it back
            // to remove the map entry when the SoundSource ends on its own or through Terminate.
            soundSource.Begin(audioClipName, loop, interval, time, randomize, OnFinishPlayContinuous, handle);
            return handle;
        }
        return -1;
    }
    public static void StopContinuousByHandle(int handle)
    {
        if(s_this.m_soundSrcMap.ContainsKey(handle))
        {
            s_this.m_soundSrcMap[handle].Terminate();
        }
    }
    static void OnFinishPlayContinuous(object message)
    {
        s_this.m_soundSrcMap.Remove((int)message);
    }
}

/*
 * Tells MusicManager which tracks a scene offers: on Awake it registers itself as the current
 * music definition, and it clears that registration when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicDefinition : MonoBehaviour 
{
    public List<string> m_availableMusic = null;
    public int m_defaultIndex = -1;

    private void Awake()
    {
        if (MusicManager.s_this != null)
        {
            MusicManager.s_this.SetCurrentMusicDefinition(this);
        }
    }

    private void OnDestroy()
    {
        if (MusicManager.s_this != null)
        {
            MusicManager.s_this.SetCurrentMusicDefinition(null);
        }
    }
}

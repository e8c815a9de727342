/*
 * Player and system preferences serialized with Newtonsoft.Json. PlayerSettings keeps its music
 * and sound flags in private serialized fields. Properties in front of them raise change events
 * only when a value actually changes, and Invalidate raises a separate general event.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;

public class PlayerSettings {
    #region nested type
    
    /// <summary>
    /// 战斗速度
    /// </summary>
    public enum BattleSpeed : int {
        Speed1x,
        Speed2x,
        Speed4x,
    }

    /// <summary>
    /// 性能选项
    /// </summary>
    public enum Performance : int {
        FPS15,
        FPS30,
        FPS60,
        Unlimited,
    }

    #endregion

    public BattleSpeed m_battleSpeed;
    public bool m_autoPlay;
    public int m_tutorialFlag;
    public Performance m_performance = Performance.FPS30;
    public bool m_dontShowFlash;
    /// <summary>
    /// Serialized through this private field while the Music property is ignored, so the flag is
    /// written once, and loading sets it without raising m_evt_MusicChanged.
    /// </summary>
    [JsonProperty]
    private bool m_music = true;
    [JsonProperty]
    private bool m_sound = true;
    public DateTime m_nextTimeToShow = TimeUtility.StandardDateTime;

    #region action handlers
    /// <summary>
    /// Starts with an empty handler, so raising the event needs no null check.
    /// </summary>
    public event BoolDelegate m_evt_MusicChanged = c => {};
    [JsonIgnore]
    public bool Music {
        get { return m_music; }
        set {
            if (m_music != value) {
                m_music = value; 
                m_evt_MusicChanged(value);
            }
        }
    }

    public event BoolDelegate m_evt_SoundChanged = c => {};
    [JsonIgnore]
    public bool Sound {
        get { return m_sound; }
        set {
            if (m_sound != value) {
                m_sound = value; 
                m_evt_SoundChanged(value);
            }
        }
    }

    public event VoidDelegate m_evt_AnyChanged = () => {};
    #endregion

    /// <summary>
    /// The Music and Sound setters do not raise this event; callers signal any other change through
    /// Invalidate.
    /// </summary>
    public void Invalidate() {
        m_evt_AnyChanged();
    }
}

public class SystemSettings {

    public ServerWorkingType m_serverType = ServerWorkingType.EntityServer;
}

/*
 * Holds the setup of one game: its random seed, its stage, one SlotData per stage slot, its step
 * data and its module settings. Helpers find the main player's slot and the first PvP data, and
 * compare two setups. Fields marked JsonIgnore are left out when Newtonsoft.Json serializes it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class GameData {
    public int m_seed;
    public int m_stageID;

    public List<SlotData> m_slotDataList;
    public StepData m_stepData;

    public string m_module;
    public int m_moduleParam;

    [JsonIgnore]
    public string m_dialog;
    [JsonIgnore]
    public string m_skin = "General";

    public GameData() {
        m_slotDataList = new List<SlotData>();
    }

    /// <summary>
    /// Slot i pairs the stage's i-th slot descriptor with its i-th fix data and records i as the
    /// original slot; m_fixDataList needs at least as many entries as there are descriptors.
    /// </summary>
    public GameData(int seed, int stageID, StageData stageData) {
        m_seed = seed;
        m_stageID = stageID;

        m_slotDataList = new List<SlotData>();
        for(int i = 0, max = stageData.m_slotDescriptors.Count; i < max; ++i) {
            var slotData = new SlotData {
                m_fixData = stageData.m_fixDataList[i],
                m_origSlot = i,
                m_slotType = stageData.m_slotDescriptors[i]
            };

            m_slotDataList.Add(slotData);
        }
    }
    
    /// <summary>
    /// Index of the first slot whose type has the CST_MainPlayer flag, or -1 when no slot has it.
    /// </summary>
    public int GetMainPlayerSlot() {
        for(int i = 0, max = m_slotDataList.Count; i < max; ++i) {
            if ((m_slotDataList[i].m_slotType & CasterSlotType.CST_MainPlayer) != 0) {
                return i;
            }
        }

        return -1;
    }
    
    public SlotData GetMainPlayerSlotData() {
        for(int i = 0, max = m_slotDataList.Count; i < max; ++i) {
            if ((m_slotDataList[i].m_slotType & CasterSlotType.CST_MainPlayer) != 0) {
                return m_slotDataList[i];
            }
        }

        return null;
    }
    
    public CharacterPackData GetFirstPvPData() {
        foreach (var sd in m_slotDataList) {
            if (sd.m_pvpData != null) {
                return sd.m_pvpData;
            }
        }

        return null;
    }

    /// <summary>
    /// Two setups match when seed, stage and slot count agree and each pair of slots has the same
    /// guid, player ID and tid. Step data, module and dialog are not compared.
    /// </summary>
    public bool EqualTo(GameData gameData) {
        if(m_seed != gameData.m_seed 
            || m_stageID != gameData.m_stageID 
            || m_slotDataList.Count != gameData.m_slotDataList.Count) 
        {
            return false;
        }
            
        for(int i = 0, max = m_slotDataList.Count; i < max; ++i) 
        {
            if(m_slotDataList[i].m_guid != gameData.m_slotDataList[i].m_guid 
                || m_slotDataList[i].m_playerID != gameData.m_slotDataList[i].m_playerID 
                || m_slotDataList[i].m_tid != gameData.m_slotDataList[i].m_tid) 
            {
                return false;
            }
        }

        return true;
    }
}

/// <summary>
/// Groups a player's ID, level and PvP data.
/// </summary>
public class PlayerBattleData {
    public uint m_playerId;
    public int m_level;
    public PvPData m_pvpData;

    public PlayerBattleData(uint playerId, int level, PvPData pvpData) {
        m_playerId = playerId;
        m_level = level;
        m_pvpData = pvpData;
    }
}

/*
 * Tracks progress for one character id: level, experience toward the next level and a list of slot
 * variants, each a CharacterData. Slots are numbered from 1, stored at index slot-1, and can only
 * be added one at a time in order. Talent points from level-ups go to every slot alike, and a new
 * slot starts with the points earned so far, so all slots keep the same total budget.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class CharacterIDData
{
    [JsonProperty]
    private short m_id;

    [JsonProperty]
    private List<CharacterData> m_slotData;

    [JsonProperty]
    private short m_level;

    [JsonProperty]
    private int m_currentExp;

    [JsonProperty]
    private int m_levelUpExp;

    //////////////////////////////////////////////////////////////////////////////////////
    public event DataChangedDelegate m_evt_SlotChanged = delegate { };
    //////////////////////////////////////////////////////////////////////////////////////

    public CharacterIDData()
    {
        m_slotData = new List<CharacterData>();
    }

    public CharacterIDData(short id)
    {
        m_id = id;

        m_slotData = new List<CharacterData>();

        short defaultSlot = 1;
        CharacterData charData = new CharacterData(id, defaultSlot);
        m_slotData.Add(charData);

        m_level = 1;
        m_currentExp = 0;
        m_levelUpExp = DB_Curve.GetLevelUpExp(1);
    }
    //////////////////////////////////////////////////////////////////////////////////

    [JsonIgnore]
    public short ID
    {
        get { return m_id; }
    }

    public short GetUnlockedSlot()
    {
        return (short)m_slotData.Count;
    }

    public CharacterData GetSlotData(short slot)
    {
        // Slot 1 maps to index 0; a slot past the last unlocked one returns null.
        if (m_slotData.Count < slot)
            return null;

        return m_slotData[slot - 1];
    }

    public int GetSlotCount()
    {
        return m_slotData.Count;
    }

    public CharacterData AddSlotData(short slot)
    {
        // Only the next number is accepted: with 2 slots, only slot 3 works, and any other value
        // returns null with nothing changed.
        if (slot == m_slotData.Count + 1)
        {
            CharacterData charData = new CharacterData(m_id, slot);
            // Gives the new slot the points from all levels gained so far.
            charData.AddRemainPoint(GetTotalTalentPoints());
            m_slotData.Add(charData);
            m_evt_SlotChanged();
            return charData;
        }
        return null;
    }

    //////////////////////////////////////////////////////////////////////////////////
    [JsonIgnore]
    public short Level
    {
        get { return m_level; }
    }

    [JsonIgnore]
    public int CurrentExp
    {
        get { return m_currentExp; }
    }

    [JsonIgnore]
    public int LevelUpExp
    {
        get { return m_levelUpExp; }
    }

    public void AddExp(int addedExp)
    {
        m_currentExp += addedExp;

        int gainedPoints = 0;
        // Leftover experience carries over, and several levels can be gained in one call. At 90 of
        // 100, adding 130 leaves 120 after one level, and another level follows if the next
        // threshold is 120 or less.
        while (m_currentExp >= m_levelUpExp)
        {
            m_currentExp -= m_levelUpExp;
            m_level += 1;
            m_levelUpExp = DB_Curve.GetLevelUpExp(m_level);

            gainedPoints += DB_Curve.GetPointGainPerLevel();
        }

        if (gainedPoints > 0)
        {
            // Every slot receives the same points, whichever slot earned the experience.
            foreach (CharacterData charData in m_slotData)
            {
                charData.AddRemainPoint(gainedPoints);
            }
        }
    }

    public void AddExp(int addedExp, int maxLevel)
    {
        // At or above maxLevel nothing happens, and the experience is dropped.
        if (m_level < maxLevel)
        {
            m_currentExp += addedExp;

            int gainedPoints = 0;
            while (m_currentExp >= m_levelUpExp)
            {
                m_currentExp -= m_levelUpExp;
                m_level += 1;
                m_levelUpExp = DB_Curve.GetLevelUpExp(m_level);

                gainedPoints += DB_Curve.GetPointGainPerLevel();

                // Zeroing experience here also ends the loop, as long as the next threshold is
                // above zero.
                if (m_level == maxLevel)
                {
                    m_currentExp = 0;   // 到達最大等級停止，並不再累積經驗
                }
            }

            if (gainedPoints > 0)
            {
                foreach (CharacterData charData in m_slotData)
                {
                    charData.AddRemainPoint(gainedPoints);
                }
            }
        }
    }

    public int GetTotalTalentPoints()
    {
        // Level 1 gives 0. At level 4 with 2 points per level, it gives 6.
        return DB_Curve.GetPointGainPerLevel() * (m_level - 1);
    }

    public void InvalidateState()
    {
        m_evt_SlotChanged();
    }

    public CharacterIDData Clone()
    {
        // Each slot is cloned deeply; event subscribers are not copied.
        CharacterIDData data = new CharacterIDData();
        data.m_id = m_id;
        foreach (var childData in m_slotData)
        {
            data.m_slotData.Add(childData.Clone());
        }
        data.m_level = m_level;
        data.m_currentExp = m_currentExp;
        data.m_levelUpExp = m_levelUpExp;

        return data;

    }
}

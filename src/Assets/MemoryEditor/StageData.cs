/*
 * Describes one battle stage: its caster slot layout and fixed setups, its rewards and costs, and
 * the rules for when a player sees it and may enter it. The slot list drives all slot lookups. A
 * fixed slot's FixData is found by counting the fixed slots before it, so m_slotDescriptors and
 * m_fixDataList must stay in step. Visibility and completion queries go through the owning
 * ChapterData, which BuildRelation must set first, and also use the DB_Level maps and the stage's
 * Requirement. Energy, experience and gold come from DB_Curve by level unless m_customNumeric
 * switches to the custom values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class StageData
{
    public enum EnemyType
    {
        General = 0,
        Boss = 1,
        Chief = 2,
    }

    public int m_id;
    /// <summary>
    /// A negative value means no related stage; otherwise GetNeedToShow requires that stage to be
    /// completed first, counted group-aware.
    /// </summary>
    public int m_relateID = -1;
    public string m_name;
    public string m_description;
    public CardElement m_mainElement;
    public int m_level = 1;
    public int m_requiredLevel;
    public BattleType m_battleType;
    public EnemyType m_enemyType = EnemyType.General;
    public string m_additionalDesc = string.Empty;
    /// <summary>
    /// When true, energy comes from m_customEnergy, and experience and gold are scaled by the two
    /// multipliers below instead of using the plain DB_Curve values.
    /// </summary>
    public bool m_customNumeric = false;
    public short m_customEnergy = 0;
    public float m_customGoldMul = 1.0f;
    public float m_customExpMul = 1.0f;
    public LootTable m_lootTable = new LootTable();
    public bool m_randomStart;
    public bool m_fixSetup;
    public bool m_rankFight;
    public bool m_daily;
    public int m_dailyGroupID;
    public bool m_resurrectable;
    public bool m_once;
    public short m_groupProbability = 1;
    public string m_dialog;
    public string m_aiModule;
    public float m_actionCost;
    public float m_actionBonus;
    /// <summary>
    /// One entry per caster slot; each entry carrying the CST_FIX bit owns, in slot order, one
    /// element of m_fixDataList.
    /// </summary>
    public List<CasterSlotType> m_slotDescriptors;
    public List<int> m_targetsMap;
    public List<FixData> m_fixDataList;
    public LootTable m_firstReward = null;
    public Requirement m_requirement = null;
    /// <summary>
    /// Zero means ungrouped; stages sharing a nonzero ID count as completed together, and a
    /// positive ID lets GetReplacedStageID swap stages by seed.
    /// </summary>
    public short m_groupID = 0;
    /// <summary>
    /// Zero disables random selection; otherwise the stage shows only while the chapter's
    /// SelectRandomStage picks it for the given time.
    /// </summary>
    public short m_randomGroupID = 0;
    public MusicIndex m_musicIndex;
    public string m_skin = "General";
    /// <summary>
    /// Not serialized, so after loading it stays null until BuildRelation runs, and chapter-based
    /// queries would throw until then.
    /// </summary>
    [JsonIgnore]
    public ChapterData m_chapterData;

    /// <summary>
    /// Leaves m_id at 0 and the slot list empty; Clone starts from this constructor and then copies
    /// every field in.
    /// </summary>
    public StageData()
    {
        m_name = "New Stage";
        m_description = string.Empty;
        m_fixDataList = new List<FixData>();
        // slot descriptors
        m_slotDescriptors = new List<CasterSlotType>();
    }

    /// <summary>
    /// Takes a fresh unused ID and sizes the slot layout by the battle type. Slot 0 is the prepared
    /// player, odd slots are fixed enemies and the other even slots are fixed allies, so four
    /// casters give player, enemy, ally, enemy.
    /// </summary>
    public StageData(BattleType initType)
    {
        m_id = DB_Level.GetUnusedStageID();
        m_name = "New Stage";
        m_description = string.Empty;
        // other params
        m_actionCost = 100f;
        m_fixDataList = new List<FixData>();
        m_slotDescriptors = new List<CasterSlotType>();
        m_battleType = initType;
        m_customNumeric = false;
        // initialize slot descriptors
        for (int i = 0, iEnd = BattleController.GetCasterCount(m_battleType); i < iEnd; ++i)
        {
            // is enemy
            if (i % 2 == 1)
                m_slotDescriptors.Add(CasterSlotType.CST_FIX_ENEMY);
            // is player (attacker)
            else if (i == 0)
                m_slotDescriptors.Add(CasterSlotType.CST_PREPARED_PLAYER);
            // is other players
            else
                m_slotDescriptors.Add(CasterSlotType.CST_FIX_ALLY);
        }
    }

    public void BuildRelation(ChapterData chapterData)
    {
        m_chapterData = chapterData;
    }

    public bool GetEnabled(PlayerData playerData, DateTime time)
    {
        // Adds the same level test as GetUnlocked on top of visibility.
        return GetNeedToShow(playerData, time) && !(playerData.Level < m_requiredLevel);
    }

    public bool GetNeedToShow(PlayerData playerData, DateTime time)
    {
        // Each gate must pass in turn: the chapter is enabled for the player, this stage leads its
        // group, it is the random pick if it is in a random group, its related stage is completed,
        // and its Requirement holds.
        bool enabled = m_chapterData.GetEnabled(playerData);
        if (enabled && m_chapterData.IsFirstStageOfGroup(this))
        {
            if (m_randomGroupID == 0 || (object)m_chapterData.SelectRandomStage(m_randomGroupID, time) == (object)this)
            {
                // A related ID missing from s_stageDataMap hides the stage rather than throwing.
                if (m_relateID < 0 || (DB_Level.s_stageDataMap.ContainsKey(m_relateID) && DB_Level.s_stageDataMap[m_relateID].GetCompleted(playerData, true)))
                {
                    if (m_requirement == null || m_requirement.GetEnabled(playerData))
                        return true;
                }
            }
        }
        return false;
    }

    public bool GetUnlocked(PlayerData playerData)
    {
        return playerData.Level >= m_requiredLevel;
    }

    public bool GetCompleted(PlayerData playerData, bool checkGroup)
    {
        // With group checking, clearing any stage of the group counts: if group 3 holds stages 10
        // and 11 and only 11 is cleared, stage 10 is reported completed too.
        if (checkGroup && m_groupID != 0)
        {
            var stageList = m_chapterData.GetStageListByGroupID(m_groupID);
            foreach (var stage in stageList)
            {
                if (playerData.GetStageCompleted(stage.m_id))
                    return true;
            }
            return false;
        }
        else
            return playerData.GetStageCompleted(m_id);
    }

    public bool IsNew(PlayerData playerData)
    {
        return !GetCompleted(playerData, true);
    }

    /// <summary>
    /// Counts the CST_FIX slots before this one. If slots 1 and 3 carry the bit and slot 0 does
    /// not, slot 3 returns m_fixDataList[1]. Slots without the bit return null, and slot must be a
    /// valid index.
    /// </summary>
    public FixData GetFixDataBySlot(int slot)
    {
        if ((m_slotDescriptors[slot] & CasterSlotType.CST_FIX) == 0)
            return null;
        int count = 0;
        for (int i = 0; i < slot; i++)
        {
            if ((m_slotDescriptors[i] & CasterSlotType.CST_FIX) != 0)
                count++;
        }
        return m_fixDataList[count];
    }

    /// <summary>
    /// Compares by reference and rescans through GetFixDataBySlot for each slot; a null argument
    /// matches the first slot without the CST_FIX bit.
    /// </summary>
    public int FindCorrespondingSlot(FixData fixData)
    {
        for (int i = 0, iEnd = m_slotDescriptors.Count; i < iEnd; ++i)
        {
            if ((object)GetFixDataBySlot(i) == (object)fixData)
                return i;
        }
        return -1;
    }

    public int GetFirstPlayerSlot()
    {
        for (int i = 0, iEnd = m_slotDescriptors.Count; i < iEnd; ++i)
        {
            if ((m_slotDescriptors[i] & CasterSlotType.CST_PLAYER) != 0)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Requires at least one CST_PLAYER slot, because that slot's descriptor is read first. Returns
    /// the first slot whose 16 bit differs from that descriptor's, or -1 if every slot matches.
    /// </summary>
    public int GetFirstEnemySlot()
    {
        var descriptor = m_slotDescriptors[GetFirstPlayerSlot()];
        for (int i = 0, iEnd = m_slotDescriptors.Count; i < iEnd; ++i)
        {
            if (((int)m_slotDescriptors[i] & 16) != ((int)descriptor & 16))
                return i;
        }
        return -1;
    }

    public FixData GetFirstEnemyFixData()
    {
        int slot = GetFirstEnemySlot();
        // A negative slot short-circuits to null before GetFixDataBySlot can index with it.
        return slot < 0 ? null : GetFixDataBySlot(slot);
    }

    public int GetEnergyCost()
    {
        if (m_customNumeric)
            return m_customEnergy;
        else
            return DB_Curve.GetEnergyCost(m_level);
    }

    public int GetExperienceGain()
    {
        // Example: if DB_Curve gives 100 experience for this level and m_customExpMul is 1.5, the
        // result is RoundToInt(150) plus the loot table bonus; the bonus is added in both modes.
        if (m_customNumeric)
            return Utils.RoundToInt(DB_Curve.GetExpPerRun(m_level) * m_customExpMul) + m_lootTable.m_additionExperience;
        else
            return DB_Curve.GetExpPerRun(m_level) + m_lootTable.m_additionExperience;
    }

    public int GetGoldGain()
    {
        if (m_customNumeric)
            return Utils.RoundToInt(DB_Curve.GetGoldPerRun(m_level) * m_customGoldMul) + m_lootTable.m_additionGold;
        else
            return DB_Curve.GetGoldPerRun(m_level) + m_lootTable.m_additionGold;
    }

    /// <summary>
    /// Diamonds and activity coins come only from the loot table and ignore m_customNumeric.
    /// </summary>
    public int GetDiamondGain()
    {
        return m_lootTable.m_additionDiamond;
    }

    public ActivityCoin GetCoinGain()
    {
        return m_lootTable.m_activityCoin;
    }

    /// <summary>
    /// A daily stage without a group ID forms a group of its own, keyed by its own m_id; non-daily
    /// stages return 0.
    /// </summary>
    public int GetDailyGroupID()
    {
        if (m_daily)
        {
            if (m_dailyGroupID == 0)
                return m_id;
            else
                return m_dailyGroupID;
        }
        else
        {
            return 0;
        }
    }

    public bool IsFirstStageOfGroup()
    {
        return m_chapterData.IsFirstStageOfGroup(this);
    }

    public int GetReplacedStageID(int seed)
    {
        // Only a positive group ID triggers the seed-based replacement; zero or negative keeps
        // this stage's own ID.
        return m_groupID > 0 ? m_chapterData.GetStageByGroupIDAndSeed(m_groupID, seed).m_id : m_id;
    }

    /// <summary>
    /// Copies the value fields, duplicates the lists and clones FixData, the loot tables and the
    /// requirement; with newGuid the copy gets a fresh unused ID from DB_Level instead of sharing
    /// this one.
    /// </summary>
    public StageData Clone(bool newGuid = false)
    {
        var cloned = new StageData();

        if (newGuid)
            cloned.m_id = DB_Level.GetUnusedStageID();
        else
            cloned.m_id = m_id;

        cloned.m_relateID = m_relateID;
        cloned.m_name = string.Copy(m_name);
        cloned.m_description = string.Copy(m_description);
        cloned.m_mainElement = m_mainElement;
        cloned.m_level = m_level;
        cloned.m_requiredLevel = m_requiredLevel;
        cloned.m_battleType = m_battleType;
        cloned.m_enemyType = m_enemyType;
        // A null additional description becomes empty in the copy, while a null dialog or AI
        // module stays null.
        cloned.m_additionalDesc = m_additionalDesc == null ? string.Empty : string.Copy(m_additionalDesc);

        cloned.m_customNumeric = m_customNumeric;
        cloned.m_customEnergy = m_customEnergy;
        cloned.m_customGoldMul = m_customGoldMul;
        cloned.m_customExpMul = m_customExpMul;

        cloned.m_randomStart = m_randomStart;
        cloned.m_fixSetup = m_fixSetup;
        cloned.m_rankFight = m_rankFight;
        cloned.m_daily = m_daily;
        cloned.m_dailyGroupID = m_dailyGroupID;
        cloned.m_resurrectable = m_resurrectable;
        cloned.m_once = m_once;
        cloned.m_dialog = m_dialog == null ? null : string.Copy(m_dialog);
        cloned.m_aiModule = m_aiModule == null ? null : string.Copy(m_aiModule);
        cloned.m_actionCost = m_actionCost;
        cloned.m_actionBonus = m_actionBonus;
        foreach (var value in m_slotDescriptors)
            cloned.m_slotDescriptors.Add(value);
        cloned.m_targetsMap = m_targetsMap == null ? null : new List<int>(m_targetsMap);
        foreach (var instance in m_fixDataList)
            cloned.m_fixDataList.Add(instance.Clone());

        cloned.m_lootTable = m_lootTable.Clone(null);
        cloned.m_firstReward = m_firstReward == null ? null : m_firstReward.Clone(null);
        cloned.m_requirement = m_requirement == null ? null : m_requirement.Clone();

        cloned.m_groupID = m_groupID;
        cloned.m_randomGroupID = m_randomGroupID;
        cloned.m_groupProbability = m_groupProbability;
        cloned.m_musicIndex = m_musicIndex;
        cloned.m_skin = string.Copy(m_skin);

        // The copy shares the same ChapterData reference; the chapter is not cloned.
        cloned.BuildRelation(m_chapterData);
        return cloned;
    }
}

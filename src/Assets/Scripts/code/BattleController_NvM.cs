/*
 * Runs a turn-based battle between any number of casters split into two teams, with each slot's
 * target set by the stage data. Initialize must run first: it validates the stage, builds the
 * casters and teams, fills the caster-to-target map and picks the starting caster with the seeded
 * random source. BeginBattle then fills hands and opens the first turn. After that, Update
 * advances play one step per call, and ChangeTurn rotates the active index through the casters in
 * slot order. DeclareDeath either ends the battle or retargets everyone who was aiming at the
 * fallen caster.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class BattleController_NvM : BattleController
{
	protected Battle m_battle;
    protected Team m_allyTeam;
    protected Team m_targetTeam;

    /// <summary>
    /// Holds all casters in slot order, so a caster's index here equals its slot index. The active
    /// index, the main player slot and the target map all rely on this.
    /// </summary>
    protected List<Caster> m_casters;
    
    protected System.Random m_rng;

    public int m_mainPlayerSlot;
    public Caster m_mainPlayer;

    protected int m_activeCasterIdx;
	
	/// <summary>
	/// Maps each caster to the caster it currently attacks. It is filled in Initialize and
	/// rewritten by DeclareDeath.
	/// </summary>
	protected Dictionary<Caster, Caster> m_targetMap;

    public float m_actionCost;

    protected int m_allyCount = 0;
    protected int m_enemyCount = 0;

    /// <summary>
    /// Counts turns up to the caster count. Divided by that count, it gives the ratio passed to
    /// BeginTurn.
    /// </summary>
    public int m_actionGainCounter = 0;

    public BattleController_NvM(Battle battle)
    {
        m_battle = battle;
        m_rng = null;
        m_casters = new List<Caster>();

        m_targetMap = new Dictionary<Caster, Caster>();
    }

    public GameData m_gameData { get; protected set; }
    public StageData m_stageData { get; protected set; }

    public override bool Initialize(GameData gameData, StageData stageData)
    {
        if (stageData.m_battleType != BattleType.BT_NvM)
        {
            return false;
        }
        // Each slot descriptor needs a matching target entry. The target-map loop later indexes
        // m_targetsMap by slot, up to the slot-data count.
        if (stageData.m_targetsMap == null || stageData.m_slotDescriptors.Count != stageData.m_targetsMap.Count)
        {
            return false;
        }
        
        m_gameData = gameData;
        m_stageData = stageData;
        m_rng = new MyRandom(gameData.m_seed);

        Team allyTeam = new Team();
        Team targetTeam = new Team();
        allyTeam.Initialize(m_battle, 0, Team.TeamID.TID_Ally);
        targetTeam.Initialize(m_battle, 1, Team.TeamID.TID_Target);

        bool fixSetup = stageData.m_fixSetup;

        CasterSlotType mainPlayerTeamType = gameData.GetMainPlayerSlotData().m_slotType;
        for (int casterIdx = 0, slotLength = gameData.m_slotDataList.Count; casterIdx < slotLength; ++casterIdx)
        {
            SlotData slotData = gameData.m_slotDataList[casterIdx];
            CasterSlotType slotType = slotData.m_slotType;

            Caster caster = new Caster();
            Team team = null;
            // The team is decided only by the CST_Team bits, relative to the main player's slot.
            // The two counters record team sizes for the count getters.
            if ((slotType & CasterSlotType.CST_Team) != (mainPlayerTeamType & CasterSlotType.CST_Team))
            {
                team = targetTeam;
                m_enemyCount++;
            }
            else
            {
                team = allyTeam;
                m_allyCount++;
            }

            FixData fixData = slotData.m_fixData;
            caster.Initialize(team, casterIdx, slotData, stageData.m_actionBonus);
            // A fixed deck list is used in its given order. Otherwise the deck is loaded into the
            // library and then shuffled.
            if (fixData.m_fixDeck != null)
            {
                Functions.InitializeFromListDeck(caster, fixData.m_fixDeck);
            }
            else
            {
                Functions.InitializeFromDeck(caster.m_library, fixData.m_deck);
                caster.m_library.Shuffle();
            }
            m_casters.Add(caster);
        }
        m_allyTeam = allyTeam;
        m_targetTeam = targetTeam;

        m_mainPlayerSlot = m_gameData.GetMainPlayerSlot();
        m_mainPlayer = m_casters[m_mainPlayerSlot];

        m_actionCost = stageData.m_actionCost;

        for (int i = 0, length = gameData.m_slotDataList.Count; i < length; ++i)
        {
            // Each entry of m_targetsMap is a slot index into m_casters. For example, entries {2,
            // 3, 0, 1} make slot 0 attack slot 2 and slot 2 attack slot 0. Each caster is added as
            // a key only once.
            m_targetMap.Add(m_casters[i], m_casters[m_stageData.m_targetsMap[i]]);
        }

        // Next(0, Count) returns a value from 0 to Count - 1, so any caster may open when
        // m_randomStart is set. Otherwise slot 0 starts.
        m_activeCasterIdx = m_stageData.m_randomStart ? m_rng.Next(0, m_casters.Count) : 0;

        return true;
    }

    public override float GetActionCost()
    {
        return m_actionCost;
    }

    public override void BeginBattle()
    {
        // Every hand is filled before any caster's BeginBattle runs.
        foreach (Caster caster in m_casters)
        {
            caster.FillHand();
        }
        foreach (Caster caster in m_casters)
        {
            caster.BeginBattle();
        }
        // The first turn starts at ratio 1/count, and ChangeTurn raises the counter by one per
        // turn up to the count. With 4 casters the ratios go 0.25, 0.5, 0.75, then stay at 1.0.
        m_actionGainCounter = 1;
        m_casters[m_activeCasterIdx].BeginTurn(((float)m_actionGainCounter) / ((float)m_casters.Count));
    }

    public override void EndBattle()
    { }

    public override void DeclareDeath(Caster caster)
    {
        // Scans the fallen caster's whole team, the caster included, for anyone still alive.
        bool allDead = true;
        foreach (Caster c in caster.m_team.m_casters)
        {
            if (!c.m_dead)
            {
                allDead = false;
                break;
            }
        }

        Team team = caster.m_team;
        Team anotherTeam = (team == m_allyTeam) ? m_targetTeam : m_allyTeam;

        if (allDead)
        {
            // When the whole team is down, the battle ends through the handler, passing the
            // opposing team.
            caster.GetHandler().EndBattle(anotherTeam);
        }
        else
        {
            int curCasterIdx = GetIndexInHisTeam(caster);
            Caster newTarget = null;
            // Searches teammates in a cycle, starting just after the fallen caster. With a team of
            // 3 and the fallen caster at index 1, indices 2 and then 0 are checked, so the caster
            // itself is never picked.
            for (int i = 1, length = caster.m_team.m_casters.Count; i < length; ++i)
            {
                Caster pendingCaster = team.m_casters[(curCasterIdx + i) % length];
                if (!pendingCaster.m_dead)
                {
                    newTarget = pendingCaster;
                    break;
                }
            }

            // Keys are collected first and rewritten afterwards, because assigning through the
            // indexer while enumerating a Dictionary throws in .NET.
            var keyList = new List<Caster>();
            foreach (var kv in m_targetMap)
            {
                if (kv.Value == caster)
                {
                    keyList.Add(kv.Key);
                }
            }
            foreach (Caster k in keyList)
            {
                m_targetMap[k] = newTarget;
            }
        }
    }

    public void ChangeTurn()
    {
        Response res = Response.R_FAILED;
        int casterCount = m_casters.Count;
		
        // The ratio is computed once, before the loop, so casters skipped for a failed BeginTurn
        // do not raise it further.
        m_actionGainCounter = Utils.Min(m_actionGainCounter + 1, m_casters.Count);
        float activeRatio = ((float)m_actionGainCounter) / ((float)m_casters.Count);
        // Keeps advancing while BeginTurn reports R_FAILED. Each pass ends the current caster's
        // turn first, even when that caster's BeginTurn just failed, and the index wraps from the
        // last slot back to 0.
        while ((res & (Response.R_FAILED)) != 0)
        {
            m_casters[m_activeCasterIdx].EndTurn();

            m_activeCasterIdx = (m_activeCasterIdx + 1) % casterCount;
            Caster nextCaster = m_casters[m_activeCasterIdx];
            res = nextCaster.BeginTurn(activeRatio);
        }
    }

    //override
    public override void Update()
    {
        bool playable = false;
        Caster activeCaster = m_casters[m_activeCasterIdx];
        foreach (Card card in activeCaster.m_hand.m_cards)
        {
            if (card.IsPlayable())
            {
                playable = true;
                break;
            }
        }

        // A dead caster, or one with no playable card, passes the turn. A living caster with a
        // playable card auto-plays only if it is AI; otherwise this call does nothing and the turn
        // stays open.
        if (!playable || activeCaster.m_dead)
        {
            ChangeTurn();
        }
        else if (activeCaster.m_isAI)
        {
            activeCaster.AutoPlay();
        }
    }

    public override int GetMemberCount()
    {
        return m_allyCount;
    }
    public override int GetEnemyCount()
    {
        return m_enemyCount;
    }
    public override int GetCasterCount()
    {
        return m_allyCount + m_enemyCount;
    }
    public override int GetMainPlayerIndex()
    {
        return m_mainPlayerSlot;
    }
    /// <summary>
    /// The index lookups are linear scans that return -1 when the caster is absent.
    /// </summary>
    public override int GetCasterIndex(Caster caster)
    {
        for (int i = 0, length = m_casters.Count; i < length; ++i)
        {
            if (m_casters[i] == caster)
            {
                return i;
            }
        }
        return -1;
    }
    public override int GetMemberIndex(Caster caster)
    {
        for (int i = 0, length = m_allyTeam.m_casters.Count; i < length; ++i)
        {
            if (m_allyTeam.m_casters[i] == caster)
            {
                return i;
            }
        }
        return -1;
    }
    public override int GetEnemyIndex(Caster caster)
    {
        for (int i = 0, length = m_targetTeam.m_casters.Count; i < length; ++i)
        {
            if (m_targetTeam.m_casters[i] == caster)
            {
                return i;
            }
        }
        return -1;
    }
    public override int GetIndexInHisTeam(Caster caster)
    {
        for (int i = 0, length = caster.m_team.m_casters.Count; i < length; ++i)
        {
            if (caster.m_team.m_casters[i] == caster)
            {
                return i;
            }
        }
        return -1;
    }
    public override Caster GetMainPlayer()
    {
        return m_mainPlayer;
    }
    public override Caster GetMainPlayerTarget()
    {
        return GetTarget(m_mainPlayer);
    }
    /// <summary>
    /// Indices at or past the list length return null rather than throwing.
    /// </summary>
    public override Caster GetMember(int index)
    {
        return index < m_allyTeam.m_casters.Count ? m_allyTeam.m_casters[index] : null;
    }
    public override Caster GetEnemy(int index)
    {
        return index < m_targetTeam.m_casters.Count ? m_targetTeam.m_casters[index] : null;
    }
    public override Caster GetCaster(int index)
    {
        return index < m_casters.Count ? m_casters[index] : null;
    }
    /// <summary>
    /// Uses the dictionary indexer, so a caster missing from the map throws KeyNotFoundException.
    /// </summary>
    public override Caster GetTarget(Caster someone)
    {
        return m_targetMap[someone];
    }
    public override Caster GetActiveCaster()
    {
        return m_casters[m_activeCasterIdx];
    }
    public override int GetActiveCasterIdx()
    {
        return m_activeCasterIdx;
    }
    /// <summary>
    /// Runs the same cyclic teammate search as DeclareDeath but leaves the map unchanged. It
    /// returns null when the whole team is dead or when no teammate other than the caster is alive.
    /// </summary>
    public override Caster FindNextAliveCaster(Caster caster)
    {
        bool allDead = true;
        foreach (Caster c in caster.m_team.m_casters)
        {
            if (!c.m_dead)
            {
                allDead = false;
                break;
            }
        }
        if (allDead)
        {
            return null;
        }

        int curCasterIdx = GetIndexInHisTeam(caster);
        Caster newTarget = null;
        for (int i = 1, length = caster.m_team.m_casters.Count; i < length; ++i)
        {
            Caster pendingCaster = caster.m_team.m_casters[(curCasterIdx + i) % length];
            if (!pendingCaster.m_dead)
            {
                newTarget = pendingCaster;
                break;
            }
        }
        return newTarget;
    }

    public override System.Random GetRNG()
    {
        return m_rng;
    }

    public override bool IsMainPlayer(Caster caster)
    {
        return caster == m_mainPlayer;
    }
    public override bool IsMainPlayerTarget(Caster caster)
    {
        return caster == m_targetMap[m_mainPlayer];
    }
    public override bool IsAlly(Caster caster)
    {
        return caster.m_team == m_allyTeam;
    }
    public override bool IsEnemy(Caster caster)
    {
        return caster.m_team == m_targetTeam;
    }
}

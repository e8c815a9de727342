/*
 * Sets up and runs a ten-caster battle in which every caster, ally or enemy, plays by itself.
 * Initialize splits the slots into two teams by comparing team bits with the main player's slot.
 * It builds each caster's library from a fixed list or a shuffled deck, then pairs each team's
 * first five casters with opponents through a target table. After that, Update runs one step per
 * call: it passes the turn when the active caster is dead or has no playable card, and otherwise
 * lets that caster auto-play.
 */
using System.Linq;

using UnityEngine;

public class BattleController_5v5_Auto : BattleController_5v5
{
    public BattleController_5v5_Auto(Battle battle) : base(battle)
    {
        
    }

    override public bool Initialize(GameData gameData, StageData stageData)
    {
        if (stageData.m_battleType != BattleType.BT_5v5_Auto)
        {
            return false;
        }
        // Exactly ten slots are required, and the target-map loops below index the first five
        // casters of each team.
        if (gameData.m_slotDataList.Count != 10)
        {
            return false;
        }

        m_gameData = gameData;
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
            // Slots whose CST_Team bits differ from the main player's join the target team.
            // Matching slots, including the main player's own, join the ally team.
            if ((slotType & CasterSlotType.CST_Team) != (mainPlayerTeamType & CasterSlotType.CST_Team))
            {
                team = targetTeam;
            }
            else
            {
                team = allyTeam;
            }

            FixData fixData = slotData.m_fixData;
            caster.Initialize(team, casterIdx, slotData, stageData.m_actionBonus);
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

        // Assumes each team holds at least five casters by now. Ally i is mapped to the
        // target-team caster at table entry i, and the second loop maps the other way with the
        // same table.
        for (int i = 0; i < 5; ++i)
        {
            m_targetMap.Add(m_allyTeam.m_casters[i], m_targetTeam.m_casters[m_targetTable[i]]);
        }
        for (int i = 0; i < 5; ++i)
        {
            m_targetMap.Add(m_targetTeam.m_casters[i], m_allyTeam.m_casters[m_targetTable[i]]);
        }

        return true;
    }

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

        // Any living caster with a playable card auto-plays here, whatever its AI flag.
        if (!playable || activeCaster.m_dead)
        {
            ChangeTurn();
        }
        else
        {
            activeCaster.AutoPlay();
        }
    }

    // Both teams play by themselves
    public override bool IsWaitingForPlayingCard()
    {
        return false;
    }
}

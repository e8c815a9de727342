/*
 * Sorcery that, after its base attack, freezes each living caster from the traversal for 3 turns
 * and puts every card on their grounds under one SealEffect lasting 3 turns. Its attack targets
 * are the living casters of the target's team. The AI estimate weighs freeze and seal values for
 * both sides, enemy as gain and own team as cost.
 */
using System;
using System.Collections.Generic;

public class Blizzard : Sorcery
{
    public Blizzard()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        BattleHandler battleHandler = GetHandler();
        AI_Parameter param = AI_Parameter.GetInstance();
        Caster thisCaster = GetCaster();
        List<BattleObject> temp = new List<BattleObject>();
        List<BattleObject> tempSelf = new List<BattleObject>();
        List<BattleObject> enemyCreatures = new List<BattleObject>();
        List<BattleObject> selfCreatures = new List<BattleObject>();
        float creatureNumber = 0f;
        float assumeRound = 0f;
        float freezeGain = 0f;
        float freezeCost = 0f;
        foreach (Team team in battleHandler.m_battle.m_teams)
        {
            foreach (Caster caster in team.m_casters)
            {
                if (!caster.m_dead)
                {
                    // Freeze is valued for at most 3 rounds, matching the 3-turn status the cast
                    // applies.
                    assumeRound = Math.Min(3, caster.m_aiWatcher.m_assumeEndSelfRound);
                    if (team != thisCaster.m_team)
                    {
                        // creatureNumber counts living enemy casters here, not creatures.
                        creatureNumber++;
                        temp.Add(caster);
                        // The one-element list values one caster at a time and is cleared for the
                        // next.
                        freezeGain += param.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), assumeRound, temp);
                        temp.Clear();
                    }
                    else
                    {
                        tempSelf.Add(caster);
                        freezeCost += param.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), assumeRound, tempSelf);
                        tempSelf.Clear();
                    }
                    foreach (Card creature in caster.m_ground.m_cards)
                    {
                        if (team != thisCaster.m_team)
                            enemyCreatures.Add(creature);
                        else
                            selfCreatures.Add(creature);
                    }
                }
            }
        }
        // E.g. two living enemy casters and attack 100 give 200, turned into life influence and
        // then mana terms.
        creatureNumber *= CalcAttack();
        creatureNumber = param.GetLifeInfluence(creatureNumber);
        float trans = param.ManaLifeTransfer(creatureNumber, thisCaster.m_aiWatcher.m_manaLifeTransferRate, true);
        float finalGain = param.GetEffectGainValue(typeof(SealEffect).Name, 3, enemyCreatures);
        float finalCost = param.GetEffectGainValue(typeof(SealEffect).Name, 3, selfCreatures);
        gainValue += freezeGain + finalGain + trans;
        otherCost += freezeCost + finalCost;
        return 0;
    }

    public override List<BattleObject> GetAttackTarget()
    {
        List<BattleObject> ret = new List<BattleObject>();
        Team enemy = GetTarget().m_team;
        foreach (Caster caster in enemy.m_casters)
        {
            if (!caster.m_dead)
                ret.Add(caster);
        }
        return ret;
    }

    protected override void CastImpl()
    {
        // The attack runs before any freeze or seal is applied.
        base.CastImpl();
        List<BattleObject> targets = new List<BattleObject>();
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
        {
            if (!caster.m_dead)
                targets.Add(caster);
        }
        // One SealEffect instance receives every ground card as a target; its turn limit is set
        // only after all targets.
        SealEffect sealEffect = new SealEffect(this);
        List<Card> enemyCreature = new List<Card>();
        foreach (Caster caster in targets)
        {
            caster.AddStatus(this, CasterStatus.CS_FREEZE, 3);
            enemyCreature.AddRange(caster.m_ground.m_cards);
            foreach (Card card in enemyCreature)
            {
                sealEffect.SetTarget(card);
            }
            // Cleared per caster so each caster's cards are added once.
            enemyCreature.Clear();
        }
        sealEffect.SetTurnLimit(3);
    }
}

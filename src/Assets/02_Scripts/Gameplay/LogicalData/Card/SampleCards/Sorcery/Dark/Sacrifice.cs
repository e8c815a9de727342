/*
 * Costs the caster 100 life and gives 150 mana to every living caster on its team, the caster
 * included. The AI counts the life loss as a cost. If that loss is allowed it adds 150 per current
 * ally; otherwise it returns the life-danger priority with no gain.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sacrifice : Sorcery {
    public Sacrifice():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        otherCost += ai.ManaLifeTransfer(ai.GetLifeInfluence(100), watcher.m_manaLifeTransferRate);

        bool allow = watcher.CheckAllowLoseLife(100);

        if (allow) {
            gainValue += watcher.m_currentAllyAmount * 150;
            return 0;
        } else {
            return ai.SPELL_LIFEDANGER_PRIORITY;
        }
    }

    protected override void CastImpl()
    {
        GetCaster().LoseLifeBy(this, 100);

        Team team = GetCaster().m_team;
        List<Caster> all = new List<Caster>();

        // All casters that are descendants of the battle are collected, and the loop below filters
        // them by team and by whether they are alive.
        GetHandler().m_battle.GetDescendantOfType<Caster>(ref all);

        foreach (Caster caster in all) {
            if (!caster.m_dead && caster.m_team == team) {
                caster.GainManaBy(this, 150);
            }
        }
        
        base.CastImpl();
    }
}

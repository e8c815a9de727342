/*
 * Costs the caster 200 life when cast. The AI books the life-influence value of that loss as a
 * cost. It returns the life-danger priority when the watcher does not allow losing 200 life.
 */
using UnityEngine;

public class EssenceOfErneuernCrystal : Sorcery {
    public EssenceOfErneuernCrystal():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        otherCost += ai.ManaLifeTransfer(ai.GetLifeInfluence(200), watcher.m_manaLifeTransferRate);

        int priority = watcher.CheckAllowLoseLife(200, 0, false)
                       ? 0
                       : ai.SPELL_LIFEDANGER_PRIORITY;
        return priority;
    }

    protected override void CastImpl()
    {
        GetCaster().LoseLifeBy(this, 200);

        base.CastImpl();
    }
}

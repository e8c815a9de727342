/*
 * Costs the caster 100 life when cycled. The AI books the life-influence value of that loss as a
 * cost. It returns the life-danger priority when the watcher does not allow losing 100 life.
 */
using UnityEngine;

public class EssenceOfTheDark : Sorcery {
    public EssenceOfTheDark():base() {
        
    }

    public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        otherCost += ai.ManaLifeTransfer(ai.GetLifeInfluence(100), watcher.m_manaLifeTransferRate);

        int priority = watcher.CheckAllowLoseLife(100, 0, false)
                           ? 0
                           : ai.SPELL_LIFEDANGER_PRIORITY;
        return priority;
    }

    protected override void CycleImpl()
    {
        GetCaster().LoseLifeBy(this, 100);

        base.CycleImpl();
    }
}

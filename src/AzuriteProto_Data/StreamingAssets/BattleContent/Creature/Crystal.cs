/*
 * Creature card whose attack pays 100 of its caster's mana. If the target is not frozen, the
 * attack freezes it; if it is already frozen, the attack adds 20 stacks to a demon-power
 * attachment on this card's own caster. OnCastCalculate gives the AI a matching estimate of value
 * and cost.
 */
using System.Collections.Generic;

public class Crystal : Creature
{
    public Crystal() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;
        float life = param.GetLifeCycle(this);
        float strike = param.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), life, new List<BattleObject>() { GetTarget() });
        gainValue += strike;
        // Each life cycle is charged 100, the same amount the attack spends, so a life cycle of 3
        // adds 300.
        otherCost += life * 100;
        return 0;
    }

    protected override void AttackImpl(List<BattleObject> targets)
    {
        base.AttackImpl(targets);
        Caster target = GetTarget();
        // If the mana payment is refused, both the freeze and the stacks are skipped.
        if(Macro.IsResponseOK(GetCaster().SpendManaBy(this, 100)))
        {
            if (!target.CheckHasStatus(CasterStatus.CS_FREEZE))
            {
                target.AddStatus(this, CasterStatus.CS_FREEZE, 1);
            }
            else
            {
                Caster b = GetCaster();
                PowerOfDemonEffect pod = b.GetAttachment<PowerOfDemonEffect>();
                if (pod == null)
                {
                    pod = new PowerOfDemonEffect(this);
                    b.AttachObject(pod);
                }

                pod.AddStack(20);
            }
        }
    }

}

/*
 * When cycled, puts one shadow eroding stack on the effect target, attaching a new eroding effect
 * only when none is present. The AI values the cycle as one stack of eroding over the assumed
 * rounds, converted to mana terms.
 */
using UnityEngine;

public class ShadowBolt : Sorcery {
    public ShadowBolt():base() {
        
    }

    public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        float gain = ai.GetErodingGainValue(1, watcher.m_assumeEndTargetRound);
        gain = ai.ManaLifeTransfer(gain, watcher.m_manaLifeTransferRate);

        gainValue += gain;

        return 0;
    }

    protected override void CycleImpl()
    {
        Caster caster = GetTarget(TargetType.TT_Effect) as Caster;

        // Reusing the attached effect means stacks from every card that adds them pile onto one
        // effect.
        ShadowErodingEffect errodeEffect = caster.GetAttachment<ShadowErodingEffect>();

        if (errodeEffect == null) {
            errodeEffect = new ShadowErodingEffect(this);
            caster.AttachObject(errodeEffect);
        }

        errodeEffect.AddStack(1);

        base.CycleImpl();
    }
}

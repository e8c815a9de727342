/*
 * When cast, puts 12 shadow eroding stacks on the effect target, attaching a new eroding effect
 * only when none is present. The AI values the cast as 12 stacks of eroding over the assumed
 * rounds, converted to mana terms.
 */
using UnityEngine;

public class ShadowShrouding : Sorcery {
    public ShadowShrouding():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        float gain = ai.GetErodingGainValue(12, watcher.m_assumeEndTargetRound);
        gain = ai.ManaLifeTransfer(gain, watcher.m_manaLifeTransferRate);

        gainValue += gain;

        return 0;
    }

    protected override void CastImpl()
    {
        Caster caster = GetTarget(TargetType.TT_Effect) as Caster;

        // An existing eroding effect gets the stacks added, so no second effect is attached to the
        // same caster.
        ShadowErodingEffect errodeEffect = caster.GetAttachment<ShadowErodingEffect>();

        if (errodeEffect == null)
        {
            errodeEffect = new ShadowErodingEffect(this);
            caster.AttachObject(errodeEffect);
        }

        errodeEffect.AddStack(12);

        base.CastImpl();
    }
}

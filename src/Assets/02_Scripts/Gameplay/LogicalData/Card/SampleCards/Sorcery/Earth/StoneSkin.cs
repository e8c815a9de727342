/*
 * LowerInjuryEffect multiplies the damage its target takes by a rate through one multiplying
 * modifier. StoneSkin uses it to halve its own caster's damage taken for three turns. The AI
 * values the cast as half of the damage expected over the effect's cycles, converted to mana
 * terms.
 */
using UnityEngine;

public class LowerInjuryEffect: Effect{
    private Modifier_Mul modifier;

    public LowerInjuryEffect(BattleObject source) : base(source) {
    }

    /// <summary>
    /// Only the first call sets the rate, and later calls are ignored while a modifier exists. It
    /// must run before SetTarget, or EffectOnImpl has no modifier to attach.
    /// </summary>
    public void SetLowerRate(float rate)
    {
        if(modifier == null){
            modifier = new Modifier_Mul(ModifierType.MT_Caster_DamageTaken, this, rate);
        }
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if(modifier != null){
            modifier.SetTarget(attachedTarget);
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        if(modifier != null){
            modifier.DetachFromTarget(attachedTarget);
            // The modifier is released after it is detached, so the effect holds no modifier once
            // it has gone off.
            modifier = null;
        }
    }
}
public class StoneSkin : Sorcery {
    public StoneSkin():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        int cycle = ai.GetEffectCycle(this, 3, true);
        // For example, 200 expected damage over the cycles gives 100 resisted life before
        // conversion.
        float resistDamage = watcher.GetResistDamage(cycle);


        if (resistDamage > 0) {
            gainValue += ai.ManaLifeTransfer(
                resistDamage * 0.5f,
                watcher.m_manaLifeTransferRate);
        }

        return 0;
    }

    protected override void CastImpl()
    {
        LowerInjuryEffect effect = new LowerInjuryEffect(this);
        effect.SetLowerRate(0.5f);
        effect.SetTarget(GetCaster());
        effect.SetTurnLimit(3);

        base.CastImpl();
    }
}

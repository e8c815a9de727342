/*
 * Implements a dark sorcery with two modes. Its cast puts 6 shadow eroding stacks on the effect
 * target, reusing an eroding effect that is already attached. Its cycle destroys the first
 * enchantment on the target's ground that lacks resilience. Each mode has an AI estimate that
 * mirrors what the mode will actually do.
 */
using UnityEngine;

public class Corruption : Sorcery {
    public Corruption():base() {
        
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        // The eroding value of 6 stacks over the rounds the AI assumes until the target ends is
        // converted to mana terms using the caster's mana-life rate.
        float gain = ai.GetErodingGainValue(6, watcher.m_assumeEndTargetRound);
        gain = ai.ManaLifeTransfer(gain, watcher.m_manaLifeTransferRate);

        gainValue += gain;

        return 0;
    }

    public override int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // The value is the base cast spend of the enchantment that CycleImpl would destroy, and
        // nothing is added when no such enchantment exists.
        Card bestRemove = GetAEnchantment();
        
        if (bestRemove != null)
        {
            gainValue += AI_Parameter.GetInstance().GetBasicCastSpend(bestRemove.GetProperty());
        }

        return 0;
    }

    protected override void CastImpl()
    {
        Caster caster = GetTarget(TargetType.TT_Effect) as Caster;

        // Reusing an attached effect keeps one eroding effect per caster, so stacks accumulate on
        // it.
        ShadowErodingEffect errodeEffect = caster.GetAttachment<ShadowErodingEffect>();

        if (errodeEffect == null)
        {
            errodeEffect = new ShadowErodingEffect(this);
            caster.AttachObject(errodeEffect);
        }

        errodeEffect.AddStack(6);

        base.CastImpl();
    }

    protected override void CycleImpl()
    {
        Card bestRemove = GetAEnchantment();

        if (bestRemove != null) {
            bestRemove.DestroyDirectly(this);
        }

        base.CycleImpl();
    }

    /// <summary>
    /// Returns the first match in ground order, skipping resilient enchantments, or null when none
    /// qualify.
    /// </summary>
    Card GetAEnchantment()
    {
        foreach (Card card in GetTarget().m_ground.m_cards) {
            if (card.GetProperty().m_type == CardType.CT_Enchantment && (card.CalcAbility() & CardAbility.CA_Resilience) == 0) {
                return card;
            }
        }

        return null;
    }
}

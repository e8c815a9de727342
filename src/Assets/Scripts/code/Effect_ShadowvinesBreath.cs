/*
 * When attached to a Caster, it creates a Modifier_Sub of 50 on MT_Caster_ActionGain and keeps it
 * per target. It disposes of itself on anything else. On detach, it removes that target's
 * modifier.
 */
using System.Collections.Generic;

// 影藤束縛: 行動回復力降低50。
public class ShadowvinesBreathEffect : Effect
{
    Modifier_Sub m_modifier;
    Dictionary<BattleObject, Modifier_Sub> m_modifiers = new Dictionary<BattleObject, Modifier_Sub>();

    public ShadowvinesBreathEffect(BattleObject source, BattleObject parent)
        : base(source, parent)
    {
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster)
        {
            m_modifier = new Modifier_Sub(ModifierType.MT_Caster_ActionGain, this, 50);
            m_modifier.SetTarget(attachedTarget);
            m_modifiers[attachedTarget] = m_modifier;
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        Modifier_Sub modifier;
        if (m_modifiers.TryGetValue(detachedTarget, out modifier))
        {
            modifier.DetachFromTarget(detachedTarget);
            m_modifiers.Remove(detachedTarget);
        }
        if (m_modifier == modifier)
            m_modifier = null;
    }
}

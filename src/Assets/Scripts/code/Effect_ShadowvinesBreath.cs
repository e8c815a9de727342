// 影藤束縛: 行動回復力降低50。
public class ShadowvinesBreathEffect : Effect
{
    Modifier_Sub m_modifier;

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
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        m_modifier.DetachFromTarget(detachedTarget);
        m_modifier = null;
    }
}

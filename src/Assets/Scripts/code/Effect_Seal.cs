/// <summary>
/// Makes the attached object unavailable by forcing the MT_Card_IsAvailable flag to false through
/// one shared modifier. The modifier is created on the first attach and reused for later targets.
/// On detach it is removed from that target. The reference is dropped when m_targets holds exactly
/// one entry, so the next attach builds a fresh modifier.
/// </summary>
public class SealEffect : Effect
{
    Modifier_Flag m_modifier;

    public SealEffect(BattleObject source) : base(source)
    { }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (m_modifier == null)
        {
            m_modifier = new Modifier_Flag(ModifierType.MT_Card_IsAvailable, this, false);
        }

        m_modifier.SetTarget(attachedTarget);
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        if (m_modifier != null)
        {
            m_modifier.DetachFromTarget(detachedTarget);
        }

        if (m_targets.Count == 1)
        {
            m_modifier = null;
        }
    }
}

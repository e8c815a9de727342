/// <summary>
/// Scales the damage an attached caster takes by 1 + multiplier, through a multiply modifier on
/// MT_Caster_DamageTaken. The modifier is created on attach, then detached and dropped on removal,
/// and any target that is not a caster disposes the effect. A multiplier of 0.25 gives a factor of
/// 1.25, and GetInsteadUnits reports 25. Setting Multiplier also writes the new factor into the
/// live modifier.
/// </summary>
public class WoundedEffect : Effect
{
    Modifier_Mul m_modifier;
    float m_multiplier;

    public WoundedEffect(BattleObject source, float multiplier)
        : base(source)
    {
        m_multiplier = multiplier;
    }

    public float Multiplier
    {
        get { return m_multiplier; }
        set
        {
            m_multiplier = value;
            m_modifier.MulNumber = 1.0f + m_multiplier;
        }
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        Caster cAttachedTarget = attachedTarget as Caster;

        if (cAttachedTarget != null)
        {
            m_modifier = new Modifier_Mul(ModifierType.MT_Caster_DamageTaken, this, 1.0f + m_multiplier);
            m_modifier.SetTarget(attachedTarget);
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        m_modifier.DetachFromTarget(attachedTarget);
        m_modifier = null;
    }

    override public object[] GetInsteadUnits()
    {
        return new object[] {
            Utils.FloorToInt(m_multiplier * 100.0f)
        };
    }
}

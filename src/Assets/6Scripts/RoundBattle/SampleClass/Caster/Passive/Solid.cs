/*
 
    分析：
    1. 坚固：自己受到伤害减少nn%
*/

/// <summary>
/// 坚固
/// </summary>
public class Solid : CasterPassive
{
    private Modifier_Mul m_modifier;

    public Solid()
    {
    }

    protected override void OnActivated()
    {
        // Scales the damage the owner takes by a factor below 1 while the passive is active;
        // deactivation detaches the modifier and drops it.
        m_modifier = new Modifier_Mul(ModifierType.MT_Caster_DamageTaken, m_target, GetAdditionalValue());
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 0.5 gives a factor of 0.9, shown as Floor(10) = 10 percent.
        return 1 - m_multiplier * 0.2f;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 20) };
    }
}

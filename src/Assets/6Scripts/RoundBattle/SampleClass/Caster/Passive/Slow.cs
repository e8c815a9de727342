/*
 
    分析：
    1. 迟钝：自己行动获取量减少nn%
*/

/// <summary>
/// 迟钝
/// </summary>
public class Slow : CasterPassive
{
    private Modifier_Mul m_modifier;

    public Slow()
    {
    }

    protected override void OnActivated()
    {
        var target = GetHandler().m_battleController.GetTarget(m_target);
        // Multiplies the owner's action gain. The modifier is created with the GetTarget result as
        // its source argument, not with this passive.
        m_modifier = new Modifier_Mul(ModifierType.MT_Caster_ActionGain, target, GetAdditionalValue());
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 1 gives a factor of 0.8, a 20% cut, shown as Floor(20) = 20; a
        // multiplier of 5 or more gives a factor of 0 or below.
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

/*
 
    分析：
    1. 骄傲指环：水属性卡牌的卡牌值增加25点
*/

/// <summary>
/// 骄傲指环
/// </summary>
public class PrideRing : CasterPassive
{
    private Modifier_Add m_modifier;

    public PrideRing()
    {
    }

    protected override void OnActivated()
    {
        // While the passive is active, this adds a flat bonus to the calculated value of the
        // owner's cards; the check delegate limits the bonus to cards whose calculated element
        // includes water.
        m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcValue, this, GetAdditionalValue());
        m_modifier.m_checkDelegate = CheckWaterElement;
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        // Detaching the modifier and clearing the delegate undo OnActivated, so activation and
        // deactivation must alternate.
        m_modifier.DetachFromTarget(m_target);
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    private bool CheckWaterElement(BattleObject bo, ModifierType type)
    {
        // The direct cast assumes the modifier is only consulted for cards.
        var card = (Card)bo;
        return 0 != (card.CalcElement() & CardElement.CE_Water);
    }

    private float GetAdditionalValue()
    {
        return Utils.Floor(25 * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // The bonus is reported under PT_CYCLE; a multiplier of 2 gives Floor(50) = 50.
        return (type == PriorityType.PT_CYCLE) ? GetAdditionalValue() : 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

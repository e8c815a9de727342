/*
 
    分析：
    1. 吸取：施放火属性卡牌后，受到nn伤害，自己获得等量生命
*/

/// <summary>
/// 吸取
/// </summary>
public class Drain : CasterPassive
{
    public Drain()
    {
    }

    protected override void OnActivated()
    {
        EventHandler handler = OnAfterCast;
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this, m_target);
    }

    /// <summary>
    /// After the owner casts a fire card, this removes life from the caster that GetTarget returns
    /// and gives the owner the same amount.
    /// </summary>
    private Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        var card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
        // Here the fire bit is read from the card's property element rather than from CalcElement.
        if (null != card && 0 != (card.GetProperty().m_element & CardElement.CE_Fire))
        {
            float amount = GetAdditionalValue();
            var target = GetHandler().m_battleController.GetTarget(m_target);
            // The loss is applied before the gain, and both calls receive the same precomputed
            // amount.
            target.LoseLifeBy(this, amount);
            m_target.GainLifeBy(this, amount);
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 2 gives Floor(30) = 30, which is both the amount moved and the displayed
        // unit.
        return Utils.Floor(15 * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 15) };
    }
}

/*
 
    分析：
    1. 恢复：自己施放地属性卡牌后，回复50生命
*/

/// <summary>
/// 恢复
/// </summary>
public class Recover : CasterPassive
{
    public Recover()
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
    /// After the owner casts a card whose calculated element includes earth, this heals the owner;
    /// events without a used card and cards of other elements do nothing.
    /// </summary>
    private Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        var card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
        if (null != card && 0 != (card.CalcElement() & CardElement.CE_Earth))
        {
            var amount = GetAdditionalValue();
            // Healing goes to the owner itself, not to the GetTarget side used by the damaging
            // passives.
            m_target.GainLifeBy(this, amount);
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 1.4 gives 70. The same number is the displayed unit and the PT_LIFE gain
        // estimate, and all other priority types estimate 0.
        return Utils.Floor(50 * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return (type == PriorityType.PT_LIFE) ? GetAdditionalValue() : 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

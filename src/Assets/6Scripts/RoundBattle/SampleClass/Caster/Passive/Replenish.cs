/*
 
    分析：
    1. 补充：自己施放水属性卡牌后，获得50魔力
*/

/// <summary>
/// 补充
/// </summary>
public class Replenish : CasterPassive
{
    public Replenish()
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
    /// After the owner casts a card whose calculated element includes water, this grants the owner
    /// Floor(50 × multiplier) mana.
    /// </summary>
    private Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        var card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
        if (null != card && 0 != (card.CalcElement() & CardElement.CE_Water))
        {
            var amount = GetAdditionalValue();
            // The mana goes to the owner; no opposing target is involved.
            m_target.GainManaBy(this, amount);
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 0.6 gives 30, which is also the displayed unit.
        return Utils.Floor(50 * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // The mana bonus is reported under the PT_LIFE priority type, and any other type returns
        // 0.
        return (type == PriorityType.PT_LIFE) ? GetAdditionalValue() : 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

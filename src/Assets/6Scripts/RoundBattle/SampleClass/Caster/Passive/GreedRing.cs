/*
 
    分析：
    1. 贪婪指环：使用一张普通卡牌后，获得50行动
*/

/// <summary>
/// 贪婪指环
/// </summary>
public class GreedRing : CasterPassive
{
    public GreedRing()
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

    private Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        var card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
        // The card's property type must equal CT_Normal exactly, so only normal cards grant
        // action.
        if (null != card && card.GetProperty().m_type == CardType.CT_Normal)
        {
            m_target.GainActionBy(this, GetAdditionalValue());
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 1.2 gives Floor(60) = 60 action.
        return Utils.Floor(50 * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // For PT_LIFE, a null card counts the bonus unconditionally, a normal card counts it, and
        // any other card yields 0. Every other priority type yields 0.
        return (type == PriorityType.PT_LIFE) ? ((card != null) ? ((card.GetProperty().m_type == CardType.CT_Normal) ? GetAdditionalValue() : 0) : GetAdditionalValue()) : 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

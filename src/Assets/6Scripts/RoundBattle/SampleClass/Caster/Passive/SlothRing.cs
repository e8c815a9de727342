/*
 
    分析：
    1. 怠惰指环：使用一张地属性卡牌后，生命值最少的地上的卡牌，恢复50生命
*/

/// <summary>
/// 怠惰指环
/// </summary>
public class SlothRing : CasterPassive
{
    public SlothRing()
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
    /// After the owner casts a card whose calculated element includes earth, this heals one card on
    /// the owner's ground, chosen by Macro.FindTheMostLoseLife.
    /// </summary>
    private Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        var card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
        if (null != card && 0 != (card.CalcElement() & CardElement.CE_Earth))
        {
            var tcard = Macro.FindTheMostLoseLife(m_target.m_ground);
            // When the finder returns null, nothing is healed and the handler still reports R_OK.
            if (null != tcard)
            {
                tcard.GainLifeBy(this, GetAdditionalValue());
            }
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 1.2 gives Floor(60) = 60 life. The same number is shown and used as the
        // PT_LIFE gain estimate.
        return Utils.Floor(50 * m_multiplier);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return (type == PriorityType.PT_LIFE) ? GetAdditionalValue() : 0;
    }
}

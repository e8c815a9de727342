/*
 
    分析：
    1. 爆炎：自己施放火属性卡牌后，令自己损失50生命
*/

/// <summary>
/// 爆炎
/// </summary>
public class Blast : CasterPassive
{
    public Blast()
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
    /// Runs after each cast by the owner. Casts with no card in the event are ignored.
    /// </summary>
    private Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        var card = (eventDesc is BattleEventDesc_CardUsing) ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
        // The element is a bit mask, so a card with fire among several elements still triggers.
        if (null != card && 0 != (card.CalcElement() & CardElement.CE_Fire))
        {
            float amount = GetAdditionalValue();
            // The life loss lands on whatever GetTarget returns for the owner.
            var target = GetHandler().m_battleController.GetTarget(m_target);
            target.DamageLifeBy(this, amount);
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // Multiplier 1.0 gives 50 and 0.5 gives 25.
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

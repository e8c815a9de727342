/*
 * Amplifies damage the owner is about to take when the source is a sorcery-type card, by rewriting
 * the pending life change before it is applied.
 */
using System;

/*
 
    分析：
    1. 魔法弱点：魔法的伤害增加
*/

/// <summary>
/// 魔法弱点
/// </summary>
public class SorceryWeakness : CasterPassive
{
    public SorceryWeakness()
    {
    }

    protected override void OnActivated()
    {
        // 监听生命积分事件
        EventHandler handler = OnLifeChange;
        this.GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, handler, m_target);
    }

    protected override void OnDeactivated()
    {
        // 取消监听生命积分事件
        this.GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
    }

    private Response OnLifeChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange e = (BattleEventDesc_LifeChange)eventDesc;
        // Only the modder's property type is checked, so sources that are not cards and cards that
        // are not sorceries pass through untouched.
        if (e.m_modder is Card && ((Card)e.m_modder).GetProperty().m_type == CardType.CT_Sorcery)
        {
            if (Macro.IsNumericType(e.m_type, NumericType.NT_Damage))
            {
                e.m_currAmount *= GetAdditionalValue();
                // Returns R_MODIFIED instead of R_OK to signal that the amount was changed.
                return Response.R_MODIFIED;
            }
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // A multiplier of 0.05 gives a factor of 1.5, displayed as Floor(50) = 50.
        return 1.0f + m_multiplier * 10;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 1000) };
    }
}

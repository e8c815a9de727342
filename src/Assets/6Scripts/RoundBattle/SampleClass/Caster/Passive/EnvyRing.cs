/*
 * After the owner casts a card whose calculated element includes dark, this adds stacks to a
 * power-of-demon effect on the owner, creating and attaching the effect the first time. The same
 * stack count feeds the AI gain estimate through AI_Parameter, using the owner's watcher
 * statistics.
 */
using System;

/*
 
    分析：
    1. 嫉妒指环：使用暗属性卡牌后，增加1点暗之力
*/

/// <summary>
/// 嫉妒指环
/// </summary>
public class EnvyRing : CasterPassive
{
    public EnvyRing()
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
        if (null != card && 0 != (card.CalcElement() & CardElement.CE_Dark))
        {
            int amount = GetAdditionalValue();
            // Reusing an existing attachment keeps one effect whose stacks accumulate across
            // casts.
            PowerOfDemonEffect effect = m_target.GetAttachment<PowerOfDemonEffect>();
            if (null == effect)
            {
                effect = new PowerOfDemonEffect(this);
                m_target.AttachObject(effect);
            }
            effect.AddStack(amount);
        }
        return Response.R_OK;
    }

    private int GetAdditionalValue()
    {
        // This is the floor of ten times the multiplier, but never less than 1. A multiplier of
        // 0.05 gives Floor(0.5) = 0, which is raised to 1, and a multiplier of 0.35 gives 3.
        return Math.Max(Utils.FloorToInt(10 * m_multiplier), 1);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        AICasterWatcher watcher = m_target.m_aiWatcher;
        // Only PT_LIFE gets a value. The round span passed in is the assumed end round multiplied
        // by casts per round.
        float val = (type == PriorityType.PT_LIFE) ? AI_Parameter.GetInstance().GetPowerOfDemonValue(GetAdditionalValue(), watcher.m_total_averageAttack, watcher.m_assumeEndTargetRound * watcher.m_castTimesPR) : 0;
        return val;
    }
}

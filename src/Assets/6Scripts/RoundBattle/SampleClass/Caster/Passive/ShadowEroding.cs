/*
 * After the owner casts a card whose calculated element includes dark, this adds stacks of a
 * shadow-eroding effect to a caster chosen on the opposing side. The effect is created and
 * attached on first use and reused afterwards, so stacks accumulate on one instance per receiver.
 * The AI gain estimate converts the stack count through AI_Parameter, using the owner's assumed
 * end round.
 */
using System;

/*
 
    分析：
    1. 暗蚀：施放暗属性卡牌后，使对方获得nn层暗蚀效果
*/

/// <summary>
/// 暗蚀
/// </summary>
public class ShadowEroding : CasterPassive
{
    public ShadowEroding()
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
            var target = GetHandler().m_battleController.GetTarget(m_target);
            // TargetCaster picks the receiver for TT_Effect, and the as-cast yields null when the
            // pick is not a caster.
            var receiver = target.TargetCaster(this, TargetType.TT_Effect) as Caster;
            if (null != receiver)
            {
                ShadowErodingEffect effect = receiver.GetAttachment<ShadowErodingEffect>();
                if (null == effect)
                {
                    effect = new ShadowErodingEffect(this);
                    receiver.AttachObject(effect);
                }
                effect.AddStack(amount);
            }
            else
            {
                // A dark cast with no caster receiver reports R_FAILED, while non-dark casts still
                // return R_OK.
                return Response.R_FAILED;
            }
        }
        return Response.R_OK;
    }

    private int GetAdditionalValue()
    {
        // At least one stack is added: a multiplier of 0.1 gives Floor(0.5) = 0, which is raised
        // to 1, and a multiplier of 1 gives 5.
        return Math.Max(Utils.FloorToInt(5 * m_multiplier), 1);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        AICasterWatcher watcher = m_target.m_aiWatcher;
        float val = (type == PriorityType.PT_LIFE) ? AI_Parameter.GetInstance().GetErodingGainValue(GetAdditionalValue(), watcher.m_assumeEndTargetRound) : 0;
        return val;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

/*
 * Defines four trap cards whose conditions hook battle events through the handler. Reflection
 * watches targeting of its caster, Silence watches casts before they resolve, StickyTrap watches
 * status changes and TrapOfFrozen watches finished casts. RegisterCondition attaches the handler
 * and UnregisterCondition removes it. A handler that sees a matching event calls TriggerTrap, and
 * TriggerImpl, where overridden, carries the effect. For the AI, three traps add a value to
 * gainValue in OnCastCalculate, while StickyTrap raises its trigger chance and the gain of freeze
 * cards in its caster's hand.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief 反制卡
 * @detail 成功反制下一张法师的魔法卡。
 */
public class Reflection : Trap
{
    /// <summary>
    /// The sorcery being reflected: set on the first successful trigger, used to recognise that
    /// same card's later targeting events, and cleared by DoneReflection.
    /// </summary>
    Card m_reflectCard;

    public Reflection()
        : base()
    {
    }

    /// <summary>
    /// Values the card for the AI at twice the basic cast spend, added to gainValue; the return
    /// value is 0.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiparam = AI_Parameter.GetInstance();
        float value = aiparam.GetBasicCastSpend(null) * 2;

        gainValue += value;

        return 0;
    }

    protected override void RegisterCondition()
    {
        EventHandler handler = new EventHandler(CheckOnTarget);

        // The last argument ties the registration to this card's caster, which is why
        // OnChangeCaster registers it again.
        GetHandler().RegisterEvent(BattleEventType.BE_Caster_OnTarget, this, handler, GetCaster());
    }

    /// <summary>
    /// Does nothing here; DoneReflection calls PlacePile instead, once the reflected card has
    /// finished casting.
    /// </summary>
    protected override void ToPlaceAfterTriggered()
    {
    }

    protected override void UnregisterCondition()
    {
        // Once triggered, the targeting handler must stay so the same card's further targeting is
        // still redirected; DoneReflection removes it then.
        if (!m_isTriggered)
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_Caster_OnTarget, this);
        }
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        UnregisterCondition();

        RegisterCondition();
    }

    void DoneReflection()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_Caster_OnTarget, this);
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);

        m_reflectCard = null;

        PlacePile();
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);

        BattleEventDesc_Target eventDesc = (BattleEventDesc_Target)desc;
        // The new target comes from TargetCaster on this card's own target, with the original
        // invoker as the source.
        eventDesc.m_redirectTarget = GetTarget().TargetCaster(invoker, eventDesc.m_targetType, this, eventDesc.m_modifySource);
    }

    Response CheckOnTarget(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_Target desc = eventDesc as BattleEventDesc_Target;
        Card card = desc.m_source as Card;
        // Only an attackable sorcery with CalcAttack of at most 200 that currently targets this
        // card's caster, and whose descriptor lets this card modify it, qualifies. For example,
        // attack 200 passes and 201 does not.
        if (desc != null && card != null &&
            desc.CheckCanModify(this) &&
            card.GetProperty().m_type == CardType.CT_Sorcery && card.GetProperty().m_attackable &&
            card.CalcAttack() <= 200.0f && desc.m_redirectTarget == GetCaster())
        {
            // Before the trap fires, TriggerTrap must return an OK response; afterwards only the
            // recorded card passes. The first pass records the card and waits for its BE_AfterCast
            // on the casting caster. Later passes redirect in the else branch, since TriggerImpl
            // does not run for them.
            if ((m_isTriggered && card == m_reflectCard) || (!m_isTriggered && Macro.IsResponseOK(TriggerTrap(desc.m_source, eventDesc))))            {
                if (m_reflectCard == null)
                {
                    m_reflectCard = card;

                    GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, new EventHandler(CheckReflectComplete), card.GetCaster());
                }
                else
                {
                    desc.m_redirectTarget = GetTarget().TargetCaster(card, desc.m_targetType, this, desc.m_modifySource);
                }

                eventDesc.AddAffecter(this, Response.R_OK);
            }
        }

        return Response.R_OK;
    }

    /// <summary>
    /// Ends the reflection only when the recorded card's cast completes; other casts are ignored.
    /// </summary>
    Response CheckReflectComplete(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Card card = eventDesc as BattleEventDesc_CardUsing != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
        if (card != null && card == m_reflectCard)
        {
            DoneReflection();
        }

        return Response.R_OK;
    }
}

/**
 * @brief 魔封
 * @detail 成功阻止一张火属性卡或开销不大于200的卡牌施放。
 */
public class Silence : Trap
{
    public Silence()
        : base()
    {
    }

    /// <summary>
    /// Valued for the AI at one basic cast spend.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter aiparam = AI_Parameter.GetInstance();
        float value = aiparam.GetBasicCastSpend(null);

        gainValue += value;

        return 0;
    }

    protected override void RegisterCondition()
    {
        EventHandler handler = new EventHandler(CheckCast); 

        GetHandler().RegisterEvent(BattleEventType.BE_PreCast, this, handler);
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreCast, this);
    }

    Response CheckCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (invoker == GetTarget())
        {
            Card card = eventDesc as BattleEventDesc_CardUsing != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
            if (card != null)
            {
                // A card counts when its cost is at most 200 or it has the fire element, and it
                // lacks CA_Uncounterable. For example, a 300-cost fire card counts and a 300-cost
                // non-fire card does not. Because && stops at the first false test, TriggerTrap
                // runs only after these checks pass.
                if ((card.CalcCost() <= 200.0f || (card.CalcElement() & CardElement.CE_Fire) != 0) && (card.CalcAbility() & CardAbility.CA_Uncounterable) == 0 && Macro.IsResponseOK(TriggerTrap(invoker, eventDesc)))
                {
                    // R_FAILED with R_INTERRUPTTED is returned to stop the cast, and the same
                    // response is recorded on the event with this card as affecter.
                    Response response = Response.R_FAILED | Response.R_INTERRUPTTED;
                    eventDesc.AddAffecter(this, response);
                    return response;
                }
            }
        }

        return Response.R_OK;
    }
}

public class StickyTrap : Trap
{
    Modifier_Add m_modCastGainValue;
    Modifier_Add m_modCycleGainValue;

    public StickyTrap()
        : base()
    {
    }

    /// <summary>
    /// Starts from the AI's default trigger chance and raises it to 1.0 when the watcher's card
    /// list holds any of the freeze-related cards below.
    /// </summary>
    public override float GetCastTriggerOpportunity()
    {
        AI_Parameter aiparam = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        float ret = aiparam.TRIGGER_CONDITIONS_CHANCE;

        foreach (Card card in watcher.m_allCards)
        {
            if (card is Freeze ||
                card is TrapOfFrozen ||
                card is IceBlock ||
                card is Blizzard ||
                card is LeviathansBane ||
                card is SkandalosBreath ||
                card is ConeOfIce ||
                card is WinterFall ||
                card is EssenseOfWater)
            {
                ret = 1.0f;
                break;
            }
        }

        return ret;
    }

    protected override void RegisterCondition()
    {
        EventHandler freezeHandler = new EventHandler(CheckFreeze);

        GetHandler().RegisterEvent(BattleEventType.BE_Caster_AfterStatusChange, this, freezeHandler);

        // The modifiers are built once per registration, and UnregisterCondition nulls them so the
        // next registration builds fresh ones. Both add the same value to cards in the caster's
        // hand: the life influence of this card's attack, converted through the caster's mana-life
        // transfer rate. One adds cast gain for cards that CheckCast accepts, the other cycle gain
        // for cards that CheckCycle accepts.
        if (m_modCastGainValue == null)
        {
            Caster caster = GetCaster();
            AI_Parameter aiparam = AI_Parameter.GetInstance();
            float value = aiparam.ManaLifeTransfer(aiparam.GetLifeInfluence(CalcAttack(), true), caster.m_aiWatcher.m_manaLifeTransferRate, true);

            m_modCastGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, value);
            m_modCastGainValue.m_checkDelegate = CheckCast;
            m_modCastGainValue.SetTarget(caster.m_hand);

            m_modCycleGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCycleGainValue, this, value);
            m_modCycleGainValue.m_checkDelegate = CheckCycle;
            m_modCycleGainValue.SetTarget(caster.m_hand);
        }
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_Caster_AfterStatusChange, this);

        if (m_modCastGainValue != null)
        {
            Caster caster = GetCaster();
            m_modCastGainValue.DetachFromTarget(caster.m_hand);
            m_modCastGainValue.m_checkDelegate = null;
            m_modCastGainValue = null;

            m_modCycleGainValue.DetachFromTarget(caster.m_hand);
            m_modCycleGainValue.m_checkDelegate = null;
            m_modCycleGainValue = null;
        }
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        // Existing modifiers are disposed and pointed at the new caster's hand rather than
        // rebuilt, so they keep the value computed for the previous caster.
        if (m_modCastGainValue != null)
        {
            Caster caster = GetCaster();
            m_modCastGainValue.Dispose();
            m_modCastGainValue.SetTarget(caster.m_hand);

            m_modCycleGainValue.Dispose();
            m_modCycleGainValue.SetTarget(caster.m_hand);
        }
    }

    /// <summary>
    /// EssenseOfWater is absent here because CheckCycle handles it, so it gets the cycle-gain
    /// bonus, not the cast-gain one.
    /// </summary>
    bool CheckCast(BattleObject bo, ModifierType type)
    {
        return (
                    bo is Freeze ||
                    bo is TrapOfFrozen ||
                    bo is IceBlock ||
                    bo is Blizzard ||
                    bo is LeviathansBane ||
                    bo is SkandalosBreath ||
                    bo is ConeOfIce ||
                    bo is WinterFall
                );
    }

    bool CheckCycle(BattleObject bo, ModifierType type)
    {
        return (
                    bo is EssenseOfWater
                );
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        
        PoseidonEffect effect = new PoseidonEffect(this);
        Caster mainplayer = GetCaster();

        // One PoseidonEffect is set on each caster from Macro.TraverseCaster that is still alive,
        // then limited to one turn.
        foreach (Caster caster in Macro.TraverseCaster(GetHandler(), GetCaster()))
        {
            if (!caster.m_dead)
            {
                effect.SetTarget(caster);
            }
        }

        effect.SetTurnLimit(1);
    }

    Response CheckFreeze(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_StatusChange desc = eventDesc as BattleEventDesc_StatusChange;
        // Only an event that adds CS_FREEZE fires the trap; removing freeze or changing other
        // statuses does not.
        if (desc != null && desc.m_casterStatus == CasterStatus.CS_FREEZE  && desc.m_isAdd)
        {
            TriggerTrap(invoker, eventDesc);
        }

        return Response.R_OK;
    }
}

public class TrapOfFrozen : Trap
{
    public TrapOfFrozen()
        : base()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        List<BattleObject> targets = new List<BattleObject>();
        targets.Add(GetTarget());

        // Values freeze on the target over at most 2 rounds, or fewer when the watcher assumes the
        // target ends sooner.
        float value = AI_Parameter.GetInstance().GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), System.Math.Min(2, GetCaster().m_aiWatcher.m_assumeEndTargetRound), targets);

        gainValue += value;

        return 0;
    }

    protected override void RegisterCondition()
    {
        EventHandler handler = new EventHandler(CheckOnSpell);

        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, handler);
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        // The casting caster picks the effect target through its TargetCaster, and that target
        // gets CS_FREEZE with an argument of 3. A non-caster invoker or a null target does
        // nothing.
        if (invoker is Caster)
        {
            Caster effectTarget = ((Caster)invoker).TargetCaster(this, TargetType.TT_Effect) as Caster;
            if (effectTarget != null)
            {
                effectTarget.AddStatus(this, CasterStatus.CS_FREEZE, 3);
            }
        }
    }

    Response CheckOnSpell(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (invoker == GetTarget())
        {
            Card card = eventDesc as BattleEventDesc_CardUsing != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
            if (card != null)
            {
                // Fires after this trap's target casts a sorcery, ritual or enchantment costing
                // more than 200; a card costing exactly 200 does not fire it.
                if ((card.GetProperty().m_type == CardType.CT_Sorcery ||
                    card.GetProperty().m_type == CardType.CT_Ritual ||
                    card.GetProperty().m_type == CardType.CT_Enchantment) &&
                    card.CalcCost() > 200.0f)
                {
                    TriggerTrap(invoker, eventDesc);
                }
            }
        }

        return Response.R_OK;
    }
}

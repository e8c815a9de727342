/*
 * Trap cards that each listen to one battle event and apply an effect on their first match. In
 * each card, RegisterCondition subscribes a handler keyed by the card, the handler tests its own
 * conditions and calls TriggerTrap, and TriggerImpl applies the effect. OnCastCalculate and
 * GetCastTriggerOpportunity give the AI estimates of value and trigger chance, built through
 * AI_Parameter conversions. GhostFire, CounterSpell and PitfallOfMana return R_FAILED |
 * R_INTERRUPTTED to cancel the event that fired them. Illusion zeroes the incoming damage instead.
 * RevengeEffect and LowerManaEffect attach modifiers to a caster's hand and remove themselves
 * after that caster's next matching cast.
 */
using System.Collections.Generic;

public class GroundExplosion : Trap
{
    /// <summary>
    /// Baseline count of cards on the target's ground. CheckGround fires only when the count grows
    /// past it. UnregisterCondition resets it to 0 and OnChangeCaster refreshes it.
    /// </summary>
    int m_groundCount;
    #region 陷阱牌方法
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster target = GetTarget();
        // The estimate is 50 damage per target ground card. For example, 4 cards give 200, which
        // is then converted by the life-influence and mana-life steps.
        float groundExplosionAmount = target.m_ground.m_cards.Count * 50;
        groundExplosionAmount = ai.GetLifeInfluence(groundExplosionAmount, false);
        groundExplosionAmount = ai.ManaLifeTransfer(groundExplosionAmount, this.GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
        List<BattleObject> temp = new List<BattleObject>();
        foreach (Card card in target.m_ground.m_cards)
        {
            temp.Add(card);
        }
        gainValue += groundExplosionAmount;
        return 0;
    }

    public override float GetCastTriggerOpportunity()
    {
        Caster target = this.GetTarget();
        float targetCardCount = target.m_ground.m_cards.Count;
        // An empty ground counts as one card, so the count/3 factor is 1/3 rather than zero.
        targetCardCount = targetCardCount == 0 ? 1 : targetCardCount;
        AI_Parameter ai = AI_Parameter.GetInstance();
        CardType[] cardTypes = { CardType.CT_Creature, CardType.CT_Enchantment, CardType.CT_Ritual, CardType.CT_Trap };
        // The last factor reaches 1 at three cards, and the whole product is capped at 1.0 below.
        float resultValue = ai.GetEnemyTypeContainRate(cardTypes) * target.m_aiWatcher.m_castTimesPR * ai.GetLifeCycle(this, 3) * (targetCardCount / 3.0f);
        return resultValue > 1.0f ? 1.0f : resultValue;
    }

    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckGround);
        // This fires for every place change on the battle. CheckGround filters for the target's
        // ground.
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, eHandler);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
        m_groundCount = 0;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        // The baseline is re-read because a new caster can mean a different target ground.
        m_groundCount = GetTarget().m_ground.m_cards.Count;
    }
    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        List<BattleObject> TargetTemp = new List<BattleObject>();
        Caster target = GetTarget();
        // The ground is copied first so the damage loop runs over a snapshot rather than the live
        // collection.
        foreach (Card card in target.m_ground.m_cards)
        {
            TargetTemp.Add(card);
        }
        ModTargetsLife(TargetTemp, -50, NumericType.NT_Damage);
    }

    #endregion
    #region 监听方法
    Response CheckGround(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_PlaceChange changePlace = eventDesc as BattleEventDesc_PlaceChange;
        Caster target = this.GetTarget();
        // Only arrivals from a different place into the target's ground count.
        if (changePlace != null && changePlace.m_finalPlace == target.m_ground && changePlace.m_origPlace != changePlace.m_finalPlace)
        {
            int currCardCount = target.m_ground.m_cards.Count;
            // The count must both exceed the baseline and reach 3. For example, with a baseline of
            // 2, a third card fires the trap. Any other arrival just moves the baseline.
            if (currCardCount > m_groundCount && currCardCount >= 3)
            {
                TriggerTrap(invoker, eventDesc);
            }
            else
            {
                m_groundCount = currCardCount;
            }
        }
        return Response.R_OK;
    }
    #endregion
}
public class GhostFire : Trap
{
    /// <summary>
    /// Cast-cost modifier on the caster's team. It is created in RegisterCondition and detached in
    /// UnregisterCondition. CheckRitual rewrites its amount for each ritual it accepts.
    /// </summary>
    Modifier_Add m_modCostValue;
    public GhostFire()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        // 计算场上所有召唤仪式的消耗和效果估值
        BattleHandler bHandler = GetHandler();
        Caster caster = GetCaster();
        float gainedChange = 0f;
        float removeRitualCost = 0f;
        float addedCost = 0f;
        float averageGainedChange = 0f;
        float averageRemoveRitualCost = 0f;
        float averageAddedCost = 0f;
        float ritualCount = 0f;
        float targetRitualCount = 0f;
        Ritual ritual = null;
        // Every untriggered ritual on any ground adds its goal. Its spend goes to addedCost for
        // the caster's own team and to removeRitualCost for other teams.
        foreach (Team team in bHandler.m_battle.m_teams)
        {
            foreach (Caster tempCaster in team.m_casters)
            {
                foreach (Card card in tempCaster.m_ground.m_cards)
                {
                    ritual = card as Ritual;
                    if (ritual != null && !ritual.m_isTriggered)
                    {
                        gainedChange += ritual.GetProperty().m_goal;
                        ritualCount++;
                        if (tempCaster.m_team == caster.m_team)
                        {
                            targetRitualCount++;
                            addedCost += ai.GetBasicCastSpend(ritual.GetProperty());
                        }
                        else
                        {
                            removeRitualCost += ai.GetBasicCastSpend(ritual.GetProperty());
                        }
                    }
                }
            }
        }
        if (ritualCount > 0)
        {
            averageGainedChange = gainedChange / ritualCount;
            // Each average guards its divisor. For example, with 3 rituals of which 1 is the
            // team's own, the enemy average is removeRitualCost/2 and the own average is
            // addedCost/1.
            averageRemoveRitualCost = ritualCount > targetRitualCount ? removeRitualCost / (ritualCount - targetRitualCount) : 0;
            averageAddedCost = targetRitualCount > 0 ? (addedCost / targetRitualCount) : 0;

            averageGainedChange = ai.GetLifeInfluence(averageGainedChange, true);
            averageGainedChange = ai.ManaLifeTransfer(averageGainedChange, caster.m_aiWatcher.m_manaLifeTransferRate, true);
            // Gain is the converted average goal plus the average enemy ritual spend. The average
            // own-ritual spend is counted as cost.
            gainValue += averageGainedChange + averageRemoveRitualCost;
            otherCost += averageAddedCost;
        }
        return 0;
    }

    public override float GetCastTriggerOpportunity()
    {
        BattleHandler bHandler = GetHandler();
        Caster caster = GetCaster();
        bool hasRitual = false;
        foreach (Team team in bHandler.m_battle.m_teams)
        {
            if (team != caster.m_team)
            {
                foreach (Caster tempCaster in team.m_casters)
                {
                    foreach (Card card in tempCaster.m_ground.m_cards)
                    {
                        if (card.GetProperty().m_type == CardType.CT_Ritual)
                        {
                            hasRitual = true;
                            // The break leaves only the card loop. The outer loops keep running,
                            // but hasRitual stays true.
                            break;
                        }
                    }
                }
            }
        }
        return hasRitual ? 1.0f : AI_Parameter.GetInstance().TRIGGER_CONDITIONS_CHANCE;
    }

    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckRitualTrigger);
        // A ritual's pre-trigger is hooked so the trap can cancel that ritual.
        GetHandler().RegisterEvent(BattleEventType.BE_Ritual_PreTrigger, this, eHandler);
        // init
        m_modCostValue = new Modifier_Add(ModifierType.MT_Card_CalcCastCostValue, this, 0.0f);
        m_modCostValue.m_checkDelegate = CheckRitual;
        m_modCostValue.SetTarget(GetCaster().m_team);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_Ritual_PreTrigger, this);
        // clear
        if (m_modCostValue != null)
        {
            m_modCostValue.DetachFromTarget(GetCaster().m_team);
            m_modCostValue.m_checkDelegate = null;
            m_modCostValue = null;
        }
    }
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_modCostValue.Dispose();
        // The modifier is rebound to the new caster's team.
        m_modCostValue.SetTarget(GetCaster().m_team);
    }

    bool CheckRitual(BattleObject bo, ModifierType type)
    {
        if ((bo as Ritual) != null)
        {
            // AddNumber is overwritten with this ritual's basic spend before accepting, so the
            // added value depends on the ritual checked.
            m_modCostValue.AddNumber = AI_Parameter.GetInstance().GetBasicCastSpend(((Card)bo).GetProperty());
            return true;
        }
        return false;
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        // The cast holds because CheckRitualTrigger only fires for Ritual invokers.
        Ritual r = (Ritual)invoker;
        r.ToNetherDirectly(this);
        // The ritual is sent to the nether and the target takes damage equal to that ritual's
        // goal.
        DealDamageTo(GetTarget(), r.GetProperty().m_goal);
    }

    #region 监听方法
    Response CheckRitualTrigger(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // A successful trigger makes the ritual's pre-trigger fail. Later calls get R_UNAVAILABLE,
        // which is not OK, so R_OK is returned.
        if (invoker as Ritual != null && Macro.IsResponseOK(TriggerTrap(invoker, eventDesc)))
        {
            return Response.R_FAILED | Response.R_INTERRUPTTED;
        }
        return Response.R_OK;
    }

    #endregion
}
// 复仇
public class RevengeEffect : Effect
{
    /// <summary>
    /// Attack bonus added to attackable cards in the caster's hand. It is also exposed by
    /// GetInsteadUnits.
    /// </summary>
    private float m_increaseAttack;
    Modifier_Add m_modifier;
    public RevengeEffect(BattleObject source, float increaseAttack)
        : base(source)
    {
        m_increaseAttack = increaseAttack;
    }

    /// <summary>
    /// Non-caster targets dispose the effect. The handler and modifier are made once, so
    /// re-applying only retargets the hand.
    /// </summary>
    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget as Caster != null)
        {
            if (m_modifier == null)
            {
                EventHandler eHandler = new EventHandler(PostCast);
                GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, eHandler, attachedTarget);
                // The bonus applies only to hand cards that CheckSorcery accepts, meaning cards
                // whose m_attackable flag is set.
                m_modifier = new Modifier_Add(ModifierType.MT_Card_CalcAttack, this, m_increaseAttack);
                m_modifier.m_checkDelegate = CheckSorcery;
            }
            m_modifier.SetTarget(((Caster)attachedTarget).m_hand);
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        if (m_modifier != null)
        {
            // This teardown runs only if EffectOnImpl built the modifier.
            GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
            m_modifier.Dispose();
            m_modifier.m_checkDelegate = null;
            m_modifier = null;
        }
    }
    private bool CheckSorcery(BattleObject bo, ModifierType type)
    {
        Card c = (Card)bo;
        if (c.GetProperty().m_attackable)
        {
            return true;
        }

        return false;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { m_increaseAttack };
    }


    /// <summary>
    /// This runs after each cast by the attached caster.
    /// </summary>
    private Response PostCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_CardUsing cardUsingDesc = (BattleEventDesc_CardUsing)eventDesc;
        Card c = cardUsingDesc.m_usedCard;
        if (c.GetProperty().m_attackable)
        {
            // A non-sorcery attackable card gets its own modifier with a null source.
            // EffectOffImpl does not remove that modifier.
            if (c.GetProperty().m_type != CardType.CT_Sorcery)
            {
                Modifier_Add afterAddIncrease = new Modifier_Add(ModifierType.MT_Card_CalcAttack, null, m_increaseAttack);
                afterAddIncrease.SetTarget(c);
            }
            // The first attackable cast ends the effect. Non-attackable casts leave it in place.
            this.Dispose();
        }

        return Response.R_OK;
    }
}
public class Revenge : Trap
{
    public Revenge()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster caster = GetCaster();
        // The valued effect is a flat 50 attack bonus, converted like life.
        float addEffect = 50;
        addEffect = ai.GetLifeInfluence(addEffect, true);
        addEffect = ai.ManaLifeTransfer(addEffect, caster.m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += addEffect;
        return 0;
    }

    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckDamage);
        // The caster is passed with the registration. OnChangeCaster re-registers so this follows
        // the current caster.
        GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, eHandler, GetCaster());
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        UnregisterCondition();
        RegisterCondition();
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        float damageQuantity = -((BattleEventDesc_LifeChange)desc).m_currAmount;
        // The caster gets a RevengeEffect giving 50 attack. The damage amount does not change it.
        RevengeEffect e = new RevengeEffect(this, 50);
        e.SetTarget(GetCaster());
    }

    #region 监听方法
    Response CheckDamage(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {

        BattleEventDesc_LifeChange lifeChange = eventDesc as BattleEventDesc_LifeChange;
        // Only damage-typed, negative life changes caused by a Card fire the trap.
        if (lifeChange != null && Macro.IsNumericType(lifeChange.m_type, NumericType.NT_Damage) && lifeChange.m_currAmount < 0)
        {
            if (lifeChange.m_modder as Card != null)
            {
                TriggerTrap(lifeChange.m_modder, eventDesc);
            }
        }
        return Response.R_OK;
    }

    #endregion

}
public class SeaOfFlame : Trap
{
    public SeaOfFlame()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster target = this.GetTarget();
        AI_Parameter ai = AI_Parameter.GetInstance();
        float destroyCost = 0;
        float damageNumber = 0;
        foreach (Card card in target.m_ground.m_cards)
        {
            // Non-resilient rituals count as destroyed value. Every other non-trap card, resilient
            // rituals included, counts as 130 damage. For example, a resilient ritual plus a
            // creature gives 260.
            if (card.GetProperty().m_type == CardType.CT_Ritual && (card.CalcAbility() & CardAbility.CA_Resilience) == 0)
            {
                destroyCost += ai.GetBasicCastSpend(card.GetProperty());
            }
            else if (card.GetProperty().m_type != CardType.CT_Trap)
            {
                damageNumber += 130;
            }
        }
        damageNumber = ai.GetLifeInfluence(damageNumber, false);
        damageNumber = ai.ManaLifeTransfer(damageNumber, GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += destroyCost + damageNumber;
        return 0;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckAttacker);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, eHandler);
    }

    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        UnregisterCondition();
        RegisterCondition();
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        List<Card> target = new List<Card>();
        // Rituals are destroyed first. The snapshot is then rebuilt from the ground as it stands
        // after that, so only survivors that are not traps take 130 damage.
        target.AddRange(GetTarget().m_ground.m_cards);
        foreach (Card c in target)
        {
            if (c.GetProperty().m_type == CardType.CT_Ritual)
            {
                c.DestroyDirectly(this);
            }
        }
        target.Clear();
        target.AddRange(GetTarget().m_ground.m_cards);
        foreach (Card c in target)
        {
            if (c.GetProperty().m_type != CardType.CT_Trap)
            {
                DealDamageTo(c, 130);
            }
        }
    }
    #region 监听方法
    Response CheckAttacker(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Card c = invoker as Card;
        Caster tg = GetTarget();
        BattleEventDesc_PlaceChange pChange = eventDesc as BattleEventDesc_PlaceChange;
        // The trap fires on a non-sorcery, non-trap card entering the target's ground from another
        // place that is not BP_Parallel.
        if (pChange != null && c != null && c.GetProperty().m_type != CardType.CT_Sorcery && c.GetProperty().m_type != CardType.CT_Trap
            && pChange.m_origPlace != pChange.m_finalPlace && pChange.m_finalPlace == tg.m_ground && pChange.m_origPlace.m_placeID != BattlePlace.BP_Parallel)
        {
            TriggerTrap(invoker, eventDesc);
        }
        return Response.R_OK;
    }

    #endregion
}
public class Absorption : Trap
{
    public Absorption()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // 预计消耗
        // 预计效果
        AI_Parameter ai = AI_Parameter.GetInstance();
        // Value is this card's cost plus the controller's current action cost.
        float count = GetProperty().m_cost + GetHandler().m_battleController.GetActionCost();
        gainValue += count;
        return 0;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckSpellManaCost);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, eHandler);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this);
    }
    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        // The caster regains mana equal to the triggering card's calculated cost.
        float casterSpentMana = ((BattleEventDesc_CardUsing)desc).m_usedCard.CalcCost();
        GetCaster().GainManaBy(this, casterSpentMana);
    }

    #region 监听方法
    Response CheckSpellManaCost(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // This needs a cast by the target of a card costing at least 250.
        if (invoker == GetTarget())
        {
            Card c = eventDesc is BattleEventDesc_CardUsing ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            if (c.CalcCost() >= 250)
            {
                TriggerTrap(invoker, eventDesc);
            }
        }
        return Response.R_OK;
    }
    #endregion
}
public class BlueAxe : Trap
{
    /// <summary>
    /// Both modifiers add gain value to the caster's hand. They are created together, so one null
    /// check in UnregisterCondition covers both.
    /// </summary>
    Modifier_Add m_modGainValueCreature;
    Modifier_Add m_modGainValueMana;

    public BlueAxe()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // 预计消耗
        manaCost += 200;
        return 0;
    }
    public override float GetCastTriggerOpportunity()
    {
        Caster target = this.GetCaster();
        // The result is 1.0 when the caster has a race 4 card on the ground, and the fallback
        // chance otherwise.
        bool isPetInGround = CheckPetInGround();
        return isPetInGround ? 1.0f : AI_Parameter.GetInstance().TRIGGER_CONDITIONS_CHANCE;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckTargetCast);
        GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, eHandler);
        Caster target = this.GetCaster();
        // init
        float gainCounter = 100;
        m_modGainValueCreature = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, gainCounter);
        m_modGainValueCreature.m_checkDelegate = CheckCastConditions;
        m_modGainValueCreature.SetTarget(target.m_hand);
        m_modGainValueMana = new Modifier_Add(ModifierType.MT_Card_CalcCycleGainValue, this, gainCounter);
        m_modGainValueMana.m_checkDelegate = CheckCycleConditions;
        m_modGainValueMana.SetTarget(target.m_hand);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
        // clear
        if (m_modGainValueCreature != null)
        {
            Caster target = GetCaster();
            m_modGainValueCreature.DetachFromTarget(target.m_hand);
            m_modGainValueCreature.m_checkDelegate = null;
            m_modGainValueCreature = null;
            m_modGainValueMana.DetachFromTarget(target.m_hand);
            m_modGainValueMana.m_checkDelegate = null;
            m_modGainValueMana = null;
        }
    }
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        Caster target = this.GetCaster();
        // The modifiers are rebound to the new caster's hand.
        m_modGainValueCreature.Dispose();
        m_modGainValueMana.Dispose();
        m_modGainValueCreature.SetTarget(target.m_hand);
        m_modGainValueMana.SetTarget(target.m_hand);
    }
    bool CheckPetInGround()
    {
        Caster target = this.GetCaster();
        foreach (Card pet in target.m_ground.m_cards)
        {
            if (pet.GetProperty().m_raceID == 4)
            {
                return true;
            }
        }
        return false;
    }
    #region 监听方法
    Response CheckTargetCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (invoker == GetTarget())
        {
            Card c = eventDesc is BattleEventDesc_CardUsing ? ((BattleEventDesc_CardUsing)eventDesc).m_usedCard : null;
            Caster target = GetCaster();
            // Short-circuit order matters. The 200 mana is spent only after the mana and ground
            // checks pass, and the trap fires only if spending succeeded.
            if (c != null && target.m_mana >= 200 && CheckPetInGround() && Macro.IsResponseOK(target.SpendManaBy(this, 200)))
            {
                // 触发
                TriggerTrap(invoker, eventDesc);
            }
        }
        return Response.R_OK;
    }
    bool CheckCastConditions(BattleObject bo, ModifierType type)
    {
        Card card = (Card)bo;
        return card.GetProperty().m_raceID == 4;
    }

    bool CheckCycleConditions(BattleObject bo, ModifierType type)
    {
        return GetCaster().m_mana < 200;
    }

    #endregion
}
public class CounterSpell : Trap
{
    public CounterSpell()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // 预计消耗
        // 预计效果
        AI_Parameter ai = AI_Parameter.GetInstance();
        // A null property is passed to get a generic card spend value.
        float cardCost = ai.GetBasicCastSpend(null);
        gainValue += cardCost;
        return 0;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckSorcerySpell);
        GetHandler().RegisterEvent(BattleEventType.BE_PreCast, this, eHandler);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreCast, this);
    }

    #region 监听方法
    Response CheckSorcerySpell(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (invoker == GetTarget())
        {
            Caster c = invoker as Caster;
            BattleEventDesc_CardUsing cUsing = eventDesc as BattleEventDesc_CardUsing;
            // A target's cast of a sorcery without Uncounterable that fires the trap is cancelled.
            // The failure is recorded as an affecter on the cast and returned.
            if (c != null && cUsing != null && cUsing.m_usedCard != null && cUsing.m_usedCard.GetProperty().m_type == CardType.CT_Sorcery
                && (cUsing.m_usedCard.CalcAbility() & CardAbility.CA_Uncounterable) == 0 && Macro.IsResponseOK(TriggerTrap(invoker, eventDesc)))
            {
                Response response = Response.R_FAILED | Response.R_INTERRUPTTED;
                cUsing.AddAffecter(this, response);
                return response;
            }
        }
        return Response.R_OK;
    }
    #endregion
}
public class LowerManaEffect : Effect
{
    private float m_lowerMana;
    /// <summary>
    /// Subtracts m_lowerMana from the cost calculation of every card in the caster's hand.
    /// </summary>
    Modifier_Sub m_modifier;
    public LowerManaEffect(BattleObject source, float lowerMana)
        : base(source)
    {
        m_lowerMana = lowerMana;
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        // There is no existing-modifier check here, so each call registers a fresh handler and
        // modifier.
        if (attachedTarget as Caster != null)
        {
            EventHandler eHandler = new EventHandler(PostCast);
            GetHandler().RegisterEvent(BattleEventType.BE_PostCast, this, eHandler, attachedTarget);
            m_modifier = new Modifier_Sub(ModifierType.MT_Card_CalcCost, this, m_lowerMana);
            m_modifier.SetTarget(((Caster)attachedTarget).m_hand);
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject detachedTarget)
    {
        if (m_modifier != null)
        {
            GetHandler().UnregisterEvent(BattleEventType.BE_PostCast, this);
            m_modifier.Dispose();
            m_modifier = null;
        }
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { m_lowerMana };
    }


    private Response PostCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // The first post-cast of the attached caster ends the effect, whatever card was cast.
        this.Dispose();

        return Response.R_OK;
    }
}
// 幻术
public class Illusion : Trap
{
    public Illusion()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // 预计消耗
        // 预计效果
        AI_Parameter ai = AI_Parameter.GetInstance();
        // The expected average damage is converted to mana and then doubled.
        float lowerManaCount = ai.GetLifeInfluence(ai.GetAssumeAverageNumber(NumericType.NT_Damage), true);
        lowerManaCount = ai.ManaLifeTransfer(lowerManaCount, GetCaster().m_aiWatcher.m_manaLifeTransferRate, true) * 2;
        gainValue += lowerManaCount;
        return 0;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckAttacker);
        // Pre-life-change is used so the damage can be zeroed before it lands.
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, eHandler);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
    }
    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        // TriggerImpl runs inside TriggerTrap before CheckAttacker zeroes the amount, so it reads
        // the original damage. For example, -120 lowers the next cast costs by 120.
        float lowerManaQuantity = -((BattleEventDesc_LifeChange)desc).m_currAmount;
        LowerManaEffect e = new LowerManaEffect(this, lowerManaQuantity);
        e.SetTarget(GetCaster());
    }
    #region 监听方法
    Response CheckAttacker(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster targetCaster = invoker as Caster;
        BattleEventDesc_LifeChange lifeChange = eventDesc as BattleEventDesc_LifeChange;
        if (targetCaster != null && targetCaster == this.GetCaster() && lifeChange != null)
        {
            Card inCard = lifeChange.m_modder as Card;
            // The trap fires on card-dealt damage to its own caster of more than 50. An amount of
            // exactly -50 does not qualify.
            if (inCard != null && lifeChange.m_modder is Card && Macro.IsNumericType(lifeChange.m_type, NumericType.NT_Damage) && lifeChange.m_currAmount < -50
                && Macro.IsResponseOK(this.TriggerTrap(lifeChange.m_modder, eventDesc)))
            {
                // The damage is cancelled and the trap is recorded as an affecter of the change.
                lifeChange.m_currAmount = 0;
                lifeChange.AddAffecter(this, Response.R_OK);
            }
        }
        return Response.R_OK;
    }
    #endregion
}
public class LeviathansBane : Trap
{
    public LeviathansBane()
        : base()
    {
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // 预计消耗
        // 预计效果
        AI_Parameter ai = AI_Parameter.GetInstance();
        float destroyCost = 0;
        Caster target = this.GetTarget();
        foreach (Card card in target.m_ground.m_cards)
        {
            // Non-resilient ground cards costing 200 or more count as destroyed value. A two-turn
            // freeze on the target is added to that.
            if (card.CalcCost() >= 200 && (card.CalcAbility() & CardAbility.CA_Resilience) == 0)
            {
                destroyCost += ai.GetBasicCastSpend(card.GetProperty());
            }
        }
        List<BattleObject> targets = new List<BattleObject>();
        targets.Add(target);
        float freezeGainValue = ai.GetEffectGainValue(CasterStatus.CS_FREEZE.ToString(), 2.0f, targets);
        gainValue += destroyCost + freezeGainValue;
        return 0;
    }
    public override float GetCastTriggerOpportunity()
    {
        Caster target = this.GetTarget();
        float enemyPetCount = target.m_ground.m_cards.Count;
        AI_Parameter ai = AI_Parameter.GetInstance();
        // The factors are multiplied and capped at 1.0. Three enemy ground cards make the last
        // factor 1.
        float resultValue = GetCaster().m_aiWatcher.GetTargetCycleTimesPerRound() * ai.GetLifeCycle(this, 3) * (enemyPetCount / 3.0f);
        return resultValue > 1.0f ? 1.0f : resultValue;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckCycling);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCycle, this, eHandler);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCycle, this);
    }
    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        List<Card> target = new List<Card>();
        target.AddRange(GetTarget().m_ground.m_cards);
        // Every target ground card with cost of 200 or more is destroyed from a snapshot, then the
        // target is frozen for 2.
        foreach (Card card in target)
        {
            if (card.CalcCost() >= 200)
            {
                card.DestroyDirectly(this);
            }
        }
        GetTarget().AddStatus(this, CasterStatus.CS_FREEZE, 2);
    }

    #region 监听方法
    Response CheckCycling(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster tar = invoker as Caster;
        // The trap fires when the target cycles while holding at least 3 ground cards.
        if (tar != null && tar == GetTarget() && tar.m_ground.m_cards.Count >= 3)
        {
            TriggerTrap(invoker, eventDesc);
        }
        return Response.R_OK;
    }
    #endregion
}
// 魔力陷阱
public class PitfallOfMana : Trap
{
    public PitfallOfMana()
        : base()
    {
        // 坚不可摧的陷阱真是非常有趣
        this._SetAbility(CardAbility.CA_Immortal);
    }
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        // 预计消耗
        // 预计效果
        AI_Parameter ai = AI_Parameter.GetInstance();
        float drawCardGain = ai.GetBasicCastSpend(null);
        // A 300-damage hit is valued through the life and mana-life conversions.
        float getDamageGain = ai.ManaLifeTransfer(ai.GetLifeInfluence(300, true), GetCaster().m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += drawCardGain + getDamageGain;
        return 0;
    }
    public override float GetCastTriggerOpportunity()
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster target = this.GetTarget();
        bool containFireCost = false;
        // The result is 1.0 if any card in the target's pile has the fire element.
        foreach (Card card in target.m_pile.m_cards)
        {
            if ((card.CalcElement() & CardElement.CE_Fire) != 0)
            {
                containFireCost = true;
                break;
            }
        }
        return containFireCost ? 1.0f : ai.TRIGGER_CONDITIONS_CHANCE;
    }
    protected override void RegisterCondition()
    {
        EventHandler eHandler = new EventHandler(CheckSorcerySpell);
        GetHandler().RegisterEvent(BattleEventType.BE_PreCast, this, eHandler);
    }
    protected override void UnregisterCondition()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreCast, this);
    }

    protected override void TriggerImpl(BattleObject invoker, BattleEventDesc desc)
    {
        base.TriggerImpl(invoker, desc);
        Card c = ((BattleEventDesc_CardUsing)(desc)).m_usedCard;
        // The 300 damage lands on the card's caster only when that card's cost is below this trap
        // caster's current mana.
        if (c.CalcCost() < GetCaster().m_mana)
        {
            DealDamageTo(c.GetCaster(), 300);
        }
    }

    #region 监听方法
    Response CheckSorcerySpell(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster c = invoker as Caster;
        BattleEventDesc_CardUsing cUsing = eventDesc as BattleEventDesc_CardUsing;
        Card uCard = cUsing != null ? cUsing.m_usedCard : null;
        // An opposing-team cast of an attackable fire sorcery without Uncounterable is cancelled
        // once the trap fires, as in CounterSpell.
        if (c != null && c.m_team != GetCaster().m_team && uCard != null && uCard.GetProperty().m_type == CardType.CT_Sorcery && uCard.GetProperty().m_attackable
            && (uCard.CalcElement() & CardElement.CE_Fire) != 0 && (uCard.CalcAbility() & CardAbility.CA_Uncounterable) == 0 && Macro.IsResponseOK(TriggerTrap(invoker, eventDesc)))
        {
            Response response = Response.R_FAILED | Response.R_INTERRUPTTED;
            cUsing.AddAffecter(this, response);
            return response;
        }
        return Response.R_OK;
    }

    #endregion
}

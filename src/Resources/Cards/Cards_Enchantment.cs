/*
 * Defines enchantment cards for a card battle, plus helper effects that attach modifiers to
 * casters. Each card pairs an AI estimate with live behaviour. The estimate, OnCastCalculate, adds
 * weighted numbers to the ref gain and cost totals using AI_Parameter and the caster's AI watcher.
 * EffectOnImpl registers battle-event handlers or attaches modifiers and effects, and
 * EffectOffImpl removes them again. OnChangeCaster overrides move those handlers and stored
 * modifiers to the new caster, so they rely on EffectOnImpl having created the fields they reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enchantment that, at each turn begin it listens to, drains 30 life from every card on the
/// target's ground and adds three shadow-erosion stacks to the effect target. It also adds a value
/// to the cast-cost calculation of the caster team's non-sorcery cards.
/// </summary>
public class UnholyGas : Enchantment
{
    /// <summary>
    /// Created in EffectOnImpl and cleared in EffectOffImpl; OnChangeCaster reuses it, so it must
    /// be set when the caster changes.
    /// </summary>
    private Modifier_Add m_modGainValue;
    public UnholyGas()
        : base()
    {

    }

    /// <summary>
    /// AI estimate: erosion gain over the expected applications, plus the target's ground size
    /// weighted at 30 per card, converted through the caster's mana-life rate. For example, 4 cards
    /// on the target's ground give 4 * 30 = 120 before GetLifeInfluence.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        Caster caster = GetCaster();
        AICasterWatcher watcher = caster.m_aiWatcher;
        int effectApplyCount = ai.GetLifeCycle(this, 3);
        // Three stacks per application, the same count CheckRound adds each turn.
        float grantValue = ai.GetErodingGainValue(effectApplyCount * 3, caster.m_aiWatcher.m_assumeEndTargetRound);
        // Counts the same ground cards CheckRound drains by 30 each.
        float handValue = GetTarget().m_ground.m_cards.Count;
        handValue = ai.GetLifeInfluence(handValue * 30f, false);
        float gain = ai.ManaLifeTransfer(handValue + grantValue, watcher.m_manaLifeTransferRate);
        gainValue += gain;
        return Macro.FUNCTION_EXECUTE_OK;
    }

    /// <summary>
    /// Registers CheckRound on the caster's turn begin and builds the cost modifier. nerfValue is
    /// 30 life converted to mana terms, the same conversion OnCastCalculate uses.
    /// </summary>
    protected override void EffectOnImpl()
    {
        Caster caster = GetCaster();
        EventHandler handler = CheckRound;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, caster);

        AI_Parameter ai = AI_Parameter.GetInstance();
        float nerfValue = ai.GetLifeInfluence(30f, false);
        nerfValue = ai.ManaLifeTransfer(nerfValue, caster.m_aiWatcher.m_manaLifeTransferRate);
        m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastCostValue, this, nerfValue);
        // CheckCastCard limits the modifier to cards that are not sorceries.
        m_modGainValue.m_checkDelegate = CheckCastCard;
        m_modGainValue.SetTarget(caster.m_team);
    }

    /// <summary>
    /// Reverses EffectOnImpl against the current caster's team, so it has to run while that caster
    /// is still set.
    /// </summary>
    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
        m_modGainValue.DetachFromTarget(GetCaster().m_team);
        m_modGainValue.m_checkDelegate = null;
        m_modGainValue = null;
    }

    /// <summary>
    /// Moves the turn listener and the modifier to the new caster. Unregistering first keeps a
    /// single handler, and the same modifier object is disposed and then targeted at the new team
    /// rather than rebuilt.
    /// </summary>
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        Caster caster = GetCaster();

        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
        EventHandler handler = CheckRound;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, caster);

        m_modGainValue.Dispose();
        m_modGainValue.SetTarget(caster.m_team);
    }

    /// <summary>
    /// Modifier filter returning false for sorceries and true otherwise. It casts directly, so bo
    /// must be a Card or an InvalidCastException is thrown.
    /// </summary>
    private bool CheckCastCard(BattleObject bo, ModifierType type)
    {
        Card card = (Card)bo;
        if (card.GetProperty().m_type == CardType.CT_Sorcery)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Turn-begin handler. Every card on the target's ground loses 30 life, then the effect target
    /// gets three more ShadowErodingEffect stacks. If none is attached, one is created and attached
    /// first, so later turns accumulate on that one attachment.
    /// </summary>
    Response CheckRound(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        /// Nerf
        List<BattleObject> target = new List<BattleObject>();
        // The ground cards are copied into a separate list before ModTargetsLife receives them.
        Caster targetCaster = GetTarget();
        foreach (Card card in targetCaster.m_ground.m_cards)
        {
            target.Add(card);
        }

        ModTargetsLife(target, -30f, NumericType.NT_Lose);
        /// Erode 
        Caster opp = GetTarget(TargetType.TT_Effect) as Caster;
        // Reuses an existing erosion attachment so stacks add up instead of spawning new effects.
        ShadowErodingEffect effect = opp.GetAttachment<ShadowErodingEffect>();
        if (effect == null)
        {
            effect = new ShadowErodingEffect(this);
            opp.AttachObject(effect);
        }

        effect.AddStack(3);
        return Response.R_OK;
    }
}

/// <summary>
/// Blocking enchantment that seals, for one turn, any activated creature whose attack damages it.
/// </summary>
public class IceWall : Enchantment
{
    public IceWall()
        : base()
    {
        _SetAbility(CardAbility.CA_Block);
    }

    /// <summary>
    /// AI estimate: walks enemy creatures, subtracting each attack from this card's max life, and
    /// values a one-turn seal on the creatures collected. The break only ends the current caster's
    /// ground. Each later enemy caster still adds its first creature, since maxLife stays at or
    /// below zero. Example: max life 50 and attackers of 30 and 25 on one ground are both added (50
    /// - 30 - 25 = -5), then that ground stops.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        List<BattleObject> oppAttackers = new List<BattleObject>();
        BattleHandler handler = GetHandler();
        Caster caster = GetCaster();
        float maxLife = CalcMaxLife();
        foreach (Team team in handler.m_battle.m_teams)
        {
            if (team != caster.m_team)
            {
                foreach (Caster oppCaster in team.m_casters)
                {
                    foreach (Card attacker in oppCaster.m_ground.m_cards)
                    {
                        if (attacker.GetProperty().m_type == CardType.CT_Creature)
                        {
                            oppAttackers.Add(attacker);
                            maxLife -= attacker.CalcAttack();
                            if (maxLife <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Values SealEffect, looked up by its type name, at strength 1 over the collected
        // attackers.
        float grantValue = ai.GetEffectGainValue(typeof(SealEffect).Name, 1f, oppAttackers);
        gainValue += grantValue;
        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        // Registered against this card itself, where the turn-based cards pass the caster.
        GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, CheckOnAttack, this);
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this);
    }

    /// <summary>
    /// Re-registers the listener by running EffectOffImpl and then EffectOnImpl.
    /// </summary>
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        EffectOffImpl();
        EffectOnImpl();
    }

    /// <summary>
    /// Seals the modder only for attack damage dealt by an activated creature card; spells and
    /// inactive creatures pass through. The seal is neither stored nor removed in EffectOffImpl, so
    /// it runs out through its one-turn limit.
    /// </summary>
    Response CheckOnAttack(BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
    {
        BattleEventDesc_LifeChange lifeChange = (BattleEventDesc_LifeChange)eventDesc;
        Card card = lifeChange.m_modder as Card;
        if (Macro.IsNumericType(lifeChange.m_type, NumericType.NT_Damage) && Macro.IsAttackType(lifeChange.m_type) && card != null && card.GetProperty().m_type == CardType.CT_Creature && card.GetActivated())
        {
            /// Generate Seal
            SealEffect effect = new SealEffect(this);
            effect.SetTarget(card);
            effect.SetTurnLimit(1);
        }

        return Response.R_OK;
    }
}

/// <summary>
/// Enchantment that subtracts 50 from the cost of the caster's water cards. At the start of a turn
/// it destroys itself if the caster has no other earth card on the ground.
/// </summary>
public class StrataSpring : Enchantment
{
    /// <summary>
    /// Built once, behind a null check in EffectOnImpl, and reused by OnChangeCaster.
    /// </summary>
    private Modifier_Sub m_modifier;
    /// <summary>
    /// Number of attached MT_Card_IsAvailable flags that are false; changes between 0 and 1 refresh
    /// the modifier's targets.
    /// </summary>
    private int m_sealCount;
    public StrataSpring()
        : base()
    {

    }

    /// <summary>
    /// AI estimate: the deck's water share, times casts per round, times the expected life of an
    /// earth card on the ground, scaled by 50 to match the cost reduction.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        /// Elements value
        Caster caster = GetCaster();
        AICasterWatcher watcher = caster.m_aiWatcher;

        AI_Parameter ai = AI_Parameter.GetInstance();
        float validationTurn = 0;
        float tmpValidationTurn = 0;
        // The break leaves after the first earth card, so validationTurn is that card's life
        // cycle. The max check only compares it against the initial zero. With no earth card,
        // validationTurn stays 0 and the gain is 0.
        foreach (Card card in caster.m_ground.m_cards)
        {
            if ((card.CalcElement() & CardElement.CE_Earth) != 0)
            {
                tmpValidationTurn = ai.GetLifeCycle(card, 3);
                if (validationTurn < tmpValidationTurn)
                {
                    validationTurn = tmpValidationTurn;
                }

                break;
            }
        }

        float reduceValue = watcher.GetElementsAmount(CardElement.CE_Water) / watcher.m_totalCardAmount * validationTurn * watcher.m_castTimesPR;
        reduceValue *= 50;
        gainValue += reduceValue;
        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        EventHandler handler = CheckGroundElement;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, GetCaster());
        // The null guard stops a repeated EffectOnImpl from attaching a second modifier.
        if (m_modifier == null)
        {
            m_modifier = new Modifier_Sub(ModifierType.MT_Card_CalcCost, this, 50f);
            m_modifier.m_checkDelegate = CheckManaCostElement;
            m_modifier.SetTarget(GetCaster());
        }
    }

    /// <summary>
    /// Detaches from the current caster, so it must run before a caster change.
    /// </summary>
    protected override void EffectOffImpl()
    {
        Caster caster = GetCaster();
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, GetCaster());
        if (m_modifier != null)
        {
            m_modifier.DetachFromTarget(caster);
            m_modifier.m_checkDelegate = null;
            m_modifier = null;
        }
    }

    /// <summary>
    /// Moves the turn listener and the reused modifier to the new caster, in the same order as the
    /// other cards.
    /// </summary>
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
        EventHandler handler = CheckGroundElement;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, GetCaster());

        m_modifier.Dispose();
        m_modifier.SetTarget(GetCaster());
    }

    /// <summary>
    /// Looks for an earth card on the caster's ground whose property id differs from this card's.
    /// Cards sharing this id, this one included, never keep it alive. With none found, the card
    /// destroys itself directly.
    /// </summary>
    Response CheckGroundElement(BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
    {
        bool alive = false;
        foreach (Card card in GetCaster().m_ground.m_cards)
        {
            if ((card.CalcElement() & CardElement.CE_Earth) != 0 && card.GetProperty().m_id != GetProperty().m_id)
            {
                alive = true;
                break;
            }
        }

        if (!alive)
        {
            DestroyDirectly(this);
        }

        return Response.R_OK;
    }

    /// <summary>
    /// Modifier filter: true only for cards with the water element bit set; non-cards get false.
    /// </summary>
    private bool CheckManaCostElement(BattleObject target, ModifierType type)
    {
        Card targetCard = target as Card;
        if (targetCard != null)
        {
            if ((targetCard.CalcElement() & CardElement.CE_Water) != 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Counts attached availability flags whose Flag is false. Only the first one asks the modifier
    /// to refresh its targets; later ones just raise the count.
    /// </summary>
    protected override void OnAttachToThis(BattleObject attachedObject)
    {
        base.OnAttachToThis(attachedObject);
        const ModifierType AVAILABLE_MASK = ModifierType.MT_Card_IsAvailable;
        Modifier_Flag status = attachedObject as Modifier_Flag;
        if (status != null && (status.m_modifierTypeMask & AVAILABLE_MASK) != 0 && !status.Flag)
        {
            m_sealCount++;
            if (m_modifier != null && m_sealCount == 1)
            {
                m_modifier.InvalidateTargetsStatus();
            }
        }
    }

    /// <summary>
    /// Mirror of OnAttachToThis: each matching detach lowers the count, and the refresh runs once
    /// the count reaches 0.
    /// </summary>
    protected override void OnDetachFromThis(BattleObject detachedObject)
    {
        base.OnDetachFromThis(detachedObject);
        const ModifierType AVAILABLE_MASK = ModifierType.MT_Card_IsAvailable;
        Modifier_Flag status = detachedObject as Modifier_Flag;
        if (status != null && (status.m_modifierTypeMask & AVAILABLE_MASK) != 0 && !status.Flag)
        {
            --m_sealCount;
            if (m_sealCount == 0 && m_modifier != null)
            {
                m_modifier.InvalidateTargetsStatus();
            }
        }
    }
}

/// <summary>
/// Effect that, on a caster, attaches a Modifier_AddLimit of m_startValue to damage taken. On any
/// other target it disposes itself at once.
/// </summary>
public class CursedDishBuffEffect : Effect
{
    /// <summary>
    /// Set only when EffectOnImpl runs on a caster, and EffectOffImpl relies on that.
    /// </summary>
    private Modifier_AddLimit m_modifier;
    private float m_startValue = 50;
    public CursedDishBuffEffect(BattleObject source, BattleObject parent)
        : base(source, parent)
    {
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster)
        {
            // The attached target is passed as the modifier's source here, while
            // ProtectionOfChigiEffect passes the effect itself.
            m_modifier = new Modifier_AddLimit(ModifierType.MT_Caster_DamageTaken, attachedTarget, m_startValue);
            m_modifier.SetTarget(attachedTarget);
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        m_modifier.DetachFromTarget(attachedTarget);
        m_modifier = null;
    }

}

/// <summary>
/// Effect kept only on casters: at each turn pass, every target caster loses CONST_OPERATE_UNIT
/// life.
/// </summary>
public class CursedDishNerfEffect : Effect
{
    public CursedDishNerfEffect(BattleObject source, BattleObject parent)
        : base(source, parent)
    {
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster)
        {
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
    }

    protected override void TurnPassImpl()
    {
        base.TurnPassImpl();
        // Loops over a copy so m_targets itself is not enumerated while life loss runs.
        List<BattleObject> objs = new List<BattleObject>(m_targets);
        // The foreach casts each target to Caster. This holds because EffectOnImpl disposes the
        // effect on any other target.
        foreach (Caster caster in objs)
        {
            caster.LoseLifeBy(this, Macro.CONST_OPERATE_UNIT);
        }
    }
}

/// <summary>
/// Enchantment that attaches a damage-taken limit buff and a per-turn life-loss nerf to its caster,
/// with the nerf ticking on the caster's turn begin.
/// </summary>
public class CursedDish : Enchantment
{
    private CursedDishBuffEffect m_effectBuff;
    private CursedDishNerfEffect m_effectNerf;
    public CursedDish()
        : base()
    {
    }

    /// <summary>
    /// AI estimate: CONST_OPERATE_UNIT/2 per expected time under attack, minus one unit per turn of
    /// expected life. Writing U for the unit, 8 attacks over 3 turns give 8*(U/2) - 3*U = U before
    /// conversion.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        /// Buff
        AI_Parameter ai = AI_Parameter.GetInstance();
        float validationTurn = ai.GetLifeCycle(this, 3);
        Caster caster = GetCaster();
        AICasterWatcher watcher = caster.m_aiWatcher;

        float buffValue = watcher.GetUnderAttackTimes((int)validationTurn);
        float value = Macro.CONST_OPERATE_UNIT / 2 * buffValue - validationTurn * Macro.CONST_OPERATE_UNIT;
        value = ai.GetLifeInfluence(value, true);
        value = ai.ManaLifeTransfer(value, caster.m_aiWatcher.m_manaLifeTransferRate);
        // A positive net counts as gain; a negative net is added to otherCost as a positive
        // amount.
        if (value > 0)
            gainValue += value;
        else
            otherCost -= value;
        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        Caster caster = GetCaster();
        // Both effects use this card as source and parent, so they are tied to this enchantment.
        m_effectBuff = new CursedDishBuffEffect(this, this);
        m_effectBuff.SetTarget(caster);

        m_effectNerf = new CursedDishNerfEffect(this, this);
        m_effectNerf.SetTarget(caster);
        // The nerf's turn pass fires on the caster's turn begin.
        m_effectNerf.SetTurnPass(BattleEventType.BE_OnBeginTurn, caster);
    }

    protected override void EffectOffImpl()
    {
        m_effectBuff.Dispose();
        m_effectBuff = null;

        m_effectNerf.Dispose();
        m_effectNerf = null;
    }

    /// <summary>
    /// Disposes both effects and retargets the same objects at the new caster, then moves the
    /// nerf's turn-pass listener too.
    /// </summary>
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        Caster caster = GetCaster();
        m_effectBuff.Dispose();
        m_effectNerf.Dispose();

        m_effectBuff.SetTarget(caster);
        m_effectNerf.SetTarget(caster);
        m_effectNerf.ResetTurnPassListenTarget(caster);
    }

}


/// <summary>
/// Adds nothing beyond the CA_Absorb ability set in its constructor.
/// </summary>
public class EarthShield : Enchantment
{
    public EarthShield()
        : base()
    {

        _SetAbility(CardAbility.CA_Absorb);
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {

    }
}

/// <summary>
/// At the caster's turn begin, gives the first creature in the caster's hand one randomly chosen
/// buff.
/// </summary>
public class ForceOfXuanWu : Enchantment
{
    public ForceOfXuanWu()
        : base()
    {
    }

    /// <summary>
    /// AI estimate: the deck's creature share, times actions per round, times expected life, in
    /// CONST_OPERATE_UNIT steps.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        float validationTurn = ai.GetLifeCycle(this, 3);
        float creatureAmount = watcher.GetTypeAmount(CardType.CT_Creature);
        // With no creatures in the deck, gainValue is left untouched.
        if (creatureAmount > 0)
        {
            creatureAmount = creatureAmount / watcher.m_totalCardAmount * watcher.m_actTimesPR * validationTurn;
            creatureAmount *= Macro.CONST_OPERATE_UNIT;
            gainValue += creatureAmount;
        }

        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, CheckHandCreature, GetCaster());
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, CheckHandCreature, GetCaster());
    }

    /// <summary>
    /// Picks the first creature in hand. With none, nothing changes and the RNG is not drawn.
    /// </summary>
    Response CheckHandCreature(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Caster caster = GetCaster();
        Card targetCard = null;
        foreach (Card card in caster.m_hand.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Creature)
            {
                targetCard = card;
                break;
            }
        }

        if (targetCard != null)
        {
            // Cases 0 to 2 choose a one-unit cost cut, a one-unit value rise, or +50 max life
            // together with +20 attack.
            int number = (GetHandler().m_battleController.GetRNG().Next(3));
            Modifier buff = null;
            switch (number)
            {
                case 0:
                    // The buffs have a null source and are not stored, so EffectOffImpl leaves
                    // them on the creature.
                    buff = new Modifier_Sub(ModifierType.MT_Card_CalcCost, null, Macro.CONST_OPERATE_UNIT);
                    break;
                case 1:
                    buff = new Modifier_Add(ModifierType.MT_Card_CalcValue, null, Macro.CONST_OPERATE_UNIT);
                    break;
                case 2:
                    buff = new Modifier_Add(ModifierType.MT_Card_CalcMaxLife, null, 50);
                    // Case 2 attaches the max-life modifier here and syncs current life by 50. It
                    // then replaces buff with the attack modifier, which the shared SetTarget
                    // below attaches.
                    targetCard.SynchronizeLife(50);
                    buff.SetTarget(targetCard);
                    buff = new Modifier_Add(ModifierType.MT_Card_CalcAttack, null, 20);
                    break;
            }

            buff.SetTarget(targetCard);
        }

        return Response.R_OK;
    }
}

/// <summary>
/// At each turn begin of a caster on this card's team, moves the first earth card in that caster's
/// pile to the library, grants half a unit of mana and shuffles the library.
/// </summary>
public class GiftOfEarth : Enchantment
{
    public GiftOfEarth()
        : base()
    {
    }

    /// <summary>
    /// AI estimate: for each living teammate, the draws are limited by the assumed remaining
    /// rounds, the expected life and the earth cards in the pile, valued at half a unit each.
    /// Example: 5 earth cards, life cycle 3 and 4 assumed rounds give min(4, 3, 5) = 3 draws.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();
        AI_Parameter ai = AI_Parameter.GetInstance();

        float validationTurn = ai.GetLifeCycle(this, 3);
        float value = 0;
        int drawCount = 0;
        int earthAmount = 0;
        foreach (Caster curCaster in caster.m_team.m_casters)
        {
            if (!curCaster.m_dead)
            {
                foreach (Card job in curCaster.m_pile.m_cards)
                {
                    if ((job.CalcElement() & CardElement.CE_Earth) != 0)
                    {
                        earthAmount++;
                    }
                }

                drawCount = (int)Math.Min(curCaster.m_aiWatcher.m_assumeEndSelfRound, validationTurn);
                drawCount = (int)Math.Min(drawCount, earthAmount);
                // The loop walks the caster's own team, so this check holds for every caster it
                // visits.
                if (curCaster.m_team == caster.m_team)
                {
                    value += drawCount * Macro.CONST_OPERATE_UNIT / 2;
                }

                // Reset so each caster's pile is counted on its own.
                earthAmount = 0;
            }
        }

        gainValue += value;
        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        EventHandler handler = CheckTurnsBegin;
        // Registered without a listen target, so CheckTurnsBegin filters invokers by team itself.
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler);
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
    }

    Response CheckTurnsBegin(BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
    {
        Caster target = invoker as Caster;
        if (target != null && target.m_team == GetCaster().m_team)
        {
            /// Copy cards
            List<Card> cards = new List<Card>();
            // Iterates a copy of the pile, since the loop calls PlaceLibrary on one of its cards.
            cards.AddRange(target.m_pile.m_cards);
            /// Returner
            bool heavy = false;
            foreach (Card card in cards)
            {
                if ((card.CalcElement() & CardElement.CE_Earth) != 0)
                {
                    card.PlaceLibrary();
                    target.GainManaBy(this, Macro.CONST_OPERATE_UNIT / 2);
                    heavy = true;
                    // Only the first earth card found is moved, and mana is granted once.
                    break;
                }
            }

            // Shuffles only when a card was actually moved.
            if (heavy)
            {
                target.m_library.Shuffle();
            }
        }

        return Response.R_OK;
    }
}

/// <summary>
/// Absorb enchantment that shrinks each damage change to its caster, or to the caster's cards, by a
/// fifth of a unit, never below zero.
/// </summary>
public class GuardOfAncientChigi : Enchantment
{
    public GuardOfAncientChigi()
        : base()
    {
        _SetAbility(CardAbility.CA_Absorb);
    }

    /// <summary>
    /// AI estimate: CONST_OPERATE_UNIT/5 per expected attack, passed through both GetLifeInfluence
    /// forms and summed, then converted to mana.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        AICasterWatcher watcher = GetCaster().m_aiWatcher;

        float nextTurnBeAttack = watcher.GetUnderAttackTimes(ai.GetLifeCycle(this, 3));
        float addValue = 0;
        if (nextTurnBeAttack > 0)
        {
            addValue = Macro.CONST_OPERATE_UNIT / 5 * nextTurnBeAttack;
            addValue = ai.GetLifeInfluence(addValue) + ai.GetLifeInfluence(addValue, false);
            addValue = ai.ManaLifeTransfer(addValue, watcher.m_manaLifeTransferRate);
            gainValue += addValue;
        }
        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, CheckCreatureHurt);
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
    }

    /// <summary>
    /// Resolves the owner from the invoker: a Caster is used as is, a Card gives its caster, and
    /// anything else is ignored.
    /// </summary>
    Response CheckCreatureHurt(BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
    {
        /// Find Target
        Caster tmpCaster = invoker as Caster;
        Card tmpCard = invoker as Card;
        Caster target = tmpCaster != null ? tmpCaster : tmpCard != null ? tmpCard.GetCaster() : null;
        if (target != null && target == GetCaster())
        {
            // Assumes pre-life-change descriptors are BattleEventDesc_LifeChange.
            BattleEventDesc_LifeChange change = eventDesc as BattleEventDesc_LifeChange;
            if (Macro.IsNumericType(change.m_type, NumericType.NT_Damage))
            {
                // Damage is negative, so amounts below -U/5 are raised by U/5 and smaller hits
                // become 0. A hit of -3U/5 becomes -2U/5, and a hit of -U/10 becomes 0.
                if (change.m_currAmount < (-1f * Macro.CONST_OPERATE_UNIT / 5f))
                {
                    change.m_currAmount += (Macro.CONST_OPERATE_UNIT / 5f);
                }
                else
                {
                    change.m_currAmount = 0;
                }

                // Records this card as one of the affecters of the change.
                change.AddAffecter(this);
            }
        }

        return Response.R_OK;
    }
}

/// <summary>
/// Blocking enchantment that sends any nature creature attacking it straight to the nether.
/// </summary>
public class Mirage : Enchantment
{
    public Mirage()
        : base()
    {
        _SetAbility(CardAbility.CA_Block);
    }

    /// <summary>
    /// AI estimate: sums the basic cast spend of blockable enemy nature creatures while subtracting
    /// their attack from this card's max life. The break only ends the current caster's ground.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        BattleHandler handler = GetHandler();
        Caster caster = GetCaster();
        float grantValue = 0;
        float maxLife = CalcMaxLife();
        foreach (Team team in handler.m_battle.m_teams)
        {
            if (team != caster.m_team)
            {
                foreach (Caster oppCaster in team.m_casters)
                {
                    foreach (Card oppCard in oppCaster.m_ground.m_cards)
                    {
                        if (oppCard.GetProperty().m_type == CardType.CT_Creature &&
                            (oppCard.CalcElement() & CardElement.CE_Nature) != 0 &&
                            (oppCard.CalcAbility() & CardAbility.CA_Unblockable) == 0)
                        {
                            maxLife -= oppCard.CalcAttack();
                            grantValue += ai.GetBasicCastSpend(oppCard.GetProperty());
                            if (maxLife <= 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
        gainValue += grantValue;
        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        // Registered against this card itself, as IceWall does.
        GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, CheckOnAttack, this);
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this);
    }

    /// <summary>
    /// Acts only on attack damage from a nature creature card, without the activation check IceWall
    /// uses.
    /// </summary>
    Response CheckOnAttack(BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
    {
        BattleEventDesc_LifeChange lifeChange = (BattleEventDesc_LifeChange)eventDesc;
        Card card = lifeChange.m_modder as Card;
        if (card != null && Macro.IsNumericType(lifeChange.m_type, NumericType.NT_Damage) && Macro.IsAttackType(lifeChange.m_type) &&
            card.GetProperty().m_type == CardType.CT_Creature && (card.CalcElement() & CardElement.CE_Nature) != 0)
        {
            card.ToNetherDirectly(this);
        }

        return Response.R_OK;
    }
}


/// <summary>
/// Effect that puts a Modifier_AddLimit of 20 on a caster's damage taken, with this effect as
/// source; any non-caster target disposes it.
/// </summary>
public class ProtectionOfChigiEffect : Effect
{
    private Modifier_AddLimit m_modifier;
    public ProtectionOfChigiEffect(BattleObject source, BattleObject parent)
        : base(source, parent)
    {
    }

    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster)
        {
            m_modifier = new Modifier_AddLimit(ModifierType.MT_Caster_DamageTaken, this, 20);
            m_modifier.SetTarget(attachedTarget);
        }
        else
        {
            Dispose();
        }
    }

    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        m_modifier.DetachFromTarget(attachedTarget);
        m_modifier = null;
    }

}

/// <summary>
/// Keeps a single working copy of this card per caster's ground. When the working copy's effect
/// ends, EffectOffImpl wakes another copy with the same id.
/// </summary>
public class ProtectionOfChigi : Enchantment
{
    private ProtectionOfChigiEffect m_effect;
    public ProtectionOfChigi()
        : base()
    {
    }

    /// <summary>
    /// AI value applies only while no copy on the ground is already working.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        if (!SearchGroundChigi())
        {
            AI_Parameter ai = AI_Parameter.GetInstance();
            AICasterWatcher watcher = GetCaster().m_aiWatcher;
            int validationTurn = ai.GetLifeCycle(this, 3);
            float nextTurnBeAttack = watcher.GetUnderAttackTimes(validationTurn);
            if (nextTurnBeAttack > 0)
            {
                nextTurnBeAttack *= Macro.CONST_OPERATE_UNIT / 5;
                nextTurnBeAttack = ai.GetLifeInfluence(nextTurnBeAttack);
                nextTurnBeAttack = ai.ManaLifeTransfer(nextTurnBeAttack, watcher.m_manaLifeTransferRate);
                gainValue += nextTurnBeAttack;
            }
        }

        return Macro.FUNCTION_EXECUTE_OK;
    }

    /// <summary>
    /// True while this copy holds the attached effect; other copies read it in SearchGroundChigi.
    /// </summary>
    public bool m_abilityWorking { get; private set; }
    protected override void EffectOnImpl()
    {
        CheckAbilityWorking();
    }

    /// <summary>
    /// Clears the working flag before the search, so this copy is not reported as the working one.
    /// </summary>
    protected override void EffectOffImpl()
    {
        if (m_effect != null)
        {
            m_effect.Dispose();
            m_effect = null;
            m_abilityWorking = false;
        }

        m_abilityWorking = false;
        SearchGroundChigi(true);
    }

    /// <summary>
    /// Disposes the effect but keeps the object, so CheckAbilityWorking retargets it at the new
    /// caster. The flag is cleared first so the search does not find this copy as already working.
    /// </summary>
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_abilityWorking = false;
        if (m_effect != null)
        {
            m_effect.Dispose();
        }

        CheckAbilityWorking();
    }


    /// <summary>
    /// Activates this copy only when no same-id copy on the ground is working. The effect object is
    /// created once and reused.
    /// </summary>
    public void CheckAbilityWorking()
    {
        if (!SearchGroundChigi())
        {
            m_abilityWorking = true;
            if (m_effect == null)
            {
                m_effect = new ProtectionOfChigiEffect(this, this);
            }

            m_effect.SetTarget(GetCaster());
        }
    }

    /// <summary>
    /// Scans the caster's ground for cards with this card's property id, cast to ProtectionOfChigi.
    /// A working copy returns true. With wakeUp, a non-working copy is activated and also counts as
    /// found, so whichever comes first in ground order decides.
    /// </summary>
    bool SearchGroundChigi(bool wakeUp = false)
    {
        bool bAlive = false;
        Caster caster = GetCaster();
        foreach (Card card in caster.m_ground.m_cards)
        {
            if (card.GetProperty().m_id == GetProperty().m_id)
            {
                ProtectionOfChigi working = (ProtectionOfChigi)card;
                if (working.m_abilityWorking)
                {
                    bAlive = true;
                    break;
                }
                else
                    if (wakeUp)
                    {
                        working.CheckAbilityWorking();
                        bAlive = true;
                        break;
                    }
            }
        }

        return bAlive;
    }
}

/// <summary>
/// Resilience enchantment whose modifier joins the value 1 into the ability calculation of the
/// caster's cards whose race id is not 9.
/// </summary>
public class SixRealmsBalance : Enchantment
{
    private Modifier_Join m_modifier;
    public SixRealmsBalance()
        : base()
    {
        _SetAbility(CardAbility.CA_Resilience);
    }

    /// <summary>
    /// AI estimate, skipped when this card is already on the ground. It counts ground cards with
    /// race id other than 9, adds the watcher's GetMixedAmount projection scaled by casts per round
    /// and life cycle, and values joining CA_Absorb for that total.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        if (!ai.CheckSelfInGround(this))
        {
            Caster caster = GetCaster();
            AICasterWatcher watcher = caster.m_aiWatcher;
            float procedureTimes = ai.GetLifeCycle(this, 3);
            float elementDrawed = 0;
            foreach (Card card in caster.m_ground.m_cards)
            {
                if (card.GetProperty().m_raceID != 9)
                {
                    elementDrawed++;
                }
            }

            float elementCardAmount = watcher.GetMixedAmount(false, 9, false, CardType.CT_Creature);
            if (elementCardAmount > 0)
            {
                elementCardAmount = elementCardAmount / watcher.m_totalCardAmount * watcher.m_castTimesPR * procedureTimes;
            }

            float gain = ai.GetJoinAbilityGainValue(this, CardAbility.CA_Absorb, elementDrawed + elementCardAmount);
            gainValue += gain;
        }

        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this, 1);
        m_modifier.m_checkDelegate = CheckCard;
        m_modifier.SetTarget(GetCaster());
    }

    protected override void EffectOffImpl()
    {
        m_modifier.DetachFromTarget(GetCaster());
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    /// <summary>
    /// Modifier filter: true for cards whose race id is not 9; non-cards get false.
    /// </summary>
    private bool CheckCard(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;
        if (card != null && card.GetProperty().m_raceID != 9)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Disposes the same modifier and retargets it at the new caster.
    /// </summary>
    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_modifier.Dispose();
        m_modifier.SetTarget(GetCaster());
    }
}

/// <summary>
/// Adds nothing beyond the CA_Block ability set in its constructor.
/// </summary>
public class StoneWall : Enchantment
{
    public StoneWall()
        : base()
    {
        _SetAbility(CardAbility.CA_Block);
    }

    protected override void EffectOnImpl()
    {
    }

    protected override void EffectOffImpl()
    {
    }
}

/// <summary>
/// Absorb enchantment that, at each caster turn begin, returns itself to the pile and deals one
/// unit to its caster. When it dies while available, it deals two units to its target.
/// </summary>
public class StrataExplosion : Enchantment
{
    public StrataExplosion()
        : base()
    {
        _SetAbility(CardAbility.CA_Absorb);
    }

    /// <summary>
    /// AI estimate over creatures owned by casters whose target is this caster. Half their summed
    /// attack is compared with this card's max life: if it is larger, two units count as gain,
    /// otherwise one unit goes to otherCost. Example: attacks of 40 and 30 halve to 35, which
    /// exceeds a max life of 30, so it counts as gain.
    /// </summary>
    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter ai = AI_Parameter.GetInstance();
        BattleHandler handler = GetHandler();
        Caster caster = GetCaster();
        float sigAttack = 0;
        foreach (Team team in handler.m_battle.m_teams)
        {
            foreach (Caster matrix in team.m_casters)
            {
                if (handler.m_battleController.GetTarget(matrix) == caster)
                {
                    foreach (Card card in matrix.m_ground.m_cards)
                    {
                        if (card.GetProperty().m_type == CardType.CT_Creature)
                        {
                            sigAttack += card.CalcAttack();
                        }
                    }
                }
            }
        }

        float erode = 0;
        float revive = 0;
        float transferRate = caster.m_aiWatcher.m_manaLifeTransferRate;
        sigAttack /= 2;
        float maxLife = CalcMaxLife();
        if (sigAttack > maxLife)
        {
            erode += Macro.CONST_OPERATE_UNIT * 2;
            erode = ai.ManaLifeTransfer(ai.GetLifeInfluence(erode), transferRate);
            gainValue += erode;
        }
        else
        {
            revive += 1 * Macro.CONST_OPERATE_UNIT;
            revive = ai.ManaLifeTransfer(ai.GetLifeInfluence(revive), transferRate);
            otherCost += revive;
        }

        return Macro.FUNCTION_EXECUTE_OK;
    }

    protected override void EffectOnImpl()
    {
        EventHandler handler = TerminalSelf;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, handler, GetCaster());
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this);
    }

    /// <summary>
    /// Moves the turn listener to the new caster by running off and then on.
    /// </summary>
    protected override void OnChangeCaster()
    {
        EffectOffImpl();
        EffectOnImpl();
    }

    /// <summary>
    /// Deals two units to the target only if the card is still available when it dies.
    /// </summary>
    protected override void DeadImpl()
    {
        if (IsAvailable())
        {
            DealDamageTo(GetTarget(), Macro.CONST_OPERATE_UNIT * 2);
        }
    }

    /// <summary>
    /// Caster turn-begin handler: puts this card back in the pile, then deals one unit to its own
    /// caster.
    /// </summary>
    Response TerminalSelf(BattleObject invoker, BattleEventDesc eventDesc, System.Object data)
    {
        PlacePile();
        DealDamageTo(GetCaster(), Macro.CONST_OPERATE_UNIT);
        return Response.R_OK;

    }
}

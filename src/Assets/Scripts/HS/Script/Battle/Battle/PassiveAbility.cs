/*
 * Caster passive abilities, each a CasterPassive subclass that hooks into battle events or
 * attaches stat modifiers to its owning caster, m_target. OnActivated registers event callbacks
 * with GetHandler() or builds a Modifier_Mul or Modifier_Sub and calls SetTarget. OnDeactivated
 * undoes this by unregistering the same event type for this passive and, where a modifier exists,
 * detaching it and dropping the reference. Activation must therefore come before any callback
 * fires. Most effects scale with the inherited m_multiplier. Several passives also override
 * GetGainValue, which reports an effect size for a card and PriorityType, and GetInsteadUnits,
 * which returns a number derived from m_multiplier.
 */
using System.Collections.Generic;

/**************************************/
/*    Passive Ability                 */
/**************************************/
public class Stirring : CasterPassive
{
    protected override void OnActivated()
    {
        // Listens for casts made by the owning caster only, because m_target is passed as the
        // event filter.
        EventHandler onCast = new EventHandler(OnAfterCast);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, onCast, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this, m_target);
    }

    Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Any event description that is not a BattleEventDesc_CardUsing yields a null card, and
        // the callback then does nothing.
        Card card = eventDesc as BattleEventDesc_CardUsing != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
        if (card != null)
        {
            // CalcElement returns flags that are tested bitwise, so a card carrying several
            // elements qualifies as long as the Nature bit is set.
            if ((card.CalcElement() & UI_CardElement.CardElement.CE_Nature) != 0)
            {
                float v = GetAdditionalValue(card);
                m_target.GainActionBy(this, v);
            }
        }
        return Response.R_OK;
    }

    float GetAdditionalValue(Card card, float defaultValue = 0.0f)
    {
        // Action gain is the card's base cost times a percentage that is floored to a whole
        // number. For example, cost 10 with m_multiplier 0.1 gives Floor(5) = 5, and 10 * 5 * 0.01
        // = 0.5.
        return (card != null ? card.GetProperty().m_cost : defaultValue) * Utils.Floor(50.0f * m_multiplier) * 0.01f;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // Only the primary priority reports a gain. With no concrete card, AI_Parameter's
        // DEFAULT_CAST_MANA is used in place of the card cost.
        return type == PriorityType.PT_PRIMARY ? GetAdditionalValue(card, AI_Parameter.GetInstance().DEFAULT_CAST_MANA) : 0;
    }

    public override object[] GetInsteadUnits()
    {
        // Uses the same floored percentage as GetAdditionalValue, without the cost factor.
        return new object[] { Utils.Floor(m_multiplier * 50.0f) };
    }
}

public class Summon : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler onCast = new EventHandler(OnAfterCast);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, onCast, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this, m_target);
    }

    Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Card card = eventDesc as BattleEventDesc_CardUsing != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
        if (card != null)
        {
            if ((card.CalcElement() & UI_CardElement.CardElement.CE_Dark) != 0)
            {
                // The result of GetAdditionalValue is treated as a percentage and scaled into a
                // probability. For example, cost 10 with m_multiplier 0.1 gives 0.5, so rate is
                // 0.005, roughly a 0.5% chance.
                float rate = GetAdditionalValue(card) * 0.01f;
                BattleHandler handler = m_target.GetHandler();
                // NextDouble returns a value in [0, 1), so a rate of 0 never summons and a rate of
                // 1 or more always summons. The battle controller's shared RNG is used rather than
                // a local generator.
                if (handler.m_battleController.GetRNG().NextDouble() < rate)
                {
                    handler.SummonPermanent(m_target, 123, this);
                }
            }
        }
        return Response.R_OK;
    }

    float GetAdditionalValue(Card card, float defaultValue = 0.0f)
    {
        // Same cost-times-floored-percentage formula as Stirring. Here it feeds a chance instead
        // of an action amount.
        return (card != null ? card.GetProperty().m_cost : defaultValue) * Utils.Floor(50.0f * m_multiplier) * 0.01f;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return type == PriorityType.PT_PRIMARY ? GetAdditionalValue(card, AI_Parameter.GetInstance().DEFAULT_CAST_MANA) : 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 50.0f) };
    }
}

public class BlessingOfProtectors : CasterPassive
{
    protected override void OnActivated()
    {
        // Fires at the end of each turn of the owning caster and adds one token card to that
        // caster.
        EventHandler end = new EventHandler(OnEndTurn);
        GetHandler().RegisterEvent(BattleEventType.BE_OnEndTurn, this, end, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnEndTurn, this, m_target);
    }

    Response OnEndTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (m_target != null)
        {
            //  disciple card ids
            int[] tokenCards = {19, 20, 21};

            BattleHandler handler = m_target.GetHandler();
            System.Random rand = handler.m_battleController.GetRNG();
            // Next(3) returns 0, 1 or 2, so each of the three ids is picked with equal chance.
            int i = tokenCards[rand.Next(3)];
            GetHandler().SummonPermanent(m_target, i, this);
        }
        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }
}

public class BloodStrength : CasterPassive
{
    /// <summary>
    /// Attack multiplier kept alive between activation and deactivation so that OnLifeChanged can
    /// rewrite its MulNumber in place.
    /// </summary>
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        // The multiplier is computed from the caster's life at activation time. Later life changes
        // update it through OnLifeChanged.
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcAttack, m_target, GetAdditionalValue());
        m_modifier.SetTarget(m_target);
        EventHandler lifeChange = new EventHandler(OnLifeChanged);
        GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, lifeChange, m_target);
    }

    protected override void OnDeactivated()
    {
        // Unregisters with a null filter, while registration used m_target.
        GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this, null);
        // Detaching before nulling the field matters, because OnLifeChanged is no longer
        // registered and nothing else holds the modifier.
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        // Attack grows with the fraction of life already lost, passed through Utils.Saturate. For
        // example, at half life with m_multiplier 0.05, the missing fraction 0.5 times 0.05 * 10
        // gives 1.25.
        return 1 + Utils.Saturate(1 - m_target.m_life / m_target.m_initLife) * m_multiplier * 10;    // new MultiLevelPassive
    }

    Response OnLifeChanged(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        m_modifier.MulNumber = GetAdditionalValue();
        // InvalidateUIStatus is called after the multiplier changes so the caster's displayed
        // status reflects the new value.
        m_target.InvalidateUIStatus();

        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        // Scaled by 1000, matching the factor of 10 applied to m_multiplier in the attack formula.
        return new object[] { Utils.FloorToInt(m_multiplier * 1000) };
    }
}

public class BloodThirst : CasterPassive
{
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        // Cost multiplier starts at a neutral 1.0 and stays there until the first life change
        // recomputes it.
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcCost, m_target, 1.0f);
        m_modifier.SetTarget(m_target);
        EventHandler lifeChange = new EventHandler(OnLifeChanged);
        GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, lifeChange, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this, null);
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        // Cost shrinks as life is lost. The life ratio is capped at 1, so life above initLife
        // gives no increase. For example, at half life with m_multiplier 0.4 the result is 1 - 0.5
        // * 0.4 = 0.8, and at full life it is 1.
        return 1.0f - (1.0f - System.Math.Min(m_target.m_life / m_target.m_initLife, 1.0f)) * m_multiplier;    // new MultiLevelPassive
    }

    Response OnLifeChanged(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        m_modifier.MulNumber = GetAdditionalValue();
        m_target.InvalidateUIStatus();

        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.FloorToInt(m_multiplier * 100) };
    }
}

public class BurningOfRite : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler CB = new EventHandler(OnTriggerRitual);
        // Registered with no target filter, so ritual triggers from any source reach this
        // callback.
        GetHandler().RegisterEvent(BattleEventType.BE_Ritual_OnTrigger, this, CB);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_Ritual_OnTrigger, this, null);
    }

    Response OnTriggerRitual(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Each ritual trigger costs the owning caster m_multiplier * 1000 life, taken through
        // LoseLifeBy with this passive as the source.
        m_target.LoseLifeBy(this, GetAdditionalValue());

        return Response.R_OK;
    }

    float GetAdditionalValue()
    {
        return m_multiplier * 1000;    // new MultiLevelPassive
    }
    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        // Returns the raw float, unlike most passives here, which floor their value.
        return new object[] { GetAdditionalValue() };
    }
}

public class ChaosEroding : CasterPassive
{
    protected override void OnActivated()
    {
        // Uses a method group directly as the callback instead of wrapping it in a new
        // EventHandler.
        GetHandler().RegisterEvent(BattleEventType.BE_OnEndTurn, this, OnEndTurn, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnEndTurn, this, m_target);
    }

    Response OnEndTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Collects every Caster in the battle, including the owner, who is skipped by the team
        // comparison below.
        List<Caster> casters = new List<Caster>();
        GetHandler().m_battle.GetDescendantOfType(ref casters);
        foreach (var c in casters)
        {
            if (c.m_team != m_target.m_team)
            {
                // Each opposing caster keeps a single ShadowErodingEffect. It is created on first
                // use and then only gains 10 stacks per end of turn.
                ShadowErodingEffect se = c.GetAttachment<ShadowErodingEffect>();
                if (se == null)
                {
                    se = new ShadowErodingEffect(this);
                    c.AttachObject(se);
                }
                se.AddStack(10);
            }
        }
        // The owner gains 20 stacks of PowerOfDemonEffect each end of turn, attaching the effect
        // first if it is missing.
        PowerOfDemonEffect pd = m_target.GetAttachment<PowerOfDemonEffect>();
        if (pd == null)
        {
            pd = new PowerOfDemonEffect(this);
            m_target.AttachObject(pd);
        }
        pd.AddStack(20);
        return Response.R_OK;
    }
}

public class ChaosEssence : CasterPassive
{
    protected override void OnActivated()
    {
        // Runs before a life change is applied, so rewriting m_currAmount here changes what the
        // caster actually receives.
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, PreLifeChange, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this, m_target);
    }

    Response PreLifeChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange lifeChange = eventDesc as BattleEventDesc_LifeChange;
        // Maps the change's numeric type to a comparison category used to tell plain life loss
        // from damage.
        NumericType origType = Macro.GetCompareNumericType(lifeChange.m_type);

        // Because && binds tighter than ||, this cancels any negative Lose change, or a Damage
        // change of 500 or more. For example, damage of -400 passes through unchanged while -600
        // is set to 0.
        if (lifeChange.m_currAmount < 0 && origType == NumericType.NT_Lose || lifeChange.m_currAmount <= -500 && origType == NumericType.NT_Damage)
        {
            lifeChange.m_currAmount = 0;
            // Records this passive as the source that altered the life change.
            lifeChange.AddAffecter(this, Response.R_OK);
        }

        return Response.R_OK;
    }
}

public class ChaosStrike : CasterPassive
{
    /// <summary>
    /// Counts the owning caster's turn starts since activation. It is reset on both activation and
    /// deactivation.
    /// </summary>
    int m_countRound;

    protected override void OnActivated()
    {
        m_countRound = 0;
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, OnBeginTurn, m_target);
    }

    protected override void OnDeactivated()
    {
        m_countRound = 0;
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, m_target);
    }

    Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        ++m_countRound;
        // Position within a five-turn cycle. Turns 1 to 4 give 1 to 4, and every fifth turn gives
        // 0.
        int rest = m_countRound % 5;
        //  check status
        BattleHandler handler = GetHandler();
        BattleEventDesc_IconChangeInfo icce = new BattleEventDesc_IconChangeInfo(this, rest, BattleEventDesc_IconChangeInfo.ChangeType.Turn);
        // An icon-update event carrying the current cycle position is raised every turn, whether
        // or not the strike lands.
        handler.TriggerEvent(BattleEventType.BE_Icon_ChangeInfo, this, icce);
        // On turns 5, 10, 15 and so on, the caster chosen by GetTarget takes 5000 damage from this
        // passive.
        if (rest == 0)
        {
            //  damage
            handler.m_battleController.GetTarget(m_target).DamageLifeBy(this, 5000);
        }

        return Response.R_OK;
    }
}

public class Cleanse : CasterPassive
{
    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, OnBeginTurn, m_target);
        GetHandler().RegisterEvent(BattleEventType.BE_OnLifeChange, this, OnLifeChange, m_target);
        // Starts the owner with 50 PowerOfDemonEffect stacks as soon as the passive activates.
        AddPower(50);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, m_target);
        GetHandler().UnregisterEvent(BattleEventType.BE_OnLifeChange, this, m_target);
    }

    /// <summary>
    /// Adds or removes stacks, since the count may be negative. Once the stack reaches zero or
    /// below, the battle ends with the opposing caster's team passed to EndBattle.
    /// </summary>
    void AddPower(int stack)
    {
        PowerOfDemonEffect pd = m_target.GetAttachment<PowerOfDemonEffect>();
        if (pd == null)
        {
            pd = new PowerOfDemonEffect(this);
            m_target.AttachObject(pd);
        }
        pd.AddStack(stack);
        if (pd.m_stack <= 0)
        {
            GetHandler().EndBattle(GetHandler().m_battleController.GetTarget(m_target).m_team);
        }
    }

    Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Each turn start restores 5 stacks.
        AddPower(5);
        return Response.R_OK;
    }

    Response OnLifeChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange lifeChange = eventDesc as BattleEventDesc_LifeChange;
        // Only damage of at least 10 to the owner counts. Smaller hits would round to no stack
        // change.
        if (lifeChange != null && lifeChange.m_currAmount <= -10 && Macro.IsNumericType(lifeChange.m_type, NumericType.NT_Damage))
        {
            // m_currAmount is negative for damage, so the flooring drives stacks down. For
            // example, -35 damage gives Floor(-3.5) = -4 stacks.
            int v = Utils.FloorToInt(lifeChange.m_currAmount / 10);
            AddPower(v);
        }
        return Response.R_OK;
    }
}

public class CreatureWeakness : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler before = new EventHandler(OnLifeChange);
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, before, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this, null);
    }

    Response OnLifeChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange eventData = (eventDesc as BattleEventDesc_LifeChange);
        // Only damage whose m_modder is a Card of creature type is scaled. Spells and other
        // sources pass through unchanged.
        if (eventData.m_modder is Card && (eventData.m_modder as Card).GetProperty().m_type == CardType.CT_Creature && Macro.IsNumericType(eventData.m_type, NumericType.NT_Damage))
        {
            // Damage is multiplied before it lands. For example, m_multiplier 0.05 gives a factor
            // of 1.5, so -200 becomes -300.
            eventData.m_currAmount *= GetAdditionalValue();

            // Returns R_MODIFIED rather than R_OK to signal that the life change was altered.
            return Response.R_MODIFIED;
        }

        return Response.R_OK;
    }

    float GetAdditionalValue()
    {
        return 1 + m_multiplier * 10;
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

public class DarkSummon : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler end = new EventHandler(OnEndTurn);
        GetHandler().RegisterEvent(BattleEventType.BE_OnEndTurn, this, end, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnEndTurn, this, m_target);
    }

    Response OnEndTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // Adds one fixed card id to the owning caster at the end of each of its turns, with no
        // randomness.
        GetHandler().SummonPermanent(m_target, 123, this);
        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }
}

public class DemonStrength : CasterPassive
{
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        // Cost multiplier applied to the owner's cards. m_checkDelegate decides per object whether
        // it applies.
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcCost, m_target, GetAdditionalValue());
        m_modifier.m_checkDelegate = CheckRace;
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    bool CheckRace(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;

        if (card != null)
        {
            // Only cards of race 1 or 14 receive the discount. Anything that is not a Card is
            // rejected.
            if (card.GetProperty().m_raceID == 1 || card.GetProperty().m_raceID == 14)
            {
                return true;
            }
        }

        return false;
    }

    private float GetAdditionalValue()
    {
        // For example, m_multiplier 0.2 makes matching cards cost 0.8 of their normal value.
        return 1 - m_multiplier;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}

public class DominanceOfImp : CasterPassive
{
    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, OnBeginTurn, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, m_target);
    }

    Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        int n = 0;
        // Counts cards of race 13 currently on the owner's ground at the start of each of its
        // turns.
        foreach (Card c in m_target.m_ground.m_cards)
        {
            if (c.GetProperty().m_raceID == 13)
            {
                ++n;
            }
        }
        if (n > 0)
        {
            PowerOfDemonEffect pd = m_target.GetAttachment<PowerOfDemonEffect>();
            if (pd == null)
            {
                pd = new PowerOfDemonEffect(this);
                m_target.AttachObject(pd);
            }
            // Adds 5 stacks per matching card. For example, three such cards add 15 stacks, and
            // with none the effect is not created.
            pd.AddStack(n * 5);
        }
        return Response.R_OK;
    }
}

public class DragonStrength : CasterPassive
{
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcCost, m_target, GetAdditionalValue());
        m_modifier.m_checkDelegate = CheckRace;
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    bool CheckRace(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;

        // Restricts the cost multiplier to cards of race 16 only.
        if (card != null && card.GetProperty().m_raceID == 16)
        {
            return true;
        }

        return false;
    }

    private float GetAdditionalValue()
    {
        // Same 1 - m_multiplier discount as DemonStrength, for a different race.
        return 1 - m_multiplier;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}

public class EnchantmentFear : CasterPassive
{
    Modifier_Sub m_modifier;
    /// <summary>
    /// Running count of enchantments on grounds, updated incrementally from place-change events
    /// rather than recounted.
    /// </summary>
    int m_enchantmentCount;
    protected override void OnActivated()
    {
        m_modifier = new Modifier_Sub(ModifierType.MT_Card_CalcAttack, m_target, 0);
        m_modifier.SetTarget(m_target);
        EventHandler handler = new EventHandler(OnPlaceChanged);
        // Registered without a target filter, so moves of enchantments onto or off any Ground are
        // counted, not just the owner's.
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, handler);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this, null);
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    Response OnPlaceChanged(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_PlaceChange eventData = eventDesc as BattleEventDesc_PlaceChange;
        if (invoker is Enchantment)
        {
            // A move counts if either end is a Ground. A move from one ground to another raises
            // and lowers the count, leaving it unchanged.
            if (eventData.m_finalPlace is Ground || eventData.m_origPlace is Ground)
            {
                if (eventData.m_finalPlace is Ground)
                {
                    ++m_enchantmentCount;
                }
                if (eventData.m_origPlace is Ground)
                {
                    --m_enchantmentCount;
                }

                // Attack is reduced by a flat m_multiplier * 100 per counted enchantment. For
                // example, 3 enchantments with m_multiplier 0.1 subtract 30.
                m_modifier.SubNumber = m_enchantmentCount * GetAdditionalValue();
                m_target.InvalidateUIStatus();
                return Response.R_MODIFIED;
            }
        }
        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        return m_multiplier * 100;  // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}

public class Envy : CasterPassive
{
    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_OnBeginTurn, this, OnBeginTurn, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnBeginTurn, this, m_target);
    }

    Response OnBeginTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // GetTarget supplies the opposing caster, whose ground is compared with the owner's.
        Caster caster = GetHandler().m_battleController.GetTarget(m_target);
        // The steal happens only when the opponent has strictly more cards on the ground. That
        // also guarantees the loop below sees at least one card.
        if (caster.m_ground.m_cards.Count > m_target.m_ground.m_cards.Count)
        {
            LinkedList<Card> candidates = new LinkedList<Card>();
            float maxCost = 0;
            float cost = 0;
            // Keeps every card tied for the highest CalcCost. For example, costs 3, 5, 5 leave the
            // two cards costing 5 as candidates.
            foreach (Card card in caster.m_ground.m_cards)
            {
                cost = card.CalcCost();
                if (cost > maxCost)
                {
                    candidates.Clear();
                    maxCost = cost;
                    candidates.AddLast(card);
                }
                else if (cost == maxCost)
                {
                    candidates.AddLast(card);
                }
            }

            if (candidates.Count > 1)
            {
                // Ties are broken by shuffling with the battle RNG. A single candidate needs no
                // shuffle.
                candidates.Shuffle(GetHandler().m_battleController.GetRNG());
            }

            // The first candidate after shuffling is moved from the opponent's ground to the
            // owner's ground.
            candidates.First.Value.PlaceTo(m_target.m_ground);
        }

        return Response.R_OK;
    }
}

public class ForceOfKahtal : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler end = new EventHandler(OnEndTurn);
        GetHandler().RegisterEvent(BattleEventType.BE_OnEndTurn, this, end, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnEndTurn, this, m_target);
    }

    Response OnEndTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Creature creature = null;
        // Takes the first creature found in library order, not a random one.
        foreach (Card card in m_target.m_library.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Creature && card is Creature)
            {
                creature = card as Creature;
                break;
            }
        }
        if (creature != null)
        {
            // At most one creature is put onto the ground per end of turn. An empty or
            // creature-free library does nothing.
            creature.PlaceGround();
        }
        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

}

public class Forgive : CasterPassive
{
    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_PreDead, this, OnPreDead, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreDead, this, m_target);
    }

    Response OnPreDead(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleHandler handler = GetHandler();
        // Ends the battle passing the owner's own team. Important, by contrast, passes the
        // opposing team.
        GetHandler().EndBattle(m_target.m_team);
        // Returning R_FAILED together with R_INTERRUPTTED is how the callback answers the
        // pre-death event.
        return Response.R_FAILED | Response.R_INTERRUPTTED;
    }
}

public class Greed : CasterPassive
{
    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, OnCast, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this, m_target);
    }

    Response OnCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        // The event description is cast without a type check, unlike the CardUsing handling in
        // Stirring.
        Card usedCard = (eventDesc as BattleEventDesc_CardUsing).m_usedCard;
        if (usedCard.GetProperty().m_type == CardType.CT_Creature)
        {
            // Next(100) yields 0 to 99, so a value of 25 from GetAdditionalValue gives a 25%
            // chance.
            int rand = GetHandler().m_battleController.GetRNG().Next(100);
            int value = GetAdditionalValue();
            if (rand < value)
            {
                // Summons a fresh permanent with the same card id as the creature just cast.
                GetHandler().SummonPermanent(m_target, usedCard.GetProperty().m_id, this);
            }
        }
        return Response.R_OK;
    }

    int GetAdditionalValue()
    {
        // Floors to a whole percentage. For example, m_multiplier 0.257 gives 25.
        return Utils.FloorToInt(m_multiplier * 100);
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

public class Harden : CasterPassive
{
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        // Scales damage the owner takes. For example, m_multiplier 0.2 gives a factor of 0.8.
        m_modifier = new Modifier_Mul(ModifierType.MT_Caster_DamageTaken, m_target, GetAdditionalValue());
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        return 1 - m_multiplier;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}

public class HeavyCost : CasterPassive
{
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        // Raises the cost of all the owner's cards with no check delegate. For example,
        // m_multiplier 0.05 gives a factor of 1.5.
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcCost, m_target, GetAdditionalValue());
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        return 1 + m_multiplier * 10;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        // Scaled by 1000 to match the factor of 10 in the cost formula, so 0.05 becomes 50.
        return new object[] { Utils.Floor(m_multiplier * 1000) };
    }
}

public class ImbalancePower : CasterPassive
{
    Modifier_Mul m_modifier;

    protected override void OnActivated()
    {
        // Same 1 + m_multiplier * 10 formula as HeavyCost, applied to card attack instead of cost.
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcAttack, m_target, GetAdditionalValue());
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier = null;
    }

    private float GetAdditionalValue()
    {
        return 1 + m_multiplier * 10;    // new MultiLevelPassive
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

public class ImpSummon : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler end = new EventHandler(OnEndTurn);
        GetHandler().RegisterEvent(BattleEventType.BE_OnEndTurn, this, end, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_OnEndTurn, this, m_target);
    }

    Response OnEndTurn(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        if (m_target != null)
        {
            //  imp card ids
            int[] tokenCards = { 9, 40, 69, 104, 129 };

            BattleHandler handler = m_target.GetHandler();
            System.Random rand = handler.m_battleController.GetRNG();
            // Next(5) picks one of the five ids with equal chance on each end of turn.
            int i = tokenCards[rand.Next(5)];
            GetHandler().SummonPermanent(m_target, i, this);
        }
        return Response.R_OK;
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        return 0;
    }
}

public class Important : CasterPassive
{
    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_PreDead, this, OnPreDead, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PreDead, this, m_target);
    }

    Response OnPreDead(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleHandler handler = GetHandler();
        // GetTarget gives the opposing caster, whose team is passed to EndBattle when the owner
        // would die.
        Team loserTeam = handler.m_battleController.GetTarget(m_target).m_team;

        GetHandler().EndBattle(loserTeam);
        return Response.R_FAILED | Response.R_INTERRUPTTED;
    }
}

public class PlaneForce : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler CB = new EventHandler(OnAfterPlay);
        // Reacts after a card of the owning caster has been played, using BE_PostPlay rather than
        // the cast event.
        GetHandler().RegisterEvent(BattleEventType.BE_PostPlay, this, CB, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_PostPlay, this, m_target);
    }

    Response OnAfterPlay(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        Card card = eventDesc as BattleEventDesc_CardUsing != null ? (eventDesc as BattleEventDesc_CardUsing).m_usedCard : null;
        if (card != null)
        {
            // The same two race ids as DemonStrength qualify a played card for the mana gain.
            if (card.GetProperty().m_raceID == 1 || card.GetProperty().m_raceID == 14)
            {
                float mana = GetAdditionalValue();
                m_target.GainManaBy(this, mana);
            }
        }

        return Response.R_OK;
    }

    private float GetAdditionalValue()
    {
        // Mana gain is a floored percentage value. For example, m_multiplier 0.123 gives 12.
        return Utils.Floor(100.0f * m_multiplier);
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // Requires a non-null card. Then, by precedence, the value is reported for (a matching
        // race with primary priority) or for any card with cycle priority, and 0 otherwise.
        return card != null ? ((card.GetProperty().m_raceID == 1 || card.GetProperty().m_raceID == 14) && type == PriorityType.PT_PRIMARY || type == PriorityType.PT_CYCLE ? GetAdditionalValue() : 0) : 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { GetAdditionalValue() };
    }
}

public class Pride : CasterPassive
{
    Modifier_Mul m_modifier;
    protected override void OnActivated()
    {
        // The owner of this modifier is the passive itself rather than m_target, and the cost
        // factor is 1 - m_multiplier.
        m_modifier = new Modifier_Mul(ModifierType.MT_Card_CalcCost, this, 1 - m_multiplier);
        m_modifier.m_checkDelegate = CheckManaCompare;
        m_modifier.SetTarget(m_target);
    }

    protected override void OnDeactivated()
    {
        m_modifier.DetachFromTarget(m_target);
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    bool CheckManaCompare(BattleObject bo, ModifierType type)
    {
        // Evaluated whenever the modifier is checked, so the discount turns on and off with the
        // current mana comparison. Equal mana gives no discount.
        return m_target.m_mana > GetHandler().m_battleController.GetTarget(m_target).m_mana;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}

public class SacredPower : CasterPassive
{
    protected override void OnActivated()
    {
        EventHandler end = new EventHandler(OnAfterCast);
        GetHandler().RegisterEvent(BattleEventType.BE_AfterCast, this, end, m_target);
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterCast, this, m_target);
    }

    Response OnAfterCast(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        List<Ritual> targets = new List<Ritual>();
        // Rituals are gathered first and modified afterwards, so ModProgress does not run while
        // the ground's card list is being enumerated.
        foreach (Card card in m_target.m_ground.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Ritual && card is Ritual)
            {
                targets.Add(card as Ritual);
            }
        }

        foreach (Ritual ritual in targets)
        {
            // Every ritual on the owner's ground gains 100 * m_multiplier progress after each
            // cast. For example, 0.3 adds 30.
            ritual.ModProgress(GetAdditionalValue(), this);
        }

        return Response.R_OK;
    }

    float GetAdditionalValue()
    {
        return 100.0f * m_multiplier;    // new MultiLevelPassive
    }

    public override float GetGainValue(Card card, PriorityType type)
    {
        // Gain is reported only for ritual cards at primary priority.
        if (card != null && card.GetProperty().m_type == CardType.CT_Ritual && type == PriorityType.PT_PRIMARY)
        {
            return GetAdditionalValue();
        }
        return 0;
    }

    public override object[] GetInsteadUnits()
    {
        return new object[] { Utils.Floor(m_multiplier * 100) };
    }
}

public class SendGift : CasterPassive
{
    /// <summary>
    /// Number of cards with id 193 on the opposing caster's ground. Seeded by CountGift and then
    /// kept up to date from place changes.
    /// </summary>
    int m_countGift;

    protected override void OnActivated()
    {
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, CheckGround);
        // Counting right after registering sets the starting total, and the event then tracks each
        // later change.
        CountGift();
    }

    protected override void OnDeactivated()
    {
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this, null);
        m_countGift = 0;
    }

    void CountGift()
    {
        m_countGift = 0;
        Caster caster = GetHandler().m_battleController.GetTarget(m_target);
        foreach (Card card in caster.m_ground.m_cards)
        {
            if (card.GetProperty().m_id == 193)
            {
                ++m_countGift;
            }
        }
    }

    Response CheckGround(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
        // A direct cast, so the null check below only covers a null invoker.
        Card card = (Card)invoker;
        if (desc != null && card != null && card.GetProperty().m_id == 193)
        {
            BattleHandler handler = GetHandler();
            Ground g = handler.m_battleController.GetTarget(m_target).m_ground;
            // Only moves that cross the opponent's ground boundary change the count. A move within
            // the ground, or between two other places, is ignored.
            if (desc.m_origPlace == g && desc.m_finalPlace != g)
            {   //  moved from ground
                --m_countGift;
            }
            else if (desc.m_finalPlace == g && desc.m_origPlace != g)
            {   //  moved to ground
                ++m_countGift;
                // The threshold is checked only when a card arrives. The sixth card on the ground
                // ends the battle, passing the owner's team to EndBattle.
                if (m_countGift >= 6)
                {
                    handler.EndBattle(m_target.m_team);
                }
            }
        }

        return Response.R_OK;
    }
}

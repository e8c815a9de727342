/*
 * Models a playable card that sits in a Place, belongs to the Caster whose place it first entered,
 * and keeps its life, activation and passive effects in step with where it is. Its cost, value,
 * attack, maximum life, element, abilities and flags start from the PropertyField or stored base
 * values and pass through the inherited _CalcNumber, _CalcInteger and _CalcFlag modifier pipeline.
 * The "ThenConsume" variants add MT_Consume and are used where a value is actually spent or dealt.
 * Play runs _StandardPlayProcedure: it spends action, then casts if the card is castable and
 * affordable, otherwise cycles, otherwise misses, and then moves the card through the
 * ToPlaceAfter* hooks. All movement goes through PlaceTo, which fires the place-change events and
 * drives OnBorn, OnTerminate, Activate and Deactivate. The AI scores a card by building cast and
 * cycle priorities from AI_Parameter values, subclass hooks and modifiers.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Card : BattleObject
{
    public enum AILifeCycleType { ALCT_SpecialTarget = 1, ALCT_Basic = 3 }  // AI_Parameter.GetLifeCycle ownerType: 1 = target round, 3 = terminal
    /// <summary>
    /// Current location. Init_SetPlace sets it together with m_owner, while later moves through
    /// Op_SetPlace change only this field, so GetCaster (current place's caster) and the GetOwner*
    /// places (m_owner's) can differ.
    /// </summary>
    protected Place m_place;
    protected Caster m_owner;
    protected PropertyField m_property;
    /// <summary>
    /// Base maximum life taken from the property on every Initialize; CalcMaxLife applies modifiers
    /// on top of it.
    /// </summary>
    protected float m_maxLife;
    protected float m_life;
    /// <summary>
    /// True while the card is on a Ground; PlaceTo switches it through Activate and Deactivate, and
    /// passives only receive OnActivated/OnDeactivated while it is set.
    /// </summary>
    protected bool m_activated;
    /// <summary>
    /// Set the first time the card reaches any place other than a Library or Void, and cleared
    /// again when it returns to one of those, so OnBorn and OnTerminate alternate.
    /// </summary>
    protected bool m_hasBorn;
    /// <summary>
    /// Guards GoDeath so death runs once; it is set before the death move and cleared by Deactivate
    /// when the card leaves the ground.
    /// </summary>
    protected bool m_onDead;

    /// <summary>
    /// m_abilities is the flag set the current passives were built from; m_defaultAbilities is the
    /// base set that CalcAbility feeds into the modifier pipeline.
    /// </summary>
    protected CardAbility m_abilities;
    protected CardAbility m_defaultAbilities;
    /// <summary>
    /// Holds exactly the passives created by the last _SetAbilities call, rebuilt as a whole
    /// whenever the ability set changes.
    /// </summary>
    private List<CardPassive> m_passives;

    // For UI rendering.
    private float m_curAttack;
    /// <summary>
    /// These cached values change only in InvalidateCurrentValue, so they can lag behind modifiers
    /// until the UI status is invalidated.
    /// </summary>
    private float m_curCost;
    private float m_curValue;
    private float m_currMaxLife;
    private float m_realLife; // To ensure that m_realLife <= m_currMaxLife
    public delegate void StatusChangedHandler(Card card);
    public delegate void RemovedHandler(Card card);
    /// <summary>
    /// Guarded by lock(this) when handlers are added, removed or invoked.
    /// </summary>
    protected List<StatusChangedHandler> m_statusChangedHandlers;

    /// <summary>
    /// When set, it gets the first say in every PlaceTo call; a summon or transform component also
    /// makes IsSummoned return true.
    /// </summary>
    private CardComponent m_component;

    public Card()
    {
        m_place = null;
        m_activated = false;
        m_hasBorn = false;
        m_onDead = false;
        m_abilities = 0;
        m_defaultAbilities = 0;
        m_passives = new List<CardPassive>();
        m_statusChangedHandlers = new List<StatusChangedHandler>();
    }

    // Inherited functions
    public virtual Place GetPlace()
    {
        return m_place;
    }

    public virtual Caster GetOwner()
    {
        return m_owner;
    }

    public virtual PropertyField GetProperty()
    {
        return m_property;
    }

    public virtual float GetCurrentLife()
    {
        return m_life;
    }

    public virtual bool GetActivated()
    {
        return m_activated;
    }

    public virtual bool IsSummoned()
    {
        return m_component != null && (m_component is SummonComponent || m_component is TransformComponent);
    }

    public float CurrentAttack()
    {
        return m_curAttack;
    }

    public float CurrentCost()
    {
        return m_curCost;
    }

    public float CurrentValue()
    {
        return m_curValue;
    }

    public float CurrentMaxLife()
    {
        return m_currMaxLife;
    }

    public virtual float GetRealLife()
    {
        return m_realLife;
    }

    // For other classes to call all functions without knowning its current type,
    // all functions regulated here are specifically for this kind of function calls.
    public virtual void SetComponent(CardComponent component)
    {
        m_component = component;
        // The component is pointed back at this card; the argument must not be null, because
        // SetTarget is called on it.
        m_component.SetTarget(this);
    }

    // For other classes to call to modify the propertie dynamically, such as the NPCs' and the artifacts' properties,
    // which are gained not from the local files but other source (internet or other classes).
    public virtual void Initialize(PropertyField propertyField)
    {
        // Both current and base maximum life return to the property's life, and passives are
        // rebuilt from the default abilities only, so modifier-granted abilities disappear until
        // the next CalcAbility.
        m_property = propertyField;
        m_life = propertyField.m_life;
        m_maxLife = propertyField.m_life;
        _SetAbilities(m_defaultAbilities);
    }
    
    public void ResetStatus()
    {
        // Reruns Initialize with the stored property, restoring full base life and the default
        // passives.
        Initialize(GetProperty());
    }

    public void Summon(Caster caster, BattleObject source, int param = -1, bool fromVoid = true)
    {
        // The card first gets a starting place in its summoner's void or parallel; Init_SetPlace
        // also makes that place's caster the owner, so the ground it moves to next is that
        // caster's.
        if (fromVoid)
        {
            Init_SetPlace(caster.m_void);
        }
        else
        {
            Init_SetPlace(caster.m_parallel);
        }
        Response response;
        // The default -1 appends to the owner's ground; any other value is handed to PlaceTo as
        // the PM_Assign parameter.
        if (param == -1)
        {
            response = PlaceGround();
        }
        else
        {
            response = PlaceTo(GetOwnerGround(), PlaceMethod.PM_Assign, param);
        }
        // The summon event fires only when the move succeeded, so a vetoed placement leaves no
        // summon record.
        if (Macro.IsResponseOK(response))
        {
            BattleEventDesc_Summon eventDesc = new BattleEventDesc_Summon(source);
            GetHandler().TriggerEvent(BattleEventType.BE_Effect_OnSummonPermanent, this, eventDesc);
        }
    }

    // Locked as virtual functions
    protected void _SetAbility(CardAbility ability)
    {
        // Flags accumulate by OR and are never removed here; they take effect on the next
        // Initialize or when CalcAbility sees a changed set.
        m_defaultAbilities = m_defaultAbilities | ability;
    }

    private void _SetAbilities(CardAbility abilities)
    {
        // Old passives are deactivated only if the card is active, pairing each earlier
        // OnActivated with one OnDeactivated.
        if (m_activated)
        {
            foreach (CardPassive passive in m_passives)
            {
                passive.OnDeactivated();
            }
        }
        // The old passive objects are discarded and new ones constructed, so any state they held
        // is lost.
        m_passives.Clear();
        if ((abilities & CardAbility.CA_Absorb) != 0)
        {
            _AddPassive(new Absorb(this));
        }
        if ((abilities & CardAbility.CA_Block) != 0)
        {
            _AddPassive(new Block(this));
        }
        if ((abilities & CardAbility.CA_Regenerate) != 0)
        {
            _AddPassive(new Regenerate(this));
        }
        // Elemental healing needs the general flag plus a per-element flag, and its amount is read
        // from that element's two-bit field.
        if ((abilities & CardAbility.CA_ElementalHealing) != 0)
        {
            if ((abilities & CardAbility.CA_NatureHealing_III) != 0)
            {
                // For example, with bits 8 and 9 both set, (abilities & 0x300) is 0x300 and
                // shifting right by 8 gives 3; with only bit 8 set it gives 1. The later elements
                // use bits 10–11, 12–13, 14–15 and 16–17 the same way.
                int natureValue = ((int)abilities & 0x300) >> 8;
                _AddPassive(new ElementalHealing(this, CardElement.CE_Nature, natureValue));
            }
            if ((abilities & CardAbility.CA_FireHealing_III) != 0)
            {
                int fireValue = ((int)abilities & 0xC00) >> 10;
                _AddPassive(new ElementalHealing(this, CardElement.CE_Fire, fireValue));
            }
            if ((abilities & CardAbility.CA_EarthHealing_III) != 0)
            {
                int earthValue = ((int)abilities & 0x3000) >> 12;
                _AddPassive(new ElementalHealing(this, CardElement.CE_Earth, earthValue));
            }
            if ((abilities & CardAbility.CA_WaterHealing_III) != 0)
            {
                int waterValue = ((int)abilities & 0xC000) >> 14;
                _AddPassive(new ElementalHealing(this, CardElement.CE_Water, waterValue));
            }
            if ((abilities & CardAbility.CA_DarkHealing_III) != 0)
            {
                int darkValue = ((int)abilities & 0x30000) >> 16;
                _AddPassive(new ElementalHealing(this, CardElement.CE_Dark, darkValue));
            }
        }
        // Stored last so CalcAbility can compare a new modifier result against the set the
        // passives were built from.
        m_abilities = abilities;
    }

    private void _AddPassive(CardPassive passive)
    {
        m_passives.Add(passive);
        // A passive added to an active card is activated at once, matching what Activate would
        // have done.
        if (m_activated)
        {
            passive.OnActivated();
        }
    }

    private void _RemovePassive(CardPassive passive)
    {
        m_passives.Remove(passive);
        if (m_activated)
        {
            passive.OnDeactivated();
        }
    }

    /// <summary>
    /// Only the card's references change; the card is not added to the place's card list here.
    /// </summary>
    public void Init_SetPlace(Place place)
    {
        m_place = place;
        m_owner = m_place.m_caster;
    }

    /// <summary>
    /// Moves the reference only; m_owner keeps the original owner.
    /// </summary>
    public void Op_SetPlace(Place place)
    {
        m_place = place;
    }

    public void InvalidateCurrentValue()
    {
        m_curAttack = CalcAttack();
        m_curCost = CalcCost();
        m_curValue = CalcValue();
        m_currMaxLife = CalcMaxLife();
        // Clamps the displayed life to the modified maximum, e.g. life 8 with a maximum of 5 shows
        // 5, even while m_life itself is still above it.
        m_realLife = Utils.Min(m_life, m_currMaxLife);
    }

    public override void InvalidateUIStatus()
    {
        // Values are recomputed only when someone listens, which skips the modifier pipeline for
        // cards without UI.
        if (m_statusChangedHandlers.Count > 0)
        {
            InvalidateCurrentValue();
        }
        lock (this)
        {
            foreach (StatusChangedHandler handler in m_statusChangedHandlers)
            {
                handler.Invoke(this);
            }
        }
    }

    public override void InvalidateStatus()
    {
        // Abilities are refreshed first so passives match the modifiers before the new maximum is
        // read; life above the maximum is then cut down, e.g. life 10 with a maximum that drops to
        // 6 becomes 6.
        CalcAbility();
        m_currMaxLife = CalcMaxLife();
        if (m_life > m_currMaxLife)
        {
            float lastLife = m_life;
            m_life = m_currMaxLife;
            BattleEventDesc_LifeChange eventDesc = new BattleEventDesc_LifeChange(this, lastLife, m_life - lastLife, NumericType.NT_Lose);
        }
    }

    public override BattleHandler GetHandler()
    {
        return m_place.GetHandler();
    }

    public override BattleObject GetParent()
    {
        return m_place;
    }

    public override bool IsAvailable()
    {
        // A card counts as available by default unless a modifier returns false.
        return _CalcFlag(ModifierType.MT_Card_IsAvailable, true);
    }

    // Card functions
    public Caster GetCaster()
    {
        return m_place.m_caster;
    }

    public BattleObject GetTarget(TargetType targetType, BattleObject modder = null, List<BattleObject> modifySource = null)
    {
        // The battle controller supplies the caster targeted by this card's caster, and that
        // caster then resolves the concrete target for the given TargetType.
        Caster myCaster = GetHandler().m_battleController.GetTarget(GetCaster());
        BattleObject curTarget = myCaster.TargetCaster(this, targetType, modder, modifySource);
        return curTarget;
    }

    public Caster GetTarget()
    {
        return GetHandler().m_battleController.GetTarget(GetCaster());
    }
    
    public BattleObject TargetCard(BattleObject source, TargetType targetType, BattleObject modder = null, List<BattleObject> modifySource = null)
    {
        // Always resolves to this card, recording the modder in modifySource when a list is
        // supplied.
        if (modifySource != null)
            modifySource.Add(modder);
        return this;
    }

    public float CalcCost()
    {
        // Cost, value and attack are clamped at zero after modifiers; CalcMaxLife below has no
        // such clamp.
        return Utils.Max(_CalcNumber(ModifierType.MT_Card_CalcCost, GetCost()), 0);
    }

    public float CalcValue()
    {
        return Utils.Max(_CalcNumber(ModifierType.MT_Card_CalcValue, GetValue()), 0);
    }

    public float CalcAttack()
    {
        return Utils.Max(_CalcNumber(ModifierType.MT_Card_CalcAttack, GetAttack()), 0);
    }
    
    public float CalcMaxLife()
    {
        return _CalcNumber(ModifierType.MT_Card_CalcMaxLife, GetMaximumLife());
    }

    private int CalcPriority(bool isCast, int priority)
    {
        // The cast or cycle flag picks which AI priority modifier applies.
        return _CalcInteger(isCast ? ModifierType.MT_AI_Priority_Modify_Cast : ModifierType.MT_AI_Priority_Modify_Cycle, priority);
    }

    private float CalcGainValue(bool isCast)
    {
        // Starts from zero, so the result is whatever modifiers add, clamped at zero.
        return Utils.Max(_CalcNumber(isCast ? ModifierType.MT_AI_GainValue_Modify_Cast : ModifierType.MT_AI_GainValue_Modify_Cycle, 0), 0);
    }

    private float CalcCostValue(bool isCast)
    {
        return Utils.Max(_CalcNumber(isCast ? ModifierType.MT_AI_CostValue_Modify_Cast : ModifierType.MT_AI_CostValue_Modify_Cycle, 0), 0);
    }

    public float CalcGainWithAttack()
    {
        // Starts from the clamped attack, but the gain result itself is not clamped.
        return _CalcNumber(ModifierType.MT_Card_CalcGainAttack, CalcAttack());
    }

    public bool IsPlayable()
    {
        // An unavailable card is never playable, whatever the caster's action.
        if (!IsAvailable()) return false;
        Caster caster = GetCaster();
        // The caster's action should be enough to play the card.
        if (caster.m_action < caster.CalcActionCost()) return false;
        return true;
    }

    public bool IsCastable()
    {
        return _CalcFlag(ModifierType.MT_Card_IsCastable, GetProperty().m_castable);
    }

    public bool IsCyclable()
    {
        return _CalcFlag(ModifierType.MT_Card_IsCyclable, GetProperty().m_cyclable);
    }

    public CardElement CalcElement()
    {
        return (CardElement)_CalcInteger(ModifierType.MT_Card_CalcElement, (int)GetElement());
    }

    public CardAbility CalcAbility()
    {
        // Modifiers may add or remove flags from the default set; passives are rebuilt only when
        // the result differs from m_abilities. Even an unavailable card rebuilds them, but it
        // reports no abilities to callers.
        CardAbility newAbility = (CardAbility)_CalcInteger(ModifierType.MT_Card_CalcAbility, (int)m_defaultAbilities);
        if (m_abilities != newAbility)
            _SetAbilities(newAbility);
        if (!IsAvailable()) return 0;
        return newAbility;
    }

    // Following getters only get attributes,
    // used when the actions' value are retrieved several times (ex: the ModLife and the calculation after dynamically)
    protected float CalcCostThenConsume()
    {
        // Same calculation as CalcCost but with MT_Consume set; the cast procedure uses it when
        // mana is actually spent, while CalcCost serves checks, previews and the UI.
        return Utils.Max(_CalcNumber(ModifierType.MT_Card_CalcCost | ModifierType.MT_Consume, GetCost()), 0);
    }

    protected float CalcValueThenConsume()
    {
        return Utils.Max(_CalcNumber(ModifierType.MT_Card_CalcValue | ModifierType.MT_Consume, GetValue()), 0);
    }

    protected float CalcAttackThenConsume()
    {
        return Utils.Max(_CalcNumber(ModifierType.MT_Card_CalcAttack | ModifierType.MT_Consume, GetAttack()), 0);
    }

    protected bool IsCastableThenConsume()
    {
        return _CalcFlag(ModifierType.MT_Card_IsCastable | ModifierType.MT_Consume, GetProperty().m_castable);
    }

    protected bool IsCyclableThenConsume()
    {
        return _CalcFlag(ModifierType.MT_Card_IsCyclable | ModifierType.MT_Consume, GetProperty().m_cyclable);
    }

    public virtual float GetCost()
    {
        return GetProperty().m_cost;
    }

    public virtual float GetValue()
    {
        return GetProperty().m_value;
    }

    public virtual float GetAttack()
    {
        return GetProperty().m_attack;
    }

    public virtual float GetMaximumLife()
    {
        // Returns the stored base, which Initialize resets from the property, rather than reading
        // the property directly.
        return m_maxLife;
    }

    public virtual CardElement GetElement()
    {
        return GetProperty().m_element;
    }

    public virtual List<BattleObject> GetAttackTarget()
    {
        // The base card attacks one target; subclasses override this to hit several, and
        // AttackImpl deals the same amount to each.
        return new List<BattleObject>(1) { GetTarget(TargetType.TT_Attack) };
    }

    // Handlers
    public void RegisterStatusChangedHandler(StatusChangedHandler handler)
    {
        lock (this)
        {
            m_statusChangedHandlers.Add(handler);
        }
    }

    public void UnregisterStatusChangedHandler(StatusChangedHandler handler)
    {
        lock (this)
        {
            m_statusChangedHandlers.Remove(handler);
        }
    }

    // Procedures
    public virtual Response Play()
    {
        // If the owner refuses to mark this card in progress, nothing runs and no events fire.
        // Otherwise the standard procedure runs, the hand is refilled, and the AI watcher rechecks
        // the hand only when the owner is alive and can still afford an action.
        if (!m_owner.SetInProgress(this)) return Response.R_FAILED;
        GetHandler().TriggerEvent(BattleEventType.BE_BeginProcess, this);
        _StandardPlayProcedure();
        GetCaster().FillHand();
        GetHandler().TriggerEvent(BattleEventType.BE_EndProcess, this);
        if (!m_owner.m_dead && m_owner.m_action >= m_owner.CalcActionCost())
            m_owner.m_aiWatcher.CheckHandStatus();
        // A failure here is reported as R_FAILED even though the card has already been played.
        if (!m_owner.SetOutProgress(this)) return Response.R_FAILED;
        return Response.R_OK;
    }

    protected virtual Response Cast()
    {
        return _StandardCastProcedure();
    }

    protected virtual Response Cycle()
    {
        return _StandardCycleProcedure();
    }

    protected virtual Response Miss()
    {
        return _StandardMissProcedure();
    }

    protected virtual Response ToPlaceAfterCast(Response response)
    {
        // A successful cast puts the card on the owner's ground; a failed one sends it to the
        // pile.
        return Macro.IsResponseOK(response) ? PlaceGround() : PlacePile();
    }

    protected virtual Response ToPlaceAfterCycle(Response response)
    {
        // Only a successful cycle of an Eternal card returns it to a random spot in the library;
        // every other case goes to the pile.
        return (Macro.IsResponseOK(response) && (CalcAbility() & CardAbility.CA_Eternal) != 0) ? PlaceLibraryRandomly() : PlacePile();
    }

    protected virtual Response ToPlaceAfterDead()
    {
        return PlacePile();
    }

    protected virtual Response ToPlaceAfterInvalid()
    {
        // Cards that could be neither cast nor cycled end up in the nether.
        return PlaceNether();
    }

    // Forced plays for other classes to call,
    // pass the additional check, cost and coditions automatically.
    public Response ForceCast()
    {
        // Skips the action and mana checks of Play and only requires castability; Cast still
        // spends mana itself, and the card is not moved afterwards.
        if (IsCastable())
            return Cast();
        return Response.R_FAILED | Response.R_UNAVAILABLE;
    }

    public Response ForceCycle()
    {
        if (IsCyclable())
            return Cycle();
        return Response.R_FAILED | Response.R_UNAVAILABLE;
    }

    public Response CheckCastAdditionalCost()
    {
        // check=true probes whether the additional cost can be met; the cast and cycle procedures
        // call with false when actually paying.
        return AdditionalCostForCasting(true);
    }

    public Response CheckCycleAdditionalCost()
    {
        return AdditionalCostForCycling(true);
    }

    protected virtual Response AdditionalCostForPlaying(bool check)
    {
        return Response.R_OK;
    }

    // The cast additional cost, for modification
    protected virtual Response AdditionalCostForCasting(bool check)
    {
        return Response.R_OK;
    }

    // The cycle additional cost, for modification
    protected virtual Response AdditionalCostForCycling(bool check)
    {
        return Response.R_OK;
    }

    // The impl of Cast, for modification
    protected virtual void CastImpl()
    {

    }

    // The impl of Cycle, for modification
    protected virtual void CycleImpl()
    {
        // By default, cycling grants mana equal to the card's consumed value.
        GetCaster().GainManaBy(this, CalcValueThenConsume());
    }

    // The impl of Dead, for modification
    protected virtual void DeadImpl()
    {

    }

    // The impl of Attack, for modification
    protected virtual void AttackImpl(List<BattleObject> targets)
    {
        // Attack is computed once with consumption and dealt in full to every target.
        float attack = CalcAttackThenConsume();
        foreach (BattleObject target in targets)
            AttackDamageTo(target, attack);
    }

    public void Attack()
    {
        // Needs both availability and the property's attackable flag. PreAttack handlers can veto
        // the damage, but PostAttack always fires.
        if (!IsAvailable() || !GetProperty().m_attackable) return;
        Response response = Response.R_OK;
        List<BattleObject> targets = GetAttackTarget();
        BattleEventDesc_Attack eventDesc = new BattleEventDesc_Attack(targets);
        response |= GetHandler().TriggerEvent(BattleEventType.BE_Card_PreAttack, this, eventDesc);
        if (Macro.IsResponseOK(response))
        {
            AttackImpl(targets);
            GetHandler().TriggerEvent(BattleEventType.BE_Card_OnAttack, this, eventDesc);
        }
        GetHandler().TriggerEvent(BattleEventType.BE_Card_PostAttack, this, eventDesc);
    }

    public Place GetOwnerGround()
    {
        // These use the fixed owner rather than the current place's caster.
        return m_owner.m_ground;
    }

    public Place GetOwnerHand()
    {
        return m_owner.m_hand;
    }

    public Place GetOwnerLibrary()
    {
        return m_owner.m_library;
    }

    public Place GetOwnerNether()
    {
        return m_owner.m_nether;
    }

    public Place GetOwnerPile()
    {
        return m_owner.m_pile;
    }

    public Place GetOwnerVoid()
    {
        return m_owner.m_void;
    }

    public Place GetOwnerParallel()
    {
        return m_owner.m_parallel;
    }

    public Response PlaceGround()
    {
        return PlaceTo(GetOwnerGround());
    }

    public Response PlaceHand()
    {
        return PlaceTo(GetOwnerHand());
    }

    public Response PlaceLibrary()
    {
        return PlaceTo(GetOwnerLibrary());
    }

    public Response PlaceNether()
    {
        return PlaceTo(GetOwnerNether());
    }

    public Response ToNetherDirectly(BattleObject source)
    {
        BattleEventDesc_Destroy eventDesc = new BattleEventDesc_Destroy(source);
        GetHandler().TriggerEvent(BattleEventType.BE_ToNetherDirectly, this, eventDesc);
        // The event fires first, and the card moves to the nether whatever the event response is.
        return PlaceNether();
    }

    public Response PlacePile()
    {
        return PlaceTo(GetOwnerPile());
    }

    public Response PlaceVoid()
    {
        return PlaceTo(GetOwnerVoid());
    }

    public Response PlaceLibraryRandomly()
    {
        // The random method is used with parameter 0.
        return PlaceTo(GetOwnerLibrary(), PlaceMethod.PM_Random, 0);
    }

    public Response PlaceTo(Place newPlace)
    {
        return PlaceTo(newPlace, PlaceMethod.PM_Tail, 0);
    }

    public Response PlaceTo(Place newPlace, PlaceMethod method) { return PlaceTo(newPlace, method, 0); }

    public Response PlaceTo(Place newPlace, PlaceMethod method, int param)
    {
        // A component that stops the process cancels the move but still returns R_OK, with no
        // place events fired.
        if (m_component != null && !Macro.IsProcessContinue(m_component.PlaceTo(newPlace, method, param)))
            return Response.R_OK;
        // An Immortal card going from hand to pile is redirected to a random library spot instead.
        if (m_place.m_placeID == BattlePlace.BP_Hand && newPlace.m_placeID == BattlePlace.BP_Pile && (CalcAbility() & CardAbility.CA_Immortal) != 0)
            return PlaceLibraryRandomly();

        Response response = Response.R_OK;
        // Pre/Before handlers may rewrite the descriptor, so the final place, method and parameter
        // are read back from it.
        BattleEventDesc_PlaceChange eventDesc = new BattleEventDesc_PlaceChange(m_place, newPlace, method, param);
        response |= GetHandler().TriggerEvent(BattleEventType.BE_PreChangePlace, this, eventDesc);
        if (Macro.IsResponseOK(response))
        {
            GetHandler().TriggerEvent(BattleEventType.BE_BeforeChangePlace, this, eventDesc);

            Place lastPlace = m_place;
            Place currPlace = eventDesc.m_finalPlace;
            _ToPlace(currPlace, eventDesc.m_method, eventDesc.m_param);
            
            bool lastGround = lastPlace is Ground;
            bool currGround = currPlace is Ground;

            // Example: library to hand triggers OnBorn; hand to ground and ground to pile do not;
            // pile to library triggers OnTerminate and clears the flag.
            if (!m_hasBorn && !(currPlace is Library) && !(currPlace is Void))
            {
                m_hasBorn = true;
                OnBorn();
            }
            else if (m_hasBorn)
            {
                if (currPlace is Library || currPlace is Void)
                {
                    OnTerminate();
                    m_hasBorn = false;
                }
            }

            // In this else-if chain only one transition runs: leaving ground deactivates, entering
            // ground activates, switching between two grounds calls OnChangeCaster, and leaving
            // the hand for a non-ground place detaches objects.
            if (lastGround && !currGround)
            {
                Deactivate();
            }
            else if (!lastGround && currGround)
            {
                Activate();
            }
            else if (lastGround && currGround && lastPlace != currPlace)
            {
                OnChangeCaster();
            }
            else if (lastPlace is Hand && !(currPlace is Hand))
            {
                DetachAllObjects();
            }

            GetHandler().TriggerEvent(BattleEventType.BE_AfterChangePlace, this, eventDesc);
            InvalidateUIStatus();
        }
        // PostChangePlace fires even when the move was vetoed, and the Pre response is returned.
        GetHandler().TriggerEvent(BattleEventType.BE_PostChangePlace, this, eventDesc);
        return response;
    }

    public void Activate()
    {
        if (!m_activated)
        {
            m_activated = true;
            // Abilities are refreshed before life is set and before passives activate, so
            // modifier-granted passives and the modified maximum are in place.
            CalcAbility();
            m_life = CalcMaxLife();
            foreach (CardPassive passive in m_passives)
            {
                passive.OnActivated();
            }
            OnActivated();
            GetHandler().TriggerEvent(BattleEventType.BE_Activated, this);
        }
    }

    public void Deactivate()
    {
        if (m_activated)
        {
            m_activated = false;
            // m_activated is cleared first, so the Initialize below rebuilds passives without
            // calling OnDeactivated on them a second time.
            m_onDead = false;
            foreach (CardPassive passive in m_passives)
            {
                passive.OnDeactivated();
            }
            // Owned attachments are dropped and life and passives return to base before the
            // subclass hook and event run.
            DetachAllOwnedObjects();
            Initialize(GetProperty());
            OnDeactivated();
            GetHandler().TriggerEvent(BattleEventType.BE_Deactivated, this);
        }
    }

    public void ResetActivated()
    {
        if (m_activated)
        {
            // The card stays activated, so Initialize here deactivates the old passives and
            // activates the new ones through _AddPassive; life is then set to the full modified
            // maximum.
            DetachAllOwnedObjects();
            Initialize(GetProperty());
            OnDeactivated();
            m_life = CalcMaxLife();
            OnActivated();
            GetHandler().TriggerEvent(BattleEventType.BE_Resetactivated, this);
            InvalidateUIStatus();
        }
    }

    public bool IsActive()
    {
        return m_activated && IsAvailable();
    }

    // Dummy events
    protected virtual void OnActivated()
    {

    }

    protected virtual void OnDeactivated()
    {

    }

    protected virtual void OnBorn()
    {

    }

    protected virtual void OnTerminate()
    {

    }

    protected virtual void OnChangeCaster()
    {

    }

    // Modification functions (similar to caster's modification functions)
    public Response ModLife(BattleObject modder, float amount, NumericType type, ref float outAmount)
    {
        // Inactive cards ignore life changes, return R_OK and leave outAmount unchanged.
        if (!m_activated) return Response.R_OK;
        Response response = Response.R_OK;
        float currAmount = amount;
        NumericType eventType = Macro.GetCompareNumericType(type);
        // For damaging
        if (eventType == NumericType.NT_Damage)
            currAmount = _CalcNumber((ModifierType)(ModifierType.MT_Card_CalcDamageTaken) | ModifierType.MT_Consume, currAmount);
        BattleEventDesc_LifeChange eventDesc = new BattleEventDesc_LifeChange(modder, m_life, currAmount, type);
        response |= GetHandler().TriggerEvent(BattleEventType.BE_PreLifeChange, this, eventDesc);
        // Modding the amount here because we don't need the visual effect
        currAmount = eventDesc.m_currAmount;
        if (Macro.IsResponseOK(response))
        {
            // A cost that would take life below zero is rejected: nothing changes, the recorded
            // amount is 0, and R_FAILED|R_NOT_ENOUGH is added. Other kinds may drive life below
            // zero.
            if (eventType != NumericType.NT_Cost || m_life + currAmount >= 0)
            {
                // For healing limit only
                float maxLife = CalcMaxLife();
                // Caps any result above the maximum, e.g. life 4, maximum 6, gain 5 gives an
                // amount of 2 and life 6; with life 8, maximum 6 and damage 1, the amount becomes
                // -2 and life 6.
                if (m_life + currAmount > maxLife)
                {
                    currAmount = maxLife - m_life;
                }
                m_life += currAmount;
                eventDesc.m_currAmount = currAmount;
                GetHandler().TriggerEvent(BattleEventType.BE_OnLifeChange, this, eventDesc);
            } else
            {
                eventDesc.m_currAmount = 0.0f;
                response |= Response.R_FAILED | Response.R_NOT_ENOUGH;
            }
        }
        GetHandler().TriggerEvent(BattleEventType.BE_PostLifeChange, this, eventDesc);
        InvalidateUIStatus();
        outAmount = eventDesc.m_currAmount;
        // Death uses the floor of life, so 0.5 counts as dead; the check runs even after a veto,
        // and GoDeath does nothing off the ground.
        if (Utils.FloorToInt(m_life) <= 0)
        {
            GoDeath();
        }
        return response;
    }

    public Response DamageLifeBy(BattleObject modder, float amount)
    {
        float outAmount = 0;
        return ModLife(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response DamageLifeBy(BattleObject modder, float amount, ref float outAmount)
    {
        return ModLife(modder, -amount, NumericType.NT_Damage, ref outAmount);
    }

    public Response LoseLifeBy(BattleObject modder, float amount)
    {
        float outAmount = 0;
        return ModLife(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response LoseLifeBy(BattleObject modder, float amount, ref float outAmount)
    {
        return ModLife(modder, -amount, NumericType.NT_Lose, ref outAmount);
    }

    public Response GainLifeBy(BattleObject modder, float amount)
    {
        float outAmount = 0;
        return ModLife(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    public Response GainLifeBy(BattleObject modder, float amount, ref float outAmount)
    {
        return ModLife(modder, amount, NumericType.NT_Gain, ref outAmount);
    }

    // Trigger the health limit when the modification events changed the limit
    public void SynchronizeLife(float addMaxLife)
    {
        // Adds straight to current life with no events, clamp or death check.
        m_life += addMaxLife;
    }

    public Response DestroyDirectly(BattleObject source)
    {
        // Inactive or already dying cards are left alone with R_OK, while Resilience makes the
        // destroy fail.
        if (!m_activated || m_onDead) return Response.R_OK;
        // Has the resilience ability.
        if ((CalcAbility() & CardAbility.CA_Resilience) != 0)
            return Response.R_FAILED;
        Response response = Response.R_OK;
        BattleEventDesc_Destroy eventDesc = new BattleEventDesc_Destroy(source);
        response |= GetHandler().TriggerEvent(BattleEventType.BE_Card_PreDestroy, this, eventDesc);
        if (Macro.IsResponseOK(response))
        {
            GoDeath();
            GetHandler().TriggerEvent(BattleEventType.BE_Card_OnDestroy, this, eventDesc);
        }
        GetHandler().TriggerEvent(BattleEventType.BE_Card_PostDestroy, this, eventDesc);
        return response;
    }

    public Response GoDeath()
    {
        // Only cards on a ground can die; repeated calls while m_onDead is set return R_OK without
        // firing events again.
        if (!(m_place is Ground)) return Response.R_FAILED;
        if (m_onDead) return Response.R_OK;
        Response response = Response.R_OK;
        response |= GetHandler().TriggerEvent(BattleEventType.BE_PreDead, this);
        if (Macro.IsResponseOK(response))
        {
            // Set before DeadImpl and the move, so life changes triggered during death do not
            // start it again.
            m_onDead = true;
            GetHandler().TriggerEvent(BattleEventType.BE_BeforeDead, this);
            DeadImpl();
            ToPlaceAfterDead();
            GetHandler().TriggerEvent(BattleEventType.BE_AfterDead, this);
        }
        GetHandler().TriggerEvent(BattleEventType.BE_PostDead, this);
        return response;
    }

    // More advanced modifiers
    protected Response ModCardsMaxLife(List<BattleObject> targets, float amount, NumericType type)
    {
        float outAmount = 0;
        foreach (BattleObject target in targets)
        {
        }
        return ModTargetsLife(targets, amount, type, ref outAmount);
    }

    protected Response ModTargetLife(BattleObject target, float amount, NumericType type, ref float outAmount)
    {
        List<BattleObject> targets = new List<BattleObject>();
        targets.Add(target);
        return ModTargetsLife(targets, amount, type, ref outAmount);
    }

    protected Response ModTargetLife(BattleObject target, float amount, NumericType type)
    {
        float outAmount = 0;
        return ModTargetLife(target, amount, type, ref outAmount);
    }

    protected Response ModTargetsLife(List<BattleObject> targets, float amount, NumericType type)
    {
        float outAmount = 0;
        return ModTargetsLife(targets, amount, type, ref outAmount);
    }

    protected Response ModTargetsLife(List<BattleObject> targets, float amount, NumericType type, ref float outAmount)
    {
        Response response = Response.R_OK;
        // Card event: called once
        BattleEventDesc_ModLife eventDesc = new BattleEventDesc_ModLife(targets, amount, type);
        response |= GetHandler().TriggerEvent(BattleEventType.BE_Card_PreModLife, this, eventDesc);
        if (Macro.IsResponseOK(response))
        {
            // Target life action (ModLife): called multiple times
            Response sidelineResp = Response.R_OK;
            // Iterates a copy so handlers that change the target list cannot break the loop.
            BattleObject[] targetsCopy = targets.ToArray();
            foreach (BattleObject target in targetsCopy)
            {
                sidelineResp = Response.R_OK;
                float presetAmount = 0;
                if (target is Caster)
                {
                    Caster targetCaster = (Caster)target;
                    sidelineResp |= targetCaster.ModLife(this, amount, type, ref presetAmount);
                }
                else if (target is Card)
                {
                    Card targetCard = (Card)target;
                    sidelineResp |= targetCard.ModLife(this, amount, type, ref presetAmount);
                }
                else
                {
                    // Exception path: does not work
                }
                // Target responses merge into the overall result, so any failing target marks the
                // batch failed.
                response |= sidelineResp;
                // Got modified by the targets
                if (Macro.IsResponseOK(sidelineResp))
                {
                    eventDesc.m_currAmount.Add(presetAmount);
                    outAmount = presetAmount;
                }
                else
                {
                    eventDesc.m_currAmount.Add(amount);
                    outAmount = amount;
                }
            }
            // Card event: called once
            GetHandler().TriggerEvent(BattleEventType.BE_Card_OnModLife, this, eventDesc);
        }
        else
        {
            // When the batch is vetoed, callers see the requested amount.
            outAmount = amount;
        }
        // General event: called once
        GetHandler().TriggerEvent(BattleEventType.BE_Card_PostModLife, this, eventDesc);
        return response;
    }

    protected Response AttackDamageTo(BattleObject target, float amount)
    {
        float outAmount = 0;
        // Attack damage carries NT_Consume as well as NT_Damage, unlike DealDamageTo.
        return ModTargetLife(target, -amount, (NumericType)(NumericType.NT_Consume | NumericType.NT_Damage), ref outAmount);
    }

    protected Response DealDamageTo(BattleObject target, float amount)
    {
        float outAmount = 0;
        return ModTargetLife(target, -amount, NumericType.NT_Damage, ref outAmount);
    }

    protected Response DealDamageTo(BattleObject target, float amount, ref float outAmount)
    {
        return ModTargetLife(target, -amount, NumericType.NT_Damage, ref outAmount);
    }

    protected Response HealLifeTo(BattleObject target, float amount)
    {
        float outAmount = 0;
        return ModTargetLife(target, amount, NumericType.NT_Gain, ref outAmount);
    }

    protected Response HealLifeTo(BattleObject target, float amount, ref float outAmount)
    {
        return ModTargetLife(target, amount, NumericType.NT_Gain, ref outAmount);
    }

    // AI calculation
    public int GetPriority()
    {
        PriorityType useType;
        return GetPriority(out useType);
    }

    public int GetPriority(out PriorityType useType, bool revision = true, PriorityType selectType = PriorityType.PT_NONE)
    {
        int priority = 0;
        // PT_CYCLE always scores cycling and PT_CAST always scores casting, even if the card is
        // unaffordable; with PT_NONE a castable card whose cost fits the current mana is scored as
        // a cast.
        if ((selectType != PriorityType.PT_CYCLE && IsCastable() && CalcCost() <= GetCaster().m_mana) || selectType == PriorityType.PT_CAST)
        {
            priority = GetCastPriority(revision);
            useType = PriorityType.PT_CAST;
        }
        else
        {
            priority = GetCyclePriority(revision);
            useType = PriorityType.PT_CYCLE;
        }
        return priority;
    }

    private int RevisionPriority(bool revision, PriorityType type, int priority)
    {
        if (revision)
        {
            // Revision applies only when requested and the caster has an AIRevision.
            AIRevision aiRevision = GetCaster().m_aiRevision;
            if (aiRevision != null)
            {
                return aiRevision.RevisionAIPriority(this, type, priority);
            }
        }
        return priority;
    }

    private int GetCastPriority(bool revision = true, bool triggerOpportunity = true)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        bool isCastable = IsCastable();
        int priority = 0;
        if (isCastable)
        {
            // Costs and gains are gathered first; OnCastCalculate may adjust them and add priority
            // before the gain is scaled by the trigger opportunity and the costs are summed into
            // gainOther.
            float costMana = CalcCost();
            float costAct = GetCaster().CalcActionCost();
            float gainOther = CalcCostValue(true);
            float gainVal = aiParam.GetCardCastBasicGainValue(this);
            gainVal += CalcGainValue(true);
            gainVal += aiParam.GetCasterPassiveGainValue(this, PriorityType.PT_CAST, CardElement.CE_None);
            priority += OnCastCalculate(ref costMana, ref costAct, ref gainOther, ref gainVal);
            if (triggerOpportunity)
                gainVal *= GetCastTriggerOpportunity();
            gainOther += costMana + costAct;
            priority += aiParam.GetBasicPriority(gainOther, gainVal);
            priority += aiParam.GetCostPriority(costMana);
        } else
        {
            // A non-castable card gets only the limit priority for casting.
            priority += aiParam.GetLimitActPriority(PriorityType.PT_CAST);
        }
        // Cast priority modifiers apply before revision, so revision sees the modified value.
        return RevisionPriority(revision, PriorityType.PT_CAST, CalcPriority(true, priority));
    }

    private int GetCyclePriority(bool revision = true)
    {
        AI_Parameter aiParam = AI_Parameter.GetInstance();
        bool isCyclable = IsCyclable();
        int priority = 0;
        if (isCyclable)
        {
            // Cycling costs no mana, and its gain includes the card's modified value.
            float costMana = 0f;
            float costAct = GetCaster().CalcActionCost();
            float gainOther = CalcCostValue(false);
            float gainVal = aiParam.GetCardCycleBasicGainValue(this);
            gainVal += CalcValue();
            gainVal += aiParam.GetCasterPassiveGainValue(this, PriorityType.PT_CYCLE, CardElement.CE_None);
            gainVal += CalcGainValue(false);
            priority += OnCycleCalculate(ref costMana, ref costAct, ref gainOther, ref gainVal);
            gainOther += costMana + costAct;
            priority += aiParam.GetBasicPriority(gainOther, gainVal);
            priority += aiParam.GetValuePriority(gainVal);
        } else
        {
            priority += aiParam.GetLimitActPriority(PriorityType.PT_CYCLE);
            // A non-cyclable card combines the cycle limit priority with a cost-based priority.
            priority += aiParam.GetCostPriority(CalcCost());
        }
        return RevisionPriority(revision, PriorityType.PT_CYCLE, CalcPriority(false, priority));
    }

    public virtual float GetCastTriggerOpportunity()
    {
        // A factor of 1 leaves the cast gain unscaled; subclasses return other factors.
        return 1f;
    }

    public virtual void OnGainValueCalculate(ref float gainAttack, ref float gainLife, ref float gainValue, ref float gainTimes, ref int lifeCycle)
    {

    }

    public virtual int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        return 0;
    }

    public virtual int OnCycleCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        return 0;
    }

    // Procedures
    protected Response _StandardPlayProcedure()
    {
        Response response = Response.R_OK;
        bool hasPlayed = false;
        Caster caster = GetCaster();
        BattleEventDesc_CardUsing eventDesc = new BattleEventDesc_CardUsing(this);
        // Both PrePlay and the playing cost must pass before any action is spent; a failed action
        // spend counts as a miss.
        response |= GetHandler().TriggerEvent(BattleEventType.BE_PrePlay, caster, eventDesc);
        response |= AdditionalCostForPlaying(false);
        // Spend the action point
        if (Macro.IsResponseOK(response))
        {
            float realActionCost = caster.CalcActionCostThenConsume();
            response |= caster.SpendActionBy(this, realActionCost);
        }
        // Check if the card has fulfilled all condition to be played
        if (Macro.IsResponseOK(response))
        {
            bool isCastable = IsCastable();
            bool isCyclable = IsCyclable();
            float cost = CalcCost();
            // Casting is preferred when castable, affordable at current mana and its additional
            // cost probe passes; otherwise cycling is tried. hasPlayed is set even if the cast or
            // cycle itself fails, and only the destination depends on that result.
            if (isCastable && cost <= caster.m_mana && Macro.IsResponseOK(AdditionalCostForCasting(true)))
            {
                GetHandler().TriggerEvent(BattleEventType.BE_BeforePlay, caster, eventDesc);
                Response castResp = Cast();
                ToPlaceAfterCast(castResp);
                hasPlayed = true;
            }
            else if (isCyclable && Macro.IsResponseOK(AdditionalCostForCycling(true)))
            {
                GetHandler().TriggerEvent(BattleEventType.BE_BeforePlay, caster, eventDesc);
                Response cycleResp = Cycle();
                ToPlaceAfterCycle(cycleResp);
                hasPlayed = true;
            }
            else
            {
                // Cannot play
            }
        }
        else
        {
            // Cannot play
        }
        // If failed to play (cast or cycle), enter in the miss procedure
        if (hasPlayed)
        {
            GetHandler().TriggerEvent(BattleEventType.BE_AfterPlay, caster, eventDesc);
        }
        else // miss!
        {
            // Missed cards fire the miss event and go to the nether.
            Miss();
            ToPlaceAfterInvalid();
        }
        GetHandler().TriggerEvent(BattleEventType.BE_PostPlay, caster, eventDesc);
        return response;
    }

    protected Response _StandardCastProcedure()
    {
        Response response = Response.R_OK;
        Caster caster = GetCaster();
        // The consumed cost is computed before the additional cost is paid, and mana is spent only
        // after that payment succeeds.
        float realManaCost = CalcCostThenConsume();
        response |= AdditionalCostForCasting(false);
        if (Macro.IsResponseOK(response))
        {
            response |= caster.SpendManaBy(this, realManaCost);
        }
        if (Macro.IsResponseOK(response))
        {
            BattleEventDesc_CardUsing eventDesc = new BattleEventDesc_CardUsing(this);
            response |= GetHandler().TriggerEvent(BattleEventType.BE_PreCast, caster, eventDesc);
            if (Macro.IsResponseOK(response))
            {
                GetHandler().TriggerEvent(BattleEventType.BE_BeforeCast, caster, eventDesc);
                CastImpl();
                GetHandler().TriggerEvent(BattleEventType.BE_AfterCast, caster, eventDesc);
            }
            // PostCast fires even if PreCast vetoed the cast, but only once mana has been spent.
            GetHandler().TriggerEvent(BattleEventType.BE_PostCast, caster, eventDesc);
        }
        return response;
    }

    protected Response _StandardCycleProcedure()
    {
        Response response = Response.R_OK;
        Caster caster = GetCaster();
        // Cycling spends no mana; only the additional cost and PreCycle can stop it.
        response |= AdditionalCostForCycling(false);
        if (Macro.IsResponseOK(response))
        {
            BattleEventDesc_CardUsing eventDesc = new BattleEventDesc_CardUsing(this);
            response |= GetHandler().TriggerEvent(BattleEventType.BE_PreCycle, caster, eventDesc);
            if (Macro.IsResponseOK(response))
            {
                GetHandler().TriggerEvent(BattleEventType.BE_BeforeCycle, caster, eventDesc);
                CycleImpl();
                GetHandler().TriggerEvent(BattleEventType.BE_AfterCycle, caster, eventDesc);
            }
            GetHandler().TriggerEvent(BattleEventType.BE_PostCycle, caster, eventDesc);
        }
        return response;
    }

    protected Response _StandardMissProcedure()
    {
        BattleEventDesc_CardUsing eventDesc = new BattleEventDesc_CardUsing(this);
        GetHandler().TriggerEvent(BattleEventType.BE_Miss, GetCaster(), eventDesc);
        return Response.R_OK;
    }

    protected void _ToPlace(Place place, PlaceMethod method, int param)
    {
        // PM_Pop removes the first card of the current place's list and appends this card to the
        // new place's tail; other methods remove this card specifically and let the new place
        // insert it by method and param.
        if (method == PlaceMethod.PM_Pop)
        {
            m_place.m_cards.RemoveFirst();
            place.m_cards.AddLast(this);
        }
        else
        {
            m_place.Op_RemoveCard(this);
            place.AddCard(this, method, param);
        }
        // Only the place reference is updated, and the owner stays the same.
        Op_SetPlace(place);
    }
    public virtual void ParseCard(DeckBuilder.RelatedSetterAgent agent)
    {
        // By default, gain 20 affinity with the elements, types and races which are the same as itself
        agent.AddRelatedOnElement(m_property.m_id, m_property.m_element, 20);
        // Type and race get the same weight as the element, so a card's affinity comes from three
        // equal entries keyed by its id.
        agent.AddRelatedOnType(m_property.m_id, m_property.m_type, 20);
        agent.AddRelatedOnRace(m_property.m_id, m_property.m_raceID, 20);
    }
}

/// <summary>
/// Creature card that shields its neighbors on its caster's ground. When it is last in the ground
/// list, it also raises the AI gain value of non-sorcery cards in hand. A pre-life-change handler
/// zeroes negative sorcery or trap damage to a card of the same caster sitting directly before or
/// after this card. CheckShadeArea recomputes m_hasSite on activation, on caster change, and
/// whenever another card enters or leaves that ground; the hand modifier applies only while
/// m_hasSite is true. Deactivation unregisters both handlers and detaches the modifier.
/// </summary>
public class TreeShade : Creature
{
    private Modifier_Add m_modGainValue;

    /// <summary>
    /// True when no card follows this one in the ground list.
    /// </summary>
    private bool m_hasSite;
    public TreeShade() : base()
    {

    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        AI_Parameter param = AI_Parameter.GetInstance();
        Caster caster = GetCaster();
        // Value is estimated only when the caster already has a card on the ground.
        bool post = caster.m_ground.m_cards.Count > 0;
        if (post)
        {
            float lifeCycle = param.GetLifeCycle(this);
            // The factor of 2 counts both possible neighbors for each life cycle: 25 average
            // damage and a life cycle of 3 give 150 before conversion.
            float productSpend = param.GetAssumeAverageNumber(NumericType.NT_Damage, CardType.CT_Sorcery) * lifeCycle * 2;
            productSpend = param.GetLifeInfluence(productSpend, false);
            productSpend = param.ManaLifeTransfer(productSpend, caster.m_aiWatcher.m_manaLifeTransferRate, true);
            gainValue += productSpend;
        }

        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        EventHandler checkDamageHandler = CheckDamage;
        GetHandler().RegisterEvent(BattleEventType.BE_PreLifeChange, this, checkDamageHandler);

        EventHandler groundChanged = CheckGroundChange;
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this, groundChanged);

        CheckShadeArea();

        //增加cast gain value
        Caster caster = GetCaster();
        AI_Parameter param = AI_Parameter.GetInstance();
        // The bonus is fixed at activation from one average hit of any card type, so later changes
        // to the averages do not update it.
        float avg = param.GetAssumeAverageNumber(NumericType.NT_Damage, null);
        avg = param.ManaLifeTransfer(param.GetLifeInfluence(avg, false), caster.m_aiWatcher.m_manaLifeTransferRate, true);
        m_modGainValue = new Modifier_Add(ModifierType.MT_Card_CalcCastGainValue, this, avg);
        m_modGainValue.m_checkDelegate = CheckHasSite;
        m_modGainValue.SetTarget(caster.m_hand);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();

        GetHandler().UnregisterEvent(BattleEventType.BE_PreLifeChange, this);
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this);

        m_modGainValue.DetachFromTarget(GetCaster().m_hand);
        m_modGainValue.m_checkDelegate = null;
        m_modGainValue = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_modGainValue.Dispose();
        m_modGainValue.SetTarget(GetCaster().m_hand);

        CheckShadeArea();
    }

    bool CheckHasSite(BattleObject bo, ModifierType type)
    {
        return m_hasSite && !(bo is Sorcery);
    }

    void CheckShadeArea()
    {
        // Find returns this card's linked-list node, and a null Next means the card is the last
        // one in the list.
        var node = GetCaster().m_ground.m_cards.Find(this).Next;
        m_hasSite = node == null;
    }

    Response CheckGroundChange(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_PlaceChange desc = eventDesc as BattleEventDesc_PlaceChange;
        Card card = invoker as Card;
        Ground myGround = GetCaster().m_ground;
        if (desc != null
            && card != null
            && card != this
            && (desc.m_finalPlace == myGround || desc.m_origPlace == myGround)
            && desc.m_finalPlace != desc.m_origPlace)
        {
            CheckShadeArea();
        }

        return Response.R_OK;
    }

    Response CheckDamage(BattleObject invoker, BattleEventDesc eventDesc, object data)
    {
        BattleEventDesc_LifeChange desc = eventDesc as BattleEventDesc_LifeChange;
        Card card = invoker as Card;
        Caster caster = GetCaster();
        if (desc != null
            && card != null
            && card.GetCaster() == caster
            && desc.m_currAmount < 0 
            && Macro.IsNumericType(desc.m_type, NumericType.NT_Damage) 
            && (desc.m_modder is Sorcery || desc.m_modder is Trap))
        {
            var linknode = caster.m_ground.m_cards.Find(this);
            // Only the immediate neighbors in the ground order are protected; a card two places
            // away still takes damage.
            if ((linknode.Previous != null && linknode.Previous.Value == card)
                || (linknode.Next != null && linknode.Next.Value == card))
            {
                desc.m_currAmount = 0;
                desc.AddAffecter(this, Response.R_OK);
            }
        }

        return Response.R_OK;
    }

}

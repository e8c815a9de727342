/// <summary>
/// The CircleOfLife enchantment attaches a CircleOfLifeEffect to its caster. The effect turns the
/// caster's creature deaths into action gain: m_recoveryAction starts at 10 and grows by 10 on each
/// death of one of the owner's creatures. Each such death also raises an ability-trigger event
/// sourced from the enchantment. The action-gain modifier adds the current counter through
/// CheckDeadCreature. A second modifier adds 10 to the cast gain value of creature cards in hand.
/// The effect sets itself up only when attached to a Caster and disposes itself otherwise.
/// </summary>
public class CircleOfLifeEffect : Effect 
{
    private Modifier_Add m_modifier;
    private Modifier_Add m_modGainValue;
    /// <summary>
    /// After two owned creatures die this reads 30, and CheckDeadCreature adds that amount.
    /// </summary>
    private float m_recoveryAction = 10.0f;
    public CircleOfLifeEffect (BattleObject source, BattleObject parent) : base(source, parent ) {}
    protected override void EffectOnImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster) {
            // Extra registration arguments are null; CheckWalkingDead itself checks that the dead
            // card is a creature of this caster.
            GetHandler ().RegisterEvent (BattleEventType.BE_AfterDead, this, CheckWalkingDead, null, null);
            Caster caster = GetCaster ();
            m_modifier = new Modifier_Add( ModifierType.MT_Caster_ActionGain, this, 0.0f );
            m_modifier.m_checkDelegate = CheckDeadCreature;
            m_modifier.SetTarget( caster );

            // Creature cards in the caster's hand get +10 to their cast gain value.
            m_modGainValue = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue, this, 10.0f );
            m_modGainValue.m_checkDelegate = CheckCreature;
            m_modGainValue.SetTarget( caster.m_hand );
        }else {
            Dispose ();
        }
    }
    protected override void EffectOffImpl(BattleObject attachedTarget)
    {
        if (attachedTarget is Caster) {
            GetHandler().UnregisterEvent( BattleEventType.BE_AfterDead, this );
            Caster caster = GetCaster ();
            m_modifier.DetachFromTarget( caster );
            m_modifier.m_checkDelegate = null;
            m_modifier = null;

            m_modGainValue.DetachFromTarget( caster.m_hand );
            m_modGainValue.m_checkDelegate = null;
            m_modGainValue = null;
        }
    }
    private Response CheckWalkingDead( BattleObject invoker, BattleEventDesc eventDesc, object data )
    {
        Card desc = invoker as Card;
        if (desc != null && desc.GetCaster() == GetCaster() && desc.GetProperty().m_type == CardType.CT_Creature ) {
            BattleEventDesc_AbilityTrigger triggerDesc = new BattleEventDesc_AbilityTrigger (invoker, eventDesc);
            // m_source is the enchantment that created this effect, so the trigger is reported
            // against that card.
            GetHandler ().TriggerEvent (BattleEventType.BE_Card_AbilityTrigger, m_source, triggerDesc);
            m_recoveryAction += 10.0f;
        }
        return Response.R_OK;
    }

    /// <summary>
    /// Refreshes AddNumber to the current counter each time the modifier checks a target.
    /// </summary>
    private bool CheckDeadCreature( BattleObject bo, ModifierType type )
    {
        if (m_recoveryAction > 0) {
            m_modifier.AddNumber = m_recoveryAction;
            return true;
        }
        return false;
    }

    private bool CheckCreature( BattleObject bo, ModifierType type )
    {
        Card card = bo as Card;
        return card.GetProperty ().m_type == CardType.CT_Creature ? true : false;
    }

    /// <summary>
    /// Supplies the current counter as the single substitution unit.
    /// </summary>
    public override object[] GetInsteadUnits ()
    {
        return new object[]{ m_recoveryAction };
    }
}

public class CircleOfLife : Enchantment {
    private CircleOfLifeEffect m_effect;

    #region implement interface
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();
        AI_Parameter aiParam = AI_Parameter.GetInstance ();
        AICasterWatcher watcher = caster.m_aiWatcher;

        int coCreatureCounter = 0;
        // cycle is this enchantment's life-cycle value; grounded creatures with a smaller cycle
        // count as creatures expected to die while it lasts.
        int cycle = aiParam.GetLifeCycle (this, 3);
        int currentCycle = 0;
        int coCurrentCycle = 0;

        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty ().m_type == CardType.CT_Creature) {
                currentCycle = aiParam.GetLifeCycle (card, 3);
                if (currentCycle < cycle) {
                    // Keeps the largest such cycle; for example, with cycle 3 and creatures of
                    // cycles 1 and 2, the counter is 2 and coCurrentCycle is 2.
                    coCurrentCycle = currentCycle > coCurrentCycle ? currentCycle : coCurrentCycle;
                    coCreatureCounter++;
                }
            }
        }

        // Share of the creature cards the watcher counts that are not among those grounded
        // creatures.
        float maxPR = (watcher.GetTypeAmount (CardType.CT_Creature) - coCreatureCounter) / watcher.m_totalCardAmount;
        // Expected future creature casts over the cycle, each worth 10.
        float gainInc = cycle * watcher.m_castTimesPR * maxPR * 10.0f;
        // In the example above this adds (3 - 2) × 10 × 2 = 20.
        gainInc += (cycle - coCurrentCycle) * 10.0f * coCreatureCounter;

        gainValue += gainInc;
        return 0;
    }
    #endregion

    protected override void EffectOnImpl ()
    {
        m_effect = new CircleOfLifeEffect (this, this);
        m_effect.SetTarget (GetCaster ());
    }

    protected override void EffectOffImpl ()
    {
        m_effect.Dispose ();
    }

    protected override void OnChangeCaster ()
    {
        base.OnChangeCaster ();
        // Detaches the effect and then reattaches it to the new caster.
        m_effect.Dispose ();
        m_effect.SetTarget (GetCaster ());
    }
}

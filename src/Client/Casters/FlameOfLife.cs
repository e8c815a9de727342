/// <summary>
/// Enchantment that reacts whenever one of its caster's creatures dies: a nature creature heals the
/// caster by 50, a fire creature deals 50 damage, and a creature with both elements does both.
/// While active, two hand modifiers raise the cast gain value of nature creatures and fire
/// creatures, so a creature with both elements receives both bonuses. OnCastCalculate scores the
/// card from the fire and nature elements of grounded creatures. EffectOnImpl installs the event
/// and modifiers, EffectOffImpl removes them, and OnChangeCaster retargets only the modifiers.
/// </summary>
public class FlameOfLife : Enchantment {
    private Modifier_Add m_modGainValueNature;
    private Modifier_Add m_modGainValueFire;

    #region implement interface
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster ();
        // Each creature counts once per matching element; a fire-nature creature and a fire
        // creature give 3, which is 150 before conversion.
        float elementCount = 0;
        CardElement element;
        foreach (Card card in caster.m_ground.m_cards) {
            if (card.GetProperty ().m_type == CardType.CT_Creature) {
                element = card.CalcElement ();
                if ((element & CardElement.CE_Fire) != 0) {
                    elementCount++;
                }
                if ((element & CardElement.CE_Nature) != 0) {
                    elementCount++;
                }
            }
        }
        float gainInc = elementCount * 50.0f;
        gainInc = AI_Parameter.GetInstance().ManaLifeTransfer(gainInc, caster.m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += gainInc;
        return 0;
    }
    #endregion

    protected override void EffectOnImpl()
    {
        // regist dead event, detect to see if the card nature could trigger flame of life
        EventHandler handler = new EventHandler( CheckCreatureDead );
        // Extra arguments are null; CheckCreatureDead checks ownership itself against the caster
        // at call time, so OnChangeCaster does not need to re-register the event.
        GetHandler().RegisterEvent( BattleEventType.BE_AfterDead, this, handler, null, null );

        Caster caster = GetCaster ();
        // The converted bonus is computed once, using the mana-life rate at activation.
        float modInc = AI_Parameter.GetInstance().ManaLifeTransfer(50.0f, caster.m_aiWatcher.m_manaLifeTransferRate, true);

        m_modGainValueNature = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue, this, modInc );
        m_modGainValueNature.m_checkDelegate = CheckCreatureNature;
        m_modGainValueNature.SetTarget( caster.m_hand );

        m_modGainValueFire = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue, this, modInc );
        m_modGainValueFire.m_checkDelegate = CheckCreatureFire;
        m_modGainValueFire.SetTarget( caster.m_hand );
    }

    protected override void EffectOffImpl()
    {
        GetHandler().UnregisterEvent( BattleEventType.BE_AfterDead, this );

        // Detaches from GetCaster's hand, which must still be the hand the modifiers were attached
        // to.
        m_modGainValueNature.DetachFromTarget( GetCaster().m_hand );
        m_modGainValueNature.m_checkDelegate = null;
        m_modGainValueNature = null;

        m_modGainValueFire.DetachFromTarget( GetCaster().m_hand );
        m_modGainValueFire.m_checkDelegate = null;
        m_modGainValueFire = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster ();
        m_modGainValueNature.Dispose();
        m_modGainValueNature.SetTarget( GetCaster().m_hand );

        m_modGainValueFire.Dispose();
        m_modGainValueFire.SetTarget( GetCaster().m_hand );
    }

    private Response CheckCreatureDead( BattleObject invoker, BattleEventDesc eventDesc, object data )
    {
        Card desc = invoker as Card;
        Caster own = GetCaster ();
        if (desc != null && desc.GetCaster() == own && desc.GetProperty ().m_type == CardType.CT_Creature) {
            CardElement element = desc.CalcElement ();
            if ((element & CardElement.CE_Nature) != 0) { // heal
                own.GainLifeBy( this, 50.0f );
            }
            if ((element & CardElement.CE_Fire) != 0) { // revenge
                // A damage target is picked anew for each fire creature death.
                BattleObject target = GetTarget( TargetType.TT_Damage );
                DealDamageTo( target, 50.0f );
            }
        }
        return Response.R_OK;
    }

    private bool CheckCreatureNature( BattleObject bo, ModifierType type )
    {
        // Used as a modifier filter for cards in hand; it accepts only creatures carrying the
        // nature flag.
        Card creature = bo as Card;
        CardElement element = creature.CalcElement ();
        return ( creature.GetProperty().m_type == CardType.CT_Creature && ((element & CardElement.CE_Nature) != 0) )? true : false;
    }

    private bool CheckCreatureFire( BattleObject bo, ModifierType type )
    {
        Card creature = bo as Card;
        CardElement element = creature.CalcElement ();
        return ( creature.GetProperty().m_type == CardType.CT_Creature && ((element & CardElement.CE_Fire) != 0) )? true : false;
    }
}

/// <summary>
/// Enchantment that, while active, deals damage equal to a creature's attack each time its caster
/// casts a creature. It also raises the AI cast gain value of creature cards in that caster's hand.
/// OnCastCalculate estimates the card's AI worth from the creatures already in hand plus expected
/// future creature casts. EffectOnImpl installs the after-cast handler and the hand modifier;
/// EffectOffImpl removes them; OnChangeCaster moves them to the new caster. CheckCreature rewrites
/// the shared modifier's AddNumber for each card it accepts, so the added value follows the card
/// being evaluated.
/// </summary>
public class ChannelOfLiving : Enchantment {
    private Modifier_Add m_modGainValue;

    #region implement inferface
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster ();
        AICasterWatcher watcher = caster.m_aiWatcher;

        int handCreatureAmount = 0;
        float handCreatureAttack = 0.0f;

        foreach (Card card in caster.m_hand.m_cards) {
            if (card.GetProperty ().m_type == CardType.CT_Creature) {
                handCreatureAmount += 1;
                handCreatureAttack += card.CalcAttack ();
            }
        }

        // Proportion of the creature cards the watcher counts that are not already in hand,
        // measured against all cards.
        float creaturePR = (watcher.GetTypeAmount (CardType.CT_Creature) - handCreatureAmount) / watcher.m_totalCardAmount;

        // Adds the expected attack of future creature casts: cast rate × creature share × average
        // creature attack.
        handCreatureAttack += watcher.m_castTimesPR * creaturePR * watcher.m_creature_averageAttack;
        // Converts attack into gain units using this caster's mana-life rate.
        handCreatureAttack = AI_Parameter.GetInstance ().ManaLifeTransfer (handCreatureAttack, caster.m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += handCreatureAttack;
        return 0;
    }
    #endregion

    protected override void EffectOnImpl()
    {
        Caster caster = GetCaster ();
        // register after cast, detect to see if card could trigger channel of health
        EventHandler handler = new EventHandler( CheckCreatureCast );
        // The caster passed here is passed again by EffectOffImpl to unregister the same handler.
        GetHandler().RegisterEvent( BattleEventType.BE_AfterCast, this, handler, caster, null);

        // The base add is 0 because CheckCreature sets the real amount for each card.
        m_modGainValue = new Modifier_Add( ModifierType.MT_Card_CalcCastGainValue, this, 0.0f );
        m_modGainValue.m_checkDelegate = CheckCreature;
        m_modGainValue.SetTarget( caster.m_hand );
    }

    protected override void EffectOffImpl()
    {
        Caster caster = GetCaster ();
        GetHandler ().UnregisterEvent( BattleEventType.BE_AfterCast, this, caster );

        m_modGainValue.DetachFromTarget( caster.m_hand );
        m_modGainValue.m_checkDelegate = null;
        m_modGainValue = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster ();
        Caster caster = GetCaster ();
        // No caster is passed, because after base.OnChangeCaster GetCaster already returns the new
        // caster.
        GetHandler ().UnregisterEvent( BattleEventType.BE_AfterCast, this);
        EventHandler handler = new EventHandler( CheckCreatureCast );
        GetHandler().RegisterEvent( BattleEventType.BE_AfterCast, this, handler, caster, null);

        m_modGainValue.Dispose();
        m_modGainValue.SetTarget( caster.m_hand );
    }

    /// <summary>
    /// Accepts creature cards and, before accepting, sets AddNumber to that card's attack converted
    /// through its caster's mana-life rate.
    /// </summary>
    private bool CheckCreature( BattleObject bo, ModifierType type )
    {
        Card card = bo as Card;
        if (card.GetProperty ().m_type == CardType.CT_Creature) {
            float inc = AI_Parameter.GetInstance ().ManaLifeTransfer (card.CalcAttack (), card.GetCaster ().m_aiWatcher.m_manaLifeTransferRate, true);
            m_modGainValue.AddNumber = inc;
            return true;
        }
        return false;
    }

    private Response CheckCreatureCast( BattleObject invoker, BattleEventDesc eventDesc, object data )
    {
        BattleEventDesc_CardUsing desc = eventDesc as BattleEventDesc_CardUsing;
        // A descriptor of another type yields no card, and nothing happens.
        Card creature = desc != null ? desc.m_usedCard : null;
        if (creature != null && creature.GetProperty().m_type == CardType.CT_Creature ) {
            BattleObject bo = GetTarget( TargetType.TT_Damage );
            DealDamageTo( bo, creature.CalcAttack() );
            // Records this enchantment as having triggered on the cast.
            desc.m_triggerEffect.Add (this);
        }
        return Response.R_OK;
    }
}

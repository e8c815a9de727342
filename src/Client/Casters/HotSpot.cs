/// <summary>
/// Enchantment that raises the attack of every fire sorcery card in the battle through a 0.3
/// percentage modifier on the battle. It uses the same seal counting as the other enchantments to
/// recompute the modifier's targets when it becomes sealed or unsealed. OnCastCalculate values it
/// by the average boosted attack of the fire sorceries known to the AI watcher. That average is
/// scaled by their share of all cards, the cast rate and this card's life cycle.
/// </summary>
public class HotSpot : Enchantment {
    private Modifier_AddPercentage m_modifier = null;
    private int m_sealCount = 0;

    #region implement interface
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster ();
        float totalAttack = 0, fireCardAmount = 0;
        int cycle = AI_Parameter.GetInstance ().GetLifeCycle (this, 3);
        foreach (Card card in caster.m_aiWatcher.m_allCards) {
            if (CheckFireElement (card, ModifierType.MT_Consume)) {
                fireCardAmount += 1;
                totalAttack += card.CalcAttack ();
            }
        }
        // Takes 30% of the total and then averages it; two fire sorceries with attacks 40 and 60
        // give 100 → 30 → 15.
        totalAttack *= 0.3f;
        // With no fire sorceries the total stays 0 and no division happens.
        if (fireCardAmount > 0) {
            totalAttack /= fireCardAmount;
        }
        float fireCardPR = fireCardAmount / caster.m_aiWatcher.m_totalCardAmount;
        float gainInc = fireCardPR * caster.m_aiWatcher.m_castTimesPR * cycle * totalAttack;
        gainInc = AI_Parameter.GetInstance ().ManaLifeTransfer (gainInc, caster.m_aiWatcher.m_manaLifeTransferRate, true);
        gainValue += gainInc;
        return 0;
    }
    #endregion

    protected override void EffectOnImpl()
    {
        m_modifier = new Modifier_AddPercentage( ModifierType.MT_Card_CalcAttack, this, 0.3f );
        m_modifier.m_checkDelegate = CheckFireElement;
        m_modifier.SetTarget( GetHandler().m_battle );
    }

    protected override void EffectOffImpl()
    {
        m_modifier.DetachFromTarget( GetHandler().m_battle );
        m_modifier.m_checkDelegate = null;
        m_modifier = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        m_modifier.Dispose();
        m_modifier.SetTarget( GetHandler().m_battle );
    }

    /// <summary>
    /// Serves both as the modifier filter and as the scoring filter in OnCastCalculate; the type
    /// argument is not read.
    /// </summary>
    private bool CheckFireElement( BattleObject bo, ModifierType type )
    {
        Card sorcery = bo as Card;
        if (sorcery != null && sorcery.GetProperty().m_type == CardType.CT_Sorcery && (sorcery.CalcElement() & CardElement.CE_Fire) != 0 ) {
            return true;
        }
        return false;
    }


    protected override void OnAttachToThis( BattleObject attachedObject )
    {
        base.OnAttachToThis (attachedObject);
        Modifier_Flag flag = attachedObject as Modifier_Flag;
        if (flag != null) {
            if ((flag.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flag.Flag ) {
                // The first seal makes the modifier recompute its targets.
                ++m_sealCount;
                if( m_modifier != null && m_sealCount == 1 ) {
                    m_modifier.InvalidateTargetsStatus();
                }
            }
        }
    }

    protected override void OnDetachFromThis( BattleObject detachedObject )
    {
        base.OnDetachFromThis (detachedObject);
        Modifier_Flag flag = detachedObject as Modifier_Flag;
        if (flag != null) {
            if ((flag.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flag.Flag ) {
                // The last seal's removal recomputes them again.
                if(--m_sealCount == 0 && m_modifier != null) {
                    m_modifier.InvalidateTargetsStatus();
                }
            }
        }
    }
}

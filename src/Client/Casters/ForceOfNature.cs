/*
 * Enchantment that adds +10 attack and +50 max life to creatures through modifiers on its caster.
 * It heals the caster's grounded creatures by 50 on activation, on a change of caster, and when it
 * stops being sealed. OnCastCalculate estimates its AI value from the attacks of creatures on the
 * ground, in hand and in the library. A seal counter tracks attached Modifier_Flag objects that
 * set IsAvailable to false. The first such flag, and the removal of the last one, make the attack
 * modifier recompute its targets, and the last removal also heals again.
 */
using System.Collections.Generic;

public class ForceOfNature : Enchantment {
    private Modifier_Add m_modifier;
    private Modifier_Add m_modLife;
    /// <summary>
    /// Number of attached IsAvailable-false flags; 0 means the card is unsealed.
    /// </summary>
    private int m_sealCount = 0;

    #region implement interface
    public override int OnCastCalculate (ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster ();
        AICasterWatcher watcher = caster.m_aiWatcher;
        AI_Parameter aiParam = AI_Parameter.GetInstance ();
        float creatureAmount = watcher.GetTypeAmount (CardType.CT_Creature);
        int cycle = aiParam.GetLifeCycle (this, 3);
        // chaos is fixed at 1, so both attack branches below run and attacks keep their full
        // value.
        float chaos = 1.0f;

        float gainInc = 0.0f;
        int gainCounter = 0;

        List<Card> affects = new List<Card> ();
        affects.AddRange (caster.m_ground.m_cards);
        affects.AddRange (caster.m_hand.m_cards);

        // gainCounter counts creatures on the ground and in hand; gainInc sums their attack.
        foreach (Card card in affects) {
            if (card.GetProperty ().m_type == CardType.CT_Creature) {
                gainCounter++;
                if (chaos >= 1.0f) {
                    gainInc += card.CalcAttack () * chaos;
                }
            }
        }

        // Share of the creature cards the watcher counts that lie outside the ground and hand.
        float creaturePR2 = (creatureAmount - gainCounter) / watcher.m_totalCardAmount;
        float gainInc2 = cycle * watcher.m_castTimesPR * creaturePR2 * 10.0f;
        // Each current creature is worth 10, on top of expected future creatures weighted by the
        // life cycle.
        gainInc2 += gainCounter * 10.0f;
        if (chaos >= 1.0f) {
            // Average attack of library creatures; for attacks of 20 and 40 it is 30, and it stays
            // 0 when the library holds no creature.
            float libNAttackCard = 0.0f;
            float libNAttackCardCounter = 0.0f;
            foreach (Card card in caster.m_library.m_cards) {
                if (card.GetProperty ().m_type == CardType.CT_Creature) {
                    libNAttackCard += card.CalcAttack () * chaos;
                    libNAttackCardCounter++;
                }
            }
            if (libNAttackCardCounter > 0.0f) {
                libNAttackCard /= libNAttackCardCounter;
            }
            gainInc2 += gainInc;
            gainInc2 += cycle * watcher.m_castTimesPR * creaturePR2 * libNAttackCard;
        }

        // Total passes through the life-influence and mana-life conversions before it is added.
        gainInc2 = aiParam.GetLifeInfluence( gainInc2, true /* gain effect */ );
        gainInc2 = aiParam.ManaLifeTransfer (gainInc2, watcher.m_manaLifeTransferRate, true);
        gainValue += gainInc2;
        return 0;
    }
    #endregion

    protected override void EffectOnImpl()
    {
        Caster caster = GetCaster();
        m_modifier = new Modifier_Add( ModifierType.MT_Card_CalcAttack, this, 10.0f );
        m_modifier.m_checkDelegate = CheckCreature;
        m_modifier.SetTarget( caster );

        m_modLife = new Modifier_Add( ModifierType.MT_Card_CalcMaxLife, this, 50.0f );
        m_modLife.m_checkDelegate = CheckCreature;
        m_modLife.SetTarget( caster );
        // Healing runs after the +50 max-life modifier is attached to the caster.
        CureGroundTargetsLife();
    }

    protected override void EffectOffImpl()
    {
        Caster caster = GetCaster();

        m_modifier.DetachFromTarget( caster );
        m_modifier.m_checkDelegate = null;
        m_modifier = null;

        m_modLife.DetachFromTarget( caster );
        m_modLife.m_checkDelegate = null;
        m_modLife = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster ();
        Caster caster = GetCaster ();
        m_modifier.Dispose();
        m_modifier.SetTarget( caster );

        m_modLife.Dispose();
        m_modLife.SetTarget( caster );

        CureGroundTargetsLife();
    }

    private void CureGroundTargetsLife()
    {
        // Copies the ground list so the loop does not walk the live collection while HealLifeTo
        // runs.
        List<Card> targets = new List<Card>( GetCaster().m_ground.m_cards );
        foreach (Card target in targets) {
            if (target.GetProperty ().m_type == CardType.CT_Creature) {
                HealLifeTo (target, 50.0f);
            }
        }
    }

    private bool CheckCreature( BattleObject bo, ModifierType type )
    {
        Card card = bo as Card;
        if (card != null && card.GetProperty().m_type == CardType.CT_Creature) {
            return true;
        }
        return false;
    }

    protected override void OnAttachToThis(BattleObject attachedObject)
    {
        base.OnAttachToThis (attachedObject);
        Modifier_Flag flag = attachedObject as Modifier_Flag;
        if (flag != null) {
            // Only flags that cover IsAvailable and set it to false count as seals.
            if ((flag.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flag.Flag ) {
                ++m_sealCount;
                // Only the first seal recomputes; m_modifier is null while the enchantment is
                // inactive.
                if( m_modifier != null && m_sealCount == 1 ) {
                    m_modifier.InvalidateTargetsStatus();
                }
            }
        }
    }

    protected override void OnDetachFromThis(BattleObject detachedObject)
    {
        base.OnDetachFromThis (detachedObject);
        Modifier_Flag flag = detachedObject as Modifier_Flag;
        if (flag != null) {
            if ((flag.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !flag.Flag ) {
                // The last seal's removal recomputes the targets and heals grounded creatures
                // again.
                if(--m_sealCount == 0 && m_modifier != null) {
                    m_modifier.InvalidateTargetsStatus();
                    CureGroundTargetsLife();
                }
            }
        }
    }
}

/*
 * Creature that, while active, raises the attack of its caster's creature cards by ten percent
 * through a percentage modifier attached to the caster. Activation creates and attaches the
 * modifier, deactivation detaches it and a caster change moves it. The card also counts attached
 * availability flags that are false. When that count leaves or returns to zero, it tells the
 * modifier's targets to recompute. The AI estimate combines expected attack from creatures still
 * to be cast with the attack already on the ground.
 */
using UnityEngine;

public class ProtectorOfWar : Creature
{
    /// <summary>
    /// Null while inactive, which is why the seal handlers check it before invalidating.
    /// </summary>
    private Modifier m_atkMf;

    /// <summary>
    /// Number of attached availability flags set to false. Only the 0-to-1 and 1-to-0 changes
    /// trigger a refresh.
    /// </summary>
    private int m_sealCount;

    public ProtectorOfWar()
	{
		_SetAbility(CardAbility.CA_Immortal);
	}

    public override int OnCastCalculate(ref float manaCost,
		ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster caster = GetCaster();

        AICasterWatcher casterWatcher = caster.m_aiWatcher;
        AI_Parameter ai = AI_Parameter.GetInstance();
        float creatureAmount = casterWatcher.GetTypeAmount(CardType.CT_Creature);
        int lifeCycle = ai.GetLifeCycle(this, 3);

        int crtInGround = 0;
        float attackInGround = 0;
        foreach (Card card in caster.m_ground.m_cards)
        {
            if (card.GetProperty().m_type == CardType.CT_Creature)
            {
                ++crtInGround;
                attackInGround += card.CalcAttack();
            }
        }

        // Example: 10 creatures in the watcher, 2 on the ground and 40 cards in total give 0.2.
        // With life cycle 3, one cast per round and average attack 50, the first term is 3. Adding
        // 0.1 of a ground attack of 100 makes 13 before the transfer.
        float attackRate = (creatureAmount - crtInGround) / casterWatcher.m_totalCardAmount;
        float gainValue_temp = lifeCycle * casterWatcher.m_castTimesPR * attackRate
            * casterWatcher.m_creature_averageAttack * 0.1f;
        gainValue_temp += attackInGround * 0.1f;

        gainValue_temp = ai.ManaLifeTransfer(gainValue_temp, casterWatcher.m_manaLifeTransferRate, true);

        gainValue += gainValue_temp;

        return 0;
    }

    protected override void OnActivated()
    {
        base.OnActivated();

        Caster caster = GetCaster();
        m_atkMf = new Modifier_AddPercentage(ModifierType.MT_Card_CalcAttack, this, 0.1f);
        m_atkMf.m_checkDelegate = CheckType;
        m_atkMf.SetTarget(caster);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();

        Caster caster = GetCaster();
        m_atkMf.DetachFromTarget(caster);
        m_atkMf = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();

        Caster caster = GetCaster();
        m_atkMf.Dispose();
        m_atkMf.SetTarget(caster);
    }

    private bool CheckType(BattleObject target, ModifierType type)
    {
        if (target is Card && ((Card)target).GetProperty().m_type == CardType.CT_Creature)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    protected override void OnAttachToThis(BattleObject attachedObject)
    {
        base.OnAttachToThis(attachedObject);
        Modifier_Flag m = attachedObject as Modifier_Flag;
        if (m != null && (m.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !m.Flag)
        {
            // Refreshing only on the first seal avoids repeated invalidation while several flags
            // stack.
            m_sealCount++;
            if (m_atkMf != null && m_sealCount == 1)
            {
                m_atkMf.InvalidateTargetsStatus();
            }
        }
    }

    protected override void OnDetachFromThis(BattleObject detachedObject)
    {
        base.OnDetachFromThis(detachedObject);
        Modifier_Flag m = detachedObject as Modifier_Flag;
        if (m != null && (m.m_modifierTypeMask & ModifierType.MT_Card_IsAvailable) != 0 && !m.Flag)
        {
            if (--m_sealCount == 0 && m_atkMf != null)
            {
                m_atkMf.InvalidateTargetsStatus();
            }
        }
    }
}

/*
 * Creature that, while active, puts a join modifier on its caster which applies only to creature
 * cards. Its AI value rises only while AI_Parameter.CheckSelfInGround reports false.
 */
using UnityEngine;

public class BeastOfWeirdfire : Creature
{
    private Modifier_Join m_modifier;

	public BeastOfWeirdfire()
	{
	}

	public override int OnCastCalculate(ref float manaCost,
		ref float actionCost, ref float otherCost,
		ref float gainValue)
	{
        AI_Parameter ai = AI_Parameter.GetInstance();
        if (!ai.CheckSelfInGround(this))
        {
            AICasterWatcher watcher = GetCaster().m_aiWatcher;
            // The share of creatures among the cards the AI watcher counts scales the value of
            // granting CA_Unblockable.
            float enhancePercent = watcher.GetTypeAmount(CardType.CT_Creature)
                / watcher.m_totalCardAmount;
            float joinGain = ai.GetJoinAbilityGainValue(this,
                CardAbility.CA_Unblockable, enhancePercent);
            gainValue += joinGain;
        }
		// Always returns 0; its result goes out only through gainValue.
		return 0;
	}

    protected override void OnActivated()
    {
        base.OnActivated();

        Caster caster = GetCaster();
        // The modifier lives from activation to deactivation; OnChangeCaster uses it without a
        // null check, so it must only run while active.
        m_modifier = new Modifier_Join(ModifierType.MT_Card_CalcAbility, this, 4);
        m_modifier.m_checkDelegate += CheckCreature;
        m_modifier.SetTarget(caster);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        Caster caster = GetCaster();
        m_modifier.DetachFromTarget(caster);
        m_modifier.m_checkDelegate -= CheckCreature;
        m_modifier = null;
    }

    protected override void OnChangeCaster()
    {
        base.OnChangeCaster();
        Caster caster = GetCaster();
        m_modifier.Dispose();
        m_modifier.SetTarget(caster);
    }

    private bool CheckCreature(BattleObject bo, ModifierType type)
    {
        Card card = bo as Card;
        if (card != null && card.GetProperty().m_type == CardType.CT_Creature)
        {
            return true;
        }
        return false;
    }
}

/*
 * Sorcery that sends every card on the target's ground to the nether and costs the caster all its
 * action and mana plus half its life. The AI hook sets mana and action cost to everything the
 * caster has. It values the target's cards by their basic cast spend and prices the half-life loss
 * as other cost.
 */
using System.Collections.Generic;

public class FlameOfGod : Sorcery
{
	public FlameOfGod()
	{
	}
	public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		Caster target = GetTarget();
		AI_Parameter ai = AI_Parameter.GetInstance();

		float gain = 0;
		foreach (Card card in target.m_ground.m_cards)
		{
			gain += ai.GetBasicCastSpend(card.GetProperty());
		}

		manaCost = caster.m_mana;
		actionCost = caster.m_action;

		otherCost += ai.ManaLifeTransfer(ai.GetLifeInfluence(ai.ManaLifeTransfer(caster.m_life * 0.5f, caster.m_aiWatcher.m_manaLifeTransferRate, true), true), caster.m_aiWatcher.m_manaLifeTransferRate, true);
		gainValue += gain;
		return 0;
	}

	protected override void CastImpl()
	{
		Caster target = GetTarget();

		List<Card> cards = new List<Card>();

		// The loop runs over a copy, so changes to the ground list while cards leave cannot
		// disturb it.
		cards.AddRange(target.m_ground.m_cards);
		foreach (Card card in cards)
		{
			card.ToNetherDirectly(this);
		}
		Caster caster = GetCaster();
		caster.LoseActionBy(this, caster.m_action);
		caster.LoseManaBy(this, caster.m_mana);
		caster.LoseLifeBy(this, caster.m_life * 0.5f);
		base.CastImpl();
	}
}

/*
 * Creature whose attack takes the first creature card in its caster's pile and places it on the
 * ground. Its AI estimate values the creatures that such attacks could fetch over its expected
 * life.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarOfKahtal : Creature
{
    public AvatarOfKahtal()
	{
		_SetAbility(CardAbility.CA_Immortal | CardAbility.CA_Resilience);
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		Caster caster = GetCaster();
		AI_Parameter ai = AI_Parameter.GetInstance();
		int life = ai.GetLifeCycle(this, 3);
		int crtNum = 0;
		foreach (Card card in caster.m_pile.m_cards)
		{
			if (card.GetProperty().m_type == CardType.CT_Creature)
			{
				++crtNum;
				gainValue += ai.GetBasicCastSpend(card.GetProperty());
				// Creatures are counted in pile order up to the life cycle, so a cycle of 3 adds
				// the basic cast spend of the first three. The check comes after the increment, so
				// at least one creature counts when any exists.
				if (crtNum >= life)
				{
					break;
				}
			}
		}

		return 0;
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);
		Caster caster = GetCaster();

		Creature creature = null;
		foreach (Card card in caster.m_pile.m_cards)
		{
			if (card.GetProperty().m_type == CardType.CT_Creature
				&& card is Creature)
			{
				creature = (Creature)card;
				break;
			}
		}

		if (creature != null)
		{
			caster.ViewCards(new List<Card>() { creature });
			creature.PlaceGround();
		}
	}
}

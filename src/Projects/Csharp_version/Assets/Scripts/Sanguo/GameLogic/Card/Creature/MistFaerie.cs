/*
 * Creature that, after its normal attack, destroys the first water card without Resilience on its
 * target's ground. Its AI estimate values up to a life cycle's worth of such cards.
 */
using UnityEngine;
using System.Collections.Generic;

public class MistFaerie : Creature
{
    public MistFaerie()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		AI_Parameter ai = AI_Parameter.GetInstance();
		int life = ai.GetLifeCycle(this, 3);
        // A life cycle of zero or less adds nothing. Otherwise a cycle of 2 sums the basic cast
        // spend of the first two matching cards, then stops.
        if (life > 0)
		{
            Caster caster = GetTarget();

            float gainValue_tmp = 0;
			foreach (Card card in caster.m_ground.m_cards)
			{
			    if ((card.CalcElement() & CardElement.CE_Water) != 0
					&& (card.CalcAbility() & CardAbility.CA_Resilience) == 0)
			    {
					gainValue_tmp += ai.GetBasicCastSpend(card.GetProperty());
					life--;
					if (life == 0)
					{
						break;
					}
                }
            }
			gainValue += gainValue_tmp;
		}
		return 0;
	}

	protected override void AttackImpl(List<BattleObject> targets)
	{
		base.AttackImpl(targets);

		Card card = null;
		Caster caster = GetTarget();
		foreach (Card c in caster.m_ground.m_cards)
		{
			if ((c.CalcElement() & CardElement.CE_Water) != 0
				&& (c.CalcAbility() & CardAbility.CA_Resilience) == 0)
			{
				card = c;
				break;
			}
		}

		if (card != null)
		{
			card.DestroyDirectly(this);
		}
	}
}

/*
 * Creature that, after it changes place, destroys one trap without Resilience on its target's
 * ground and then stops listening for that event. Activation registers the place-change handler.
 * The handler acts only when this card is the invoker, then deactivates itself, so it runs once.
 * The AI estimate values the trap it expects to remove.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForestHound : Creature
{
    public ForestHound()
	{
	}

	public override int OnCastCalculate(ref float manaCost, ref float actionCost,
		ref float otherCost, ref float gainValue)
	{
		Caster caster = GetTarget();

		// Only the first trap found is weighed. If that trap has Resilience nothing is added, even
		// when a later trap lacks it.
		foreach (Card card in caster.m_ground.m_cards)
		{
			if (card.GetProperty().m_type == CardType.CT_Trap)
			{
				if ((card.CalcAbility() & CardAbility.CA_Resilience) == 0)
				{
					gainValue += (AI_Parameter.GetInstance().GetBasicCastSpend(card.GetProperty()));
				}
				break;
			}
		}

		return 0;
	}


	private Response CheckIntoGround(BattleObject invoker, BattleEventDesc eventDesc,
        object data)
    {
        if (invoker == this)
        {
            // A copy is iterated because destroying a card can change the ground's own list.
            List<Card> cards = new List<Card>();
            cards.AddRange(GetTarget().m_ground.m_cards);
            foreach (Card card in cards)
            {
                if (card.GetProperty().m_type == CardType.CT_Trap
                    && (card.CalcAbility() & CardAbility.CA_Resilience) == 0)
                {
                    card.DestroyDirectly(this);
                    break;
                }
            }

            OnDeactivated();
        }

        return Response.R_OK;
    }

    protected override void OnActivated()
    {
        base.OnActivated();
        GetHandler().RegisterEvent(BattleEventType.BE_AfterChangePlace, this,
            CheckIntoGround, null, null);
    }

    protected override void OnDeactivated()
    {
        base.OnDeactivated();
        GetHandler().UnregisterEvent(BattleEventType.BE_AfterChangePlace, this, null);
    }
}

/*
 * Sorcery that sends the last card in the target's ground list to the nether, then up to five
 * cards from the target's library with the same id. The AI gain is that ground card's basic cast
 * spend; an empty ground gives no gain and only the base attack.
 */
using System.Collections.Generic;

public class PsionicVortex : Sorcery
{
    public PsionicVortex() : base()
    {
    }

    public override int OnCastCalculate(ref float manaCost, ref float actionCost, ref float otherCost, ref float gainValue)
    {
        Caster target = GetTarget();
        LinkedListNode<Card> node = target.m_ground.m_cards.Last;
        Card card = node != null ? node.Value : null;
        if (card != null)
        {
            AI_Parameter aiParam = AI_Parameter.GetInstance();
            float extraValue = aiParam.GetBasicCastSpend(card.GetProperty());
            gainValue += extraValue;
        }
        return 0;
    }

    protected override void CastImpl()
    {
        Caster target = GetTarget();
        LinkedListNode<Card> node = target.m_ground.m_cards.Last;
        Card card = node != null ? node.Value : null;
        if (card != null)
        {
            // Matches are gathered first and moved afterwards, so the library is not changed while
            // it is enumerated.
            List<Card> cards = new List<Card>();
            card.ToNetherDirectly(this);
            foreach (Card libraryCard in target.m_library.m_cards)
            {
                if (libraryCard.GetProperty().m_id == card.GetProperty().m_id)
                {
                    cards.Add(libraryCard);
                    if (cards.Count == 5)
                        break;
                }
            }
            foreach (Card c in cards)
            {
                c.PlaceNether();
            }
        }
        base.CastImpl();
    }
}

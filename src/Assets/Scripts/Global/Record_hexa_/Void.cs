/*
 * A BP_Void place: adding a card clears its card list and does not keep the card.
 */
using System;
public class Void : Place
{
	public Void(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Void;
	}

    public override void AddCard(Card card, PlaceMethod method, int param)
    {
        this.m_cards.Clear();
    }
}

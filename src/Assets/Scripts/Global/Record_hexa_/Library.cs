/// <summary>
/// A caster's BP_Library place whose top card is the first in its card list. PopCardTo moves that
/// card elsewhere with PM_Pop, or returns R_FAILED when the list is empty.
/// </summary>
public class Library : Place
{
	public Library(Caster caster) : base(caster)
    {
		m_placeID = BattlePlace.BP_Library;
	}

	// 牌庫頂的牌
	public Card GetPoppedCard()
	{
		return m_cards.Count > 0 ? m_cards.First.Value : null;
	}

	public Response PopCardTo(Place newPlace)
	{
		Card card = GetPoppedCard();
		return card != null ? card.PlaceTo(newPlace, PlaceMethod.PM_Pop, 0) : Response.R_FAILED;
	}
}

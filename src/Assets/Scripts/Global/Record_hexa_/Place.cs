/*
 * Holds one caster's cards in order and inserts, removes and shuffles them; its handler and parent
 * both come from the owning caster. Random placement and shuffling both draw from the battle
 * controller's RNG, and a shuffle raises BE_Place_OnShuffle once the order has changed.
 */
using System.Collections.Generic;

// 場所 (base of Library, Hand, Ground, Pile, Nether, Void, Parallel)
public abstract class Place : BattleObject
{
	protected Place(Caster caster)
	{
		m_caster = caster;
		m_cards = new LinkedList<Card>();
	}

	public Caster m_caster { get; private set; }
	public BattlePlace m_placeID { get; protected set; }
	public LinkedList<Card> m_cards { get; private set; }

	public virtual void AddCard(Card card, PlaceMethod method, int param)
	{
		switch (method)
		{
			case PlaceMethod.PM_Head:
				m_cards.AddFirst(card);
				break;
			case PlaceMethod.PM_Random:
				// Next(0, Count + 1) can return Count, so a random card can also land at the tail.
				m_cards.InsertAt(card, GetHandler().m_battleController.GetRNG().Next(0, m_cards.Count + 1));
				break;
			case PlaceMethod.PM_Assign:
				m_cards.InsertAt(card, param);
				break;
			// PM_Pop and any other method fall through to the tail.
			default:
				m_cards.AddLast(card);
				break;
		}
	}

	public void Op_RemoveCard(Card card)
	{
		m_cards.Remove(card);
	}

	// 洗牌 (on the battle's RNG, so that a replay draws the same cards)
	public void Shuffle()
	{
		m_cards.Shuffle(GetHandler().m_battleController.GetRNG());
		GetHandler().TriggerEvent(BattleEventType.BE_Place_OnShuffle, this, null);
	}

	public override void InvalidateUIStatus()
	{
		// The loop walks a copy of the list, so it still works if a card's invalidation adds or
		// removes cards here.
		foreach (Card card in new List<Card>(m_cards))
		{
			card.InvalidateUIStatus();
		}
	}

	public override void InvalidateStatus()
	{
		foreach (Card card in new List<Card>(m_cards))
		{
			card.InvalidateStatus();
		}
	}

	public override BattleHandler GetHandler()
	{
		return m_caster.GetHandler();
	}

	public override BattleObject GetParent()
	{
		return m_caster;
	}

	public override void GetDescendantOfType<T>(ref List<T> retList)
	{
		base.GetDescendantOfType<T>(ref retList);
		foreach (Card card in m_cards)
		{
			card.GetDescendantOfType<T>(ref retList);
		}
	}
}

/*
 * Holds five ordered lists of card IDs, one per BattlePlace, and routes each per-place operation
 * through GetList. The lists allow duplicates, and Clone copies every list so the copy is
 * independent of this instance.
 */
using System.Collections.Generic;

public class DeckListData
{
	public DeckListData()
	{
		m_libraryList = new List<int>();
		m_handList = new List<int>();
		m_groundList = new List<int>();
		m_pileList = new List<int>();
		m_netherList = new List<int>();
	}

	public List<int> m_libraryList{ get; private set; }
	public List<int> m_handList{ get; private set; }
	public List<int> m_groundList{ get; private set; }
	public List<int> m_pileList{ get; private set; }
	public List<int> m_netherList{ get; private set; }

	/// <summary>
	/// Any BattlePlace outside the five cases returns null, and AddList and RemoveList use the
	/// result directly, so only these five places work with them.
	/// </summary>
	public System.Collections.Generic.List<int> GetList( BattlePlace place )
	{
		switch( place )
		{
		case BattlePlace.BP_Ground:
			return m_groundList;
		case BattlePlace.BP_Hand:
			return m_handList;
		case BattlePlace.BP_Library:
			return m_libraryList;
		case BattlePlace.BP_Pile:
			return m_pileList;
		case BattlePlace.BP_Nether:
			return m_netherList;
		}

		return null;
	}

	public void AddList( BattlePlace placeID, List<int> list ){

		List<int> deckList = GetList (placeID);
		deckList.AddRange (list);
	}

	/// <summary>
	/// List.Remove drops only the first match, so each occurrence in the input removes one copy:
	/// removing [3,3] from [3,3,3] leaves [3].
	/// </summary>
	public void RemoveList( BattlePlace placeID, List<int> list ){
		
		List<int> deckList = GetList (placeID);
		foreach (int cardID in list) {
			deckList.Remove(cardID);
		}
	}

	/// <summary>
	/// Each list is copied into a new List, so changes to the clone do not touch this instance.
	/// </summary>
	public DeckListData Clone()
	{
		DeckListData newData = new DeckListData ();
		newData.m_libraryList = new List<int> (this.m_libraryList);
		newData.m_handList = new List<int> (this.m_handList);
		newData.m_groundList = new List<int> (this.m_groundList);
		newData.m_pileList = new List<int> (this.m_pileList);
		newData.m_netherList = new List<int> (this.m_netherList);

		return newData;
	}
}

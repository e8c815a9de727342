/*
 * Keeps a multiset of integer card IDs as a map from ID to copy count, with m_count caching the
 * total number of copies. Single-item mutators adjust the map and m_count step by step. The
 * set-style operations (Merge, Add, Substract) rewrite the map and then rebuild m_count from it
 * through _RecomputeCount. Most mutators raise an added or removed event followed by the general
 * changed event. CloneFrom raises only the changed event, and Clone and FindIntersectionWith build
 * new instances without raising any event on this one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DeckData
{
	public DeckData()
	{		
		m_cardIDMap = new Dictionary<int, int>();
		m_count = 0;
	}

	/// <summary>
	/// Each event starts with an empty delegate, so it can be invoked without a null check even
	/// when nothing subscribes.
	/// </summary>
	public event DataChangedDelegate m_evt_DeckCardAdded = delegate() {};
	public event DataChangedDelegate m_evt_DeckCardRemoved = delegate() {};
	public event DataChangedDelegate m_evt_DeckCardChanged = delegate() {};

	public Dictionary<int, int> m_cardIDMap{ get; private set; }
	/// <summary>
	/// Sum of all counts in m_cardIDMap; the mutators below keep it in step, and RecomputeCount
	/// rebuilds it from the map.
	/// </summary>
	public int m_count;
	
	public void AddID( int id ){

		if(m_cardIDMap.ContainsKey(id))
			m_cardIDMap[id]++;
		else
			m_cardIDMap.Add(id, 1);

		m_count++;
		m_evt_DeckCardAdded();
		m_evt_DeckCardChanged();
	}

	/// <summary>
	/// The count is added as given, and m_count rises by the same amount.
	/// </summary>
	public void AddID( int id, int count ){
		
		if(m_cardIDMap.ContainsKey(id))
			m_cardIDMap[id] += count;
		else
			m_cardIDMap.Add(id, count);
		
		m_count += count;
		m_evt_DeckCardAdded();
		m_evt_DeckCardChanged();
	}

	/// <summary>
	/// Each element counts as one copy, so duplicates stack: the list [5,5,7] gives 5→2, 7→1 and
	/// raises m_count by 3.
	/// </summary>
	public void AddIDList( List<int> list ){

		foreach (int id in list) {
			if (m_cardIDMap.ContainsKey (id))
				m_cardIDMap [id]++;
			else
				m_cardIDMap.Add (id, 1);
		}
			
		m_count += list.Count;
		m_evt_DeckCardAdded();
		m_evt_DeckCardChanged();
	}

	/// <summary>
	/// Removing an absent ID does nothing and raises no event; an ID with one copy leaves the map
	/// entirely instead of staying at zero.
	/// </summary>
	public void RemoveID( int id ){

		if(m_cardIDMap.ContainsKey(id))
		{
			int count = m_cardIDMap[id] - 1;
			if(count == 0)
				m_cardIDMap.Remove(id);
			else
				m_cardIDMap[id] = count;

			m_count--;
			m_evt_DeckCardRemoved();
			m_evt_DeckCardChanged();
		}
	}

	/// <summary>
	/// Drops every copy of the ID at once and subtracts its full count from m_count.
	/// </summary>
	public void RemoveAllID( int id ){

		if(m_cardIDMap.ContainsKey(id))
		{
			int count = m_cardIDMap[id];
			m_cardIDMap.Remove(id);
			
			m_count -= count;
			m_evt_DeckCardRemoved();
			m_evt_DeckCardChanged();
		}
	}

	/// <summary>
	/// Expands the map back into a flat list with one entry per copy, in dictionary enumeration
	/// order.
	/// </summary>
	public List<int> GetIDList(){

		List<int> list = new List<int> ();

		foreach (KeyValuePair<int, int> pair in m_cardIDMap) {
			for( int i = 0; i < pair.Value; ++i )
				list.Add( pair.Key );
		}

		return list;
	}

	public int GetCount( int id ){
		
		return (m_cardIDMap.ContainsKey(id) == true) ? m_cardIDMap[id] : 0;
	}

	public int RecomputeCount(){

		_RecomputeCount ();

		return m_count;
	}

	/// <summary>
	/// Merge keeps the larger count per ID rather than summing: {1:2} merged with {1:3, 4:1} gives
	/// {1:3, 4:1} and m_count 4.
	/// </summary>
	public void Merge( DeckData deckData )
	{
		foreach (KeyValuePair<int, int> pair in deckData.m_cardIDMap) {
			int cardID = pair.Key;
			if (this.m_cardIDMap.ContainsKey (cardID)) {
				this.m_cardIDMap [cardID] = Math.Max (this.m_cardIDMap [cardID], pair.Value);
			} else {
				this.m_cardIDMap.Add(cardID, pair.Value);
			}
		}

		this._RecomputeCount ();

		m_evt_DeckCardAdded();
		m_evt_DeckCardChanged();
	}

	/// <summary>
	/// Keeps only IDs present in both decks, each at the smaller count: {1:3, 2:1} with {1:2, 5:1}
	/// gives {1:2} and count 2, in a new instance.
	/// </summary>
	public DeckData FindIntersectionWith( DeckData deckData )
	{
		DeckData intersection = new DeckData ();

		foreach (KeyValuePair<int, int> pair in deckData.m_cardIDMap) {

			int cardID = pair.Key;
			if (this.m_cardIDMap.ContainsKey(cardID)) {
				intersection.m_cardIDMap.Add(cardID, Math.Min( this.m_cardIDMap[cardID], pair.Value ));
			}
		}

		intersection._RecomputeCount ();

		return intersection;
	}

	/// <summary>
	/// True when every ID here appears in the other deck with at least as many copies; an empty
	/// deck is a subset of any deck.
	/// </summary>
	public bool IsSubsetOf( DeckData deckData )
	{
		Dictionary<int, int> cardIDMap = deckData.m_cardIDMap;
		foreach (KeyValuePair<int, int> pair in m_cardIDMap) {
			int cardID = pair.Key;
			if(!cardIDMap.ContainsKey(cardID) || cardIDMap[cardID] < m_cardIDMap[cardID])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Unlike Merge, counts are summed per ID: {1:2} plus {1:3} gives {1:5}.
	/// </summary>
	public void Add( DeckData deckData ){

		foreach (var pair in deckData.m_cardIDMap) {
			int cardID = pair.Key;
			if (this.m_cardIDMap.ContainsKey (cardID)) {
				this.m_cardIDMap [cardID] += pair.Value;
			} else {
				this.m_cardIDMap.Add(cardID, pair.Value);
			}
		}

		this._RecomputeCount ();

		m_evt_DeckCardAdded ();
		m_evt_DeckCardChanged();
	}

	/// <summary>
	/// IDs absent here are ignored, and a count that falls to zero or below removes the ID: {1:2}
	/// minus {1:3} removes ID 1.
	/// </summary>
	public void Substract( DeckData deckData ){
		
		foreach (var pair in deckData.m_cardIDMap) {

			int cardID = pair.Key;
			if (this.m_cardIDMap.ContainsKey (cardID)) {
				int left = this.m_cardIDMap [cardID] - pair.Value;

				if( left > 0 )
					this.m_cardIDMap [cardID] = left;
				else
					this.m_cardIDMap.Remove(cardID);
			}
		}
		
		this._RecomputeCount ();
		
		m_evt_DeckCardRemoved();
		m_evt_DeckCardChanged();
	}
	
	/// <summary>
	/// The map is copied entry by entry, so the new deck owns its own dictionary, and no
	/// subscribers are carried over.
	/// </summary>
	public DeckData Clone(){
		
		DeckData newData = new DeckData ();		
		foreach (var pair in this.m_cardIDMap) {			
			newData.m_cardIDMap.Add(pair.Key, pair.Value);
		}
		newData.m_count = this.m_count;
		
		return newData;
	}

	/// <summary>
	/// Replaces the contents in place, so existing event subscribers stay attached.
	/// </summary>
	public void CloneFrom( DeckData deckData ){
				
		m_cardIDMap.Clear ();		
		foreach (var pair in deckData.m_cardIDMap) {
			m_cardIDMap.Add(pair.Key, pair.Value);
		}
		m_count = deckData.m_count;
		
		m_evt_DeckCardChanged ();
	}

	public void Clear(){

		m_cardIDMap.Clear ();
		m_count = 0;
		
		m_evt_DeckCardRemoved ();
		m_evt_DeckCardChanged();
	}

	private void _RecomputeCount(){

		m_count = 0;
		foreach (var pair in m_cardIDMap) {
			m_count += pair.Value;
		}
	}
}

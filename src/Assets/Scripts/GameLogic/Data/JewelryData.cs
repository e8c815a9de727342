/*
 * Tracks owned jewelry as a multiset of packed keys mapped to copy counts, with m_count caching
 * the total. Each key holds a short ID in its upper 16 bits and a short level in its lower 16. The
 * counting operations mirror DeckData, but only added or removed events fire, with no general
 * changed event. Overloads that take an ID and a level pack the key first. ToPassivePack looks up
 * each ID in DB_Jewelry and sums the passive values per passive ID, and static helpers pack and
 * unpack keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JewelryData
{
	public JewelryData()
	{		
		m_jewelryMap = new Dictionary<int, int>();
		m_count = 0;
	}

	public event DataChangedDelegate m_evt_JewelryAdded = delegate() {};
	public event DataChangedDelegate m_evt_JewelryRemoved = delegate() {};
	
	public Dictionary<int, int> m_jewelryMap{ get; private set; }
	public int m_count;

	/// <summary>
	/// The test is on the packed key, so the same ID at a different level does not match.
	/// </summary>
	public bool HasJewelry( int key ){
		return m_jewelryMap.ContainsKey(key);
	}

	public void AddJewelry( int key ){
		
		if(m_jewelryMap.ContainsKey(key))
			m_jewelryMap[key]++;
		else
			m_jewelryMap.Add(key, 1);
		
		m_count++;
		m_evt_JewelryAdded();
	}

	public void AddJewelry( short id, short level ){

		AddJewelry (GetKeyFromIDLevel (id, level));
	}
		
	public void RemoveJewelry( int key ){
		
		if(m_jewelryMap.ContainsKey(key))
		{
			int count = m_jewelryMap[key] - 1;
			if(count == 0)
				m_jewelryMap.Remove(key);
			else
				m_jewelryMap[key] = count;
			
			m_count--;
			m_evt_JewelryRemoved();
		}
	}

	public void RemoveJewelry( short id, short level ){

		RemoveJewelry (GetKeyFromIDLevel (id, level));
	}

	/// <summary>
	/// Each list element adds one copy, and m_count grows by the list length.
	/// </summary>
	public void AddJewelryList( List<int> list ){
		
		foreach (int id in list) {
			if (m_jewelryMap.ContainsKey (id))
				m_jewelryMap [id]++;
			else
				m_jewelryMap.Add (id, 1);
		}
		
		m_count += list.Count;
		m_evt_JewelryAdded();
	}

	public List<int> GetKeyList(){
		
		List<int> list = new List<int> ();
		
		foreach (KeyValuePair<int, int> pair in m_jewelryMap) {
			for( int i = 0; i < pair.Value; ++i )
				list.Add( pair.Key );
		}
		
		return list;
	}

	public int GetCount( int id ){
		
		return (m_jewelryMap.ContainsKey(id) == true) ? m_jewelryMap[id] : 0;
	}

	/// <summary>
	/// Keeps the larger count per key, as a union rather than a sum.
	/// </summary>
	public void Merge( JewelryData jewelryData )
	{
		foreach (KeyValuePair<int, int> pair in jewelryData.m_jewelryMap) {
			int key = pair.Key;
			if (this.m_jewelryMap.ContainsKey (key)) {
				this.m_jewelryMap [key] = Math.Max (this.m_jewelryMap [key], pair.Value);
			} else {
				this.m_jewelryMap.Add(key, pair.Value);
			}
		}
		
		this._RecomputeCount ();

		m_evt_JewelryAdded();
	}

	/// <summary>
	/// Flattens all slot lists into counts first, so a key used in several slots counts once per
	/// use before the maximum is taken.
	/// </summary>
	public void Merge( JewelryListData jewelryListData ){
		Merge (jewelryListData.ToJewelryData ());
	}
		
	public bool IsSubsetOf( JewelryData jewelryData )
	{
		Dictionary<int, int> jewelryMap = jewelryData.m_jewelryMap;
		foreach (KeyValuePair<int, int> pair in m_jewelryMap) {
			int key = pair.Key;
			if(!jewelryMap.ContainsKey(key) || jewelryMap[key] < m_jewelryMap[key])
				return false;
		}
		
		return true;
	}

	/// <summary>
	/// Counts the requested keys into a temporary map, then checks that each is owned at least that
	/// many times: owning {k:1} and asking for [k,k] returns false. An empty request returns true.
	/// </summary>
	public bool IsContain( List<int> jewelryList ){

		Dictionary<int, int> jewelryMap = new Dictionary<int, int>();
		foreach (int key in jewelryList) {
			if (jewelryMap.ContainsKey(key)) {
				jewelryMap[key]++;
			} else {
				jewelryMap.Add(key, 1);
			}
		}

		foreach (KeyValuePair<int, int> pair in jewelryMap) {
			int key = pair.Key;
			if(!m_jewelryMap.ContainsKey(key) || m_jewelryMap[key] < jewelryMap[key])
				return false;
		}

		return true;
	}

	/// <summary>
	/// Sums counts per key, unlike Merge.
	/// </summary>
	public void Add( JewelryData jewelryData ){
		
		foreach (var pair in jewelryData.m_jewelryMap) {
			int key = pair.Key;
			if (this.m_jewelryMap.ContainsKey (key)) {
				this.m_jewelryMap [key] += pair.Value;
			} else {
				this.m_jewelryMap.Add(key, pair.Value);
			}
		}
		
		this._RecomputeCount ();
		
		m_evt_JewelryAdded ();
	}
	
	/// <summary>
	/// Keys absent here are ignored, and a key whose count falls to zero or below is removed.
	/// </summary>
	public void Substract( JewelryData jewelryData ){
		
		foreach (var pair in jewelryData.m_jewelryMap) {
			
			int key = pair.Key;
			if (this.m_jewelryMap.ContainsKey (key)) {
				int left = this.m_jewelryMap [key] - pair.Value;
				
				if( left > 0 )
					this.m_jewelryMap [key] = left;
				else
					this.m_jewelryMap.Remove(key);
			}
		}
		
		this._RecomputeCount ();
		
		m_evt_JewelryRemoved();
	}
	
	public JewelryData Clone(){
		
		JewelryData newData = new JewelryData ();		
		foreach (var pair in this.m_jewelryMap) {			
			newData.m_jewelryMap.Add(pair.Key, pair.Value);
		}
		newData.m_count = this.m_count;
		
		return newData;
	}
	
	/// <summary>
	/// Unlike DeckData.CloneFrom, this raises no event.
	/// </summary>
	public void CloneFrom( JewelryData data ){
		
		m_jewelryMap.Clear ();		
		foreach (var pair in data.m_jewelryMap) {
			m_jewelryMap.Add(pair.Key, pair.Value);
		}
		m_count = data.m_count;
	}
	
	public void Clear(){
		
		m_jewelryMap.Clear ();
		m_count = 0;
		
		m_evt_JewelryRemoved ();
	}
	
	/// <summary>
	/// Each distinct key contributes once, and its copy count is not used. The passive level from
	/// the jewelry level and star is multiplied by each attribute's m_mul and summed per passive
	/// ID. Keys whose ID is missing from DB_Jewelry are skipped.
	/// </summary>
	public void ToPassivePack( ref List<FixData.PassivePack> passiveList ){

		Dictionary<short, float> valueMap = new Dictionary<short, float>();
		foreach (var pair in m_jewelryMap) {
			short id, level;
			GetIDLevelFromKey( pair.Key, out id, out level );
			if(DB_Jewelry.JewelryMap.ContainsKey(id)){
				JewelryField jewelryField = DB_Jewelry.JewelryMap[id];
				foreach( var attr in jewelryField.m_attrList ){					
					int passiveLevel = DB_Curve.GetPassiveLevelFromJewelry( level, jewelryField.m_star );
					short passiveID = attr.m_passiveID;
					float value = passiveLevel * attr.m_mul;
					
					if(valueMap.ContainsKey(passiveID))
						valueMap[passiveID] += value;
					else
						valueMap.Add(passiveID, value);
				}
			}
		}
		
		foreach (var pair in valueMap) {
			
			// One pack is appended per passive ID, and passiveList is not cleared, so any earlier
			// entries remain.
			passiveList.Add(new FixData.PassivePack{
				m_passiveID = pair.Key,
				m_level = Utils.Max( Utils.RoundToInt(pair.Value), 1 )
			});
		}
	}
	
	private void _RecomputeCount(){
		
		m_count = 0;
		foreach (var pair in m_jewelryMap) {
			m_count += pair.Value;
		}
	}

	/// <summary>
	/// Example: ID 3 and level 5 give 3·65536 + 5 = 196613. The level must be non-negative, because
	/// a negative level borrows from the ID bits.
	/// </summary>
	public static int GetKeyFromIDLevel( short id, short level ){
		return (id << 16) + level;
	}

	/// <summary>
	/// Inverse of GetKeyFromIDLevel: 196613 gives ID 3 and level 5, and the cast keeps only the low
	/// 16 bits for the level.
	/// </summary>
	public static void GetIDLevelFromKey( int key, out short id, out short level ){
		id = (short)(key >> 16);
		level = (short)(key & 0xffff);
	}

	public static short GetIDFromKey( int key ){
		return (short)(key >> 16);
	}

	public static short GetLevelFromKey( int key ){
		return (short)(key & 0xffff);
	}
}

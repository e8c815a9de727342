/*
 * Holds jewelry keys, packed as in JewelryData, in three ordered lists, one each for the ring,
 * bracer and necklace PassiveSlot. Slot-specific operations go through SelectList. Key-only
 * operations search ring, then bracer, then necklace, and act on the first match. ToJewelryData
 * flattens all slots into counts so the selection can be checked against an owned JewelryData.
 * ToPassivePack sums passive values from every key through the static JewelryKeyToPack and
 * ToFixDataPack helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JewelryListData
{
	public event DataChangedDelegate m_evt_JewelryAdded = delegate() {};
	public event DataChangedDelegate m_evt_JewelryRemoved = delegate() {};
	
	public JewelryListData()
	{		
		m_ringList = new List<int>();
		m_bracerList = new List<int>();
		m_necklaceList = new List<int>();
	}
	
	public List<int> m_ringList{ get; private set; }
	public List<int> m_bracerList{ get; private set; }
	public List<int> m_necklaceList{ get; private set; }

	/// <summary>
	/// For a slot that SelectList does not handle, the key goes into a throwaway list and is lost,
	/// yet the added event still fires.
	/// </summary>
	public void AddJewelry( PassiveSlot slot, int key ){

		SelectList (slot).Add (key);
		m_evt_JewelryAdded ();
	}

	public void AddJewelry( PassiveSlot slot, short id, short level ){

		AddJewelry (slot, JewelryData.GetKeyFromIDLevel (id, level));
	}
	
	/// <summary>
	/// Only one copy is removed, from the first slot that holds it, and the event fires only on
	/// success.
	/// </summary>
	public bool RemoveJewelry( int key ){

		bool succeed = false;
		if (m_ringList.Contains (key)) {
			m_ringList.Remove (key);		
			succeed = true;
		} else if(m_bracerList.Contains (key)) {
			m_bracerList.Remove (key);
			succeed = true;
		} else if(m_necklaceList.Contains (key)) {
			m_necklaceList.Remove (key);
			succeed = true;
		}

		if(succeed)
			m_evt_JewelryRemoved ();

		return succeed;
	}

	/// <summary>
	/// Removes one jewelry key from the given slot.
	/// </summary>
	/// <returns><c>true</c>, if jewelry was removed, <c>false</c> otherwise.</returns>
	/// <param name="slot">Slot.</param>
	/// <param name="key">Key.</param>
	public bool RemoveJewelry( PassiveSlot slot, int key ){

		// A slot that SelectList does not handle yields a fresh empty list, so the call returns
		// false.
		List<int> list = SelectList (slot);
		if (list.Contains (key)) {
			if( list.Remove (key) )
			{
				m_evt_JewelryRemoved ();
				return true;
			}
		}

		return false;
	}

	public bool RemoveJewelry( PassiveSlot slot, short id, short level ){

		return RemoveJewelry (slot, JewelryData.GetKeyFromIDLevel (id, level));
	}

	/// <summary>
	/// Swaps one copy of oldKey for newKey in the same slot. newKey goes to the end of that list,
	/// so the order within the slot changes. Both events fire on success, and nothing fires when
	/// oldKey is absent.
	/// </summary>
	public bool Replace( int oldKey, int newKey ){

		if (m_ringList.Remove (oldKey)) {
			m_ringList.Add (newKey);
		} else if (m_bracerList.Remove (oldKey)) {
			m_bracerList.Add (newKey);
		} else if (m_necklaceList.Remove (oldKey)) {
			m_necklaceList.Add (newKey);
		} else {
			return false;
		}

		m_evt_JewelryRemoved ();
		m_evt_JewelryAdded ();
		return true;
	}

	public int GetTotalCount(){
		return m_ringList.Count + m_bracerList.Count + m_necklaceList.Count;
	}

	public int GetCount( PassiveSlot slot ){		
		return SelectList(slot).Count;
	}

	public int GetCount( int id ){		
		return m_ringList.GetCount(id) + m_bracerList.GetCount(id) + m_necklaceList.GetCount(id);
	}
	
	/// <summary>
	/// Capacity is preset to the total, and the order is rings, then bracers, then necklaces.
	/// </summary>
	public List<int> ToList(){		
		List<int> list = new List<int> (GetTotalCount ());
		list.AddRange (m_ringList);
		list.AddRange (m_bracerList);
		list.AddRange (m_necklaceList);		
		return list;
	}

	/// <summary>
	/// Returns the live lists, not copies, so changes made through the result affect this instance.
	/// </summary>
	public List<List<int>> ToDoubleList(){
		return new List<List<int>> () {
			m_ringList, m_bracerList, m_necklaceList
		};
	}

	/// <summary>
	/// Repeated keys within or across slots accumulate: a key in both the ring and necklace lists
	/// gets count 2.
	/// </summary>
	public JewelryData ToJewelryData(){

		JewelryData data = new JewelryData ();
		data.AddJewelryList (m_ringList);
		data.AddJewelryList (m_bracerList);
		data.AddJewelryList (m_necklaceList);

		return data;
	}

	public void Add( JewelryListData jewelryListData ){
		
		m_ringList.AddRange (jewelryListData.m_ringList);
		m_bracerList.AddRange (jewelryListData.m_bracerList);
		m_necklaceList.AddRange (jewelryListData.m_necklaceList);
		m_evt_JewelryAdded ();
	}

	/// <summary>
	/// True when the owned jewelryData holds at least as many copies of each key as all three slots
	/// use together.
	/// </summary>
	public bool IsSubsetOf( JewelryData jewelryData ){

		return jewelryData.IsContain (ToList ());
	}
	
	public JewelryListData Clone(){
		
		JewelryListData newData = new JewelryListData ();

		foreach (int key in this.m_ringList) {
			newData.m_ringList.Add(key);
		}
		foreach (int key in this.m_bracerList) {
			newData.m_bracerList.Add(key);
		}
		foreach (int key in this.m_necklaceList) {
			newData.m_necklaceList.Add(key);
		}

		return newData;
	}
	
	/// <summary>
	/// Clears, then copies, and raises no event.
	/// </summary>
	public void CloneFrom( JewelryListData data ){
						
		m_ringList.Clear ();
		m_bracerList.Clear ();
		m_necklaceList.Clear ();

		foreach (int key in data.m_ringList) {
			m_ringList.Add(key);
		}
		foreach (int key in data.m_bracerList) {
			m_bracerList.Add(key);
		}
		foreach (int key in data.m_necklaceList) {
			m_necklaceList.Add(key);
		}
	}

	public void Clear(){

		m_ringList.Clear ();
		m_bracerList.Clear ();
		m_necklaceList.Clear ();
		
		m_evt_JewelryRemoved ();
	}

	/// <summary>
	/// Adds this key's contributions into the caller's map, so several keys can accumulate before
	/// conversion; an ID missing from DB_Jewelry adds nothing.
	/// </summary>
	public static void JewelryKeyToPack( int key, ref Dictionary<short, float> passivePack ){
		
		short id, level;
		JewelryData.GetIDLevelFromKey (key, out id, out level);
		if(DB_Jewelry.JewelryMap.ContainsKey(id)){
			JewelryField jewelryField = DB_Jewelry.JewelryMap[id];
			foreach( var attr in jewelryField.m_attrList ){					
				int passiveLevel = DB_Curve.GetPassiveLevelFromJewelry( level, jewelryField.m_star );
				short passiveID = attr.m_passiveID;
				float value = passiveLevel * attr.m_mul;
				
				if(passivePack.ContainsKey(passiveID))
					passivePack[passiveID] += value;
				else
					passivePack.Add(passiveID, value);
			}
		}
	}

	/// <summary>
	/// Appends one pack per passive ID without clearing passiveList.
	/// </summary>
	public static void ToFixDataPack( Dictionary<short, float> passivePack, ref List<FixData.PassivePack> passiveList ){

		foreach (var pair in passivePack) {						
			passiveList.Add(new FixData.PassivePack{
				m_passiveID = pair.Key,
				m_level = Utils.Max( Utils.RoundToInt(pair.Value), 1 )
			});
		}
	}

	/// <summary>
	/// Unlike JewelryData.ToPassivePack, each occurrence of a key adds its value, so two equipped
	/// copies count twice.
	/// </summary>
	public void ToPassivePack( ref List<FixData.PassivePack> passiveList ){
		
		Dictionary<short, float> valueMap = new Dictionary<short, float>();

		foreach (int key in this.m_ringList) {
			JewelryKeyToPack(key, ref valueMap);
		}

		foreach (int key in this.m_bracerList) {
			JewelryKeyToPack(key, ref valueMap);
		}

		foreach (int key in this.m_necklaceList) {
			JewelryKeyToPack(key, ref valueMap);
		}

		ToFixDataPack (valueMap, ref passiveList);
	}

	/// <summary>
	/// For an unhandled slot, returns a new list that is not stored, so additions to it are lost
	/// and searches find nothing.
	/// </summary>
	public List<int> SelectList( PassiveSlot slot ){
		switch (slot) {
		case PassiveSlot.PS_Ring:
			return m_ringList;
		case PassiveSlot.PS_Bracer:
			return m_bracerList;
		case PassiveSlot.PS_Necklace:
			return m_necklaceList;
		}

		return new List<int>();
	}
}

/*
 * Holds one slot of a character: unspent talent points, talent levels, deck, equipped jewelry and
 * nickname. It is serialized through the private fields marked JsonProperty, and the public
 * properties are skipped. Attributes are never stored. ConvertTalentToAttribute rebuilds them from
 * the character table's base values plus each learned talent node, and the deck and jewelry
 * checks, the reset and the battle conversion all call it again to get fresh values. Setters and
 * reset methods raise the matching change events. The events start as empty delegates, so raising
 * them needs no null check.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class CharacterData
{
    [JsonProperty]
    private int m_remainPoints;
    [JsonProperty]
    private short m_id;
    [JsonProperty]
    private short m_slot;
    [JsonProperty]
    private string m_nickname;
    [JsonProperty]
    private TalentData m_talent = new TalentData();

    [JsonProperty]
    private DeckData m_deck = new DeckData();
    /// <summary>
    /// Result of the last deck check, true when the deck breaks the elemental capacity or carry
    /// limit. _UpdateDeckValid writes it and UpdateDeckValid reads it back; being public, other
    /// code can also set it.
    /// </summary>
    public bool m_invalidDeck;

    [JsonProperty]
    private JewelryListData m_equippedJewelry = new JewelryListData();

    //////////////////////////////////////////////////////////////////////////////////
    public event DataChangedDelegate m_evt_AttributeChanged = delegate { };
    public event DataChangedDelegate m_evt_SlotChanged = delegate { };
    public event DataChangedDelegate m_evt_NameChanged = delegate { };
    public event DataChangedDelegate m_evt_JewelryChanged = delegate { };

    public event DataChangedDelegate m_evt_CharacterReset = delegate { };
    public event DataChangedDelegate m_evt_DeckReset = delegate { };

    //////////////////////////////////////////////////////////////////////////////////
    public CharacterData()
    {

    }

    public CharacterData(short id, string name)
    {
        m_remainPoints = 0;
        m_id = id;
        m_slot = 1;
        m_nickname = name;
    }

    /// <summary>
    /// The character table's name for id becomes the starting nickname.
    /// </summary>
    public CharacterData(short id, short slot)
    {
        CharacterField charField = DB_Character.GetCharacterFieldByID(id);

        m_remainPoints = 0;
        m_id = id;
        m_slot = slot;
        m_nickname = charField.m_name;
    }

    //////////////////////////////////////////////////////////////////////////////////
    [JsonIgnore]
    public TalentData Talent
    {
        get { return m_talent; }
    }

    [JsonIgnore]
    public int RemainPoints
    {
        get { return m_remainPoints; }
        set
        {
            m_remainPoints = value;
        }
    }
    //////////////////////////////////////////////////////////////////////////////////

    public CharacterAttribute ConvertTalentToAttribute(TalentData customData = null)
    {
        CharacterField charField = DB_Character.CharacterMap[m_id];

        TalentTree talentTree = charField.m_talentTree;
        CharacterAttribute attribute = charField.m_initAttribute;

        // A non-null customData is evaluated in place of m_talent, so a different talent set can
        // be scored without changing this character.
        TalentData tData = customData == null ? m_talent : customData;

        foreach (var e in tData.m_treeMap)
        {
            // Keys are row*3+column, as TalentData.ConvertToIndex builds them. Key 7 gives row 2,
            // column 1, and the stored level is passed to that node's ToAttribute.
            short row = (short)(e.Key / 3);
            short column = (short)(e.Key % 3);

            attribute += talentTree.m_row[row].m_node[column].ToAttribute(e.Value);
        }
        return attribute;
    }

    public void ResetAll()
    {
        // The refund must be summed before the map is cleared; in the other order it would refund
        // nothing. Example: talent levels 2 and 3 with 1 point unspent leave 6 points.
        m_remainPoints += m_talent.GetTotalPoints();
        m_talent.m_treeMap.Clear();
        m_evt_AttributeChanged();

        m_equippedJewelry.Clear();

        // Runs after the talents are cleared, so the deck is judged against the base attributes
        // alone, which can flag a deck that passed before.
        _UpdateDeckValid();

        m_evt_CharacterReset();
    }

    public void ResetDeck()
    {
        m_deck.Clear();
        m_evt_DeckReset();
    }

    /// <summary>
    /// Checks any deck against this character's current talent attributes: every elemental count
    /// within capacity and the card count no higher than the carry limit. Unlike _UpdateDeckValid,
    /// it stores nothing.
    /// </summary>
    public bool CheckDeckValid(DeckData deckData)
    {
        CharacterField charField = DB_Character.CharacterMap[m_id];
        TalentTree talentTree = charField.m_talentTree;

        CharacterAttribute attr = ConvertTalentToAttribute();
        Elemental deckElementalCapacity = attr.GetElementalCapacity();
        Elemental elemCount = Functions.GetElementalCapacity(deckData);

        return elemCount.LessOrEqualThan(deckElementalCapacity) && deckData.m_count <= attr.GetCarryLimit();
    }

    public bool UpdateDeckValid()
    {
        // Only a deck already flagged invalid is re-checked; a deck flagged valid is reported
        // valid without a new check.
        if (m_invalidDeck)
        {
            _UpdateDeckValid();
        }
        return !m_invalidDeck;
    }

    private void _UpdateDeckValid()
    {
        CharacterField charField = DB_Character.CharacterMap[m_id];
        TalentTree talentTree = charField.m_talentTree;

        CharacterAttribute attr = ConvertTalentToAttribute();
        Elemental deckElementalCapacity = attr.GetElementalCapacity();
        Elemental elemCount = Functions.GetElementalCapacity(m_deck);

        // Same test as CheckDeckValid applied to m_deck, with the result inverted into the flag.
        m_invalidDeck = !(elemCount.LessOrEqualThan(deckElementalCapacity) && m_deck.m_count <= attr.GetCarryLimit());
    }

    public void AddRemainPoint(int addedPoints)
    {
        // The amount is added as given, so a negative value lowers the balance; AttributeChanged
        // is raised either way.
        m_remainPoints += addedPoints;
        m_evt_AttributeChanged();
    }
    //////////////////////////////////////////////////////////////////////////////////
    [JsonIgnore]
    public short ID
    {
        get
        {
            return m_id;
        }
    }

    [JsonIgnore]
    public short Slot
    {
        get
        {
            return m_slot;
        }
        set
        {
            m_slot = value;
            m_evt_SlotChanged();
        }
    }

    [JsonIgnore]
    public uint TID
    {
        // Puts id in the upper 16 bits and slot in the lower ones; id 5, slot 2 gives 5*65536+2 =
        // 327682.
        get { return (uint)((m_id << 16) + m_slot); }
    }

    [JsonIgnore]
    public string Nickname
    {
        get
        {
            return m_nickname;
        }
        set
        {
            m_nickname = value;
            m_evt_NameChanged();
        }
    }

    [JsonIgnore]
    public DeckData Deck
    {
        get
        {
            return m_deck;
        }
        set
        {
            // Replacing the deck neither raises an event nor updates m_invalidDeck.
            m_deck = value;
        }
    }

    [JsonIgnore]
    public JewelryListData EquippedJewelry
    {
        get
        {
            return m_equippedJewelry;
        }
        set
        {
            m_equippedJewelry = value;
            m_evt_JewelryChanged();
        }
    }

    /// <summary>
    /// Equips into this character's own jewelry list; the overload below works on any list.
    /// </summary>
    public bool EquipJewelry(PassiveSlot slot, short id, short level)
    {
        return EquipJewelry(m_equippedJewelry, slot, id, level);
    }

    public bool EquipJewelry(JewelryListData jewelryListData, PassiveSlot slot, short id, short level)
    {
        // Capacity is counted for the slot the jewel table gives id, while the key is stored under
        // the slot argument. Race matching is left to IsAvailable.
        if (IsAvailableToAdd(jewelryListData, id))
        {
            if (DB_Jewelry.JewelryMap.ContainsKey(id))
            {
                jewelryListData.AddJewelry(slot, JewelryData.GetKeyFromIDLevel(id, level));
                return true;
            }
        }
        return false;
    }

    public bool UnequipJewelry(PassiveSlot slot, int index)
    {
        // Removes directly from the list SelectList returns for the slot. An index at or past its
        // count leaves the list alone and returns false.
        List<int> jewelList = m_equippedJewelry.SelectList(slot);
        if (jewelList.Count > index)
        {
            jewelList.RemoveAt(index);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Validates a whole jewelry list: every known jewel must suit the character's race, and no
    /// slot may hold more known jewels than the talent attributes allow. Keys whose id is missing
    /// from the jewel table are skipped entirely.
    /// </summary>
    public bool IsAvailable(JewelryListData jewelryListData)
    {
        CharacterField charField = DB_Character.CharacterMap[m_id];

        Dictionary<PassiveSlot, int> jewelryCountMap = new Dictionary<PassiveSlot, int>();
        // Every PassiveSlot value starts at zero, so the limit loop below can read a count for
        // each slot, including empty ones.
        var passiveSlotList = Enum.GetValues(typeof(PassiveSlot));
        foreach (var slotEnum in passiveSlotList)
        {
            jewelryCountMap.Add((PassiveSlot)slotEnum, 0);
        }

        List<List<int>> equippedJewelDoubleList = jewelryListData.ToDoubleList();

        foreach (List<int> slotProtoListRef in equippedJewelDoubleList)
        {
            foreach (int keyval in slotProtoListRef)
            {
                short jewelID, jewelLevel;
                JewelryData.GetIDLevelFromKey(keyval, out jewelID, out jewelLevel);
                if (DB_Jewelry.JewelryMap.ContainsKey(jewelID))
                {
                    JewelryField jewelryField = DB_Jewelry.JewelryMap[jewelID];

                    // One race mismatch fails the whole list at once, before any limit is checked.
                    if (!jewelryField.CheckRaceMatching(charField.m_raceID))
                        return false;

                    jewelryCountMap[jewelryField.m_equipSlot] += 1;
                }
            }
        }

        //檢查有沒有溢出
        CharacterAttribute attr = ConvertTalentToAttribute();
        // For example, a slot with a limit of 2 that holds 3 known jewels fails.
        foreach (var slotEnum in passiveSlotList)
        {
            PassiveSlot slot = (PassiveSlot)slotEnum;
            if (jewelryCountMap[slot] > attr.GetSlotEquipLimit(slot))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when addID is in the jewel table and its slot holds fewer jewels than the limit,
    /// so one more fits. With a limit of 2, a count of 1 passes and a count of 2 does not. Jewels
    /// in every list are counted by their table slot, not by the list they sit in.
    /// </summary>
    public bool IsAvailableToAdd(JewelryListData jewelryListData, short addID)
    {
        if (DB_Jewelry.JewelryMap.ContainsKey(addID))
        {
            JewelryField jewelryField = DB_Jewelry.JewelryMap[addID];

            PassiveSlot slot = jewelryField.m_equipSlot;
            int count = 0;

            List<List<int>> equippedJewelDoubleList = jewelryListData.ToDoubleList();

            foreach (List<int> slotProtoListRef in equippedJewelDoubleList)
            {
                foreach (int keyval in slotProtoListRef)
                {
                    short jewelID, jewelLevel;
                    JewelryData.GetIDLevelFromKey(keyval, out jewelID, out jewelLevel);
                    if (DB_Jewelry.JewelryMap.ContainsKey(jewelID))
                    {
                        JewelryField field = DB_Jewelry.JewelryMap[jewelID];
                        if (field.m_equipSlot == slot)
                        {
                            count++;
                        }
                    }
                }
            }

            if (count < ConvertTalentToAttribute().GetSlotEquipLimit(slot))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Re-raises the four change events so listeners refresh from current values; the reset events
    /// are not raised.
    /// </summary>
    public void InvalidateState()
    {
        m_evt_AttributeChanged();
        m_evt_SlotChanged();
        m_evt_NameChanged();
        m_evt_JewelryChanged();
    }

    /// <summary>
    /// Talent, deck and jewelry are copied through their own Clone methods. Event subscribers are
    /// not carried over, so the copy starts with only the empty default handlers.
    /// </summary>
    public CharacterData Clone()
    {
        CharacterData characterData = new CharacterData();

        characterData.m_talent = m_talent.Clone();
        characterData.m_remainPoints = m_remainPoints;
        characterData.m_id = m_id;
        characterData.m_slot = m_slot;
        characterData.m_nickname = string.Copy(m_nickname);
        characterData.m_deck = m_deck.Clone();
        characterData.m_invalidDeck = m_invalidDeck;
        characterData.m_equippedJewelry = m_equippedJewelry.Clone();

        return characterData;
    }

    /// <summary>
    /// Builds battle input from the current talent attributes. Starting action is fixed at 0, and
    /// the deck object itself is handed over rather than a copy.
    /// </summary>
    public FixData ConvertToFixData(int additionalJewelryKey)
    {
        CharacterAttribute attr = ConvertTalentToAttribute();
        FixData fixData = new FixData()
        {
            m_deck = m_deck,
            m_initLife = attr.GetLife(),
            m_initMana = attr.GetInitMana(),
            m_initAction = 0,
            m_actionGainPerTurn = attr.GetActionPerTurn(),
            m_name = Nickname,
            m_portrait = DB_Character.GetCharacterFieldByID(ID).m_resourceName,
        };

        m_equippedJewelry.ToPassivePack(ref fixData.m_passivePackList);
        // A positive additionalJewelryKey adds one extra jewel's passives on top of the equipped
        // ones; zero or less adds nothing.
        if (additionalJewelryKey > 0)
        {
            Dictionary<short, float> jewelPack = new Dictionary<short, float>();
            JewelryListData.JewelryKeyToPack(additionalJewelryKey, ref jewelPack);
            JewelryListData.ToFixDataPack(jewelPack, ref fixData.m_passivePackList);
        }
        // Must run after every pack is added, since each pack's effect depends on the level total
        // of all packs that share its slot and element.
        fixData.RecomputePassiveEffective();

        return fixData;
    }
}

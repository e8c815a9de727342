/*
 * Holds one player's saved game state and changes it. The state covers identity, energy
 * regeneration, currencies, level, unlocked characters with their deck slots, cards, jewelry,
 * stage progress, the PvP season, friends, mail, device info and progress flags. Newtonsoft.Json
 * serializes the fields marked JsonProperty, and the JsonIgnore properties wrap those fields.
 * Mutators write a field and then raise one of nine change events, each starting as an empty
 * delegate so it can be raised without a null check. UpdateTime is the periodic tick that advances
 * energy, expires friend cooldowns, resets daily stages and closes the PvP season. Characters are
 * addressed by a 32-bit TID that packs the character ID in the high 16 bits and the slot in the
 * low 16.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class PlayerData
{
    /// <summary>
    /// Parameterless constructor used when the object is built empty, as by Clone or the JSON
    /// deserializer. It only sets the ID to 0 and creates the character dictionary, and leaves
    /// every other field to be filled in afterwards.
    /// </summary>
    public PlayerData()
    {
        m_playerID = 0;
        m_characterIDData = new Dictionary<short, CharacterIDData>();
    }

    /// <summary>
    /// Creates a fresh level-1 player with 30 of 30 energy and a new GUID. The first season close
    /// is set to the next Settings.SEASON_REFRESH_DAY weekday. One character is unlocked, and its
    /// slot 1 becomes current and takes the initial nickname.
    /// </summary>
    public PlayerData(uint playerID, short characterID, string initNickname)
    {
        m_playerID = playerID;
        m_playerGuid = System.Guid.NewGuid();
        m_currentEnergy = 30;
        m_maxEnergy = 30;
        m_lastTimeRegen = System.DateTime.UtcNow;
        m_timeAfterRegen = TimeSpan.Zero;
        m_seasonCloseTime = TimeUtility.FindNextDayOfWeek(System.DateTime.UtcNow, Settings.SEASON_REFRESH_DAY);
        m_level = 1;
        m_currentExp = 0;
        m_levelUpExp = DB_Curve.GetLevelUpExp(1);

        m_characterIDData = new Dictionary<short, CharacterIDData>();
        CharacterIDData id_data = new CharacterIDData(characterID);
        m_characterIDData.Add(id_data.ID, id_data);
        // Packs the TID as (ID << 16) + slot. For character ID 3 in slot 1 this gives 196609,
        // which CurrentCharacter later splits back into 3 and 1.
        m_currentCharacterTID = (uint)((id_data.ID << 16) + 1);
        m_currentCharacter = id_data.GetSlotData(1);
        m_currentCharacter.Nickname = initNickname;

        // m_cardLimit stores only the additions made through AddCardLimit. CardLimit adds the
        // curve's base limit when it is read.
        m_cardLimit = 0;
    }

    #region ID

    [JsonProperty]
    protected uint m_playerID;

    [JsonIgnore]
    public uint PlayerID
    {
        get { return m_playerID; }
    }

    [JsonProperty]
    protected System.Guid m_playerGuid;

    [JsonIgnore]
    public System.Guid PlayerGuid
    {
        get { return m_playerGuid; }
    }

    /// <summary>
    /// Starts as an empty string because Clone passes it to string.Copy, which requires a non-null
    /// value.
    /// </summary>
    [JsonProperty]
    protected string m_playerUid = string.Empty;

    [JsonIgnore]
    public string PlayerUid
    {
        get { return m_playerUid; }
        set { m_playerUid = value; }
    }

    #endregion ID

    #region Time

    [JsonProperty]
    protected int m_currentEnergy;

    [JsonProperty]
    protected int m_maxEnergy;

    [JsonProperty]
    protected System.DateTime m_lastTimeRegen;

    [JsonProperty]
    protected TimeSpan m_timeAfterRegen;

    [JsonProperty]
    public System.DateTime m_dayBegin;   // 記錄從哪個時間算起過了一天（玩家起床時間）

    /// <summary>
    /// The energy and regen setters write the field and raise m_evt_TimeChanged without any
    /// clamping, so CurrentEnergy can be set above MaxEnergy.
    /// </summary>
    [JsonIgnore]
    public int CurrentEnergy
    {
        get { return m_currentEnergy; }
        set
        {
            m_currentEnergy = value;
            m_evt_TimeChanged();
        }
    }

    [JsonIgnore]
    public int MaxEnergy
    {
        get { return m_maxEnergy; }
        set
        {
            m_maxEnergy = value;
            m_evt_TimeChanged();
        }
    }

    [JsonIgnore]
    public System.DateTime LastTimeRegen
    {
        get { return m_lastTimeRegen; }
        set
        {
            m_lastTimeRegen = value;
            m_evt_TimeChanged();
        }
    }

    [JsonIgnore]
    public TimeSpan TimeAfterRegen
    {
        get { return m_timeAfterRegen; }
        set
        {
            m_timeAfterRegen = value;
            m_evt_TimeChanged();
        }
    }

    [JsonIgnore]
    public TimeSpan TimeToRegen
    {
        // Remaining time until the next energy point. With a 5-minute regen time and 2 minutes
        // recorded in m_timeAfterRegen, this returns 3 minutes. The cached value is refreshed by
        // UpdateTime only while less than one full interval has passed.
        get { return Settings.ENERGY_REGEN_TIME - m_timeAfterRegen; }
    }

    public void SyncRegenCounter(int energy, TimeSpan timeAfterRegen)
    {
        m_currentEnergy = energy;
        m_timeAfterRegen = timeAfterRegen;
        // Back-dates m_lastTimeRegen by the supplied elapsed time. The next UpdateTime then
        // measures the same progress the caller passed in, which keeps the local counter aligned
        // with the incoming values.
        m_lastTimeRegen = System.DateTime.UtcNow - timeAfterRegen;
        m_evt_TimeChanged();
    }

    /// <summary>
    /// Periodic tick. It turns the time elapsed since m_lastTimeRegen into whole energy points and
    /// keeps the leftover by moving m_lastTimeRegen forward. It also prunes an expired friend-bonus
    /// entry, clears daily stage completions once the day boundary passes, and settles the PvP
    /// season once its close time passes. m_evt_TimeChanged is raised only for energy or
    /// elapsed-second changes.
    /// </summary>
    public void UpdateTime()
    {
        System.DateTime utcNow = System.DateTime.UtcNow;
        TimeSpan duration = utcNow - m_lastTimeRegen;
        bool timeChanged = false;

        if (duration >= Settings.ENERGY_REGEN_TIME)
        {
            // With a 5-minute regen time and 12 minutes elapsed, count is 2 and 2 minutes remain.
            // m_lastTimeRegen then becomes now minus 2 minutes, so the partial interval carries
            // into the next tick.
            int count = (int)(duration.TotalSeconds / Settings.ENERGY_REGEN_TIME.TotalSeconds);
            duration -= TimeSpan.FromTicks(Settings.ENERGY_REGEN_TIME.Ticks * count);
            // Energy grows only while below the maximum and is capped at it: with 28 of 30 and a
            // count of 5, the result is 30. Energy already at or above the maximum is left alone,
            // so overflow from AddEnergy or level-up gains is kept.
            if (m_currentEnergy < m_maxEnergy)
            {
                m_currentEnergy = Utils.Max(Utils.Min(m_currentEnergy + count, m_maxEnergy), m_currentEnergy);
            }
            m_lastTimeRegen = utcNow - duration;
            timeChanged = true;
        }
        else if ((int)duration.TotalSeconds != (int)m_timeAfterRegen.TotalSeconds)
        {
            // Below one full interval, the cached elapsed time is stored only when its
            // whole-second value changes. As a result, this branch raises the event roughly once
            // per second rather than on every tick.
            m_timeAfterRegen = duration;
            timeChanged = true;
        }
        // Removes at most one expired friend-bonus entry per call. The break ends the enumeration
        // right after the removal, so the loop never continues over a changed dictionary. Any
        // other expired entries are handled on later ticks.
        foreach (KeyValuePair<uint, System.DateTime> kvp in m_friendLastUsed)
        {
            if (utcNow - kvp.Value > Settings.FRIEND_BONUS_COOLDOWN)
            {
                m_friendLastUsed.Remove(kvp.Key);
                break;
            }
        }

        // After the day boundary passes, daily stage flags are cleared and the boundary moves to
        // TimeUtility.FindNextDay of the current time.
        if (System.DateTime.UtcNow > m_dayBegin)
        {
            m_dailyStageCompleteMap.Clear();
            m_dayBegin = TimeUtility.FindNextDay(System.DateTime.UtcNow);
        }

        // Once the weekly close time passes, the season is settled through
        // m_pvpData.CloseSeasonAndSettle. Its result is mailed as honor in the stored language.
        // The next close is computed from now, not from the old close time, so a long absence
        // settles only one season per call.
        if(System.DateTime.UtcNow > m_seasonCloseTime){
            SendCloseSeasonReward(m_pvpData.CloseSeasonAndSettle(), m_platformInfo.m_language);
            m_seasonCloseTime = TimeUtility.FindNextDayOfWeek(System.DateTime.UtcNow, Settings.SEASON_REFRESH_DAY);
        }

        if (timeChanged)
        {
            m_evt_TimeChanged();
        }
    }

    /// <summary>
    /// Raises the event only when energy was below the maximum. Energy already above the maximum is
    /// not reduced to it.
    /// </summary>
    public void FillEnergy()
    {
        if (m_currentEnergy < m_maxEnergy)
        {
            m_currentEnergy = m_maxEnergy;
            m_evt_TimeChanged();
        }
    }

    /// <summary>
    /// Adds without a cap, so energy can exceed m_maxEnergy. A negative amount subtracts.
    /// </summary>
    public void AddEnergy(int amount)
    {
        m_currentEnergy += amount;
        m_evt_TimeChanged();
    }

    /// <summary>
    /// Each event in this class starts as an empty anonymous delegate, so raising it with no
    /// subscribers never meets a null reference.
    /// </summary>
    public event DataChangedDelegate m_evt_TimeChanged = new DataChangedDelegate(delegate { });

    #endregion Time

    #region Wallet

    [JsonProperty]
    protected Currency m_currency;

    /// <summary>
    /// Running total of real-money prices recorded by Buy. It has no setter and is increased only
    /// there.
    /// </summary>
    [JsonProperty]
    protected float m_moneySpend;

    /// <summary>
    /// Money and Diamond are views onto m_currency.m_gold and m_currency.m_stone. Each setter
    /// reports the signed change: setting Money from 100 to 150 raises the currency event with (50,
    /// 0).
    /// </summary>
    [JsonIgnore]
    public long Money
    {
        get { return m_currency.m_gold; }
        set
        {
            long old = m_currency.m_gold;
            m_currency.m_gold = value;
            m_evt_CurrencyChanged(value - old, 0);
        }
    }

    [JsonIgnore]
    public int Diamond
    {
        get { return m_currency.m_stone; }
        set
        {
            int old = m_currency.m_stone;
            m_currency.m_stone = value;
            m_evt_CurrencyChanged(0, value - old);
        }
    }

    [JsonIgnore]
    public Currency CurrencyOwned
    {
        get { return m_currency; }
        set
        {
            // Replacing the whole Currency raises one event carrying both deltas. Buy and
            // UnlockCharacterSlotBySpend deduct costs through this setter with -=, so those
            // deductions also notify listeners.
            Currency old = m_currency;
            m_currency = value;
            m_evt_CurrencyChanged(
                value.m_gold - old.m_gold,
                value.m_stone - old.m_stone
                );
        }
    }

    [JsonIgnore]
    public float MoneySpend
    {
        get { return m_moneySpend; }
    }

    public event CurrencyChangedDelegate m_evt_CurrencyChanged = new CurrencyChangedDelegate(delegate { });

    #endregion

    #region ActivityCoin

    [JsonProperty]
    protected ActivityCoinSet m_activityCoin = new ActivityCoinSet();

    [JsonIgnore]
    public ActivityCoinSet ActivityCoinOwned
    {
        get { return m_activityCoin; }
    }

    #endregion ActivityCoin

    #region Level

    [JsonProperty]
    protected int m_level;

    [JsonProperty]
    protected int m_currentExp;

    [JsonProperty]
    protected int m_levelUpExp;

    [JsonIgnore]
    public int Level
    {
        get { return m_level; }
    }

    [JsonIgnore]
    public int CurrentExp
    {
        get
        {
            return m_currentExp;
        }
    }

    [JsonIgnore]
    public int LevelUpExp
    {
        get { return m_levelUpExp; }
    }

    /// <summary>
    /// Adds experience and levels up as many times as it covers, carrying the remainder. With 90 of
    /// 100 and 130 added, exp becomes 220, one level-up leaves 120, and the loop continues against
    /// the new level's requirement. Each level-up resets max energy from the curve and grants that
    /// level's energy through AddEnergy, which may push energy past the new maximum.
    /// </summary>
    public void AddExp(int addedExp)
    {
        m_currentExp += addedExp;
        var oldLevel = m_level;
        // The loop ends only if DB_Curve.GetLevelUpExp returns a positive requirement for each
        // level reached.
        while (m_currentExp >= m_levelUpExp)
        {
            m_currentExp -= m_levelUpExp;
            ++m_level;
            m_levelUpExp = DB_Curve.GetLevelUpExp(m_level);
            m_maxEnergy = DB_Curve.GetMaxEnergy(m_level);
            AddEnergy(DB_Curve.GetLevelUpEnergyGain(m_level));
        }
        // The current character's ID data receives the full added amount, not the leftover. The
        // level event then carries the number of levels gained, which is 0 when none were gained.
        if (CurrentCharacter != null && m_characterIDData.ContainsKey(CurrentCharacter.ID))
        {
            CharacterIDData idData = m_characterIDData[CurrentCharacter.ID];
            idData.AddExp(addedExp);
        }
        m_evt_LevelChanged(m_level - oldLevel);
    }

    public event IntDelegate m_evt_LevelChanged = new IntDelegate(delegate { });

    #endregion Level

    #region Character

    /// <summary>
    /// Not serialized, so it is null after loading. CurrentCharacter rebuilds it from
    /// m_currentCharacterTID on first access.
    /// </summary>
    [JsonIgnore]
    protected CharacterData m_currentCharacter;

    /// <summary>
    /// Packed TID of the current character, with the character ID in the high 16 bits and the slot
    /// in the low 16.
    /// </summary>
    [JsonProperty]
    protected uint m_currentCharacterTID;

    [JsonProperty]
    protected Dictionary<short, CharacterIDData> m_characterIDData;

    [JsonProperty]
    public BonusData m_bonusData = new BonusData();

    [JsonIgnore]
    public CharacterData CurrentCharacter
    {
        get
        {
            // Lazily decodes the TID and caches the slot data: 196610 gives ID 3 and slot 2. If
            // that ID or slot is not unlocked, the cache stays null and the lookup is retried on
            // the next access.
            if (m_currentCharacter == null)
            {
                short id = (short)(m_currentCharacterTID >> 16);
                short slot = (short)(m_currentCharacterTID & 0xFFFF);
                m_currentCharacter = GetUnlockedCharacterData(id, slot);
            }
            return m_currentCharacter;
        }
    }

    [JsonIgnore]
    public CharacterIDData CurrentCharacterIDData
    {
        get
        {
            CharacterIDData data = null;
            // Returns null when the current character's ID has no entry.
            m_characterIDData.TryGetValue((short)(m_currentCharacterTID >> 16), out data);
            return data;
        }
    }

    [JsonIgnore]
    public uint CurrentCharacterTID
    {
        get
        {
            return m_currentCharacterTID;
        }
    }

    public Dictionary<short, CharacterIDData> CharacterIDData
    {
        get{
            return m_characterIDData;
        }
    }

    [JsonIgnore]
    public CharacterData ReinforceData
    {
        get
        {
            // A reinforce TID of 0 means none is set, and both reinforce properties then return
            // null.
            if (m_socialData.m_reinforceTID > 0)
            {
                short id = (short)(m_socialData.m_reinforceTID >> 16);
                short slot = (short)(m_socialData.m_reinforceTID & 0xFFFF);
                return GetUnlockedCharacterData(id, slot);
            }
            return null;
        }
    }

    [JsonIgnore]
    public CharacterIDData ReinforceIDData
    {
        get
        {
            if (m_socialData.m_reinforceTID > 0)
            {
                CharacterIDData data = null;
                m_characterIDData.TryGetValue((short)(m_socialData.m_reinforceTID >> 16), out data);
                return data;
            }
            return null;
        }
    }

    // 用於決定要把哪個角色顯示在朋友介面上
    public void GetFriendUsedData(out CharacterData charData, out CharacterPackData.CharacterType type)
    {
        // Prefers the reinforce character when one is set and resolves to unlocked data. Otherwise
        // it falls back to the current character, and type reports which case applied.
        CharacterData data;
        data = ReinforceData;
        if (data != null)
        {
            charData = data;
            type = CharacterPackData.CharacterType.Reinforce;
        }
        else
        {
            charData = CurrentCharacter;
            type = CharacterPackData.CharacterType.CurrentUsed;
        }
    }

    /// <summary>
    /// These helpers share the TID packing: GetCharacterTIDFromIDSlot(3, 2) returns 196610, and the
    /// two getters split that back into 3 and 2.
    /// </summary>
    public short GetCharacterIDFormTID(uint tid)
    {
        return (short)((tid >> 16));
    }

    public short GetCharacterSlotFormTID(uint tid)
    {
        return (short)((tid & 0xFFFF));
    }

    public uint GetCharacterTIDFromIDSlot(short id, short slot)
    {
        return (uint)((id << 16) + slot);
    }

    public CharacterIDData GetCharacterIDData(short id)
    {
        return m_characterIDData.ContainsKey(id) ? m_characterIDData[id] : null;
    }

    /// <summary>
    /// Points the cache at the chosen slot's data and stores the TID. If that TID was also the
    /// reinforce selection, the reinforce is cleared, so the two selections stay distinct. Raises
    /// the character event.
    /// </summary>
    public void SetCurrentCharacterByIDSlot(short id, short slot)
    {
        uint tid = (uint)((id << 16) + slot);
        if (m_characterIDData.ContainsKey(id))
        {
            CharacterIDData ch_id = m_characterIDData[id];
            CharacterData data = ch_id.GetSlotData(slot);
            if (data != null)
            {
                m_currentCharacter = data;
            }
        }

        if (m_socialData.m_reinforceTID == tid)
        {
            m_socialData.SetReinForce(0);
        }
        m_currentCharacterTID = tid;
        m_evt_CharacterChanged();
    }

    public CharacterData GetUnlockedCharacterData(short id, short slot)
    {
        if (m_characterIDData.ContainsKey(id))
        {
            CharacterIDData data = m_characterIDData[id];
            return data.GetSlotData(slot);
        }
        return null;
    }

    /// <summary>
    /// The character ID must already be unlocked; otherwise GetCharacterIDData returns null and the
    /// call fails on it. When AddSlotData yields a slot, its deck gets only the initial-deck cards
    /// the player already owns (the intersection with the collection). Deck totals are then
    /// recomputed and the cost is deducted. When AddSlotData yields null, nothing is charged.
    /// </summary>
    public void UnlockCharacterSlotBySpend(short id, short slot, Currency cost)
    {
        CharacterIDData idData = GetCharacterIDData(id);
        CharacterData data = idData.AddSlotData(slot);
        if (data != null)
        {
            CharacterField charField = DB_Character.CharacterMap[id];
            DeckData intersection = m_cardCollection.FindIntersectionWith(charField.m_initDeck);
            data.Deck.Add(intersection);
            RecomputeCardInDecks();
            CurrencyOwned -= cost;
        }
    }

    /// <summary>
    /// Unlocking a new ID charges the cost directly on m_currency. It grants the full initial deck
    /// to both the collection and slot 1, raises the card limit by the deck's card count, and
    /// recomputes deck totals. The currency event is raised by hand at the end with the negated
    /// cost. An ID already owned returns early with no charge and no event.
    /// </summary>
    public void UnlockCharacterIDBySpend(short id, Currency cost)
    {
        if (m_characterIDData.ContainsKey(id))
            return;
        else
        {
            m_currency -= cost;
            var idData = new CharacterIDData(id);
            m_characterIDData.Add(id, idData);
            CharacterField charField = DB_Character.CharacterMap[id];
            AddCardByDeck(charField.m_initDeck);
            idData.GetSlotData(1).Deck.Add(charField.m_initDeck);
            AddCardLimit(charField.m_initDeck.m_count);
            RecomputeCardInDecks();
        }

        m_evt_CurrencyChanged(-cost.m_gold, -cost.m_stone);
    }

    public void GetIDSlotFromTID(uint tid, out short id, out short slot)
    {
        id = (short)(tid >> 16);
        slot = (short)(tid & 0xFFFF);
    }

    /// <summary>
    /// Same grant as UnlockCharacterIDBySpend, but with no cost, and the character is looked up
    /// through DB_Character.GetCharacterFieldByID. Returns false and changes nothing for an ID
    /// already owned. ReceiveItem calls this for character attachments.
    /// </summary>
    private bool UnlockCharacterForFree(short id)
    {
        if (m_characterIDData.ContainsKey(id))
        {
            return false;
        }

        var idData = new CharacterIDData(id);
        m_characterIDData.Add(id, idData);
        CharacterField charField = DB_Character.GetCharacterFieldByID(id);
        AddCardByDeck(charField.m_initDeck);
        idData.GetSlotData(1).Deck.Add(charField.m_initDeck);
        AddCardLimit(charField.m_initDeck.m_count);
        RecomputeCardInDecks();
        return true;
    }

    /// <summary>
    /// Sums unlocked slots over all IDs, so two IDs with 2 and 1 slots count as 3 characters.
    /// </summary>
    public int GetUnlockedCharacterCount()
    {
        int count = 0;
        foreach (KeyValuePair<short, CharacterIDData> kvp in m_characterIDData)
        {
            count += kvp.Value.GetUnlockedSlot();
        }
        return count;
    }

    public event DataChangedDelegate m_evt_CharacterChanged = new DataChangedDelegate(delegate { });

    #endregion Character

    #region Card

    [JsonProperty]
    protected DeckData m_cardCollection = new DeckData();

    [JsonProperty]
    protected DeckData m_cardInDecks = new DeckData();

    [JsonProperty]
    protected int m_cardLimit;

    [JsonIgnore]
    public DeckData CardCollection
    {
        get { return m_cardCollection; }
        set { m_cardCollection = value; }
    }

    [JsonIgnore]
    public DeckData CardInDecks
    {
        get { return m_cardInDecks; }
        set { m_cardInDecks = value; }
    }

    [JsonIgnore]
    public int CardLimit
    {
        // With a curve base of 50 and 20 added through AddCardLimit, this reads 70.
        get { return m_cardLimit + DB_Curve.GetInitCardLimit(); }
    }

    public void AddCardLimit(int added)
    {
        m_cardLimit += added;
        m_evt_LimitChanged();
    }

    /// <summary>
    /// Rebuilds the total of cards placed in decks by merging every unlocked slot's deck. Slots are
    /// read as 1 through GetUnlockedSlot(), so unlocked slots must be numbered contiguously from 1.
    /// It has to run after any deck edit, which CommitDeck and the unlock methods do.
    /// </summary>
    public void RecomputeCardInDecks()
    {
        m_cardInDecks.Clear();
        foreach(KeyValuePair<short, CharacterIDData> kvp in m_characterIDData){
            for(short i = 0, cnt = kvp.Value.GetUnlockedSlot(); i < cnt; i ++){
                m_cardInDecks.Merge(kvp.Value.GetSlotData((short)(i + 1)).Deck);
            }
        }
    }

    /// <summary>
    /// Counts copies of one card across the same slots RecomputeCardInDecks walks. The count is
    /// computed directly from the decks, not read from m_cardInDecks.
    /// </summary>
    public int GetCardInDecks(int cardID)
    {
        int num = 0;
        foreach(KeyValuePair<short, CharacterIDData> kvp in m_characterIDData){
            for(short i = 0, cnt = kvp.Value.GetUnlockedSlot(); i < cnt; i ++){
                num += kvp.Value.GetSlotData((short)(i + 1)).Deck.GetCount(cardID);
            }
        }
        return num;
    }

    /// <summary>
    /// Adds the deck's cards to the collection and marks each card ID in it as collected in
    /// m_collectedCards.
    /// </summary>
    public void AddCardByDeck(DeckData addedDeck)
    {
        m_cardCollection.Add(addedDeck);
        foreach (KeyValuePair<int, int> pair in addedDeck.m_cardIDMap)
        {
            m_collectedCards.AddKey(pair.Key);
        }
    }

    public void AddCardByList(List<int> cardList)
    {
        m_cardCollection.AddIDList(cardList);
        AddCollectedCard(cardList);
    }

    public void AddCard(int cardID)
    {
        m_cardCollection.AddID(cardID);
        m_collectedCards.AddKey(cardID);
    }

    /// <summary>
    /// Only marks IDs as collected; it does not change card counts in the collection.
    /// </summary>
    public void AddCollectedCard(List<int> cardList)
    {
        foreach (int cardID in cardList)
        {
            m_collectedCards.AddKey(cardID);
        }
    }

    public event DataChangedDelegate m_evt_LimitChanged = new DataChangedDelegate(delegate { });

    #endregion Card

    #region Jewelry

    [JsonProperty]
    protected JewelryData m_jewelryCollection = new JewelryData();

    [JsonIgnore]
    public JewelryData JewelryCollection
    {
        get { return m_jewelryCollection; }
        set { m_jewelryCollection = value; }
    }

    [JsonIgnore]
    public int JewelryLimit
    {
        // Derived from the player level on each read rather than stored.
        get { return DB_Curve.GetJewelryLimitBylevel(m_level); }
    }

    /// <summary>
    /// Builds a fresh JewelryData of everything equipped across all unlocked slots, plus the PvP
    /// medal when its key is non-zero.
    /// </summary>
    public JewelryData GetEquippedJewelry()
    {
        JewelryData result = new JewelryData();
        foreach (KeyValuePair<short, CharacterIDData> kvp in m_characterIDData)
        {
            for (short i = 0, cnt = kvp.Value.GetUnlockedSlot(); i < cnt; i++)
            {
                result.Merge(kvp.Value.GetSlotData((short)(i + 1)).EquippedJewelry);
            }
        }
        if (m_pvpData != null && m_pvpData.EquippedJewelry != 0)
        {
            result.AddJewelry(m_pvpData.EquippedJewelry);
        }
        return result;
    }

    /// <summary>
    /// Swaps origKey for newKey in every slot whose list holds more than index copies of origKey;
    /// with index 1, only slots holding at least two copies change. The PvP medal is a single key,
    /// so it is swapped only when index is 0.
    /// </summary>
    public void UpdateEquipment(int origKey, int index, int newKey)
    {
        foreach (KeyValuePair<short, CharacterIDData> kvp in m_characterIDData)
        {
            for (short i = 0, cnt = kvp.Value.GetUnlockedSlot(); i < cnt; i++)
            {
                short slot = (short)(i + 1);
                JewelryListData list = kvp.Value.GetSlotData(slot).EquippedJewelry;
                if (index < list.GetCount(origKey))
                {
                    list.Replace(origKey, newKey);
                }
            }
        }
        if (index == 0 && m_pvpData.EquippedJewelry == origKey)
        {
            m_pvpData.EquippedJewelry = newKey;
        }
    }

    #endregion Jewelry

    #region Stage

    /// <summary>
    /// Maps stage ID to the number of times it has been completed.
    /// </summary>
    [JsonProperty]
    protected Dictionary<int, int> m_stageCompleteMap = new Dictionary<int, int>();

    [JsonIgnore]
    public Dictionary<int, int> StageCompleteMap
    {
        get { return m_stageCompleteMap; }
    }

    /// <summary>
    /// Maps daily group ID to whether it was completed today. UpdateTime clears it at the day
    /// boundary.
    /// </summary>
    [JsonProperty]
    protected Dictionary<int, bool> m_dailyStageCompleteMap = new Dictionary<int, bool>();

    /// <summary>
    /// Increments the stage's completion count, starting it at 1 on first completion. For a daily
    /// stage it also marks the stage's group as done today.
    /// </summary>
    public void CompleteStage(StageData stage)
    {
        int stageID = stage.m_id;
        if (m_stageCompleteMap.ContainsKey(stageID))
        {
            m_stageCompleteMap[stageID]++;
        }
        else
        {
            m_stageCompleteMap.Add(stageID, 1);
        }
        if (stage.m_daily)
        {
            m_dailyStageCompleteMap[stage.GetDailyGroupID()] = true;
        }
        m_evt_StageChanged();
    }

    public bool GetStageCompleted(int stageID)
    {
        // True only for a recorded count above 0.
        return m_stageCompleteMap.ContainsKey(stageID) ? m_stageCompleteMap[stageID] > 0 : false;
    }

    [JsonIgnore]
    public Dictionary<int, bool> DailyStageCompleteMap
    {
        get { return m_dailyStageCompleteMap; }
    }

    public event DataChangedDelegate m_evt_StageChanged = new DataChangedDelegate(delegate { });

    #endregion Stage

    #region Pvp

    [JsonProperty]
    public PvPData m_pvpData = new PvPData();

    [JsonProperty]
    public System.DateTime m_seasonCloseTime;

    [JsonIgnore]
    public CharacterIDData FightingCharacterIDData
    {
        get
        {
            // A FightCharTID of 0 means no defender and returns null. A non-zero TID whose ID is
            // not in the dictionary makes the indexer throw KeyNotFoundException.
            uint tid = m_pvpData.FightCharTID;
            if(tid == 0) return null;
            short id = (short)(tid >> 16);
            return m_characterIDData[id];
        }
    }

    [JsonIgnore]
    public CharacterData FightingCharacterData
    {
        get
        {
            uint tid = m_pvpData.FightCharTID;
            if(tid == 0) return null;
            short id = (short)(tid >> 16);
            short slot = (short)(tid&0xffff);
            return m_characterIDData[id].GetSlotData(slot);
        }
    }

    /// <summary>
    /// Sets the PvP defender. A score still at 0 is raised to the curve's initial score, so a
    /// first-time defender starts from that value.
    /// </summary>
    public void SetDefender(uint tid)
    {
        m_pvpData.FightCharTID = tid;

        if (m_pvpData.m_score == 0)
        {
            m_pvpData.m_score = DB_Curve.GetInitialScore();
        }
    }

    /// <summary>
    /// Returns null when no defender is set. Otherwise it packs cloned character and PvP data with
    /// the character's level and the regen timestamp.
    /// </summary>
    public CharacterPackData GetCharacterPvPData()
    {
        CharacterData data = FightingCharacterData;
        if (data == null)
        {
            return null;
        }
        return new CharacterPackData()
        {
            m_characterData = data.Clone(),
            m_playerID = PlayerID,
            m_type = CharacterPackData.CharacterType.Defender,
            m_level = GetCharacterIDData(data.ID).Level,
            m_pvpData = m_pvpData.Clone(),
            m_lastTimeRegen = LastTimeRegen
        };
    }

    #endregion Pvp

    #region Collection

    [JsonProperty]
    public CollectionData m_collectedCards = new CollectionData();

    [JsonProperty]
    public CollectionData m_rewardedCards = new CollectionData();

    #endregion Collection

    #region Friend

    /// <summary>
    /// Starts at 30 and is raised by AddFriendLimit, which Friend attachments call.
    /// </summary>
    [JsonProperty]
    protected int m_friendLimit = 30;

    [JsonProperty]
    protected List<uint> m_friendList = new List<uint>();

    [JsonIgnore]
    public int FriendLimit
    {
        get { return m_friendLimit; }
    }

    [JsonIgnore]
    public List<uint> FriendList
    {
        get { return m_friendList; }
        // Stores a copy of the given list rather than the caller's instance; null stays null.
        set { m_friendList = value == null ? null : new List<uint>(value); }
    }

    [JsonProperty]
    protected List<uint> m_friendRequestList = new List<uint>();

    [JsonIgnore]
    public List<uint> FriendRequestList
    {
        get { return m_friendRequestList; }
        set { m_friendRequestList = value == null ? null : new List<uint>(value); }
    }

    public void AddFriendLimit(int count)
    {
        m_friendLimit += count;
    }

    public void AddFriend(uint friendID)
    {
        m_friendList.Add(friendID);
        m_evt_FriendChanged();
    }

    /// <summary>
    /// List.Remove drops only the first matching entry, and the event is raised only when something
    /// was removed.
    /// </summary>
    public bool RemoveFriend(uint friendID)
    {
        bool ret = m_friendList.Remove(friendID);
        if (ret)
        {
            m_evt_FriendChanged();
        }
        return ret;
    }

    public void AddFriendRequestList(uint friendID)
    {
        m_friendRequestList.Add(friendID);
        m_evt_FriendChanged();
    }

    public bool RemoveFriendRequestList(uint friendID)
    {
        bool ret = m_friendRequestList.Remove(friendID);
        if (ret)
        {
            m_evt_FriendChanged();
        }
        return ret;
    }

    /// <summary>
    /// Replaces the friend list with the pack player IDs in pack order and raises one event.
    /// </summary>
    public void RefreshFriendListFromPack(List<CharacterPackData> packData)
    {
        m_friendList.Clear();
        foreach (CharacterPackData pack in packData)
        {
            m_friendList.Add(pack.m_playerID);
        }
        m_evt_FriendChanged();
    }

    public void RefreshFriendRequestListFromPack(List<CharacterPackData> packData)
    {
        m_friendRequestList.Clear();
        foreach (CharacterPackData pack in packData)
        {
            m_friendRequestList.Add(pack.m_playerID);
        }
        m_evt_FriendChanged();
    }

    /// <summary>
    /// Friend ID to the last time that friend's bonus was used. HasBonus compares it with
    /// FRIEND_BONUS_COOLDOWN, and UpdateTime prunes expired entries.
    /// </summary>
    [JsonProperty]
    protected Dictionary<uint, System.DateTime> m_friendLastUsed = new Dictionary<uint, DateTime>();

    /// <summary>
    /// Inserts or overwrites the time. The time is supplied by the caller, not read from the clock
    /// here.
    /// </summary>
    public void UseFriendWithBonus(uint friendID, DateTime time)
    {
        if (!m_friendLastUsed.ContainsKey(friendID))
        {
            m_friendLastUsed.Add(friendID, time);
        }
        else
        {
            m_friendLastUsed[friendID] = time;
        }
    }

    public bool GetLastUsedTime(uint friendID, out DateTime time)
    {
        return m_friendLastUsed.TryGetValue(friendID, out time);
    }

    /// <summary>
    /// The player's own ID and non-friends never give the bonus. A friend with no recorded use
    /// gives it; otherwise it is available again only once more than FRIEND_BONUS_COOLDOWN has
    /// passed since the stored time.
    /// </summary>
    public bool HasBonus(uint friendID)
    {
        if(friendID == m_playerID) return false;
        if(!m_friendList.Contains(friendID)) return false;
        DateTime time;
        if (GetLastUsedTime(friendID, out time))
        {
            return (System.DateTime.UtcNow - time) > Settings.FRIEND_BONUS_COOLDOWN;
        }
        return true;
    }

    [JsonProperty]
    protected SocialData m_socialData = new SocialData();

    [JsonIgnore]
    public SocialData SocialData
    {
        get { return m_socialData; }
    }

    public event DataChangedDelegate m_evt_FriendChanged = new DataChangedDelegate(delegate { });

    #endregion Friend

    #region Mail

    [JsonProperty]
    protected List<Mail> m_mailList = new List<Mail>();

    [JsonIgnore]
    public List<Mail> MailList
    {
        get { return m_mailList; }
        set
        {
            m_mailList = value;
            m_evt_MailChanged();
        }
    }

    /// <summary>
    /// Applies one attachment by type, with m_param as the amount or ID. Money and Stone go through
    /// the property setters, so the currency event fires. Energy fills to the maximum and ignores
    /// m_param, while Power adds m_param uncapped. The mail event is raised after every call,
    /// including for types not listed.
    /// </summary>
    public void ReceiveItem(Attachment item)
    {
        switch (item.m_type)
        {
            case ItemType.Card:
                AddCard(item.m_param);
                break;
            case ItemType.Money:
                Money += item.m_param;
                break;
            case ItemType.Stone:
                Diamond += item.m_param;
                break;
            case ItemType.Honor:
                m_pvpData.Honor += item.m_param;
                break;
            case ItemType.Jewelry:
                m_jewelryCollection.AddJewelry(item.m_param);
                break;
			case ItemType.Energy:
				FillEnergy();
				break;
            case ItemType.Backpack:
                AddCardLimit(item.m_param);
                break;
            case ItemType.Friend:
                AddFriendLimit(item.m_param);
                break;
            case ItemType.Character:
                UnlockCharacterForFree((short)item.m_param);
                break;
            case ItemType.Exp:
                AddExp(item.m_param);
                break;
            case ItemType.Power:
                AddEnergy(item.m_param);
                break;
        }
        m_evt_MailChanged();
    }

    /// <summary>
    /// Honor below 1 produces a no-reward mail with no attachment. Otherwise the mail carries an
    /// Honor attachment that ReceiveItem would add to m_pvpData.Honor.
    /// </summary>
    public void SendCloseSeasonReward(int honor, Settings.Language language)
    {
        Mail mail = null;
        if(honor < 1){
            mail = new Mail(){
                m_title = ServerString.GetLocalizationString(ServerString.Content.NOREWARD_TITLE, language),
                m_info = ServerString.GetLocalizationString(ServerString.Content.NOREWARD_INFO, language),
                m_reveiveDate = System.DateTime.UtcNow,
                m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME
            };
        }else{
            mail = new Mail(){
                m_title = ServerString.GetLocalizationString(ServerString.Content.REWARD_TITLE, language),
                m_info = ServerString.GetLocalizationString(ServerString.Content.REWARD_INFO, language),
                m_reveiveDate = System.DateTime.UtcNow,
                m_limitTime = Settings.MAIL_DEFAULT_KEEP_TIME,
                m_attachment = new Attachment(){
                    m_type = ItemType.Honor,
                    m_param = honor
                }
            };
        }
        m_mailList.Add(mail);
        m_evt_MailChanged();
    }

    public event DataChangedDelegate m_evt_MailChanged = new DataChangedDelegate(delegate { });

    #endregion Mail

    // 汇总

    public void ChangeNickname(string nickname)
    {
        // Renames only the current character, so CurrentCharacter must resolve to unlocked data.
        CurrentCharacter.Nickname = nickname;
        m_evt_CharacterChanged();
    }

    /// <summary>
    /// Accepts the deck only if its elemental needs fit the current character's talent-derived
    /// capacity and its card count is within the carry limit. On success the deck is copied into
    /// the current character and deck totals are recomputed. On failure nothing changes.
    /// </summary>
    public bool CommitDeck(DeckData deckData)
    {
        CharacterAttribute attribute = CurrentCharacter.ConvertTalentToAttribute(null);
        if (deckData.GetElementalCapacity().LessOrEqualThan(attribute.GetElementalCapacity()) &&
            deckData.RecomputeCount() <= attribute.GetCarryLimit())
        {
            CurrentCharacter.Deck.CloneFrom(deckData);
            RecomputeCardInDecks();
            return true;
        }
        return false;
    }

    public bool CommitEquippedJewelry(JewelryListData jewelryListData)
    {
        // Every piece must be owned and accepted by the current character. A clone is stored
        // rather than the caller's object.
        if (jewelryListData.IsSubsetOf(JewelryCollection) &&
            CurrentCharacter.IsAvailable(jewelryListData))
        {
            CurrentCharacter.EquippedJewelry = jewelryListData.Clone();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Key 0 unequips the medal. Otherwise the key must be owned, and its ID from
    /// JewelryData.GetIDFromKey must map to a DB_Jewelry entry whose slot is PS_Medal. Any failed
    /// check leaves the medal unchanged and returns false.
    /// </summary>
    public bool CommitEquippedMedal(int key)
    {
        if (key == 0)
        {
            m_pvpData.EquippedJewelry = 0;
            return true;
        }
        if (JewelryCollection.m_jewelryMap.ContainsKey(key))
        {
            short id = JewelryData.GetIDFromKey(key);
            if (DB_Jewelry.JewelryMap.ContainsKey(id))
            {
                JewelryField jewelryField = DB_Jewelry.JewelryMap[id];
                if (jewelryField.m_equipSlot == PassiveSlot.PS_Medal)
                {
                    m_pvpData.EquippedJewelry = key;
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Fails if any of gold, stone or honor is short, or if an activity-coin price exceeds the
    /// player's balance of that coin type.
    /// </summary>
    public bool CanBuy(GoodsData goodsData)
    {
        if (goodsData.m_priceGold > m_currency.m_gold ||
            goodsData.m_priceStone > m_currency.m_stone ||
            goodsData.m_priceHonor > m_pvpData.Honor)
        {
            return false;
        }
        if (goodsData.m_activityCoin != null &&
            m_activityCoin.Get(goodsData.m_activityCoin.m_coinType) < goodsData.m_activityCoin.m_amount)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Buy performs no affordability check of its own; CanBuy holds that test. It records any
    /// real-money price and deducts gold and stone through CurrencyOwned, which raises the currency
    /// event. It then deducts honor and activity coins and grants the item through ReceiveItem.
    /// </summary>
    public void Buy(GoodsData goodsData)
    {
        if (goodsData.m_priceMoney > 0)
        {
            m_moneySpend += goodsData.m_priceMoney;
        }
        CurrencyOwned -= new Currency(goodsData.m_priceGold, goodsData.m_priceStone);
        m_pvpData.Honor -= goodsData.m_priceHonor;
        if (goodsData.m_activityCoin != null)
        {
            m_activityCoin.Spend(goodsData.m_activityCoin);
        }
        Attachment item = goodsData.m_item;
        ReceiveItem(item);
    }

    #region Platform

    [JsonProperty]
    protected PlatformInfo m_platformInfo = new PlatformInfo();

    [JsonIgnore]
    public PlatformInfo PlatformInfo
    {
        get { return m_platformInfo; }
    }

    public bool SetPlatformInfo(PlatformInfo info)
    {
        // Convenience overload that passes the stored fields through without splitting.
        return SetPlatformInfo(info.m_platform, info.m_model, info.m_OSVersion, false, info.m_language);
    }

    /// <summary>
    /// Updates each stored field that differs and returns whether anything changed. With split, the
    /// model keeps its first and last space-separated words joined without a space, so "A B C"
    /// becomes "AC". OSVersion becomes its third word, so it needs at least three words.
    /// </summary>
    public bool SetPlatformInfo(PlatformInfo.Platform platform, string model, string OSVersion, bool split = false, Settings.Language language = Settings.Language.zhTW)
    {
        bool isChanged = false;
        if (split)
        {
            string[] strs = model.Split(' ');
            model = strs[0] + strs[strs.Length - 1];

            strs = OSVersion.Split(' ');
            OSVersion = strs[2];
        }

        if (m_platformInfo.m_platform != platform)
        {
            m_platformInfo.m_platform = platform;
            isChanged = true;
        }

        if (m_platformInfo.m_language != language)
        {
            m_platformInfo.m_language = language;
            isChanged = true;
        }

        // A stored null is always replaced, even by an empty value. Once a value is stored, an
        // empty incoming value never overwrites it.
        if (m_platformInfo.m_model == null || (!string.IsNullOrEmpty(model) && !m_platformInfo.m_model.Equals(model)))
        {
            m_platformInfo.m_model = model;
            isChanged = true;
        }

        if (m_platformInfo.m_OSVersion == null || (!string.IsNullOrEmpty(OSVersion) && !m_platformInfo.m_OSVersion.Equals(OSVersion)))
        {
            m_platformInfo.m_OSVersion = OSVersion;
            isChanged = true;
        }
        return isChanged;
    }

    #endregion Platform

    #region Flag

    /// <summary>
    /// Bits 0 to 5 are the tutorial steps; Basic equals 7 and covers steps 0 to 2, and All equals
    /// 63. Bits 8 to 26 hold the 19 director flags. Bits 29 and 30 stand alone. The composite
    /// values act as masks for the getters below.
    /// </summary>
    [System.Flags]
    public enum Flags
    {
        PF_Tutorial_0_Complete = 1,
        PF_Tutorial_1_Complete = PF_Tutorial_0_Complete << 1,
        PF_Tutorial_2_Complete = PF_Tutorial_1_Complete << 1,
        PF_Tutorial_Basic_Complete = PF_Tutorial_0_Complete | PF_Tutorial_1_Complete | PF_Tutorial_2_Complete,
        PF_Tutorial_3_Complete = PF_Tutorial_2_Complete << 1,
        PF_Tutorial_4_Complete = PF_Tutorial_3_Complete << 1,
        PF_Tutorial_5_Complete = PF_Tutorial_4_Complete << 1,
        PF_Tutorial_All_Complete = PF_Tutorial_0_Complete | PF_Tutorial_1_Complete | PF_Tutorial_2_Complete |
        PF_Tutorial_3_Complete | PF_Tutorial_4_Complete | PF_Tutorial_5_Complete,
        PF_Tutorial_All = PF_Tutorial_All_Complete,

        PF_Director_Start = 1 << 8,
        PF_Director_Talent = PF_Director_Start << 1,
        PF_Director_Deck = PF_Director_Talent << 1,
        PF_Director_Draw = PF_Director_Deck << 1,
        PF_Director_1v2 = PF_Director_Draw << 1,
        PF_Director_Arena = PF_Director_1v2 << 1,
        PF_Director_Boss = PF_Director_Arena << 1,
        PF_Director_Collection = PF_Director_Boss << 1,
        PF_Director_Character = PF_Director_Collection << 1,
        PF_Director_Jewelry = PF_Director_Character << 1,
        PF_Director_Loot = PF_Director_Jewelry << 1,
        PF_Director_Advance = PF_Director_Loot << 1,
        PF_Director_Intro = PF_Director_Advance << 1,
        PF_Director_Chat = PF_Director_Intro << 1,
        PF_Director_Reinforce = PF_Director_Chat << 1,
        PF_Director_Dead1 = PF_Director_Reinforce << 1,
        PF_Director_Dead2 = PF_Director_Dead1 << 1,
        PF_Director_DrawJewelry = PF_Director_Dead2 << 1,
        PF_Director_Wheel = PF_Director_DrawJewelry << 1,
        PF_Director_All = PF_Director_Start | PF_Director_Talent | PF_Director_Deck | PF_Director_Draw |
        PF_Director_1v2 | PF_Director_Arena | PF_Director_Boss | PF_Director_Collection |
        PF_Director_Character | PF_Director_Jewelry | PF_Director_Loot | PF_Director_Advance |
        PF_Director_Intro | PF_Director_Chat | PF_Director_Reinforce | PF_Director_Dead1 | PF_Director_Dead2 | PF_Director_DrawJewelry | PF_Director_Wheel,

        PF_HasInviteReward = 1 << 29,
        PF_HasBinding = 1 << 30,
    }

    [JsonProperty]
    protected Flags m_playerFlags;

    public int GetTutorialFlag()
    {
        // Flags of 0x107 give 7 here, and GetDirectorFlag gives 256 for the same value.
        return (int)(m_playerFlags) & (int)Flags.PF_Tutorial_All_Complete;
    }

    public bool HasFlag(Flags flag)
    {
        // Requires every bit of the argument, so PF_Tutorial_Basic_Complete tests true only once
        // steps 0, 1 and 2 are all set.
        return (m_playerFlags & flag) == flag;
    }

    public void SetFlag(Flags flag)
    {
        // Only adds bits; nothing in this class clears a flag.
        m_playerFlags |= flag;
        m_evt_FlagChanged();
    }

    public int GetDirectorFlag()
    {
        return (int)(m_playerFlags) & (int)Flags.PF_Director_All;
    }

    public event DataChangedDelegate m_evt_FlagChanged = new DataChangedDelegate(delegate { });

    #endregion Flag

    #region Inviter

    [JsonProperty]
    protected short m_inviteAmount;

    [JsonProperty]
    protected uint m_inviterID;

    [JsonIgnore]
    public uint InviterID
    {
        get { return m_inviterID; }
    }

    public bool AddInviteAmount()
    {
        // Counts invites up to 25. Later calls return false and leave the count at 25.
        if (m_inviteAmount < 25)
        {
            ++m_inviteAmount;
            return true;
        }
        return false;
    }

    public bool SetInviterID(uint inviterID)
    {
        // The inviter can be set once, to a non-zero ID. Later calls, and 0, return false.
        if (inviterID > 0 && m_inviterID == 0)
        {
            m_inviterID = inviterID;
            return true;
        }
        return false;
    }

    #endregion Inviter

    public void InvalidateState()
    {
        // Raises every change event with zero deltas, so listeners can refresh from the current
        // values without any state changing.
        m_evt_TimeChanged();
        m_evt_CurrencyChanged(0, 0);
        m_evt_LevelChanged(0);
        m_evt_CharacterChanged();
        m_evt_LimitChanged();
        m_evt_StageChanged();
        m_evt_FlagChanged();
        m_evt_MailChanged();
        m_evt_FriendChanged();
    }

    public void ClearDataChangedDelegate()
    {
        // Drops all subscribers by replacing each event with a fresh empty delegate, keeping every
        // event non-null.
        m_evt_TimeChanged = new DataChangedDelegate(delegate { });
        m_evt_CurrencyChanged = new CurrencyChangedDelegate(delegate { });
        m_evt_LevelChanged = new IntDelegate(delegate { });
        m_evt_CharacterChanged = new DataChangedDelegate(delegate { });
        m_evt_LimitChanged = new DataChangedDelegate(delegate { });
        m_evt_StageChanged = new DataChangedDelegate(delegate { });
        m_evt_FlagChanged = new DataChangedDelegate(delegate { });
        m_evt_MailChanged = new DataChangedDelegate(delegate { });
        m_evt_FriendChanged = new DataChangedDelegate(delegate { });
    }

    /// <summary>
    /// Builds a copy through the parameterless constructor, copying value fields and cloning
    /// collections and sub-objects field by field. Events are not copied, so the copy starts with
    /// no subscribers.
    /// </summary>
    public PlayerData Clone()
    {
        PlayerData player = new PlayerData();
        player.m_playerID = m_playerID;
        player.m_playerGuid = m_playerGuid;
        player.m_playerUid = string.Copy(m_playerUid);
        player.m_currentEnergy = m_currentEnergy;
        player.m_maxEnergy = m_maxEnergy;
        player.m_lastTimeRegen = m_lastTimeRegen;
        player.m_timeAfterRegen = m_timeAfterRegen;
        player.m_dayBegin = m_dayBegin;
        player.m_currency = m_currency;
        player.m_moneySpend = m_moneySpend;
        player.m_activityCoin = m_activityCoin.Clone();
        player.m_level = m_level;
        player.m_currentExp = m_currentExp;
        player.m_levelUpExp = m_levelUpExp;

        player.m_currentCharacterTID = m_currentCharacterTID;
        player.m_characterIDData = new Dictionary<short, CharacterIDData>();
        foreach (KeyValuePair<short, CharacterIDData> kvp in m_characterIDData)
        {
            CharacterIDData c = kvp.Value.Clone();
            player.m_characterIDData.Add(kvp.Key, c);
        }
        // Reselects the current character on the copy so its cache points at the copy's cloned
        // slot data. This step runs before m_socialData is copied, so the reinforce check inside
        // sees the copy's default SocialData. The current character must resolve here, and reading
        // it may also fill this player's own cache.
        player.SetCurrentCharacterByIDSlot(CurrentCharacter.ID, CurrentCharacter.Slot);
        player.m_cardCollection = m_cardCollection.Clone();
        player.m_cardInDecks = m_cardInDecks.Clone();
        player.m_cardLimit = m_cardLimit;
        player.m_jewelryCollection = m_jewelryCollection.Clone();
        player.m_stageCompleteMap = new Dictionary<int, int>(m_stageCompleteMap);
        player.m_dailyStageCompleteMap = new Dictionary<int, bool>(m_dailyStageCompleteMap);
        player.m_pvpData = m_pvpData.Clone();
        player.m_seasonCloseTime = m_seasonCloseTime;
        player.m_collectedCards = m_collectedCards.Clone();
        player.m_rewardedCards = m_rewardedCards.Clone();

        player.m_friendLimit = m_friendLimit;
        player.m_friendList = new List<uint>(m_friendList);
        player.m_friendRequestList = new List<uint>(m_friendRequestList);
        player.m_friendLastUsed = new Dictionary<uint, DateTime>(m_friendLastUsed);
        player.m_socialData = m_socialData.Clone();
        player.m_mailList = new List<Mail>();
        foreach (var mail in m_mailList)
        {
            player.m_mailList.Add(mail.Clone());
        }
        player.m_platformInfo = m_platformInfo.Clone();
        player.m_playerFlags = m_playerFlags;
        player.m_inviteAmount = m_inviteAmount;
        player.m_inviterID = m_inviterID;
        player.m_bonusData = m_bonusData.Clone();
        return player;
    }
}

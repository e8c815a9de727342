/*
 * Character table: deserializes an id-keyed map of CharacterField records and keeps only those
 * whose destination flags overlap a requested mask. It also keeps a fixed list of race names whose
 * index is the race ID. Both InitializeDB overloads clear the tables, refill the race list and
 * then filter the loaded map, so the race list is filled even when no character data loads.
 * CharacterField maps unlock slots 1 to 5 to their costs.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;

/// <summary>
/// 角色属性表
/// </summary>

#region data structure
public class CharacterField {
    public short m_id;
    public short m_raceID;
    public string m_name;
    public string m_introduction;
    public CharacterAttribute m_initAttribute;
    public short m_unlockedLevel;
    public Currency m_unlockCost_1;
    public Currency m_unlockCost_2;
    public Currency m_unlockCost_3;
    public Currency m_unlockCost_4;
    public Currency m_unlockCost_5;
    public bool m_hidden;
    public TalentTree m_talentTree = new TalentTree();
    public float m_portraitOffset = -100f;
    public DeckData m_initDeck = new DeckData();
    public string m_resourceName;
    /// <summary>
    /// Compared with the mask passed to InitializeDB; a record whose flags share no bit with it is
    /// dropped.
    /// </summary>
    public Settings.GameDests m_dests = Settings.GameDests.Default;

    /// <summary>
    /// Slots outside 1–5 return a new default Currency instead of failing, and a fresh one is made
    /// on each call.
    /// </summary>
    public Currency GetUnlockCost(int slot) {
        switch (slot) {
            case 1: return m_unlockCost_1;
            case 2: return m_unlockCost_2;
            case 3: return m_unlockCost_3;
            case 4: return m_unlockCost_4;
            case 5: return m_unlockCost_5;
            default: return new Currency(); 
        }
    }
}
#endregion

#region data
public static class DB_Character {

    private static Dictionary<short, CharacterField> s_characterMap = new Dictionary<short, CharacterField>();
    /// <summary>
    /// Returns the current map object. Loading replaces it with a new one, so a reference kept from
    /// before a reload does not update.
    /// </summary>
    public static Dictionary<short, CharacterField> CharacterMap {
        get { return s_characterMap; }
    }

    /// <summary>
    /// The index is the race ID; GeneralInitialize fills the list in order.
    /// </summary>
    private static List<string> s_raceIDToRace = new List<string>();
    public static List<string> RaceIDToRace {
        get { return s_raceIDToRace; }
    }

    private static int s_raceIDMask = 0x0000003F;
    public static int RaceIDMask {
        get { return s_raceIDMask; }
    }

    #region access
    public static CharacterField GetCharacterFieldByID(short id) {
        CharacterField field;
        if (s_characterMap.TryGetValue(id, out field)) {
            return field;
        }

        return null;
    }

    public static int GetCharacterFieldCount() {
        return s_characterMap.Count;
    }
    #endregion

    #region data methods
    /// <summary>
    /// Clears, refills the race list, then loads. A missing file returns an empty string and leaves
    /// the character map empty but the races filled.
    /// </summary>
    public static string InitializeDB(string path, bool decode = false, Settings.GameDests mask = Settings.GameDests.Taiwan) {
        UninitializeDB();
        GeneralInitialize();

        if (File.Exists(path)) {
            FileStream s = new FileStream(path, FileMode.Open);
            if (s != null) {
                StreamReader sr = new StreamReader(s);
                string cs = sr.ReadToEnd();
                if (decode)
                    cs = DataPackage.DeCryptData(cs);
                Dictionary<short, CharacterField> result = JsonConvert.DeserializeObject<Dictionary<short, CharacterField>>(cs);
                FilterByMask(result, mask);
                sr.Close();
                s.Close();

                return cs;
            }
        }

        return string.Empty;
    }

    public static void InitializeDB(Settings.GameDests mask = Settings.GameDests.Taiwan) {
        UninitializeDB();
        GeneralInitialize();

        TextAsset asset = Resources.Load("Data/CharacterData") as TextAsset;
        string cs = asset ? asset.text : string.Empty;
        Dictionary<short, CharacterField> result = JsonConvert.DeserializeObject<Dictionary<short, CharacterField>>(cs);
        FilterByMask(result, mask);
    }

    /// <summary>
    /// Clearing the race list here keeps GeneralInitialize from appending duplicate names on a
    /// reload.
    /// </summary>
    public static void UninitializeDB() {
        s_characterMap.Clear();
        s_raceIDToRace.Clear();
    }
    #endregion

    #region convert utils
    /// <summary>
    /// The List indexer throws ArgumentOutOfRangeException for IDs outside the list, including the
    /// -1 that ConvertRaceStringToID returns on a miss.
    /// </summary>
    public static string ConvertRaceIDToString(short raceID) {
        return s_raceIDToRace[raceID];
    }

    /// <summary>
    /// Exact string match against the race list; returns -1 when no name matches.
    /// </summary>
    public static short ConvertRaceStringToID(string race) {
        for (short i = 0; i < s_raceIDToRace.Count; ++i) {
            if (s_raceIDToRace[i] == race)
                return i;
        }

        return -1;
    }
    #endregion

    #region private stuffs
    /// <summary>
    /// Builds a fresh map rather than clearing the old one. An entry is kept when its flags share
    /// any bit with mask; all other entries are dropped.
    /// </summary>
    private static void FilterByMask(Dictionary<short, CharacterField> dic, Settings.GameDests mask) {
        s_characterMap = new Dictionary<short, CharacterField>();
        foreach(KeyValuePair<short, CharacterField> iter in dic) {
            if((iter.Value.m_dests & mask) != 0)
                s_characterMap.Add(iter.Key, iter.Value);
        }
    }

    /// <summary>
    /// Order is significant: a name's position in this list is the race ID used by
    /// ConvertRaceIDToString and ConvertRaceStringToID.
    /// </summary>
    private static void GeneralInitialize() {
        s_raceIDToRace.Add("人類");
        s_raceIDToRace.Add("精靈");
        s_raceIDToRace.Add("矮人");
        s_raceIDToRace.Add("諾斯");
        s_raceIDToRace.Add("暗精靈");
        s_raceIDToRace.Add("神使");
        s_raceIDMask = 0x0000003F;
    }
    #endregion
}
#endregion

/*
 * Card property table: loads a list of PropertyField records, indexes them by id, builds one
 * shared Drawer over the whole list and creates a placeholder record for unknown ids.
 * Initialization runs in that order: list, map, drawer, placeholder. UninitializeDB undoes all
 * four steps. CreateCardInstanceByID also turns a record's class name into a live Card object via
 * reflection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

/// <summary>
/// 卡片数据表
/// </summary>

#region data
public static class DB_Card {

    /// <summary>
    /// Built from s_cardList by BuildMapData. Ids must be unique, because Dictionary.Add throws on
    /// a repeated key.
    /// </summary>
    private static Dictionary<int, PropertyField> s_cardMap = new Dictionary<int, PropertyField>();
    private static List<PropertyField> s_cardList = new List<PropertyField>();
    /// <summary>
    /// Placeholder returned for unknown ids; it is null until BuildDummy runs and again after
    /// UninitializeDB.
    /// </summary>
    private static PropertyField s_dummyField;

    private static Drawer s_cardDrawer = null;
    public static Drawer CardDrawer {
        get { return s_cardDrawer; }
    }

    #region access function
    /// <summary>
    /// Resolves m_className with Type.GetType, creates the type through its parameterless
    /// constructor and initializes it from the record. Returns null for an unknown id, for an
    /// unresolvable class name, or for a type that is not a T, because the failed cast is caught
    /// before instance is assigned.
    /// </summary>
    public static T CreateCardInstanceByID<T>(int id) where T : Card{
        T instance = null;
        if(s_cardMap.ContainsKey(id)) {
            PropertyField pf = s_cardMap[id];
            if(pf != null) {
                Type type = Type.GetType(pf.m_className);
                if (type == null)
                    return null;
                try {
                    instance = (T)Activator.CreateInstance(type);
                    instance.Initialize(pf);
                } catch {
                }
            }
        }
        return instance;
    }

    public static PropertyField GetPropertyFieldByID(int id) {
        // Unknown ids all get the same placeholder (id 0, class name Unknown), so a change to it
        // affects every later miss.
        return s_cardMap.ContainsKey(id) ? s_cardMap[id] : s_dummyField;
    }

    /// <summary>
    /// Maps a non-negative seed onto the list by modulo: with 10 cards, seed 23 picks index 3.
    /// Returns 0 when the list is empty.
    /// </summary>
    public static int GetCardIDBySeed(int seed) {
        if(s_cardList.Count > 0)
            return s_cardList[seed % s_cardList.Count].m_id;
        else
            return 0;
    }

    public static bool IsContainID(int id) {
        return s_cardMap.ContainsKey(id);
    }

    public static int GetCardCount() {
        return s_cardList.Count;
    }

    /// <summary>
    /// Returns the live list; UninitializeDB empties this same object in place before a reload
    /// assigns a new one.
    /// </summary>
    public static List<PropertyField> GetCardList() {
        return s_cardList;
    }

    #endregion

    #region data methods
    /// <summary>
    /// Clears first, even when the file is missing; in that case it returns an empty string and
    /// leaves the table with no map entries, no drawer and no placeholder.
    /// </summary>
    public static string InitializeDB(string path, bool decode = false) {
        UninitializeDB();
        if(File.Exists(path)) {
            FileStream s = new FileStream(path, FileMode.Open);
            string cs = string.Empty;
            if(s != null) {
                StreamReader sr = new StreamReader(s);
                cs = sr.ReadToEnd();
                if(decode)
                    cs = DataPackage.DeCryptData(cs);

                s_cardList = JsonConvert.DeserializeObject<List<PropertyField>>(cs);
                sr.Close();
                s.Close();
            }

            // The map and the drawer are both built from the freshly loaded list, so they must
            // follow the assignment above.
            BuildMapData();
            s_cardDrawer = new Drawer(s_cardList);
            BuildDummy();

            return cs;
        }
        return string.Empty;
    }

    public static void InitializeDB() {
        UninitializeDB();
        TextAsset asset = Resources.Load("Data/CardList") as TextAsset;
        string cs = asset ? asset.text : string.Empty;
        s_cardList = JsonConvert.DeserializeObject<List<PropertyField>>(cs);
        BuildMapData();
        s_cardDrawer = new Drawer(s_cardList);
        BuildDummy();
    }

    /// <summary>
    /// Empties the existing list object rather than replacing it, so any reference obtained earlier
    /// from GetCardList now sees an empty list.
    /// </summary>
    public static void UninitializeDB() {
        s_cardMap.Clear();
        s_cardList.Clear();
        if (s_cardDrawer != null) {
            s_cardDrawer.Clear();
            s_cardDrawer = null;
        }

        s_dummyField = null;
    }
    #endregion
    
    #region Single stuffs
    private static void BuildDummy() {
        PropertyField pf = new PropertyField() {
            m_id = 0,
            m_element = CardElement.CE_Fire,
            m_rarity = CardRarity.CR_Common,
            m_type = CardType.CT_Sorcery,
            m_cost = 0.0f,
            m_value = 0.0f,
            m_attack = 0.0f,
            m_castable = false,
            m_cyclable = false,
            m_name = string.Empty,
            m_race = string.Empty,
            m_raceID = 0,
            m_className = "Unknown",
            m_description = string.Empty,
            m_condition = string.Empty,
            m_story = string.Empty,
        };

        s_dummyField = pf;
    }
    
    private static void BuildMapData() {
        s_cardMap.Clear();
        PropertyField f;

        foreach (PropertyField field in s_cardList) {
            f = field;
            // The map holds the same PropertyField instances as the list, so an edit through
            // either is seen by both.
            s_cardMap.Add(field.m_id, f);
        }
    }

    /// <summary>
    /// Linear search by exact name; the first match wins, and null is returned when nothing
    /// matches.
    /// </summary>
    public static PropertyField GetFieldByName(string name) {
        foreach (PropertyField pf in s_cardList) {
            if (pf.m_name == name) {
                return pf; 
            }
        }

        return null;
    }
    #endregion
}
#endregion

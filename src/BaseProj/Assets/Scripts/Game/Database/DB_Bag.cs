/*
 * Holds shop bag definitions for two groups, card bags and jewelry bags, and decides which are on
 * offer and how a purchase draws its items. Each bag is gated by an optional TimeInterval and an
 * optional RegularTime. An optional SpecialSetup with its own gates supplies, while active, a
 * dedicated drawer and an optional sprite override. DB_Bag deserializes both maps together as one
 * BagPair, from a file (optionally decrypted) or a Resources asset, and lists the bags available
 * at the current UTC time. Drawing reads DB_Card and DB_Jewelry, so it reflects whatever those
 * tables hold when a drawer is built or used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

#region data structure
public class BagField {
    
    #region nested type
    /// <summary>
    /// Temporary override for a card bag. Its drawer is built lazily and discarded whenever
    /// availability flips, so each active span starts with a drawer made from the card list current
    /// at that moment.
    /// </summary>
    public class SpecialSetup {
        public TimeInterval m_timeInterval;
        public RegularTime m_regularTime;
        public CardElement m_mask = CardElement.CE_All;
        public Dictionary<int, float> m_bonusCard = new Dictionary<int, float>();
        public Dictionary<int, short> m_bonusModifier = new Dictionary<int, short>();
        public string m_spriteOverride;
        public int m_beginID = -1;
        public int m_endID = -1;
        /// <summary>
        /// Not serialized, since Newtonsoft.Json skips private fields without an attribute; it is
        /// created on first Drawer access.
        /// </summary>
        private Drawer m_drawer;
        [JsonIgnore]
        public Drawer Drawer {
            get {
                if (m_drawer == null)
                    m_drawer = new Drawer(DB_Card.GetCardList(), this);
                return m_drawer;
            }
        }
        [JsonIgnore]
        private bool m_available;
        /// <summary>
        /// Computes the current gate result and drops the cached drawer when that result differs
        /// from the previous call. m_available starts false, so the first active call also clears a
        /// drawer that is still null.
        /// </summary>
        public bool Available(DateTime time) {
            bool available = (m_timeInterval == null || m_timeInterval.IsAvailable(time)) && (m_regularTime == null || m_regularTime.IsAvailable(time));
            if(m_available != available) {
                m_drawer = null;
                m_available = available;
            }
            return available;
        }
    }
    #endregion

    public BagType m_bagType;
    public Currency m_cost;
    public Currency m_origCost;
    public string m_bagName = string.Empty;
    public string m_spriteName = string.Empty;
    public string m_description = string.Empty;
    public string m_effectName = "Prefabs/Effect/UI/DrawCardNormal";
    public float m_effectLengthX = 1.5f;
    public float m_effectLengthY = 0.2f;
    public float m_effectLengthZ = 0.5f;
    /// <summary>
    /// GetCount returns this list's length.
    /// </summary>
    public List<Probability> m_probParams = new List<Probability>();
    public TimeInterval m_timeInterval;
    public RegularTime m_regularTime;
    public SpecialSetup m_specialSetup;

    public int GetCount() {
        return m_probParams.Count;
    }

    public bool Available(DateTime time) {
        return (m_timeInterval == null || m_timeInterval.IsAvailable(time)) && (m_regularTime == null || m_regularTime.IsAvailable(time));
    }

    /// <summary>
    /// An active special setup takes precedence, then the shared card drawer. Returns null when
    /// DB_Card has no drawer, as before it is initialized or after its UninitializeDB.
    /// </summary>
    public List<int> Draw(DateTime time) {
        if (m_specialSetup != null && m_specialSetup.Available(time))
            return m_specialSetup.Drawer.Draw(this, time);
        else if (DB_Card.CardDrawer != null)
            return DB_Card.CardDrawer.Draw(this, time);
			
        return null;
    }

    /// <summary>
    /// The override applies only while the setup is active and has a non-null sprite name. Calling
    /// this can also reset the setup's drawer, through Available.
    /// </summary>
    public string GetSpriteName(DateTime time) {
        if (m_specialSetup != null && m_specialSetup.Available(time) && m_specialSetup.m_spriteOverride != null)
            return m_specialSetup.m_spriteOverride;
        return m_spriteName;
    }
}

/// <summary>
/// Same shape and gates as BagField, but drawing uses DB_Jewelry's drawers and the count is fixed.
/// </summary>
public class JewelryBagField {

    public class SpecialSetup {
        public TimeInterval m_timeInterval;
        public RegularTime m_regularTime;
        public CardElement m_mask = CardElement.CE_All;
        public Dictionary<int, float> m_bonusCard = new Dictionary<int, float>();
        public Dictionary<int, short> m_bonusModifier = new Dictionary<int, short>();
        public string m_spriteOverride;
        public int m_beginID = -1;
        public int m_endID = -1;
        private JewelryDrawer m_drawer;
        [JsonIgnore]
        public JewelryDrawer Drawer {
            get {
                // Copies DB_Jewelry.JewelryMap values into a new list, so jewelry added to the map
                // later is seen only after this drawer is rebuilt.
                if (m_drawer == null)
                    m_drawer = new JewelryDrawer(new List<JewelryField>(DB_Jewelry.JewelryMap.Values), this);
                return m_drawer;
            }
        }
        [JsonIgnore]
        private bool m_available;
        public bool Available(DateTime time) {
            bool available = (m_timeInterval == null || m_timeInterval.IsAvailable(time)) && (m_regularTime == null || m_regularTime.IsAvailable(time));
            if (m_available != available) {
                m_drawer = null;
                m_available = available;
            }
            return available;
        }
    }

    #region public fields
    public BagType m_bagType;
    public Currency m_cost;
    public Currency m_origCost;
    public string m_bagName = string.Empty;
    public string m_spriteName = string.Empty;
    public string m_description = string.Empty;
    public string m_effectName = "Prefabs/Effect/UI/DrawCardNormal";
    public float m_effectLengthX = 1.5f;
    public float m_effectLengthY = 0.2f;
    public float m_effectLengthZ = 0.5f;
    public TimeInterval m_timeInterval;
    public RegularTime m_regularTime;
    public SpecialSetup m_specialSetup;
    #endregion

    #region member functions
    /// <summary>
    /// Constant 5 whatever the data holds, unlike BagField, which counts m_probParams.
    /// </summary>
    public int GetCount() {
        return 5;
    }

    public bool Available(DateTime time) {
        return (m_timeInterval == null || m_timeInterval.IsAvailable(time)) && (m_regularTime == null || m_regularTime.IsAvailable(time));
    }

    /// <summary>
    /// Same precedence as BagField.Draw, with DB_Jewelry.CardDrawer as the fallback.
    /// </summary>
    public List<int> Draw(DateTime time) {
        if (m_specialSetup != null && m_specialSetup.Available(time))
            return m_specialSetup.Drawer.Draw(this, time);
        else if (DB_Jewelry.CardDrawer != null)
            return DB_Jewelry.CardDrawer.Draw(this, time);

        return null;
    }

    public string GetSpriteName(DateTime time) {
        if (m_specialSetup != null && m_specialSetup.Available(time) && m_specialSetup.m_spriteOverride != null)
            return m_specialSetup.m_spriteOverride;
        return m_spriteName;
    }
    #endregion
}
#endregion

#region api
public static class DB_Bag {

    public enum BagGroup {
        Card = 0,
        Jewelry = 1
    }

    /// <summary>
    /// Serialization shape of the bag data: one JSON object carrying both maps.
    /// </summary>
    public class BagPair {
        public Dictionary<BagType, BagField> m_bagMap = new Dictionary<BagType, BagField>();
        public Dictionary<BagType, JewelryBagField> m_jewelryBagMap = new Dictionary<BagType, JewelryBagField>();
    }

    private static Dictionary<BagType, BagField> s_bagMap = new Dictionary<BagType, BagField>();
    public static Dictionary<BagType, BagField> BagMap {
        get { return s_bagMap; }
    }

    private static Dictionary<BagType, JewelryBagField> s_jewelryBagMap = new Dictionary<BagType, JewelryBagField>();
    public static Dictionary<BagType, JewelryBagField> JewelryBagMap {
        get { return s_jewelryBagMap; }
    }

    /// <summary>
    /// Each access builds a new BagPair wrapping the live maps, not copies, so changes made through
    /// it reach DB_Bag.
    /// </summary>
    public static BagPair GetBagPair {
        get {
            return new BagPair() { m_bagMap = s_bagMap, m_jewelryBagMap = s_jewelryBagMap };
        }
    }

    #region data methods
    /// <summary>
    /// Clears first, even when the file is missing. On success both maps are replaced by the
    /// deserialized ones, and the (decrypted) text is returned; a missing file returns an empty
    /// string.
    /// </summary>
    public static string InitializeDB(string path, bool decode = false) {
        UninitializeDB();
        if (File.Exists(path)) {
            FileStream s = new FileStream(path, FileMode.Open);
            string cs = string.Empty;
            if (s != null) {
                StreamReader sr = new StreamReader(s);
                cs = sr.ReadToEnd();
                if (decode)
                    cs = DataPackage.DeCryptData(cs);
                BagPair pair = JsonConvert.DeserializeObject<BagPair>(cs);
                s_bagMap = pair.m_bagMap;
                s_jewelryBagMap = pair.m_jewelryBagMap;
                sr.Close();
                s.Close();
            }

            return cs;
        }
        
        return string.Empty;
    }
    
    public static void InitializeDB() {
        UninitializeDB();

        TextAsset asset = Resources.Load("Data/BagData") as TextAsset;
        string cs = asset ? asset.text : string.Empty;
        BagPair pair = JsonConvert.DeserializeObject<BagPair>(cs);
        s_bagMap = pair.m_bagMap;
        s_jewelryBagMap = pair.m_jewelryBagMap;
    }
    
    public static void UninitializeDB() {
        s_bagMap.Clear();
    }
    #endregion

    #region access functions
    public static List<BagField> ListAvailableField_Card() {
        List<BagField> result = new List<BagField>();
        // Read once, so every bag is judged against the same instant.
        DateTime utcNow = DateTime.UtcNow;
        foreach (KeyValuePair<BagType, BagField> iter in s_bagMap) {
            if (iter.Value.Available(utcNow)) {
                result.Add(iter.Value);
            }
        }

        return result;
    }

    /// <summary>
    /// Same filter as ListAvailableField_Card, applied to the jewelry map.
    /// </summary>
    public static List<JewelryBagField> ListAvailableField_Jewelry() {
        List<JewelryBagField> result = new List<JewelryBagField>();
        DateTime utcNow = DateTime.UtcNow;
        foreach (KeyValuePair<BagType, JewelryBagField> iter in s_jewelryBagMap)
            if (iter.Value.Available(utcNow))
                result.Add(iter.Value);
        return result;
    }
    #endregion
}
#endregion

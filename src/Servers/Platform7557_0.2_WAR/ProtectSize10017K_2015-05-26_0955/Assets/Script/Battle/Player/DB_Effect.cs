/*
 * Keeps two static lookups of effect presentation data, one from card ID to EffectDescMap and one
 * from caster-passive ID to EffectDescMap, and answers lookups by ID and EffectType. The
 * parameterless InitializeDB fills both maps from the ClientData/CardEffect and
 * ClientData/CasterPassiveEffect resources. The path overload fills one map per call from a JSON
 * file, chosen by InitType. A map whose JSON deserializes to null is replaced by an empty one, so
 * the getters never see a null map.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public class DB_Effect
{
    public enum InitType
    {
        Card = 0,
        CasterPassive
    }

    public DB_Effect() { }    

    private static Dictionary<int, EffectDescMap> m_effectMap = new Dictionary<int, EffectDescMap>();
    private static Dictionary<short, EffectDescMap> m_passiveEffectMap = new Dictionary<short, EffectDescMap>();

    public static Dictionary<int, EffectDescMap> EffectMap { get { return m_effectMap; } }
    public static Dictionary<short, EffectDescMap> PassiveEffectMap { get { return m_passiveEffectMap; } }

    public static void InitializeDB(string path, InitType type = InitType.Card)
    {
        // Only a card load clears the card map first; a passive load leaves the card map alone and
        // replaces the passive map whole.
        if (type == InitType.Card)
            UninitializeDB();

        if (File.Exists(path))
        {
            FileStream fs = new FileStream(path, FileMode.Open);
            if (null != fs)
            {
                StreamReader sr = new StreamReader(fs);
                string temp = sr.ReadToEnd();

                switch (type)
                {
                    case InitType.Card:
                        m_effectMap = JsonConvert.DeserializeObject<Dictionary<int, EffectDescMap>>(temp);
                        break;
                    case InitType.CasterPassive:
                        m_passiveEffectMap = JsonConvert.DeserializeObject<Dictionary<short, EffectDescMap>>(temp);
                        break;
                }
                // A null deserialization result becomes an empty map so the getters can still call
                // ContainsKey.
                if (m_effectMap == null)
                    m_effectMap = new Dictionary<int, EffectDescMap>();
                if (m_passiveEffectMap == null)
                    m_passiveEffectMap = new Dictionary<short, EffectDescMap>();
                sr.Close();
                fs.Close();
            }
        }
    }

    public static void InitializeDB() 
    {
        UninitializeDB();

        TextAsset t = Resources.Load("ClientData/CardEffect") as TextAsset;
        string dbJson = t != null ? t.text : string.Empty;
        m_effectMap = JsonConvert.DeserializeObject<Dictionary<int, EffectDescMap>>(dbJson);
        if (m_effectMap == null)
            m_effectMap = new Dictionary<int, EffectDescMap>();
        t = null;
        t = Resources.Load("ClientData/CasterPassiveEffect") as TextAsset;
        dbJson = t != null ? t.text : string.Empty;
        m_passiveEffectMap = JsonConvert.DeserializeObject<Dictionary<short, EffectDescMap>>(dbJson);
        if( m_passiveEffectMap == null)
            m_passiveEffectMap = new Dictionary<short,EffectDescMap>();
    }

    public static void UninitializeDB() 
    {
        // Clears the current card dictionary in place, and loading then swaps in a new instance. A
        // dictionary taken from EffectMap before a reload therefore stays empty rather than
        // updating. The passive map is not cleared here.
        m_effectMap.Clear();
    }

    public static EffectDesc GetEffectDesc(int cardID, EffectType type)
    {
        // Returns null when either the card ID or the effect type is absent.
        if (m_effectMap.ContainsKey(cardID))
        {
            EffectDescMap edm = m_effectMap[cardID];
            if (edm.IsContain(type))
            {
                return edm.m_map[type];
            }
        }
        return null;
    }

    public static EffectDesc GetCasterPassiveDesc(short id, EffectType type)
    {
        if (m_passiveEffectMap.ContainsKey(id))
        {
            EffectDescMap edm = m_passiveEffectMap[id];
            if (edm.IsContain(type))
            {
                return edm.m_map[type];
            }
        }
        return null;
    }
}

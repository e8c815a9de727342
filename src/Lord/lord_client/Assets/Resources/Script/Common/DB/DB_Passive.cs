/*
 * Keeps caster passive definitions keyed by id and turns them into live objects. InitializeDB
 * clears the map and fills it from a JSON dictionary, read from a file path (optionally decrypted)
 * or from the Data/PassiveData resource. GetPassiveByID then looks up a definition, resolves its
 * m_className by reflection, creates that type and initializes it with the definition.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帝國認定的施法者能力
/// </summary>
public class PassiveField
{
    public PassiveField()
    {

    }

    public short m_id;              // 編號
    public string m_name;           // 名稱
    public CardElement m_element;   // 屬性
    public PassiveSlot m_slot;      // 屬於哪個欄位的能力
    public float m_multiplier;      // 數值加成
    public float m_decrementPower;  // 衰減強度
    public string m_className;      // 能力類別
    public string m_resourceName;   // 貼圖(高解析)名稱
    public string m_explain;        // 能力說明

}

/// <summary>
/// 帝國認定的施法者能力
/// </summary>
public class DB_Passive
{
    public DB_Passive()
    {

    }

    ///----------------------------------------------------------------------------
    /// 以下列出static的成員變數
    ///----------------------------------------------------------------------------

    static Dictionary<short, PassiveField> s_passiveMap = new Dictionary<short, PassiveField>();
    /// <summary>
    /// Returns the live map. InitializeDB swaps in a new dictionary after clearing the old one, so
    /// a reference held from before a reload points to an emptied map.
    /// </summary>
    public static Dictionary<short, PassiveField> PassiveMap { get { return s_passiveMap; } }

    ///----------------------------------------------------------------------------
    /// 以下是DB_Passive static的方法
    ///----------------------------------------------------------------------------

    /// <summary>
    /// 讀取配置文件並反序列化，回傳檔案內文
    /// </summary>
    public static string InitializeDB(string path, bool decode = false)
    {
        // Clearing first means a missing file leaves an empty map and returns an empty string, and
        // a null deserialization keeps the cleared map.
        UninitializeDB();

        if (System.IO.File.Exists(path) == true)
        {
            // 開啟檔案
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);

            if (fs != null)
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                string jsonText = sr.ReadToEnd();

                if (decode)
                {
                    jsonText = DataPackage.DeCryptData(jsonText);
                }

                // 反序列化物件
                Dictionary<short, PassiveField> datalist = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<short, PassiveField>>(jsonText);

                if (datalist != null)
                {
                    DB_Passive.s_passiveMap = datalist;
                }

                //關檔
                sr.Close();
                fs.Close();
                return jsonText;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 使用游戏內建方法初始化DB_Passive
    /// </summary>
    public static void InitializeDB()
    {
        UninitializeDB();

        TextAsset jsonFiles = Resources.Load("Data/PassiveData") as TextAsset;
        string jsonText = jsonFiles ? jsonFiles.text : string.Empty;

        // 反序列化物件
        DB_Passive.s_passiveMap = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<short, PassiveField>>(jsonText);
    }

    /// <summary>
    /// 還原DB_Passive為空的初始值
    /// </summary>
    public static void UninitializeDB()
    {
        DB_Passive.s_passiveMap.Clear();
    }

    /// <summary>
    /// 依照能力編號取得能力
    /// </summary>
    public static CasterPassive GetPassiveByID(short id)
    {
        // Builds a new instance on every call. The result is null when the id is absent, the class
        // name does not resolve, the slot is PS_None, or creating or casting the instance fails;
        // those exceptions are caught and not rethrown.
        CasterPassive returnValue = null;
        if (s_passiveMap.ContainsKey(id))
        {
            PassiveField p = s_passiveMap[id];

            // Type.GetType with a plain name searches only the calling assembly and mscorlib, so a
            // type defined elsewhere needs an assembly-qualified name in m_className.
            System.Type passiveType = System.Type.GetType(p.m_className);

            if (passiveType == null || p.m_slot == PassiveSlot.PS_None)
            {
                return null;
            }

            try
            {
                returnValue = (CasterPassive)System.Activator.CreateInstance(passiveType);
                returnValue.Initialize(p);
            }
            catch { }
        }
        return returnValue;
    }

    /// <summary>
    /// Returns the first definition whose name matches exactly, in dictionary enumeration order, or
    /// null if none does.
    /// </summary>
    public static PassiveField GetFieldByName(string name)
    {
        foreach (KeyValuePair<short, PassiveField> pair in s_passiveMap)
        {
            if (pair.Value.m_name == name)
            {
                return pair.Value;
            }
        }

        return null;
    }
}

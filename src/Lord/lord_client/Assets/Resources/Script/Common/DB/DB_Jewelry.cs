/*
 * Defines the record for a jewelry item and a static table of these records keyed by id. Either
 * InitializeDB overload clears the table and deserializes a JSON dictionary, from a file path
 * (optionally decrypted) or from the Data/JewelryData resource. It then builds a JewelryDrawer
 * from a snapshot of the loaded records. Lookups go by id through JewelryMap, by name, or by an
 * integer seed. JewelryField itself answers race-mask and consume checks and can copy another
 * record's data.
 */
using System.Collections.Generic;
using UnityEngine;

public class JewelryField
{
    public short m_id;                  // 裝備編號
    public string m_name;               // 裝備名稱
    public short m_group;               // 屬於特定的分類
    public short m_raceID;              // 種族動畫編號
    public string m_description;        // 說明
    public CardElement m_element;       // 屬性
    public CardRarity m_rarity;         // 稀有度
    public short m_star;                // 星等
    public bool m_levelable;            // 虛擬幻獸可否升級
    public bool m_upgradeable;          // 虛擬幻獸可否進化
    public short m_upgradeID;           // 虛擬幻獸進化目標 -1則沒有進化目標
    public List<short> m_upgradeItem = new List<short>(); // 進化所需的素材
    public float m_expMul;              // 素材提供的經驗質
    public PassiveSlot m_equipSlot;     // 會提供哪些戒靈欄位

    /// <summary>
    /// Bit n allows race id n. The default int.MaxValue sets bits 0 to 30, so every race in that
    /// range is allowed until the data narrows it.
    /// </summary>
    public int m_raceMask = int.MaxValue;   //種族號碼遮罩，決定哪個種族可以戴
    public short m_probability = 100;   //掉落機率

    /// <summary>
    /// 戒靈屬性列表
    /// </summary>
    public List<Attribute> m_attrList = new List<Attribute>();

    public string m_resourceName;

    /// <summary>
    /// 戒靈屬性
    /// </summary>
    public struct Attribute
    {
        public short m_passiveID;   //能力代號
        public float m_mul;         //倍率
    }

    public JewelryField()
    {

    }

    /// <summary>
    /// 複製參數
    /// </summary>
    public void CloneDataFrom(JewelryField field)
    {
        // Copies everything except m_id and m_probability. The two lists are rebuilt as new lists,
        // and Attribute is a struct, so later edits to either record's lists do not reach the
        // other. string.Copy needs m_name, m_description and m_resourceName to be non-null.
        this.m_name = string.Copy(field.m_name);
        this.m_element = field.m_element;
        this.m_group = field.m_group;
        this.m_raceID = field.m_raceID;
        this.m_description = string.Copy(field.m_description);
        this.m_element = field.m_element;
        this.m_rarity = field.m_rarity;
        this.m_star = field.m_star;
        this.m_levelable = field.m_levelable;
        this.m_upgradeable = field.m_upgradeable;
        this.m_upgradeID = field.m_upgradeID;
        this.m_expMul = field.m_expMul;
        this.m_equipSlot = field.m_equipSlot;

        this.m_upgradeItem = new List<short>(field.m_upgradeItem);

        this.m_raceMask = field.m_raceMask;

        this.m_attrList = new List<Attribute>(field.m_attrList);

        m_resourceName = string.Copy(field.m_resourceName);
    }

    ///-----------------------------------------------------------------------------
    /// 靜態方法開始
    ///-----------------------------------------------------------------------------

    /// <summary>
    /// 拿回種族的數量
    /// </summary>
    public static short GetJewelryRaceCount()
    {
        // A fixed count, not derived from the loaded data.
        return 7;
    }

    /// <summary>
    /// 取得這個ID是屬於什麼類型
    /// </summary>
    public static string ConvertJewelryIDToString(short id)
    {
        // Ids outside 1 to 6 return an empty string.
        switch (id)
        {
            case 1: return "戒指";
            case 2: return "護腕";
            case 3: return "項鍊";
            case 4: return "合成道具";
            case 5: return "進化道具";
            case 6: return "獎章";
        }
        return string.Empty;
    }

    /// <summary>
    /// 檢查角色種族是否符合
    /// </summary>
    public bool CheckRaceMatching(short raceID)
    {
        // The shift binds tighter than &, so this tests bit raceID: raceID 3 checks 1 << 3 = 8. C#
        // masks an int shift count to its low five bits, so raceID 35 tests the same bit as 3.
        return ((m_raceMask & 1 << raceID) != 0);
    }

    /// <summary>
    /// 判斷是否能吃
    /// </summary>
    public bool CanConsume(JewelryField feed)
    {
        //如果素材沒有任何分類，則可吸收
        if (feed.m_group == 0)
        {
            return true;
        }
        else
        {
            //有相同屬性才可吸收經驗
            return (this.m_element & feed.m_element) != 0;
        }
    }
}

/// <summary>
/// DB_Jewelry這個class只單純作為資料儲存的類別
/// </summary>
public static class DB_Jewelry
{
    ///----------------------------------------------------------------------------
    /// 以下列出static的成員變數
    ///----------------------------------------------------------------------------

    static Dictionary<short, JewelryField> s_jewelryMap = new Dictionary<short, JewelryField>();

    /// <summary>
    /// Rebuilt by each InitializeDB. UninitializeDB does not reset it, so after a clear it still
    /// reflects the earlier data.
    /// </summary>
    static JewelryDrawer s_cardDrawer = null;

    public static Dictionary<short, JewelryField> JewelryMap { get { return s_jewelryMap; } }

    public static JewelryDrawer CardDrawer { get { return s_cardDrawer; } }

    ///----------------------------------------------------------------------------
    /// 以下是DB_Jewelry static的方法
    ///----------------------------------------------------------------------------

    /// <summary>
    /// 讀取配置文件並反序列化，回傳檔案內文
    /// </summary>
    public static string InitializeDB(string path, bool decode = false)
    {
        // This clears even when the file is missing, which leaves an empty map and an unchanged
        // drawer, and returns an empty string.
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
                Dictionary<short, JewelryField> datalist = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<short, JewelryField>>(jsonText);

                // A null result keeps the map that was just cleared.
                if (datalist != null)
                {
                    DB_Jewelry.s_jewelryMap = datalist;
                }

                //關檔
                sr.Close();
                fs.Close();

                // The drawer gets its own list of the current records, so later replacing
                // s_jewelryMap does not change it.
                s_cardDrawer = new JewelryDrawer(new List<JewelryField>(s_jewelryMap.Values));
                return jsonText;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 使用游戏內建方法初始化DB_Jewelry
    /// </summary>
    public static void InitializeDB()
    {
        UninitializeDB();

        TextAsset jsonFiles = Resources.Load("Data/JewelryData") as TextAsset;
        string jsonText = jsonFiles ? jsonFiles.text : string.Empty;

        // 反序列化物件
        DB_Jewelry.s_jewelryMap = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<short, JewelryField>>(jsonText);

        s_cardDrawer = new JewelryDrawer(new List<JewelryField>(s_jewelryMap.Values));
    }

    /// <summary>
    /// 還原DB_Jewelry為空的初始值
    /// </summary>
    public static void UninitializeDB()
    {
        DB_Jewelry.s_jewelryMap.Clear();
    }

    /// <summary>
    /// 依名稱取得對應的資料
    /// </summary>
    public static JewelryField GetFieldByName(string name)
    {
        // Returns the first record whose name matches exactly, in dictionary enumeration order, or
        // null if none does.
        foreach (KeyValuePair<short, JewelryField> pair in s_jewelryMap)
        {
            if (pair.Value.m_name == name)
            {
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// 依亂數產生器種子取的資料
    /// </summary>
    public static JewelryField GetFieldBySeed(int seed)
    {
        List<short> dbIDList = new List<short>(s_jewelryMap.Keys);
        // The seed picks a key by remainder: with five ids, seed 12 selects index 2. The map must
        // be non-empty and the seed non-negative, because a zero count or a negative remainder
        // throws.
        return s_jewelryMap[dbIDList[seed % dbIDList.Count]];
    }
}

/*
 * Describes shop goods and keeps the client's catalogue of them in four static lists, one per
 * GoodsType. Each GoodsField carries its item, prices in several currencies, time windows and
 * discounts. IsAvailable and GetDiscount test these against a UTC time, and DiscountDefinition
 * turns a price into its discounted or bonus value. DB_Goods loads the lists from JSON, either
 * from a file path (optionally decrypted first) or from the Data/GoodsList resource, and serves
 * lookups by type and id. GenerateID and RenewID assign ids to goods being added or reordered.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 圖片物件
/// </summary>
public class ImageObject
{
    public string m_spriteName;
    public float m_positionX;
    public float m_positionY;
    public int m_width;
    public int m_height;

    public ImageObject()
    {
    }

    /// <summary>
    /// 生成一份副本
    /// </summary>
    public ImageObject Clone()
    {
        // string.Copy rejects null, so m_spriteName must be set before cloning. The other fields
        // are value types and are copied directly.
        ImageObject obj = new ImageObject();

        obj.m_spriteName = string.Copy(m_spriteName);
        obj.m_positionX = this.m_positionX;
        obj.m_positionY = this.m_positionY;
        obj.m_width = this.m_width;
        obj.m_height = this.m_height;

        return obj;
    }
}

///<summary>
///物品記錄內容
///</summary>
public class GoodsField
{
    public int m_id;                // 交易編號
    public Attachment m_item;       // 交易的內容，使用GF_Struct的Attachment結構
    public int m_priceGold;         // 與遊戲內的金幣交易
    public int m_priceStone;        // 與遊戲內的寶石交易
    public int m_priceHonor;        // 與遊戲內的榮譽點交易
    public float m_priceMoney;      // 與真實世界的金錢交易(使用USD)
    public ActivityCoin m_activityCoin;   // 與活動貨幣交易
    public ImageObject m_imageObject;     // 在表格裡面的圖片
    public RegularTime m_regularTime;     // 開放的時間

    // 在某幾段時間裡面是開放的
    public List<TimeLimit> m_timeLimitList = new List<TimeLimit>();

    // 節日與打折
    public List<DiscountDefinition> m_discountList = new List<DiscountDefinition>();

    /// <summary>
    /// 用來記錄在server上的序號，handler用，client端不使用
    /// </summary>
    public int m_serverDefinedIndex = -1;

    public GoodsField()
    {

    }

    /// <summary>
    /// 檢查商品是否有在活動時間內
    /// </summary>
    public bool IsAvailable()
    {
        // Uses the current UTC time, so the TimeLimit bounds are compared against UTC.
        return IsAvailable(System.DateTime.UtcNow);
    }

    /// <summary>
    /// 檢查商品是否有在活動時間內
    /// </summary>
    public bool IsAvailable(System.DateTime time)
    {
        System.DateTime now = System.DateTime.UtcNow;

        // An empty window list means unrestricted. Otherwise the time must fall in at least one
        // half-open window: with begin 10:00 and end 12:00, 11:59 passes but 12:00 does not.
        bool available = m_timeLimitList.Count == 0;
        foreach (TimeLimit limit in m_timeLimitList)
        {
            if (time >= limit.m_beginTime && time < limit.m_endTime)
            {
                available = true;
                break;
            }
        }

        if (!available)
        {
            return false;
        }

        // RegularTime is a second, independent filter: when it is set, the goods must pass both it
        // and the window check.
        if (m_regularTime != null)
        {
            if (m_regularTime.IsAvailable(time) == false)
            {
                return false;
            }
        }

        return available;
    }

    /// <summary>
    /// 拿取折扣
    /// </summary>
    public DiscountDefinition GetDiscount()
    {
        return GetDiscount(System.DateTime.UtcNow);
    }

    /// <summary>
    /// 拿取折扣
    /// </summary>
    public DiscountDefinition GetDiscount(System.DateTime time)
    {
        System.DateTime now = System.DateTime.UtcNow;

        // Returns the first discount, in list order, whose period contains the time, so when
        // periods overlap the earlier entry wins.
        foreach (DiscountDefinition discountDef in m_discountList)
        {
            if (TimeUtility.IsContain(time, discountDef.m_beginTime, discountDef.m_endTime))
            {
                return discountDef;
            }
        }

        // null means no discount applies, so callers must check before calling GetDiscountValue or
        // GetBonusValue.
        return null;
    }

    /// <summary>
    /// 服務器進行替換
    /// </summary>
    public void ServerReplace(GoodsField newField)
    {
        // Copies the fields the server may change. m_id, m_timeLimitList, m_regularTime and
        // m_serverDefinedIndex keep their current values. The image object and discount list
        // become shared with newField instead of being copied.
        this.m_item = newField.m_item;
        this.m_priceGold = newField.m_priceGold;
        this.m_priceStone = newField.m_priceStone;
        this.m_priceHonor = newField.m_priceHonor;
        this.m_priceMoney = newField.m_priceMoney;
        this.m_activityCoin = newField.m_activityCoin;
        this.m_imageObject = newField.m_imageObject;
        this.m_discountList = newField.m_discountList;
    }

    /// <summary>
    /// 時間段
    /// </summary>
    public class TimeLimit
    {
        /// <summary>
        /// Both bounds default to the same value, and when begin equals end no time satisfies begin
        /// &lt;= time &lt; end, so an unfilled window never matches.
        /// </summary>
        public System.DateTime m_beginTime = TimeUtility.StandardDateTime;
        public System.DateTime m_endTime = TimeUtility.StandardDateTime;

        public TimeLimit()
        {

        }
        
    }

    /// <summary>
    /// 節日折扣
    /// </summary>
    public class DiscountDefinition
    {
        public System.DateTime m_beginTime = TimeUtility.StandardDateTime;
        public System.DateTime m_endTime = TimeUtility.FinalDateTime;

        public float m_discount;    // 折扣
        public float m_bonus;       // 加送

        public DiscountDefinition()
        {

        }

        /// <summary>
        /// 計算折扣
        /// </summary>
        public float GetDiscountValue(float val)
        {
            // Subtracts a flat amount rather than a percentage: 100 with m_discount 20 gives 80.
            return val - this.m_discount;
        }

        /// <summary>
        /// 計算折扣
        /// </summary>
        public int GetDiscountValue(int val)
        {
            // The cast truncates m_discount toward zero before subtracting: m_discount 2.7 on 100
            // gives 98.
            return val - (int)this.m_discount;
        }

        /// <summary>
        /// 計算加送
        /// </summary>
        public float GetBonusValue(float val)
        {
            // Adds a flat bonus: 10 with m_bonus 5 gives 15.
            return val + this.m_bonus;
        }

        /// <summary>
        /// 計算加送
        /// </summary>
        public int GetBonusValue(int val)
        {
            // Truncates m_bonus like the int discount does: m_bonus 1.9 on 10 gives 11.
            return val + (int)this.m_bonus;
        }
    }
}

/// <summary>
/// DB_Goods為保留內部開放使用記錄內容的靜態物件
/// </summary>
public class DB_Goods
{
    public DB_Goods()
    {

    }

    ///--------------------------------------------------------------------------------------------
    // 以下是靜態屬性物件
    ///--------------------------------------------------------------------------------------------

    static List<GoodsField> s_goodsListStone = new List<GoodsField>();
    public static List<GoodsField> GoodsListStone { get { return s_goodsListStone; } }

    static List<GoodsField> s_goodsListGeneral = new List<GoodsField>();
    public static List<GoodsField> GoodsListGeneral { get { return s_goodsListGeneral; } }

    static List<GoodsField> s_goodsListHonor = new List<GoodsField>();
    public static List<GoodsField> GoodsListHonor { get { return s_goodsListHonor; } }

    static List<GoodsField> s_goodsListActivity = new List<GoodsField>();
    public static List<GoodsField> GoodsListActivity { get { return s_goodsListActivity; } }

    ///--------------------------------------------------------------------------------------------
    // 以下是DB_Goods的其他支持方法
    ///--------------------------------------------------------------------------------------------

    public enum GoodsType
    {
        Stone = 0,
        General,
        Honor,
        Activity
    }

    /// <summary>
    /// 創造新的ID號碼
    /// </summary>
    public static int GenerateID(GoodsType type)
    {
        // Draws non-negative random ints until one matches no m_id in the chosen list. The id is
        // only checked, not stored, so the caller must add the goods with it before generating
        // another.
        System.Random rng = new System.Random();
        int seed = rng.Next();
        List<GoodsField> goodsList = GetGoodsList(type);
        if (goodsList == null)
        {
            // -1 is returned only for a GoodsType value outside the four listed.
            return -1;
        }
        while (true)
        {
            GoodsField goodsField = GetGoodsField(goodsList, seed);
            if (goodsField == null)
            {
                break;
            }
            seed = rng.Next();
        }

        return seed;
    }

    /// <summary>
    /// 拿取商品列表
    /// </summary>
    public static List<GoodsField> GetGoodsList(GoodsType type)
    {
        switch (type)
        {
            case GoodsType.Stone:
                return s_goodsListStone;
            case GoodsType.General:
                return s_goodsListGeneral;
            case GoodsType.Honor:
                return s_goodsListHonor;
            case GoodsType.Activity:
                return s_goodsListActivity;
            default:
                return null;
        }
    }

    /// <summary>
    /// 拿取商品資訊
    /// </summary>
    public static GoodsData GetGoodsData(GoodsType type, int id)
    {
        GoodsField goodsField = GetGoodsField(type, id);
        // Returns null when the type or id is unknown; otherwise the record is converted through
        // GoodsData.BuildGoodsData.
        return goodsField == null ? null : GoodsData.BuildGoodsData(goodsField);
    }

    /// <summary>
    /// 拿取某商品記錄
    /// </summary>
    public static GoodsField GetGoodsField(GoodsType type, int id)
    {
        List<GoodsField> goodsList = GetGoodsList(type);
        if (goodsList != null)
        {
            return GetGoodsField(goodsList, id);
        }

        return null;
    }

    /// <summary>
    /// 拿取某商品記錄
    /// </summary>
    public static GoodsField GetGoodsField(List<GoodsField> goodsList, int id)
    {
        // A linear search that returns the first goods with this id. Enumerating a null list
        // throws, so callers other than GetGoodsField(type, id) must pass a real list.
        foreach (GoodsField goods in goodsList)
        {
            if (goods.m_id == id)
            {
                return goods;
            }
        }
        return null;
    }

    /// <summary>
    /// 讀取配置文件並反序列化，回傳檔案內文
    /// </summary>
    public static string InitializeDB(string path, bool decode = false)
    {
        // When the file is missing, nothing is cleared: the current lists stay in place and an
        // empty string is returned.
        if (System.IO.File.Exists(path) == true)
        {
            // 開啟檔案
            System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Open);

            if (fs != null)
            {
                // 初始化內容
                UninitializeDB();

                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                string jsonText = sr.ReadToEnd();

                if (decode)
                {
                    // Decryption happens before deserializing, so with decode the file must hold
                    // encrypted text, and the method returns the decrypted JSON.
                    jsonText = DataPackage.DeCryptData(jsonText);
                }

                // 反序列化物件
                GoodsLists datalist = Newtonsoft.Json.JsonConvert.DeserializeObject<GoodsLists>(jsonText);

                // Only sections present in the JSON replace a list. Because the lists were just
                // cleared, a missing section leaves that type empty.
                if (datalist.m_stone != null)
                {
                    DB_Goods.s_goodsListStone = datalist.m_stone;
                }

                if (datalist.m_general != null)
                {
                    DB_Goods.s_goodsListGeneral = datalist.m_general;
                }

                if (datalist.m_honor != null)
                {
                    DB_Goods.s_goodsListHonor = datalist.m_honor;
                }

                if (datalist.m_activity != null)
                {
                    DB_Goods.s_goodsListActivity = datalist.m_activity;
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
    /// 初始化
    /// </summary>
    public static void InitializeDB()
    {
        // Clearing first means every exit below leaves the lists either empty or freshly loaded.
        UninitializeDB();

        TextAsset jsonFiles = Resources.Load("Data/GoodsList") as TextAsset;
        // A missing asset gives empty text, which Json.NET deserializes to null, so the early
        // return leaves all four lists empty.
        string jsonText = jsonFiles ? jsonFiles.text : string.Empty;

        // 反序列化物件
        GoodsLists datalist = Newtonsoft.Json.JsonConvert.DeserializeObject<GoodsLists>(jsonText);
        if (datalist == null)
        {
            return;
        }

        // ?? keeps the already-cleared list when a section is absent from the JSON.
        DB_Goods.s_goodsListStone = datalist.m_stone ?? DB_Goods.s_goodsListStone;
        DB_Goods.s_goodsListGeneral = datalist.m_general ?? DB_Goods.s_goodsListGeneral;
        DB_Goods.s_goodsListHonor = datalist.m_honor ?? DB_Goods.s_goodsListHonor;
        DB_Goods.s_goodsListActivity = datalist.m_activity ?? DB_Goods.s_goodsListActivity;
    }

    /// <summary>
    /// 清空設置
    /// </summary>
    public static void UninitializeDB()
    {
        // Clears the list objects in place, so any reference a caller still holds from
        // GoodsListStone or the other properties is emptied too.
        DB_Goods.s_goodsListActivity.Clear();
        DB_Goods.s_goodsListGeneral.Clear();
        DB_Goods.s_goodsListHonor.Clear();
        DB_Goods.s_goodsListStone.Clear();
    }

    /// <summary>
    /// 給定一個List<GoodsField>，重新編號，使ID為List的Index加1
    /// </summary>
    public static void RenewID(List<GoodsField> list)
    {
        // Overwrites ids with 1-based positions: a list of three goods gets ids 1, 2 and 3,
        // replacing any ids from GenerateID.
        for (int itemIndex = 0; itemIndex < list.Count; itemIndex++)
        {
            list[itemIndex].m_id = itemIndex + 1;
        }
    }

    /// <summary>
    /// 整合單位
    /// </summary>
    public class GoodsLists
    {
#pragma warning disable 0649
        /// <summary>
        /// Json.NET fills these by member name. A section absent from the JSON stays null, which
        /// both InitializeDB overloads treat as no data for that type.
        /// </summary>
        public List<GoodsField> m_stone;
        public List<GoodsField> m_general;
        public List<GoodsField> m_honor;
        public List<GoodsField> m_activity;
#pragma warning restore 0649
    }
}

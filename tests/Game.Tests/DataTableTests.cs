/*
 * Checks the data tables shipped under Resources/Data. It covers the version check, which loads
 * them either from the client or from a game server's reply, and confirms that every card and
 * passive entry creates an instance of its named class and that every such class has an entry. It
 * also confirms that every stage can start a battle. ServerReply and Table build a reply from the
 * shipped table texts, and AssertAllTablesLoaded compares the loaded databases with those texts.
 * The version test writes into the hot update directory, clears it before and after, and ends with
 * CheckDataVersion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

// 遊戲資料表 (Resources/Data): 版本檢查載入所有表格, 卡牌與能力的類別, 每個關卡都能開戰
[Collection("LOM_SERVER")]
public class DataTableTests
{
    /// <summary>
    /// A stage id that must be present in the loaded level table.
    /// </summary>
    public const int INTRO_STAGE = 1473981682;
    /// <summary>
    /// The stage ids of the first tutorial chapter, in this order.
    /// </summary>
    public static readonly int[] TUTORIAL_STAGES = { 101, 102, 103, 104, 105, 106 };

    /// <summary>
    /// The nine tables written to the hot update directory; each saved file is compared with its
    /// Resources text after decryption.
    /// </summary>
    static readonly string[] s_tables = { "BagData", "CardList", "CharacterData", "GoodsList", "JewelryData", "LevelData", "PassiveData", "ActivityData", "TipsData" };

    // What a game server with this data version answers to RequestVersionComparison (the shipped tables)
    static ReturnCheckVersion ServerReply(int dataVersion)
    {
        // The reply carries the client's current pic version, Settings.VERSION for all three
        // allowed versions, and the full shipped text of every table.
        var reply = new ReturnCheckVersion()
        {
            dataVersion = dataVersion,
            picVersion = DB_VersionManager.s_currentPicVersion,
            versionAllow = new VersionAllow(Settings.VERSION, Settings.VERSION, Settings.VERSION, PlatformInfo.Platform.Default),
            newBundleVersion = new Dictionary<string, int>(),
        };
        // Every BundleType gets version 1, which the test later reads back for Atlas.
        foreach (BundleType bundle in Enum.GetValues(typeof(BundleType)))
            reply.newBundleVersion[bundle.ToString()] = 1;
        reply.dbBagData = Table("BagData");
        reply.dbCardList = Table("CardList");
        reply.dbCharacterData = Table("CharacterData");
        reply.dbGoodsList = Table("GoodsList");
        reply.dbJewelryData = Table("JewelryData");
        reply.dbLevelData = Table("LevelData");
        reply.dbPassiveData = Table("PassiveData");
        reply.dbActivityData = Table("ActivityData");
        reply.dbTipsData = Table("TipsData");
        return reply;
    }

    static string Table(string name)
    {
        // Loads Resources/Data/<name>; a missing asset casts to null, so reading text then throws.
        return ((UnityEngine.TextAsset)UnityEngine.Resources.Load("Data/" + name)).text;
    }

    static void AssertAllTablesLoaded()
    {
        // Card, passive and jewelry counts must equal the number of top-level entries in each JSON
        // text, so every row must have loaded.
        Assert.Equal(JsonCount("CardList"), DB_Card.GetCardCount());
        // The character ids are sorted before comparing, so map order does not matter.
        Assert.Equal(new short[] { 1, 2, 3, 11 }, DB_Character.CharacterMap.Keys.OrderBy(k => k));
        Assert.Equal(JsonCount("PassiveData"), DB_Passive.PassiveMap.Count);
        Assert.Equal(JsonCount("JewelryData"), DB_Jewelry.JewelryMap.Count);
        Assert.Contains(BagType.BT_P5, DB_Bag.BagMap.Keys);
        Assert.Contains(BagType.BT_Custom_09, DB_Bag.BagMap.Keys);
        Assert.Contains(BagType.BT_P5, DB_Bag.JewelryBagMap.Keys);
        // 寶石以現金購買, 清單來自伺服器的 MerchantPackage (StoreHandler), 不在資料表
        Assert.Empty(DB_Goods.GetGoodsList(DB_Goods.GoodsType.Stone));
        foreach (DB_Goods.GoodsType type in new[] { DB_Goods.GoodsType.General, DB_Goods.GoodsType.Honor, DB_Goods.GoodsType.Activity })
            Assert.NotEmpty(DB_Goods.GetGoodsList(type));
        // The tutorial stages must appear in exactly this order in the first chapter.
        Assert.Contains(INTRO_STAGE, DB_Level.s_stageDataMap.Keys);
        Assert.Equal(TUTORIAL_STAGES, DB_Level.s_levelData.m_tutorial.m_chapterList[0].m_stageList.Select(s => s.m_id));
        Assert.NotEmpty(DB_Activity.ActivityList);
        Assert.NotEmpty(DB_Tips.TipList);
    }

    static int JsonCount(string name)
    {
        // Counts the parsed token's children: array elements, or properties for an object.
        return Newtonsoft.Json.Linq.JToken.Parse(Table(name)).Count();
    }

    [Fact]
    public void VersionCheckLoadsEveryTableFromTheClientOrFromTheServer()
    {
        // Removing the hot update directory first makes the client start from the shipped tables.
        string updatePath = MainGameRoot.GetHotUpdateDirectoryPath();
        IOExtensions.DeleteDirectory(updatePath, true);
        GameServerFixture gameServer = new GameServerFixture();
        try
        {
            // Sprite_Init.InitializeDatabase: the client's versions, the game server (stand-in) has the same data version and sends no tables
            BasicServer server = gameServer.Connect();
            // Reads the client's versions; with no update directory both are 1.
            DB_VersionManager.CheckDataVersion();
            Assert.Equal(1, DB_VersionManager.s_currentDataVersion);
            Assert.Equal(1, DB_VersionManager.s_currentPicVersion);
            // Asking with the same data version returns no tables, so Succeed means everything was
            // loaded from the client's own data, and s_hasUpdateVersion stays false.
            ReturnCheckVersion reply = server.RequestVersionComparison(DB_VersionManager.s_currentDataVersion, DB_VersionManager.s_currentPicVersion);
            Assert.Empty(reply.dbCardList);
            Assert.Equal(DB_VersionManager.VersionCondition.Succeed, DB_VersionManager.InitializeDB(reply));
            Assert.False(DB_VersionManager.s_hasUpdateVersion);
            AssertAllTablesLoaded();
            Assert.Equal(1, DB_VersionManager.GetBundleVersion(BundleType.Atlas));

            // a client whose data version is older: the game server's tables are saved (encrypted) under Update/ and loaded from there
            DB_VersionManager.UninitializeDB();
            // A default version of 0 makes the client older than the server's 1, so the reply
            // carries the tables.
            DB_VersionManager.SetDefaultVersion(0);
            Assert.Equal(DB_VersionManager.VersionCondition.Succeed, DB_VersionManager.InitializeDB(server.RequestVersionComparison(DB_VersionManager.s_currentDataVersion, DB_VersionManager.s_currentPicVersion)));
            Assert.Equal(1, DB_VersionManager.s_currentDataVersion);
            Assert.True(DB_VersionManager.s_hasUpdateVersion);
            AssertAllTablesLoaded();
            // Each saved file must decrypt to exactly the shipped text.
            foreach (string name in s_tables)
                Assert.Equal(Table(name), DataPackage.DeCryptData(File.ReadAllText(Path.Combine(updatePath, name + ".txt"))));

            // a newer data version: the pushed tables are saved (encrypted) and loaded from there, also at the next start
            DB_VersionManager.UninitializeDB();
            // A reply with data version 2 is newer than the client's 1.
            Assert.Equal(DB_VersionManager.VersionCondition.Succeed, DB_VersionManager.InitializeDB(ServerReply(2)));
            AssertAllTablesLoaded();
            foreach (string name in s_tables)
                Assert.Equal(Table(name), DataPackage.DeCryptData(File.ReadAllText(Path.Combine(updatePath, name + ".txt"))));
            // Reading the versions again from the saved files gives 2 and an update version, as a
            // restart would.
            DB_VersionManager.CheckDataVersion();
            Assert.Equal(2, DB_VersionManager.s_currentDataVersion);
            Assert.True(DB_VersionManager.s_hasUpdateVersion);

            // errors: no reply, no bundle versions
            Assert.Equal(DB_VersionManager.VersionCondition.DataNull, DB_VersionManager.InitializeDB(null));
            ReturnCheckVersion noBundles = ServerReply(2);
            noBundles.newBundleVersion = null;
            Assert.Equal(DB_VersionManager.VersionCondition.BandleNull, DB_VersionManager.InitializeDB(noBundles));
        }
        finally
        {
            // Runs even when the test fails: the server stops, the update directory is removed,
            // and CheckDataVersion reads the shipped versions again for later tests.
            gameServer.Dispose();
            IOExtensions.DeleteDirectory(updatePath, true);
            DB_VersionManager.CheckDataVersion();
        }
    }

    [Fact]
    public void EveryCardAndPassiveOfTheTablesIsItsClass()
    {
        Macro.InitializeAllDB();
        var cardClasses = new HashSet<string>();
        foreach (PropertyField pf in DB_Card.GetCardList())
        {
            // Each card id must produce an instance whose type name equals the entry's class name;
            // the message names the failing id and class.
            Card card = DB_Card.CreateCardInstanceByID<Card>(pf.m_id);
            Assert.True(card != null && card.GetType().Name == pf.m_className, "card " + pf.m_id + " " + pf.m_className);
            cardClasses.Add(pf.m_className);
        }
        var passiveClasses = new HashSet<string>();
        foreach (KeyValuePair<short, PassiveField> pair in DB_Passive.PassiveMap)
        {
            CasterPassive passive = DB_Passive.GetPassiveByID(pair.Key);
            Assert.True(passive != null && passive.GetType().Name == pair.Value.m_className, "passive " + pair.Key + " " + pair.Value.m_className);
            passiveClasses.Add(pair.Value.m_className);
        }

        // one entry for every class; the ids the scripts name are there, with the class they mean
        foreach (Type type in typeof(Card).Assembly.GetTypes().Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
        {
            // Every concrete type with a parameterless constructor that derives from Card or
            // CasterPassive must have a table entry with its name.
            if (typeof(Card).IsAssignableFrom(type)) Assert.Contains(type.Name, cardClasses);
            if (typeof(CasterPassive).IsAssignableFrom(type)) Assert.Contains(type.Name, passiveClasses);
        }
        Assert.Equal("AntOfQuicksand", DB_Card.GetPropertyFieldByID(68).m_className);
        Assert.Equal("SkeletonSoldier", DB_Card.GetPropertyFieldByID(123).m_className);
        Assert.Equal("SoulOfDeparted", DB_Card.GetPropertyFieldByID(124).m_className);
        Assert.Equal("ChaosBringerRagnarek", DB_Card.GetPropertyFieldByID(10001).m_className);
        Assert.Equal("LesserDusty", DB_Card.GetPropertyFieldByID(10002).m_className);
        Assert.True(DB_Card.IsContainID(CardIDs.CI_Caltrops));

        // the starting decks fit their characters
        foreach (KeyValuePair<short, CharacterField> pair in DB_Character.CharacterMap)
        {
            // A CharacterData for each character id must accept the initial deck from that
            // character's own entry.
            var character = new CharacterData(pair.Key, (short)1);
            Assert.True(character.CheckDeckValid(pair.Value.m_initDeck), "deck of character " + pair.Key);
        }
    }

    // Each slot as the game fills it: the stage's fixed casters, the player's character elsewhere (Sprite_Stage, DataExaminer.RegisterBattle)
    public static GameData BuildGameData(StageData stage, int seed)
    {
        // Every non-fixed slot uses character 1, with a clone of its initial deck so that the game
        // data does not share the table's deck.
        var character = new CharacterData(1, (short)1);
        character.Deck = DB_Character.GetCharacterFieldByID(1).m_initDeck.Clone();
        var gameData = new GameData() { m_seed = seed, m_stageID = stage.m_id };
        int fix = 0;
        // When no slot names a main player, the first slot with CST_PLAYER gets CST_MainPlayer,
        // and later player slots do not.
        bool mainSet = stage.m_slotDescriptors.Any(t => (t & CasterSlotType.CST_MainPlayer) != 0);
        for (int i = 0; i < stage.m_slotDescriptors.Count; ++i)
        {
            CasterSlotType type = stage.m_slotDescriptors[i];
            if (!mainSet && (type & CasterSlotType.CST_PLAYER) != 0)
            {
                type |= CasterSlotType.CST_MainPlayer;   // Sprite_Slot
                mainSet = true;
            }
            // Fixed slots take the stage's fix data in order, and other slots get the character's.
            // For example, descriptors [PLAYER, FIX, FIX] give slot 0 MainPlayer and the
            // character's data, slot 1 fixDataList[0] and slot 2 fixDataList[1].
            bool isFix = (type & CasterSlotType.CST_FIX) != 0;
            gameData.m_slotDataList.Add(new SlotData()
            {
                m_fixData = isFix ? stage.m_fixDataList[fix++] : character.ConvertToFixData(0),
                m_origSlot = i,
                m_slotType = type,
            });
        }
        return gameData;
    }

    [Fact]
    public void EveryStageStartsABattle()
    {
        Macro.InitializeAllDB();
        var battleTypes = new HashSet<BattleType>();
        foreach (StageData stage in DB_Level.s_stageDataMap.Values.ToList())
        {
            var handler = new BattleHandler(false, true);
            // Each stage gets its own handler with seed 11, and the caster count must match its
            // slot count.
            Assert.True(handler.InitializeBattle(BuildGameData(stage, 11)), "stage " + stage.m_id);
            Assert.Equal(stage.m_slotDescriptors.Count, handler.m_battleController.GetCasterCount());
            battleTypes.Add(stage.m_battleType);
        }
        // Every BattleType must be used by some stage, and the first PvP chapter must hold a rank
        // fight.
        Assert.Equal(Enum.GetValues(typeof(BattleType)).Length, battleTypes.Count);
        Assert.Contains(DB_Level.s_levelData.m_pvpData.m_chapterList[0].m_stageList, s => s.m_rankFight);
    }
}

/*
 * Runs the client against a GameServer child process that GameServerFixture starts once for the
 * test class. The fixture reads the process's first output line to learn its port and points
 * LOM_SERVER at it. Each test creates fresh players, drives one feature's requests and checks the
 * outcome by reloading the player from the server, because local PlayerData objects are snapshots.
 * Background requests are retried through Poll until they leave SRT_Pending. Screen flows run
 * inside OnScreenServer, which installs the factory's shared server and closes it afterwards. The
 * LOM_SERVER collection keeps these tests from overlapping with the protocol tests that also set
 * that variable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

// 遊戲伺服器的替身 (stubs/GameServer) 以子行程啟動在本機迴路的空埠上；
// 用戶端照畫面的呼叫方式：EntityServer → DataConnector → 替身 (DataSwitch、DataExaminer、DataPool)。
public class GameServerFixture : IDisposable
{
    /// <summary>
    /// The server process, alive from the constructor until Dispose.
    /// </summary>
    readonly Process m_process;
    readonly string m_dataDirectory;
    /// <summary>
    /// The loopback port the server reported on startup; every client in the class connects to it.
    /// </summary>
    public readonly int m_port;

    /// <summary>
    /// Steps run in order: client tables, a private data folder, the process, then a blocking read
    /// of its first stdout line. The constructor returns only after the server has announced its
    /// port.
    /// </summary>
    public GameServerFixture()
    {
        // 用戶端的資料表 (與替身讀同一批檔案)
        Macro.InitializeAllDB();

        // A new folder for each fixture keeps the server's pool.json from carrying players over
        // between runs.
        m_dataDirectory = Path.Combine(Path.GetTempPath(), "lom-server-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(m_dataDirectory);

        // 建置好的替身 (測試專案參考 stubs/GameServer，輸出在測試旁邊，資料表在 Resources/Data)
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
        // Port 0 makes the server bind any free loopback port, which it then reports on stdout.
        start.Environment["LOM_SERVER"] = "127.0.0.1:0";
        start.Environment["LOM_SERVER_DATA"] = Path.Combine(m_dataDirectory, "pool.json");
        m_process = Process.Start(start);
        // Stderr is read asynchronously and copied to the test output, while stdout stays
        // synchronous for the ReadLine that follows.
        m_process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
        m_process.BeginErrorReadLine();

        // "GameServer listening on 127.0.0.1:PORT (data ...)"
        string line = m_process.StandardOutput.ReadLine();
        Assert.True(line != null && line.StartsWith("GameServer listening on"), "the stand-in did not start: " + line);
        string endpoint = line.Split(' ')[3];
        m_port = int.Parse(endpoint.Substring(endpoint.LastIndexOf(':') + 1));
    }

    public BasicServer Connect()
    {
        // LOM_SERVER is process-wide, which is why this class shares a collection with the
        // protocol tests that also change it.
        Environment.SetEnvironmentVariable("LOM_SERVER", "127.0.0.1:" + m_port);
        BasicServer server = ServerFactory.GetSingleNewServer(ServerWorkingType.EntityServer);
        server.Initialize(false);
        return server;
    }

    /// <summary>
    /// The process is killed and waited on before its folder is deleted, so the data file is no
    /// longer held open when the folder is removed.
    /// </summary>
    public void Dispose()
    {
        if (!m_process.HasExited)
            m_process.Kill();
        m_process.WaitForExit();
        m_process.Dispose();
        Directory.Delete(m_dataDirectory, true);
    }
}

[Collection("LOM_SERVER")]
public class ServerTests : IClassFixture<GameServerFixture>
{
    /// <summary>
    /// The client for this test; every test gets its own instance.
    /// </summary>
    readonly BasicServer m_server;

    public ServerTests(GameServerFixture fixture)
    {
        // xUnit creates a new ServerTests for every test, so each test gets its own client while
        // all share the one server process.
        m_server = fixture.Connect();
    }

    #region helpers
    static short FirstCharacter { get { return DB_Character.CharacterMap.Keys.Min(); } }

    /// <summary>
    /// invite goes in as None, and the assertion turns a refused creation into an immediate
    /// failure.
    /// </summary>
    PlayerData NewPlayer(string name)
    {
        InviteType invite = InviteType.None;
        PlayerData player = m_server.RequestNewPlayerData(FirstCharacter, name, ref invite);
        Assert.NotNull(player);
        return player;
    }

    /// <summary>
    /// Fetches the saved player again, so assertions see the server's state rather than a local
    /// copy taken earlier.
    /// </summary>
    PlayerData Reload(PlayerData player)
    {
        return m_server.RequestOldPlayerData(player.PlayerGuid);
    }

    // 背景請求 (商店、收藏、轉盤)：畫面每格重呼叫直到不再 Pending
    T Poll<T>(Func<T> request)
    {
        // Makes up to 500 attempts 20 ms apart, about ten seconds, then gives up with
        // TimeoutException. A result is returned as soon as the last message is anything but
        // SRT_Pending, including a failure.
        for (int i = 0; i < 500; ++i)
        {
            T result = request();
            if (m_server.m_lastReqestMessage != ServerReturnType.SRT_Pending)
                return result;
            Thread.Sleep(20);
        }
        throw new TimeoutException();
    }

    static DeckData Deck(int cardID, int count)
    {
        DeckData deck = new DeckData();
        deck.AddID(cardID, count);
        return deck;
    }

    /// <summary>
    /// The first table card with a positive draw probability; First throws if there is none.
    /// </summary>
    static int DrawableCard { get { return DB_Card.GetCardList().First(pf => pf.m_probability > 0).m_id; } }

    // 畫面經 ServerFactory 取得 MainGameRoot 建立的伺服器
    static void OnScreenServer(Action screen)
    {
        // Resets the frame loop and replaces whatever server the factory holds with a freshly
        // initialised EntityServer, which reads the LOM_SERVER value set when the client was
        // created. The finally block closes it and resets again even when an assertion inside
        // fails.
        UnityEngine.PlayerLoopHost.Reset();
        ServerFactory.CloseServer();
        ServerFactory.CreateServer(ServerWorkingType.EntityServer).Initialize(false);
        try { screen(); }
        finally { ServerFactory.CloseServer(); UnityEngine.PlayerLoopHost.Reset(); }
    }

    // 伺服器上的玩家存著這台裝置: 畫面照 split 拆開 SystemInfo 的字串 (作業系統取第三個字)
    void AssertDeviceOf(PlayerData player)
    {
        PlayerData saved = Reload(player);
        // The expected OS version is the third space-separated word; for a string like "Sys Name
        // 1.2 build" that is "1.2".
        Assert.Equal(UnityEngine.SystemInfo.operatingSystem.Split(' ')[2], saved.PlatformInfo.m_OSVersion);
        Assert.Equal(UnityEngine.SystemInfo.deviceUniqueIdentifier, saved.PlayerUid);
    }
    #endregion

    [Fact]
    public void NewPlayerWithInviteCode()
    {
        PlayerData inviter = NewPlayer("邀請者");
        // invite starts as Fail, so checking for None shows that the server's answer was written
        // back through the ref parameter.
        InviteType invite = InviteType.Fail;
        // The invite code is the inviter's player id passed through MyHash.HashIntToString.
        PlayerData invited = m_server.RequestNewPlayerData(FirstCharacter, "新人", ref invite, MyHash.HashIntToString((int)inviter.PlayerID));
        Assert.Equal(InviteType.None, invite);
        Assert.Equal(inviter.PlayerID, invited.InviterID);
        Assert.Equal(DB_Character.GetCharacterFieldByID(FirstCharacter).m_initDeck.m_count, invited.CurrentCharacter.Deck.m_count);

        // 不存在的邀請碼：不建立玩家
        Assert.Null(m_server.RequestNewPlayerData(FirstCharacter, "新人", ref invite, MyHash.HashIntToString(int.MaxValue)));
        Assert.Equal(InviteType.Fail, invite);

        // 建立角色的畫面 (Sprite_CreateCharacter): 取名、不填邀請碼; 建立 (或取回這台裝置的) 玩家, 存下裝置資訊與 IDPair 檔後進 Main
        OnScreenServer(() =>
        {
            // An empty character bundle lets the screen start without any character images.
            MainGameRoot.s_ab_Character = UnityEngine.AssetBundle.LoadFromMemory(new byte[0]);
            UnityEngine.Transform screen = new UnityEngine.GameObject("CreateCharacter").transform;
            foreach (string button in new[] { "Bind/FB", "Bind/Twitter", "Bind/Guest", "Register/InputCode/Confirm", "Register/InputCode/Cancel", "Character/ArrowL", "Character/ArrowR", "Name/Confirm" })
                ScreenTests.Node(screen, button, typeof(UIEventListener));
            ScreenTests.Node(screen, "Register/InputCode/Confirm/Sprite", typeof(UISprite));
            ScreenTests.Node(screen, "Register/InputCode/Cancel/Sprite", typeof(UISprite));
            ScreenTests.Node(screen, "Name", typeof(UIInput));
            ScreenTests.Node(screen, "Character/CharPanel/Shifter/CharImage", typeof(UISprite), typeof(CharacterAtlasSelector));
            foreach (string label in new[] { "Name/Text", "Intro/Desc", "Intro/Name", "Intro/Race" })
                ScreenTests.Node(screen, label, typeof(UILabel));
            ScreenTests.Node(screen, "Intro/Element", typeof(UISprite));
            foreach (string stars in new[] { "Difficulty", "Attack", "Defense", "Speed" })
                for (int i = 0; i < 5; ++i)
                    ScreenTests.Node(screen, "Intro/" + stars + "/" + i, typeof(UISprite));
            screen.gameObject.AddComponent<Sprite_CreateCharacter>();
            // One frame lets Sprite_CreateCharacter run its startup before the clicks.
            UnityEngine.PlayerLoopHost.RunFrame(0.05f);

            // The name is written into the label under Name, and the invite step is then
            // cancelled, so no code is sent.
            screen.Find("Name/Text").GetComponent<UILabel>().text = "建角";
            ScreenTests.Click(screen, "Name/Confirm");
            ScreenTests.Click(screen, "Register/InputCode/Cancel");

            IDPair pair = MainGameRoot.GetPlayerDataPath().LoadJsonData<IDPair>();
            Assert.Equal(MainGameRoot.s_playerData.PlayerID, pair.m_playerID);
            Assert.Equal(MainGameRoot.s_playerData.PlayerGuid, pair.m_guid);
            Assert.Equal("Main", MainGameRoot.s_nextScene);
            AssertDeviceOf(MainGameRoot.s_playerData);
            // Looking up this device's id on the server returns the same player, showing the
            // player is stored under the device as well.
            Assert.Equal(pair.m_playerID, m_server.RequestUniquePlayerData(UnityEngine.SystemInfo.deviceUniqueIdentifier).PlayerID);
        });
    }

    [Fact]
    public void LogInByGuidDeviceAndBinding()
    {
        PlayerData player = NewPlayer("登入");
        Assert.Equal(player.PlayerID, m_server.RequestOldPlayerData(player.PlayerGuid, true).PlayerID);

        // 開遊戲時 Sprite_Init 讀回存下的 IDPair, 取回玩家並更新裝置資訊 (FinishPlayerData)
        OnScreenServer(() =>
        {
            // The IDPair is saved with the current s_version, so the pair matches the running
            // version when Sprite_Init reads it.
            IOExtensions.SaveJsonData(MainGameRoot.GetPlayerDataPath(), new IDPair() { m_version = MainGameRoot.s_version, m_playerID = player.PlayerID, m_guid = player.PlayerGuid });
            // InitializePlayerData is invoked by name through JobTests.Call instead of waiting for
            // the screen to reach it on its own.
            JobTests.Call(new UnityEngine.GameObject("Init").AddComponent<Sprite_Init>(), "InitializePlayerData");
            Assert.Equal(player.PlayerID, MainGameRoot.s_playerData.PlayerID);
            AssertDeviceOf(player);
        });

        string account = "fb-" + player.PlayerID;
        // The account string is unique per player id. Binding uses BT_Facebook while the lookup
        // uses Facebook, and both must find the same player.
        Assert.Equal(ReturnBindingResult.BindingResult.Succeed, m_server.RequestBindingAccount(player.PlayerGuid, BindingType.BT_Facebook, account));
        Assert.Equal(player.PlayerID, m_server.RequestBindingPlayerData(BindingType.Facebook, account).PlayerID);
        Assert.True(Reload(player).HasFlag(PlayerData.Flags.PF_HasBinding));

        // A second player binding the same account gets HasBinding, and the client's last message
        // becomes SRT_AlreadyBinded.
        Assert.Equal(ReturnBindingResult.BindingResult.HasBinding, m_server.RequestBindingAccount(NewPlayer("他人").PlayerGuid, BindingType.Facebook, account));
        Assert.Equal(ServerReturnType.SRT_AlreadyBinded, m_server.m_lastReqestMessage);
    }

    [Fact]
    public void CommitDeckAndSellCards()
    {
        PlayerData player = NewPlayer("牌組");
        DeckData deck = player.CurrentCharacter.Deck.Clone();
        Assert.True(m_server.CommitDeck(player.PlayerGuid, deck));

        // 超過攜帶上限的牌組被拒絕
        Assert.False(m_server.CommitDeck(player.PlayerGuid, Deck(deck.GetIDList()[0], 1000)));
        Assert.Equal(ServerReturnType.SRT_DataExamFalse, m_server.m_lastReqestMessage);

        // 牌組中的牌不能賣；多出來的牌賣得金幣
        Assert.False(m_server.SellCards(player.PlayerGuid, Deck(deck.GetIDList()[0], 1)));
        Assert.True(m_server.GiveCards(player.PlayerGuid, Deck(DrawableCard, 2)));
        Assert.True(m_server.SellCards(player.PlayerGuid, Deck(DrawableCard, 2)));
        // Money is compared with the snapshot taken at creation, so the gold from the sale shows
        // as a rise.
        Assert.True(Reload(player).Money > player.Money);
    }

    [Fact]
    public void UnlockSwitchRenameAndResetCharacter()
    {
        PlayerData player = NewPlayer("角色");
        short other = DB_Character.CharacterMap.Keys.First(id => id != FirstCharacter);
        // m_unlockCost_1 holds both the gold and the stone that the unlock charges.
        Currency cost = DB_Character.GetCharacterFieldByID(other).m_unlockCost_1;

        Assert.False(m_server.UnlockCharacterID(player.PlayerGuid, other, cost));   // 錢不夠
        // Gold is cast to int for GiveMoney, and both grants must succeed before the unlock is
        // retried.
        Assert.True(m_server.GiveMoney(player.PlayerGuid, (int)cost.m_gold) && m_server.GiveStone(player.PlayerGuid, cost.m_stone));
        Assert.True(m_server.UnlockCharacterID(player.PlayerGuid, other, cost));
        // The unlocked character goes into slot 1 and becomes current, which the reload confirms
        // together with the new nickname.
        Assert.True(m_server.SetCurrentCharacterByIDSlot(player.PlayerGuid, other, 1));
        Assert.True(m_server.ChangeNickname(player.PlayerGuid, "改名"));

        PlayerData saved = Reload(player);
        Assert.Equal(other, saved.CurrentCharacter.ID);
        Assert.Equal("改名", saved.CurrentCharacter.Nickname);
        // The reset cost comes from the current character's level on the reloaded data.
        Assert.True(m_server.ResetCharacter(player.PlayerGuid, DB_Curve.GetResetCost(saved.CurrentCharacterIDData.Level)));
    }

    [Fact]
    public void SetTalentWithinEarnedPoints()
    {
        PlayerData player = NewPlayer("天賦");
        Assert.True(m_server.GiveExp(player.PlayerGuid, 5000));
        // Points are read from the reloaded character after the experience grant, because the
        // local copy predates the grant.
        int points = Reload(player).CurrentCharacterIDData.GetTotalTalentPoints();
        Assert.True(points > 0);

        TalentData talent = new TalentData();
        talent.AddLevel(0);
        Assert.True(m_server.SetTalent(player.PlayerGuid, talent));
        // One level in tree 0 spends exactly one point; with 3 points earned, 2 remain.
        Assert.Equal(points - 1, Reload(player).CurrentCharacter.RemainPoints);

        TalentData tooMuch = talent.Clone();
        // Asking for one level more than the points earned is refused; for example, 4 levels in
        // tree 0 with 3 points.
        tooMuch.m_treeMap[0] = (short)(points + 1);
        Assert.False(m_server.SetTalent(player.PlayerGuid, tooMuch));
    }

    [Fact]
    public void JewelryEquipCombineUpgradeAndDelete()
    {
        PlayerData player = NewPlayer("飾品");
        // The ring must be upgradeable and its upgrade target must exist in the map, so the
        // upgraded key can be built and checked later.
        JewelryField ring = DB_Jewelry.JewelryMap.Values.First(f => f.m_upgradeable && f.m_equipSlot == PassiveSlot.PS_Ring && DB_Jewelry.JewelryMap.ContainsKey(f.m_upgradeID));
        // The feed jewel has no equip slot and is one the ring can consume in CombineJewelry.
        JewelryField feed = DB_Jewelry.JewelryMap.Values.First(g => g.m_equipSlot == PassiveSlot.PS_None && ring.CanConsume(g));
        // Keys combine an id with a level, and all the given items start at level 1.
        int ringKey = JewelryData.GetKeyFromIDLevel(ring.m_id, 1);
        int feedKey = JewelryData.GetKeyFromIDLevel(feed.m_id, 1);
        // Two rings are given, so ringKey is still owned for the upgrade after one ring has gone
        // into the combine.
        m_server.GiveJewelry(player.PlayerGuid, ring.m_id, 1);
        m_server.GiveJewelry(player.PlayerGuid, ring.m_id, 1);
        m_server.GiveJewelry(player.PlayerGuid, feed.m_id, 1);

        // 戒指欄只有一格
        JewelryListData equipped = new JewelryListData();
        equipped.AddJewelry(PassiveSlot.PS_Ring, ringKey);
        Assert.True(m_server.CommitEquippedJewelry(player.PlayerGuid, equipped));
        equipped.AddJewelry(PassiveSlot.PS_Ring, ringKey);
        Assert.False(m_server.CommitEquippedJewelry(player.PlayerGuid, equipped));
        Assert.True(m_server.CommitEquippedJewelry(player.PlayerGuid, new JewelryListData()));   // 卸下: 合成的結果 (隨機) 不影響後面的刪除

        // The result key of a combine varies, so only -1 marks failure.
        int combined = m_server.CombineJewelry(player.PlayerGuid, ringKey, 0, new List<int> { feedKey });
        Assert.NotEqual(-1, combined);
        Assert.Equal(-1, m_server.CombineJewelry(player.PlayerGuid, ringKey, 0, new List<int> { feedKey }));   // 素材已用掉

        // Each listed upgrade item is granted once before the upgrade is requested.
        foreach (short item in ring.m_upgradeItem)
            m_server.GiveJewelry(player.PlayerGuid, item, 1);
        Assert.True(m_server.UpgradeJewelry(player.PlayerGuid, ringKey, 0));
        int upgraded = JewelryData.GetKeyFromIDLevel(ring.m_upgradeID, 1);
        PlayerData saved = Reload(player);
        Assert.True(saved.JewelryCollection.HasJewelry(combined) && saved.JewelryCollection.HasJewelry(upgraded));

        Assert.True(m_server.DeleteJewelry(player.PlayerGuid, upgraded));
        Assert.False(m_server.DeleteJewelry(player.PlayerGuid, upgraded));
    }

    [Fact]
    public void DrawCardsAndJewelry()
    {
        PlayerData player = NewPlayer("抽卡");
        // This is the first bag available right now; a fresh player cannot afford it.
        KeyValuePair<BagType, BagField> bag = DB_Bag.BagMap.First(b => b.Value.Available(DateTime.UtcNow));
        Assert.Null(m_server.DrawCard(player.PlayerGuid, bag.Key));   // 寶石不夠
        Assert.Equal(ServerReturnType.SRT_Failed, m_server.m_lastReqestMessage);

        m_server.GiveMoney(player.PlayerGuid, (int)bag.Value.m_cost.m_gold);
        m_server.GiveStone(player.PlayerGuid, bag.Value.m_cost.m_stone);
        List<int> cards = m_server.DrawCard(player.PlayerGuid, bag.Key);
        Assert.NotEmpty(cards);
        // Every drawn id must be in the reloaded collection; Reload runs once per card.
        Assert.All(cards, id => Assert.True(Reload(player).CardCollection.GetCount(id) > 0));

        // 卡包的特別設定只留一張常規卡, 而第一張必定擲出稀有以上: 抽到沒有牌的稀有度時整包不抽, 也不收費
        BagField fire = DB_Bag.BagMap[BagType.BT_Custom_09];
        BagField.SpecialSetup shipped = fire.m_specialSetup;
        // The card must be drawable, common, and share an element bit with the bag's m_mask.
        int common = DB_Card.GetCardList().First(pf => pf.m_probability > 0 && pf.m_rarity == CardRarity.CR_Common && (pf.m_element & shipped.m_mask) != 0).m_id;
        // A range from that card to itself leaves exactly one common card in the special setup.
        fire.m_specialSetup = new BagField.SpecialSetup { m_mask = shipped.m_mask, m_beginID = common, m_endID = common };
        // The shared BagMap entry is restored in finally, so later tests see the shipped setup.
        try
        {
            // The empty draw runs through a local DataExaminer, because the changed setup exists
            // only in this process's static table, not in the server process.
            PlayerData local = new DataExaminer().RequestNewPlayerData(FirstCharacter, "空抽", 1, false);
            // The player holds exactly the bag's cost, so any charge would show in the comparison
            // that follows.
            local.CurrencyOwned = fire.m_cost;
            BagField drawn = null;
            Assert.Null(new DataExaminer().DrawCard(local, BagType.BT_Custom_09, ref drawn));
            Assert.Equal(fire.m_cost, local.CurrencyOwned);
        }
        finally { fire.m_specialSetup = shipped; }

        KeyValuePair<BagType, JewelryBagField> jewelryBag = DB_Bag.JewelryBagMap.First(b => b.Value.Available(DateTime.UtcNow));
        m_server.GiveExp(player.PlayerGuid, 10000000);
        m_server.GiveMoney(player.PlayerGuid, (int)jewelryBag.Value.m_cost.m_gold);
        m_server.GiveStone(player.PlayerGuid, jewelryBag.Value.m_cost.m_stone);
        // Only the first drawn key is checked against the reloaded jewelry collection.
        List<int> jewelry = m_server.DrawJewelry(player.PlayerGuid, jewelryBag.Key);
        Assert.NotEmpty(jewelry);
        Assert.True(Reload(player).JewelryCollection.HasJewelry(jewelry[0]));
    }

    [Fact]
    public void JewelryBagGivesOnlyTheBonusItsRollHits()
    {
        // 珠寶包的特別設定有兩個加贈 (二級, 珠寶池只出一級): 只加贈擲中的第一個, 其餘由珠寶池補滿
        short[] ids = DB_Jewelry.JewelryMap.Keys.Take(2).ToArray();
        int hit = JewelryData.GetKeyFromIDLevel(ids[0], 2);
        int next = JewelryData.GetKeyFromIDLevel(ids[1], 2);
        // The bag is built in memory with nothing but a special setup, and Draw runs locally
        // without the server. Both bonus keys carry weight 1f.
        JewelryBagField bag = new JewelryBagField { m_specialSetup = new JewelryBagField.SpecialSetup { m_bonusCard = { { hit, 1f }, { next, 1f } } } };
        List<int> jewelry = bag.Draw(DateTime.UtcNow);
        Assert.Equal(bag.GetCount(), jewelry.Count);
        Assert.Equal(hit, jewelry[0]);
        Assert.DoesNotContain(next, jewelry);
    }

    [Fact]
    public void BuyGoodsEnergyAndDynamicItem()
    {
        PlayerData player = NewPlayer("商店");
        // This is a general item priced in gold, available now and not priced by the server; a
        // fresh player cannot afford it.
        GoodsField goods = DB_Goods.GoodsListGeneral.First(g => g.m_serverDefinedIndex < 0 && g.IsAvailable() && g.m_priceGold > 0);
        Assert.False(m_server.BuySomething(player.PlayerGuid, DB_Goods.GoodsType.General, goods.m_id));   // 錢不夠
        Assert.Equal(ServerReturnType.SRT_Failed, m_server.m_lastReqestMessage);
        m_server.GiveMoney(player.PlayerGuid, goods.m_priceGold);
        m_server.GiveStone(player.PlayerGuid, goods.m_priceStone + 100);
        Assert.True(m_server.BuySomething(player.PlayerGuid, DB_Goods.GoodsType.General, goods.m_id));
        Assert.True(m_server.BuyEnergyPotion(player.PlayerGuid));

        // 伺服器定價的商品 (GoodsList 中帶 m_serverDefinedIndex 的)
        List<GoodsField> dynamic = DB_Goods.GoodsListStone.Concat(DB_Goods.GoodsListGeneral).Concat(DB_Goods.GoodsListHonor).Where(g => g.m_serverDefinedIndex >= 0).ToList();
        // The indexes of the server-priced items from all three lists are requested together
        // through Poll, and one entry must come back for each.
        List<GoodsField> served = Poll(() => m_server.RetrieveGoodsData(player.PlayerGuid, dynamic.Select(g => g.m_serverDefinedIndex).ToList()));
        Assert.NotEmpty(dynamic);
        Assert.Equal(dynamic.Count, served.Count);
        m_server.GiveMoney(player.PlayerGuid, dynamic[0].m_priceGold);
        m_server.GiveStone(player.PlayerGuid, dynamic[0].m_priceStone);
        // m_item.m_param has to match what the client sends. One more than the listed value is
        // refused, and the listed value is accepted.
        Assert.False(m_server.BuyDynamicItem(player.PlayerGuid, dynamic[0].m_serverDefinedIndex, dynamic[0].m_item.m_param + 1));
        Assert.True(m_server.BuyDynamicItem(player.PlayerGuid, dynamic[0].m_serverDefinedIndex, dynamic[0].m_item.m_param));
    }

    [Fact]
    public void LuckyWheelOncePerCooldown()
    {
        PlayerData player = NewPlayer("轉盤");
        WheelData wheel = Poll(() => m_server.RequestWheelReward(player.PlayerGuid));
        Assert.NotNull(wheel.m_attachment);
        // A reloaded LastWheelTime that differs from the snapshot shows the spin was recorded.
        Assert.NotEqual(player.m_bonusData.LastWheelTime, Reload(player).m_bonusData.LastWheelTime);

        // A second spin within the cooldown returns null with SRT_DataExamFalse.
        Assert.Null(Poll(() => m_server.RequestWheelReward(player.PlayerGuid)));
        Assert.Equal(ServerReturnType.SRT_DataExamFalse, m_server.m_lastReqestMessage);
    }

    [Fact]
    public void CollectionRewardOncePerCard()
    {
        PlayerData player = NewPlayer("收藏");
        // This is the first card of the starter deck, which the player already owns.
        int cardID = player.CurrentCharacter.Deck.GetIDList()[0];
        Assert.True(Poll(() => m_server.RequestCollectionRewardBT(player.PlayerGuid, cardID)));
        Assert.True(Reload(player).m_rewardedCards.ContainsKey(cardID));
        Assert.False(Poll(() => m_server.RequestCollectionRewardBT(player.PlayerGuid, cardID)));
    }

    [Fact]
    public void FriendsRequestAcceptLimitAndRemove()
    {
        PlayerData a = NewPlayer("甲");
        PlayerData b = NewPlayer("乙");
        // 50 is passed as the size of the stranger list, and b has to appear in it.
        Assert.Contains(m_server.RequestStrangerData(a.PlayerGuid, 50), p => p.m_playerID == b.PlayerID);
        Assert.True(m_server.AddFriendRequest(a.PlayerGuid, b.PlayerID));
        Assert.Contains(m_server.RequestFriendRequestData(b.PlayerGuid), p => p.m_playerID == a.PlayerID);
        Assert.True(m_server.AcceptFriendRequest(b.PlayerGuid, a.PlayerID));
        Assert.Contains(m_server.RequestFriendData(a.PlayerGuid), p => p.m_playerID == b.PlayerID);
        Assert.True(m_server.RemoveFriend(a.PlayerGuid, b.PlayerID));
        // a removes the friendship, but it is checked from b's side, so it must clear both lists.
        Assert.Empty(m_server.RequestFriendData(b.PlayerGuid));

        Assert.False(m_server.AddFriendLimit(a.PlayerGuid));   // 沒有寶石
        m_server.GiveStone(a.PlayerGuid, 1);
        Assert.True(m_server.AddFriendLimit(a.PlayerGuid));
        // FriendLimit is compared with the snapshot taken before the purchase.
        Assert.True(Reload(a).FriendLimit > a.FriendLimit);
    }

    [Fact]
    public void TutorialMailWithAttachmentAndDelete()
    {
        PlayerData player = NewPlayer("信件");
        Assert.True(m_server.RegisterTutorial(player.PlayerGuid, (int)PlayerData.Flags.PF_Tutorial_Basic_Complete));
        List<Mail> mails = m_server.RequestMail(player.PlayerGuid);
        // Mail is addressed by list index; the first mail with an attachment is used for both the
        // claim and the delete.
        int index = mails.FindIndex(m => m.m_attachment != null);
        Assert.True(index >= 0);

        Assert.True(m_server.GetAttachment(player.PlayerGuid, index));
        Assert.False(m_server.GetAttachment(player.PlayerGuid, index));   // 已領取
        PlayerData saved = Reload(player);
        // The attachment may pay in money or diamonds, so either rise passes.
        Assert.True(saved.Money > player.Money || saved.Diamond > player.Diamond);

        int count = m_server.RequestMail(player.PlayerGuid).Count;
        Assert.True(m_server.DeleteMail(player.PlayerGuid, index));
        // Deleting by index must shrink the list by exactly one.
        Assert.Equal(count - 1, m_server.RequestMail(player.PlayerGuid).Count);
    }

    [Fact]
    public void DirectorFlagSendsItsReward()
    {
        PlayerData player = NewPlayer("導覽");
        Assert.True(m_server.RegisterDirector(player.PlayerGuid, (int)PlayerData.Flags.PF_Director_Character));
        PlayerData saved = Reload(player);
        Assert.True(saved.HasFlag(PlayerData.Flags.PF_Director_Character));
        // Registering the flag both stores it on the player and adds a mail whose attachment is
        // money.
        Assert.Contains(saved.MailList, m => m.m_attachment != null && m.m_attachment.m_type == ItemType.Money);
    }

    [Fact]
    public void SendMailToFriendOnly()
    {
        PlayerData a = NewPlayer("寄件");
        PlayerData b = NewPlayer("收件");
        Assert.False(m_server.SendMail(a.PlayerGuid, b.PlayerID, "你好", "問候"));   // 還不是好友
        m_server.AddFriendRequest(a.PlayerGuid, b.PlayerID);
        m_server.AcceptFriendRequest(b.PlayerGuid, a.PlayerID);
        // Once b has accepted the friend request, the same send succeeds, and b's mail shows the
        // text in m_info.
        Assert.True(m_server.SendMail(a.PlayerGuid, b.PlayerID, "你好", "問候"));
        Assert.Contains(m_server.RequestMail(b.PlayerGuid), m => m.m_info == "你好");
    }

    [Fact]
    public void WorldChatCarriesTheSender()
    {
        PlayerData a = NewPlayer("發言");
        Assert.True(m_server.SendChatMessage(a.PlayerGuid, "大家好"));
        // Index 0 asks for the chat from the start, and the message just sent must be the last
        // entry.
        LinkedList<ChatData> chat = m_server.RequestChatData(a.PlayerGuid, 0);
        ChatData last = chat.Last.Value;
        Assert.Equal("大家好", last.m_message);
        Assert.Equal(a.PlayerID, last.m_sender.m_playerID);
        // Asking from the last index plus one returns nothing, so the index works as a cursor for
        // newer messages.
        Assert.Empty(m_server.RequestChatData(a.PlayerGuid, last.m_index + 1));
    }

    [Fact]
    public void TradingRoomExchange()
    {
        PlayerData seller = NewPlayer("賣家");
        PlayerData buyer = NewPlayer("買家");
        int selling = DrawableCard;
        CardRarity rarity = DB_Card.GetPropertyFieldByID(selling).m_rarity;
        // The offered card is another drawable card of the same rarity as the one being sold.
        int offering = DB_Card.GetCardList().First(pf => pf.m_probability > 0 && pf.m_rarity == rarity && pf.m_id != selling).m_id;   // 同稀有度才能交換
        m_server.GiveCards(seller.PlayerGuid, Deck(selling, 1));
        m_server.GiveCards(buyer.PlayerGuid, Deck(offering, 1));
        m_server.GiveMoney(seller.PlayerGuid, 1000000);
        m_server.GiveMoney(buyer.PlayerGuid, 1000000);

        Assert.True(m_server.SetSellingCard(seller.PlayerGuid, selling));
        Assert.DoesNotContain(m_server.RequestSellerList(buyer.PlayerGuid), p => p.m_playerID == seller.PlayerID);   // 交易所只列出好友的卡片
        m_server.AddFriendRequest(buyer.PlayerGuid, seller.PlayerID);
        m_server.AcceptFriendRequest(seller.PlayerGuid, buyer.PlayerID);
        // m_parameter carries the card a listing offers, and Single requires exactly one listing
        // from the seller.
        CharacterPackData listed = m_server.RequestSellerList(buyer.PlayerGuid).Single(p => p.m_playerID == seller.PlayerID);
        Assert.Equal(selling, listed.m_parameter);

        // The buyer's offer names the seller and the card wanted, and puts up offering in
        // exchange.
        Assert.True(m_server.SetBuyingCard(buyer.PlayerGuid, new SocialData.OfferPack() { m_offerer = seller.PlayerID, m_offering = selling }, offering));
        Assert.Equal(offering, m_server.RequestBuyingInfo(buyer.PlayerGuid).m_buyingInfo.m_buyingOffer);
        Assert.Equal(offering, m_server.RequestCurrentOffer(seller.PlayerGuid).Single(p => p.m_playerID == buyer.PlayerID).m_parameter);

        // The seller confirms against the buyer's id, and the buyer receives the sold card as a
        // mail attachment. Confirming the same exchange again is refused.
        Assert.True(m_server.ConfirmExchange(seller.PlayerGuid, buyer.PlayerID));
        Assert.Contains(m_server.RequestMail(buyer.PlayerGuid), m => m.m_attachment != null && m.m_attachment.m_param == selling);
        Assert.False(m_server.ConfirmExchange(seller.PlayerGuid, buyer.PlayerID));
    }

    [Fact]
    public void ReinforceRegisterAndCollect()
    {
        PlayerData player = NewPlayer("援軍");
        Assert.True(m_server.RegisterReinforce(player.PlayerGuid, player.CurrentCharacterTID));
        // A registered player with no battles has 0 to request and 0 to collect, while an unknown
        // GUID returns -1.
        Assert.Equal(0, m_server.RequestReinforceExp(player.PlayerGuid));
        Assert.Equal(0, m_server.GainReinforceExp(player.PlayerGuid));
        Assert.Equal(-1, m_server.RequestReinforceExp(Guid.NewGuid()));

        // 好友在首領關卡的同伴欄 (由玩家選人) 帶援軍出戰並獲勝: 援軍得到同樣的經驗值, 收取後歸零
        PlayerData friend = NewPlayer("出戰");
        m_server.AddFriendRequest(friend.PlayerGuid, player.PlayerID);
        m_server.AcceptFriendRequest(player.PlayerGuid, friend.PlayerID);
        m_server.UnlockLevel(friend.PlayerGuid);
        StageData stage = DB_Level.s_stageDataMap[874634674];
        // Single requires the player to be the friend's only friend; that friend's character is
        // the reinforcement.
        CharacterData reinforce = m_server.RequestFriendData(friend.PlayerGuid).Single().m_characterData;
        GameData request = new GameData() { m_stageID = stage.m_id };
        // Slot 0 is the friend's own character, with CST_MainPlayer ORed into the stage's
        // descriptor for that slot.
        request.m_slotDataList.Add(new SlotData() { m_guid = friend.PlayerGuid, m_playerID = friend.PlayerID, m_tid = friend.CurrentCharacterTID, m_fixData = friend.CurrentCharacter.ConvertToFixData(0), m_origSlot = 0, m_slotType = stage.m_slotDescriptors[0] | CasterSlotType.CST_MainPlayer });
        // Slot 1 carries the player's id and reinforcement character but the friend's GUID, since
        // the friend is the one fighting.
        request.m_slotDataList.Add(new SlotData() { m_guid = friend.PlayerGuid, m_playerID = player.PlayerID, m_tid = reinforce.TID, m_fixData = reinforce.ConvertToFixData(0), m_origSlot = 1, m_slotType = stage.m_slotDescriptors[1] });
        // Slot 2 takes the stage's first fixed data.
        request.m_slotDataList.Add(new SlotData() { m_guid = friend.PlayerGuid, m_fixData = stage.m_fixDataList[0], m_origSlot = 2, m_slotType = stage.m_slotDescriptors[2] });
        // The id returned by RegisterBattle identifies the battle that CommitBattleResult reports
        // as won.
        Assert.True(m_server.CommitBattleResult(friend.PlayerGuid, m_server.RegisterBattle(friend.PlayerGuid, request), true));
        Assert.Equal(stage.GetExperienceGain(), m_server.RequestReinforceExp(player.PlayerGuid));
        Assert.Equal(stage.GetExperienceGain(), m_server.GainReinforceExp(player.PlayerGuid));
        Assert.Equal(0, m_server.RequestReinforceExp(player.PlayerGuid));
    }

    [Fact]
    public void ArenaDefenderMedalRankAndDefenseLog()
    {
        PlayerData a = NewPlayer("擂主");
        PlayerData b = NewPlayer("挑戰者");
        Assert.False(m_server.RegisterArenaDefender(a.PlayerGuid, 0xFFFF0001));   // 未解鎖的角色
        Assert.True(m_server.RegisterArenaDefender(a.PlayerGuid, a.CurrentCharacterTID));
        Assert.True(m_server.RegisterArenaDefender(b.PlayerGuid, b.CurrentCharacterTID));

        KeyValuePair<int, float> rank = m_server.RequestArenaRanking(a.PlayerGuid, a.PlayerID);
        // The rank is 1 or higher, and its value is a fraction in (0, 1].
        Assert.True(rank.Key >= 1 && rank.Value > 0f && rank.Value <= 1f);
        // The list requested from 1 to 1000 must include a.
        Assert.Contains(m_server.RequestArenaRankingList(a.PlayerGuid, 1, 1000), p => p.m_playerID == a.PlayerID);
        Assert.NotNull(m_server.RequestRivalData(b.PlayerGuid));
        Assert.Empty(m_server.RequestArenaDefenseData(a.PlayerGuid));

        JewelryField medal = DB_Jewelry.JewelryMap.Values.First(f => f.m_equipSlot == PassiveSlot.PS_Medal);
        int medalKey = JewelryData.GetKeyFromIDLevel(medal.m_id, 1);
        Assert.False(m_server.EquipMedal(a.PlayerGuid, medalKey));   // 還沒有這個勳章
        m_server.GiveJewelry(a.PlayerGuid, medal.m_id, 1);
        Assert.True(m_server.EquipMedal(a.PlayerGuid, medalKey));
        // After the reload, the pvp data's EquippedJewelry holds the medal key.
        Assert.Equal(medalKey, Reload(a).m_pvpData.EquippedJewelry);
    }

    [Fact]
    public void GmCheatGivesMoneyAndHonor()
    {
        PlayerData player = NewPlayer("GM");
        Assert.True(m_server.GiveMoney(player.PlayerGuid, 777));
        Assert.True(m_server.GiveHonor(player.PlayerGuid, 5));
        PlayerData saved = Reload(player);
        Assert.Equal(player.Money + 777, saved.Money);
        Assert.Equal(player.m_pvpData.Honor + 5, saved.m_pvpData.Honor);
        // Grants to an unknown GUID are refused.
        Assert.False(m_server.GiveMoney(Guid.NewGuid(), 777));
    }
}

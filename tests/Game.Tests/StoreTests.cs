using System;
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;

// 內購 (儲值石頭)：商店的石頭頁照 Sprite_StoreHandler 的程式開啟 (伺服器商品表 → MyStoreAssets → SoomlaStore，
// 掛上它的購買結果事件)，付款照它的呼叫 BuyMarketItem(商品, "商品;價格;石頭數") 送往商店替身。
[Collection("LOM_SERVER")]
public class StoreTests : IClassFixture<GameServerFixture>
{
    readonly GameServerFixture m_fixture;

    public StoreTests(GameServerFixture fixture)
    {
        m_fixture = fixture;
    }

    /// <summary>
    /// The child keeps its local transform because worldPositionStays is false. Returning the
    /// object lets calls nest, so one call can create a grandchild.
    /// </summary>
    static GameObject Node(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Each frame advances 0.05 s, so RunFrames(3) covers 0.15 s.
    /// </summary>
    static void RunFrames(int count)
    {
        for (int i = 0; i < count; ++i)
            PlayerLoopHost.RunFrame(0.05f);
    }

    // 市場不收款 → StoreHandler 收到商店的失敗 (PURCHASE_FAIL)，不給石頭；
    // 市場收了款 (只有測試能准) → StoreHandler 把收據送伺服器驗證，被拒，仍不給石頭 (用戶端與伺服器上都沒有)
    [Fact]
    public void StonePackPurchaseIsRefusedAndGivesNoStones()
    {
        m_fixture.Connect();
        // Closing first drops any server left by an earlier test, so GetServer returns this entity
        // server.
        ServerFactory.CloseServer();
        ServerFactory.CreateServer(ServerWorkingType.EntityServer);
        BasicServer server = ServerFactory.GetServer();
        server.Initialize(false);
        InviteType invite = InviteType.None;
        // The player uses the smallest character key; invite is passed by reference and may be
        // changed by the server.
        PlayerData player = server.RequestNewPlayerData(DB_Character.CharacterMap.Keys.Min(), "儲值", ref invite);
        MainGameRoot.SetPlayerData(player);
        // Baseline stone count that every later assertion compares against.
        int stones = player.Diamond;

        List<string> logs = new List<string>();
        // The callback collects only the message text, which is enough to find the store's failure
        // line.
        Application.LogCallback onLog = (text, stack, type) => logs.Add(text);
        Application.logMessageReceived += onLog;

        // 商店頁 (prefab 不在庫裡)：Sprite_StoreHandler 走訪的節點
        GameObject uiRoot = new GameObject("UI Root");
        GameObject page = Node(uiRoot.transform, "III_Store");
        foreach (string tab in new string[] { "Stone", "General", "Honor", "Activity", "LeaveButton" })
            Node(page.transform, tab, typeof(UIEventListener));
        Node(Node(page.transform, "HonorLeft").transform, "Label", typeof(UILabel));
        GameObject coin = Node(page.transform, "CoinLeft");
        Node(coin.transform, "BG", typeof(UISprite));
        Node(coin.transform, "Label", typeof(UILabel));
        Node(Node(page.transform, "Scroll", typeof(UIPanel), typeof(UIScrollView)).transform, "Grid", typeof(UIGrid));
        Sprite_StoreHandler store = page.AddComponent<Sprite_StoreHandler>();

        // Setup on the stone tab is what starts SoomlaStore; the frames let its initialisation
        // finish before the assertion.
        store.Setup(DB_Goods.GoodsType.Stone);
        RunFrames(3);
        Assert.True(SoomlaStore.Initialized);

        // 一包 60 石頭 (伺服器換了商品表時 StoreHandler 的做法)
        MerchantData pack = new MerchantData() { m_tradeID = "lom_stone_60", m_originPrice = 30f, m_finalPrice = 30f, m_originAmount = 60, m_finalAmount = 60 };
        MyStoreAssets assets = new MyStoreAssets();
        assets.SetMerchantData(new MerchantPackage() { m_version = 1, m_currencyType = "TWD", m_merchantData = new List<MerchantData>() { pack } });
        StoreInfo.SetStoreAssets(assets);
        // With these values the payload reads "lom_stone_60;30;60": trade id, final price, final
        // amount.
        string payload = pack.m_tradeID + ";" + pack.m_finalPrice.ToString() + ";" + pack.m_finalAmount.ToString();

        SoomlaStore.BuyMarketItem(pack.m_tradeID, payload);
        RunFrames(3);
        // An unapproved purchase must surface PURCHASE_FAIL(3) in the log and leave the stone
        // count unchanged.
        Assert.Contains(logs, text => text.StartsWith("SoomlaStore error - PURCHASE_FAIL(3)"));
        Assert.Equal(stones, MainGameRoot.s_playerData.Diamond);

        // Only the next purchase is approved, with this order id and token, so the receipt goes on
        // to server verification.
        SoomlaStore.ApproveNextPurchaseForTest(new Dictionary<string, string>() { { "orderId", "GPA.0000-0000" }, { "purchaseToken", "unpaid" } });
        SoomlaStore.BuyMarketItem(pack.m_tradeID, payload);
        RunFrames(3);
        Assert.Equal(ServerReturnType.SRT_DataExamFalse, server.m_lastReqestMessage);
        Assert.Equal(stones, MainGameRoot.s_playerData.Diamond);
        // The server's stored record is checked as well, so a client-only rollback would not pass.
        Assert.Equal(stones, server.RequestOldPlayerData(player.PlayerGuid).Diamond);

        // Unsubscribing keeps later tests' log messages out of this list.
        Application.logMessageReceived -= onLog;
        UnityEngine.Object.Destroy(uiRoot);
        ServerFactory.CloseServer();
    }
}

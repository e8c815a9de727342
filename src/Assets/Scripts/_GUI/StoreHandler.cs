/*
 * Runs the store screen with four tabs: Stone, General, Honor and Activity. Setup clears the
 * current goods and picks a data source. For Stone, this is a merchant package from the server,
 * cached in static fields and fed to the Soomla store; its price refresh callback rewrites the
 * prices. For the other tabs, it is a local goods list whose server-defined entries are refreshed
 * by a polling coroutine. FinishSetup then waits for market data if needed, and SetupShowing
 * builds the goods widgets. General purchases go through a confirm dialog and a server call before
 * changing local player data. Stone purchases go through Soomla, and onMarketPurchase forwards the
 * result to the server. Static fields are shared by every instance of this component.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Sprite_StoreHandler : MonoBehaviour
{         
    /// <summary>
    /// Kept across store instances and reused until Settings.MERCHANTDATA_REQUEST_COOLDOWN has
    /// passed since s_lastCachedTime.
    /// </summary>
    static MerchantPackage s_cachedMerchantPackage = null;
    static DateTime s_lastCachedTime = TimeUtility.StandardDateTime;

    /// <summary>
    /// Time of the last successful server replacement of dynamic goods, per tab. A tab that is
    /// missing from the map always refreshes.
    /// </summary>
    static Dictionary<DB_Goods.GoodsType, DateTime> s_lastReplaceTime = new Dictionary<DB_Goods.GoodsType, DateTime>();

    static Dictionary<string, string> s_tempOrder = new Dictionary<string, string>();

    DB_Goods.GoodsType m_currentType;
    Dictionary<Sprite_Goods, DB_Goods.GoodsType> m_goodsMap = new Dictionary<Sprite_Goods, DB_Goods.GoodsType>();

    static bool s_registeredEvents = false;
    /// <summary>
    /// Set to false just before a Soomla initialize or inventory refresh. It becomes true in
    /// onMarketItemsRefreshFinished or after the 8-second timeout in WaittingForIAPData. It starts
    /// true, so nothing waits before the first request.
    /// </summary>
    static bool s_getMarketData = true;
    static MyStoreAssets s_storeAssets = null;

    #region soomla-methods
    public void onStoreInit()
    {
        Debug.Log("onStoreInit");
    }

    public void onMarketItemsRefreshStarted()
    {
        Debug.Log("onMarketItemsRefreshStarted");
    }

    /// <summary>
    /// Soomla callback with market prices. The first item's currency code is used for the whole
    /// package. Merchant entries are indexed by m_tradeID, and the first entry wins on duplicate
    /// IDs. Each matching product's price is then copied into both the original and final price;
    /// products with no matching trade ID are ignored. The flag is set true even for a null or
    /// empty list, so a waiting coroutine is always released.
    /// </summary>
    public void onMarketItemsRefreshFinished(List<Soomla.Store.MarketItem> items)
    {
        Debug.Log("null?" + (items == null));

        if (items != null)
            Debug.Log("Count?" + items.Count);

        if (items != null && items.Count > 0)
        {
            // Setup assigns s_cachedMerchantPackage before it calls Initialize or
            // RefreshInventory, which lead to this callback.
            s_cachedMerchantPackage.m_currencyType = items[0].MarketCurrencyCode;

            Dictionary<string, MerchantData> dict = new Dictionary<string, MerchantData>();
            foreach (MerchantData merData in s_cachedMerchantPackage.m_merchantData)
            {
                if (!dict.ContainsKey(merData.m_tradeID))            
                    dict.Add(merData.m_tradeID, merData);            
            }
            
            MerchantData newData;
            
            float realPrice = 0;
            foreach (Soomla.Store.MarketItem it in items)
            {
                Debug.Log("checkMarketIt---" + it.ProductId + " " + it.MarketCurrencyCode + " " + it.Price + " " + it.MarketPriceAndCurrency + " " + it.MarketPriceMicros);
                
                // MarketPriceMicros is the price times 1,000,000. Dividing by a double keeps the
                // fraction before the float cast. For example, 2990000 micros gives 2.99.
                realPrice = (float)(it.MarketPriceMicros / 1000000.0);

                if (dict.ContainsKey(it.ProductId) == true)
                {
                    newData = dict[it.ProductId];
                    newData.m_originPrice = realPrice;
                    newData.m_finalPrice = realPrice;

                    Debug.Log("containsKEYOFMDATA---" + newData.m_originPrice);
                }
            }
        }

        s_getMarketData = true;

        Debug.Log("onMarketItemsRefreshFinished ");
    }

    public void onRestoreTransactionsStarted()
    {
        Debug.Log("onRestoreTransactionsStarted");
    }

    public void onRestoreTransactionsFinished(bool success)
    {
        Debug.Log("onRestoreTransactionsFinished " + success);
    }
    #endregion
    
    #region monobehaviours
    void Awake()
    {       
        // Each tab button is wired once per instance. Its handler reruns Setup only when a
        // different tab is chosen.
        transform.Find("Stone").GetComponent<UIEventListener>().onClick += ToStone;
        transform.Find("General").GetComponent<UIEventListener>().onClick += ToGeneral;
        transform.Find("Honor").GetComponent<UIEventListener>().onClick += ToHonor;
        transform.Find("Activity").GetComponent<UIEventListener>().onClick += ToActivity;        
    }

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so the labels update only while the store
        // is active and no handlers stay attached to the shared player data.
        MainGameRoot.s_playerData.m_pvpData.m_evt_HonorChanged += OnHonorChanged;
        MainGameRoot.s_playerData.ActivityCoinOwned.m_evt_CoinChanged += OnCoinChanged;
    }

    void OnDisable()
    {
        MainGameRoot.s_playerData.m_pvpData.m_evt_HonorChanged -= OnHonorChanged;
        MainGameRoot.s_playerData.ActivityCoinOwned.m_evt_CoinChanged -= OnCoinChanged;
    }
    #endregion

    public void RegisterLeaveEvent(UIEventListener.VoidDelegate onLeave)
    {
        transform.Find("LeaveButton").GetComponent<UIEventListener>().onClick += onLeave;
    }

    public void Setup(DB_Goods.GoodsType type)
    {       
        Debug.Log("BRITETROStoreSetUP");
        m_currentType = type;

        List<GoodsField> list = null;
        MerchantPackage merchantPackage = null;
        Transform tray = null;

        // m_goodsMap also serves as the list of spawned widgets, so every widget from the previous
        // tab is destroyed before the rebuild.
        foreach (KeyValuePair<Sprite_Goods, DB_Goods.GoodsType> pair in m_goodsMap)        
            UITools.RemoveGameObject(pair.Key.gameObject);

        m_goodsMap.Clear();
        
        switch (type)
        {
            case DB_Goods.GoodsType.Stone:
                // The server is asked only when nothing is cached or the cooldown has expired;
                // otherwise the cached package is reused without touching Soomla.
                if (s_cachedMerchantPackage == null || DateTime.UtcNow > s_lastCachedTime + Settings.MERCHANTDATA_REQUEST_COOLDOWN)
                {
                    merchantPackage = ServerFactory.GetServer().RequestMerchantList(MainGameRoot.s_playerGuid);
                    if (merchantPackage != null)
                    {
                        s_lastCachedTime = DateTime.UtcNow;
                        
                        // The first successful fetch initializes Soomla with assets built from the
                        // package. Later fetches push new assets and refresh the inventory only
                        // when SetMerchantData returns true; otherwise the previously cached
                        // package is kept.
                        if (Soomla.Store.SoomlaStore.Initialized == false)
                        {
                            Debug.Log("into soomla init...");
                            
                            s_cachedMerchantPackage = merchantPackage;
                            s_storeAssets = new MyStoreAssets();
                            s_storeAssets.SetMerchantData(merchantPackage);
                            
                            if (!s_registeredEvents)
                            {
                                s_registeredEvents = true; // The store events are static, so they are registered only once.
                                
                                // Register for result events
                                Soomla.Store.StoreEvents.OnMarketPurchase += onMarketPurchase;
                                
                                Soomla.Store.StoreEvents.OnMarketItemsRefreshStarted += onMarketItemsRefreshStarted;
                                Soomla.Store.StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
                                Soomla.Store.StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
                                Soomla.Store.StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
                                Soomla.Store.StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
                                // This event belongs to the Soomla Native Initialization process    
                                Soomla.Store.StoreEvents.OnSoomlaStoreInitialized += onStoreInit;
                            }
                            
                            // Cleared right before initializing, so FinishSetup will wait for
                            // onMarketItemsRefreshFinished.
                            s_getMarketData = false;
                            Soomla.Store.SoomlaStore.Initialize(s_storeAssets);
                        }
                        else if (s_storeAssets.SetMerchantData(merchantPackage))
                        {
                            Debug.Log("into soomla SetMerchantData... " + merchantPackage.m_version);
                            
                            s_cachedMerchantPackage = merchantPackage;
                            Soomla.Store.StoreInfo.SetStoreAssets(s_storeAssets);
                            
                            s_getMarketData = false;
                            Soomla.Store.SoomlaStore.RefreshInventory();
                        }
                        else
                        {
                            merchantPackage = s_cachedMerchantPackage;
                        }
                    }
                    else                        
                    {
                        // On a server failure the cached package is used, which is null on a first
                        // visit. SetupShowing then builds no Stone goods.
                        merchantPackage = s_cachedMerchantPackage;
                        MainGameRoot.ShowServerError();
                    }
                }
                else
                {
                    merchantPackage = s_cachedMerchantPackage;
                }
                
               
                tray = transform.Find("Stone");
                Debug.Log("Done Switch of STONE>>>");
                break;
            case DB_Goods.GoodsType.General:
                list = DB_Goods.GoodsListGeneral;
                tray = transform.Find("General");
                break;
            case DB_Goods.GoodsType.Honor:
                list = DB_Goods.GoodsListHonor;
                tray = transform.Find("Honor");

                // Filled immediately here; later changes arrive through OnHonorChanged.
                transform.Find("HonorLeft/Label").GetComponent<UILabel>().text = MainGameRoot.s_playerData.m_pvpData.Honor.ToString();
                break;
            case DB_Goods.GoodsType.Activity:
                list = DB_Goods.GoodsListActivity;
                tray = transform.Find("Activity");
                break;
        }
                
        if (list != null)
        {
            // Dynamic entries (m_serverDefinedIndex >= 0) are refetched when the tab was never
            // refreshed or Settings.GOODSDATA_FROM_SERVER_COOLDOWN has elapsed. idList holds
            // server indexes and indexList holds their positions in list; the two are matched
            // pairwise later.
            if (!s_lastReplaceTime.ContainsKey(type) || DateTime.UtcNow > s_lastReplaceTime[type] + Settings.GOODSDATA_FROM_SERVER_COOLDOWN)
            {
                List<int> idList = new List<int>();
                List<int> indexList = new List<int>();

                for (int i = 0, j = list.Count; i < j; i++)
                {
                    var goodsField = list[i];
                    if (goodsField.m_serverDefinedIndex >= 0)
                    {
                        // dynamic item
                        idList.Add(goodsField.m_serverDefinedIndex);
                        indexList.Add(i);
                    }
                }

                if (idList.Count > 0)
                {
                    // info. from database ==> wait for server response
                    StartCoroutine(WaitingForGoodsField(idList, indexList, type, list, merchantPackage));
                    // Returning here leaves FinishSetup to the coroutine, so FinishSetup runs once
                    // per Setup on either path.
                    return;
                }
            }

            // local database ==> available now
        }

        FinishSetup(type, list, merchantPackage);
    }

    IEnumerator WaitingForGoodsField(List<int> idList, List<int> indexList, DB_Goods.GoodsType type, List<GoodsField> goodsList, MerchantPackage merchantPackage)
    {
        Loading.Begin();

        List<GoodsField> retList = null;
        while (true)
        {
            // Repeats the same request once per frame while the server reports SRT_Pending. Any
            // other status ends the loop, leaving retList with the last result.
            retList = ServerFactory.GetServer().RetrieveGoodsData(MainGameRoot.s_playerGuid, idList);
            
            if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_Pending)
                yield return null;
            else
                break;
        }

        // Results are used only when their count matches the requested entries, and they are
        // applied in order. For example, dynamic entries at positions 2 and 5 mean retList[0]
        // updates list[2] and retList[1] updates list[5]. The time is recorded only on success, so
        // a failure retries on the next Setup.
        if (retList != null && retList.Count == indexList.Count)
        {
            int i = 0;
            int count = indexList.Count;

            while (i < count)
            {
                // The list is the DB_Goods list passed in by reference, so the replacement
                // persists for later visits that skip the refresh.
                goodsList[indexList[i]].ServerReplace(retList[i]);

                ++i;
            }

            if (!s_lastReplaceTime.ContainsKey(type))
            {
                s_lastReplaceTime.Add(type, DateTime.UtcNow);
            }
            else
            {
                s_lastReplaceTime[type] = DateTime.UtcNow;
            }
        }
        else
        {   
            MainGameRoot.ShowServerError();
        }

        // Runs even after a server error, showing the list with whatever data it already had.
        FinishSetup(type, goodsList, merchantPackage);

        Loading.End();
    }
    
    void FinishSetup(DB_Goods.GoodsType type, List<GoodsField> goodsList, MerchantPackage merchantPackage)
    {
        // The Website platform skips the in-app purchase wait entirely.
        if (Macro.GetPlatformType() == PlatformInfo.Platform.Website)
        {
            SetupShowing(type, goodsList, merchantPackage);
        }
        else
        {
            if (s_getMarketData == false)
            {
                StartCoroutine(WaittingForIAPData(type, goodsList, merchantPackage));
            }
            else
            {
                SetupShowing(type, goodsList, merchantPackage);
            }
        }
    }
    
    IEnumerator WaittingForIAPData(DB_Goods.GoodsType type, List<GoodsField> goodsList, MerchantPackage merchantPackage)
    {
        // Waits up to 8 seconds of RealTime.deltaTime for the market refresh. On timeout it shows
        // a message, empties the merchant data so no unpriced items are listed, and sets the flag
        // true so later setups don't wait.
        float t = 0f;
        Loading.Begin();

        while (s_getMarketData == false)
        {
            t += RealTime.deltaTime;
            if (t > 8f)
            {
                MessageDialog.Show("無法取得內購商品清單，\n請稍後重新嘗試。");
                merchantPackage.m_merchantData.Clear();
                s_getMarketData = true;
                break;
            }

            yield return null;
        }

        Loading.End();

        SetupShowing(type, goodsList, merchantPackage);
    }

    void SetupShowing(DB_Goods.GoodsType type, List<GoodsField> goodsList, MerchantPackage merchantPackage)
    {
        // The active tab is drawn white and the others dimmed with UITools.halfColor.
        UITools.AdjustColor(transform.Find("Stone").gameObject, type == DB_Goods.GoodsType.Stone ? Color.white : UITools.halfColor);
        UITools.AdjustColor(transform.Find("General").gameObject, type == DB_Goods.GoodsType.General ? Color.white : UITools.halfColor);
        UITools.AdjustColor(transform.Find("Honor").gameObject, type == DB_Goods.GoodsType.Honor ? Color.white : UITools.halfColor);
        UITools.AdjustColor(transform.Find("Activity").gameObject, type == DB_Goods.GoodsType.Activity ? Color.white : UITools.halfColor);

        transform.Find("HonorLeft").gameObject.SetActive(type == DB_Goods.GoodsType.Honor);

        if (type == DB_Goods.GoodsType.Activity)
        {
            // Shows the coin counter for the first active event activity whose coin type isn't
            // None; if there is none, the counter stays hidden.
            List<ActivityField> activities = DB_Activity.GetActiveActivities(DateTime.UtcNow, ActivityField.ActivityType.Event);
            bool show = false;
            foreach (ActivityField af in activities)
            {
                if (af.m_coinType != ActivityCoinSet.CoinType.None)
                {
                    transform.Find("CoinLeft").gameObject.SetActive(true);
                    transform.Find("CoinLeft/BG").GetComponent<UISprite>().spriteName = ActivityCoinSet.ConvertCoinTypeToIconName(af.m_coinType);
                    transform.Find("CoinLeft/Label").GetComponent<UILabel>().text = MainGameRoot.s_playerData.ActivityCoinOwned.Get(af.m_coinType).ToString();
                    show = true;
                    break;
                }
            }

            transform.Find("CoinLeft").gameObject.SetActive(show);
        }
        else
        {
            transform.Find("CoinLeft").gameObject.SetActive(false);
        }

        // Setup assigns merchantPackage only for Stone and list only for the other tabs, so at
        // most one of these branches builds goods.
        if (merchantPackage != null)
        {
            GameObject prefab = Resources.Load("Prefabs/Main/Store/Goods", typeof(GameObject)) as GameObject;
            Transform content = transform.Find("Scroll/Grid");

            foreach (MerchantData merData in merchantPackage.m_merchantData)
            {
                if (merData.IsAvailable())
                {
                    Sprite_Goods goods = UITools.AddGameObject(prefab, content).GetComponent<Sprite_Goods>();
                    goods.SetInfo(merData, merchantPackage.m_currencyType);
                    AddGoods_Money(goods, type);
                }
            }

            // Reposition lays out the newly added widgets, and ResetPosition scrolls the view back
            // to the start.
            content.GetComponent<UIGrid>().Reposition();
            transform.Find("Scroll").GetComponent<UIScrollView>().ResetPosition();
        }
        else if (goodsList != null)
        {
            GameObject prefab = Resources.Load("Prefabs/Main/Store/Goods", typeof(GameObject)) as GameObject;
            Transform content = transform.Find("Scroll/Grid");

            foreach (GoodsField goodsField in goodsList)
            {
                if (goodsField.IsAvailable())
                {                   
                    Sprite_Goods goods = UITools.AddGameObject(prefab, content).GetComponent<Sprite_Goods>();
                    goods.SetInfo(GoodsData.BuildGoodsData(goodsField));
                    AddGoods_General(goods, type);
                }
            }

            content.GetComponent<UIGrid>().Reposition();
            transform.Find("Scroll").GetComponent<UIScrollView>().ResetPosition();
        }
    }
    
    void AddGoods_General(Sprite_Goods goods, DB_Goods.GoodsType type)
    {
        m_goodsMap.Add(goods, type);
        goods.transform.Find("Button").GetComponent<UIEventListener>().onClick += OnBuying_General;
    }

    void AddGoods_Money(Sprite_Goods goods, DB_Goods.GoodsType type)
    {
        m_goodsMap.Add(goods, type);
        goods.transform.Find("Button").GetComponent<UIEventListener>().onClick += OnBuying_Money;
    }
    
    void ToStone(GameObject go)
    {
        if (m_currentType != DB_Goods.GoodsType.Stone)
        {
            Setup(DB_Goods.GoodsType.Stone);
        }
    }
    
    void ToGeneral(GameObject go)
    {
        if (m_currentType != DB_Goods.GoodsType.General)
        {
            Setup(DB_Goods.GoodsType.General);
        }
    }
    
    void ToHonor(GameObject go)
    {
        if (m_currentType != DB_Goods.GoodsType.Honor)
        {
            Setup(DB_Goods.GoodsType.Honor);
        }
    }

    void ToActivity(GameObject go)
    {
        if (m_currentType != DB_Goods.GoodsType.Activity)
        {
            Setup(DB_Goods.GoodsType.Activity);
        }
    }

    /// <summary>
    /// Refuses with a message and a sound when the player can't afford the item. Otherwise it
    /// builds a confirmation text whose wording depends on the item type, and an unknown type
    /// aborts with a failure dialog.
    /// </summary>
    void OnBuying_General(GameObject go)
    {
        // The clicked object is the Button child, so the Sprite_Goods sits on its parent.
        Sprite_Goods goods = go.transform.parent.GetComponent<Sprite_Goods>();
        GoodsData gData = goods.m_gData;
        if (gData != null && !MainGameRoot.s_playerData.CanBuy(gData))
        {
            MessageDialog.Show("你沒有足夠的貨幣購買此物品。\n購買此物品需要\n" + Functions.PriceToString(gData));
            SoundPlayer.Play("00_System/Wrong");
            return;
        }

        string txt = "你是否要花費" + Functions.PriceToString(gData) + "購買\n";
        
        int val = gData.m_item.m_param;
        switch (gData.m_item.m_type)
        {
            case ItemType.Backpack:
                txt += val + "格背包空間？";
                break;
            case ItemType.Card:
                PropertyField pf = DB_Card.GetPropertyFieldByID(val);
                if (pf != null)
                {
                    txt += pf.m_name;
                }
                break;
            case ItemType.Energy:
                txt += "精力回復藥劑？\n(使用後[energy]恢復至全滿！)";
                break;
            case ItemType.Friend:
                txt += val + "欄好友空間？";
                break;
            case ItemType.Jewelry:
                // The item parameter goes through JewelryData.GetIDFromKey before the lookup; a
                // name is appended only if that ID is in JewelryMap.
                short id = JewelryData.GetIDFromKey(val);
                if (DB_Jewelry.JewelryMap.ContainsKey(id))
                {
                    txt += DB_Jewelry.JewelryMap[id].m_name;
                }
                break;
            case ItemType.Stone:
                txt += "[stone]" + val;
                break;
            case ItemType.Exp:
                txt += " Exp " + val;
                break;
            case ItemType.Power:
                txt += " [energy]" + val;
                break;
            default:
                MessageDialog.Show("購買失敗，請重新嘗試。");
                return;
        }
        
        // The widget is passed as the dialog's context, so OnFinishSelect_General knows which item
        // was confirmed.
        MessageDialog.Show(txt, OnFinishSelect_General, goods);
    }
    
    /// <summary>
    /// Acts only on confirmation, and only for a widget still in m_goodsMap. Setup clears that map,
    /// so a confirmation for a widget from an earlier tab build is ignored.
    /// </summary>
    void OnFinishSelect_General(bool val, object item)
    {
        if (val)
        {
            if (item is Sprite_Goods)
            {
                Sprite_Goods goods = (Sprite_Goods)item;
                if (m_goodsMap.ContainsKey(goods))
                {                    
                    // Server-defined goods are bought through BuyDynamicItem with the server index
                    // and item parameter. All others go through BuySomething with the tab type and
                    // goods ID. The local Buy runs only when the server call succeeds.
                    if (goods.m_gData.m_originalField.m_item != null && goods.m_gData.m_originalField.m_serverDefinedIndex >= 0)
                    {
                        GoodsField goodsField = goods.m_gData.m_originalField;
                        if (ServerFactory.GetServer().BuyDynamicItem(MainGameRoot.s_playerGuid, goodsField.m_serverDefinedIndex, goodsField.m_item.m_param))
                        {
                            MainGameRoot.s_playerData.Buy(goods.m_gData);
                            MessageDialog.Show("購買成功！");
                        }
                        else
                        {
                            MainGameRoot.ShowServerError();
                        }
                    }
                    else
                    {
                        if (ServerFactory.GetServer().BuySomething(MainGameRoot.s_playerGuid, m_goodsMap[goods], goods.m_gData.m_id))
                        {
                            MainGameRoot.s_playerData.Buy(goods.m_gData);
                            MessageDialog.Show("購買成功！");
                        }
                        else
                        {
                            MainGameRoot.ShowServerError();
                        }
                    }
                }
            }
        }
    }
    
    void OnBuying_Money(GameObject go)
    {
        Sprite_Goods goods = go.transform.parent.GetComponent<Sprite_Goods>();
        MerchantData merData = goods.m_mData;
        string currency = goods.m_currencyType;

        // Shows the package currency code and the m_finalPrice set by the market refresh, followed
        // by the stone amount.
        string txt = "你是否要花費" + currency + merData.m_finalPrice + "購買\n[stone]" + merData.m_finalAmount;
        MessageDialog.Show(txt, OnFinishSelect_Money, goods);
    }
    
    void OnFinishSelect_Money(bool val, object item)
    {
        if(val)
        {
            if (item is Sprite_Goods)
            {
                Sprite_Goods goods = (Sprite_Goods)item;

                if (m_goodsMap.ContainsKey(goods))
                {
                    MerchantData merData = goods.m_mData;
                    if (merData != null)
                    {
                        string merId =  merData.m_tradeID;

                        #region Soomla-Purchase
                        try
                        {
                            // The payload is "tradeID;price;amount". onMarketPurchase splits it
                            // back, using field 1 as the price and field 2 as the stone amount to
                            // credit. Exceptions from BuyMarketItem are shown in a dialog instead
                            // of propagating.
                            Soomla.Store.SoomlaStore.BuyMarketItem(merId, merId + ";" + merData.m_finalPrice.ToString() + ";" + merData.m_finalAmount.ToString());
                        }
                        catch (Exception ex) 
                        {
                            MessageDialog.ShowNoOpt(ex.Message);
                        }
                        #endregion
                    }
                    else
                    {
                        MessageDialog.ShowNoOpt("購買商品失敗，請重新開啟遊戲嘗試，若商品依舊沒有購買到，請洽客服人員處理，謝謝。");
                    }
                }
            }            
        }
    }
    
    void OnHonorChanged(int amount)
    {
        // The label is refreshed only while the Honor tab is showing; Setup fills it when the tab
        // opens.
        if (m_currentType == DB_Goods.GoodsType.Honor)
        {
            transform.Find("HonorLeft/Label").GetComponent<UILabel>().text = MainGameRoot.s_playerData.m_pvpData.Honor.ToString();
        }
    }

    void OnCoinChanged(ActivityCoinSet.CoinType coinType, int amount)
    {
        if (m_currentType == DB_Goods.GoodsType.Activity)
        {
            // Shows the balance of the coin type carried by the event, and only while the Activity
            // tab is current.
            transform.Find("CoinLeft/Label").GetComponent<UILabel>().text = MainGameRoot.s_playerData.ActivityCoinOwned.Get(coinType).ToString();
        }
    }

    #region iap-events
    public void onMarketPurchase(Soomla.Store.PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        // Only runs when Soomla supplies extras. Analytics calls are wrapped in a try with an
        // empty catch, so a bad payload or tracking failure never blocks the server request below.
        if (extra != null)
        {            
            // The currency code of the cached package, or empty when none is cached. It is
            // appended to the payload if the ticket has to be backed up.
            string token = s_cachedMerchantPackage != null ? s_cachedMerchantPackage.m_currencyType : string.Empty;

            try
            {
                string[] buffer = payload.Split(';');
                AppsFlyerTool.Track(AppsFlyerTool.AFTrackType.af_purchase, new string[]{ buffer[0]
                                                                                        ,Macro.GetPlatformType().ToString() + "-" + Settings.PurchaseSource.IAP.ToString()
                                                                                        ,s_cachedMerchantPackage.m_currencyType
                                                                                        ,buffer[1]
                                                                                        });

                UniCloudTools.Track(UniCloudType.purchase_coin, new string[]{buffer[0]
                                                                            ,"Stone" + buffer[2]
                                                                            ,buffer[1]
                                                                            ,buffer[2]
                                                                            ,Settings.PurchaseSource.IAP.ToString()
                                                                            ,token
                                                                            });
            }
            catch { }

            // The purchase extras are sent to the server. On success, a three-field payload passes
            // its stone amount to OnStoneUpUp through the dialog; any other field count shows a
            // failure and restarts.
            if (ServerFactory.GetServer().RequestIAPMerchantResult(MainGameRoot.s_playerGuid, extra))
            {
                if (payload.Split(';').Length == 3)
                {
                    MessageDialog.ShowNoOpt("購買商品成功", OnStoneUpUp, payload.Split(';')[2]);
                }
                else
                {
                    MessageDialog.Show("購買商品失敗，請重新開啟遊戲嘗試，若商品依舊沒有購買到，請洽客服人員處理，謝謝。 (LenWro" + payload.Split(';').Length + ")", MainGameRoot.OnRestart);
                }
            }
            else
            {
                //For Ticket timeout
                if (ServerFactory.GetServer().m_lastReqestMessage == ServerReturnType.SRT_TimeOut)
                {
                    // Only a timeout saves the ticket, with payload and token added to the extras.
                    // Other failures are not backed up, but both show the failure dialog with a
                    // restart.
                    extra.Add("payload", payload + ";" + token);
                    PurchaseBackUp.TicketBackUp(extra);
                }              
                
                MessageDialog.Show("購買商品失敗，請重新開啟遊戲嘗試，若商品依舊沒有購買到，請洽客服人員處理，謝謝。", MainGameRoot.OnRestart);
            }
        }    
    }

    #region error-code
    public void onUnexpectedStoreError(int errorCode)
    {
        string output = string.Empty;

        // Codes 0 to 3 map to descriptive text, and any other code shows its raw number. The
        // result is logged and appended to the failure dialog.
        switch (errorCode)
        {
            case 1:
                output = "VERIFICATION_TIMEOUT(1) - app didn't receive validation response from server in time. Please, try again later.";
                break;
            case 2:
                output = "VERIFICATION_FAIL(2) - something is going wrong while SOOMLA tried to verify purchase.";
                break;
            case 3:
                output = "PURCHASE_FAIL(3) - something is going wrong while SOOMLA tried to make purchase.";
                break;
            case 0:
                output = "GENERAL(0) - other types of error. See details in app logs.";
                break;
            default:
                output = errorCode.ToString();
                break;
        }

        Debug.Log("SoomlaStore error - " + output);
        MessageDialog.ShowNoOpt("購買商品失敗，請重新開啟遊戲嘗試，若商品依舊沒有購買到，請洽客服人員處理，謝謝。 " + output);
    }
    #endregion

    #endregion
    
    void OnStoneUpUp(object amount)
    {
        // amount is the third payload field. int.Parse throws on a non-integer value. Only the
        // local Diamond count changes here, after RequestIAPMerchantResult has returned true.
        MainGameRoot.s_playerData.Diamond += int.Parse(amount.ToString());
    }
}

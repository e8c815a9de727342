/*
 * Runs a card-exchange screen with a sell tab and a buy tab. Each tab picks one of three states
 * from the matching info object in SocialData: fresh when the info is null, active when a card or
 * offer id is nonzero, and cooldown otherwise. Begin wires the buttons and enters sell mode, and
 * Update counts down the cooldown and re-runs setup when it ends. Each setup step rebuilds the
 * scroll grid and the main and sub card anchors, then hands the next click to the next step.
 * Server calls run synchronously before local SocialData is updated, and list requests are
 * throttled by one static timestamp.
 */
using UnityEngine;
using System.Collections.Generic;

public class Sprite_TradingRoom : MonoBehaviour
{
    /// <summary>
    /// Selects which tab is active; Update, OnRefresh and the Sell/Buy buttons branch on it. It
    /// starts as Sell, which matches Begin entering sell mode.
    /// </summary>
    enum TradingMode
    {
        Sell,
        Buy
    }
    
    private SocialData m_socialData = null;
    private VoidDelegate m_onLeave = null;
    private TradingMode m_tradingMode = TradingMode.Sell;
    /// <summary>
    /// Card shown in MainFrame/CardAnchor. In sell mode it is the player's listed card, and in buy
    /// mode it is the friend's card being bid on. Call DestroyMainAnchor before replacing it so the
    /// old object is removed.
    /// </summary>
    private Sprite_StaticCard m_mainAnchor = null;
    /// <summary>
    /// Seller's pack for the card in m_mainAnchor in buy mode; its m_playerID becomes the offer's
    /// m_offerer.
    /// </summary>
    private CharacterPackData m_mainCharPack = null;
    /// <summary>
    /// Card shown in SubFrame: a friend's offer in sell mode or the player's own offer in buy mode.
    /// </summary>
    private Sprite_StaticCard m_subAnchor = null;
    /// <summary>
    /// Pack of the friend whose offer was picked in sell mode; its m_playerID is sent to
    /// ConfirmExchange.
    /// </summary>
    private CharacterPackData m_subCharPack = null;  
    /// <summary>
    /// The sell-grid filters start at Earth and Legendary. OnChangeElement and OnChangeRarity gray
    /// the button named by the current value, so these defaults should match the buttons
    /// highlighted at start.
    /// </summary>
    private CardElement m_selectingElement = CardElement.CE_Earth;
    private CardRarity m_selectingRarity = CardRarity.CR_Legendary;
    /// <summary>
    /// Element filter for the buy-mode offer grid. Rarity is not selectable there because offers
    /// must match the target card's rarity.
    /// </summary>
    private CardElement m_selectingElementBuy = CardElement.CE_Earth;
    /// <summary>
    /// Holds every grid item created by the setup methods, so DestroyAllTradingObject can clear the
    /// grid before each rebuild.
    /// </summary>
    private List<Sprite_TradingObject> m_tradingObjectList = new List<Sprite_TradingObject>();
    private UILabel m_timeLeft = null;
    /// <summary>
    /// Callback stored by ShowExchangeWindow and invoked with true or false by the window's Yes/No
    /// buttons.
    /// </summary>
    private BoolDelegate exchangeWindowOnFinish = null;
    /// <summary>
    /// Card sprites created by ShowExchangeWindow; they are destroyed only in
    /// ShowExchangeWindow_Finish, after the closing tween.
    /// </summary>
    private Sprite_StaticCard leftCardSprite;
    private Sprite_StaticCard rightCardSprite;

    /// <summary>
    /// Static, so it is shared by every instance and by both tabs. A list request made in sell mode
    /// also delays the next request in buy mode until EXCHANGE_COOLDOWN has passed.
    /// </summary>
    private static System.DateTime s_lastRefreshTime = TimeUtility.StandardDateTime;
    /// <summary>
    /// List that SetupBuyMode_Fresh falls back on when the throttle skips a RequestSellerList call.
    /// </summary>
    private static List<CharacterPackData> s_sellingFriendCache = null;
    /// <summary>
    /// SetupSellMode_Selling checks this for null together with the throttle to decide whether to
    /// call RequestCurrentOffer.
    /// </summary>
    private static List<CharacterPackData> s_buyingFriendCache = null;

	/// <summary>
	/// Caches the countdown label so Update can write to it every frame without searching for it.
	/// </summary>
	private void Awake()
    {
        m_timeLeft = transform.Find("MainFrame/TimeLeft").GetComponent<UILabel>();
	}

    /// <summary>
    /// Does work only in the cooldown state, where the info exists with a zero card or offer id.
    /// While time remains it writes the countdown. Once the time has passed it reloads SocialData
    /// and re-runs the tab's setup, which leaves cooldown when the data changes.
    /// </summary>
    private void Update()
    {
        if(m_tradingMode == TradingMode.Buy)
        {
            if(m_socialData != null && m_socialData.m_buyingInfo != null && m_socialData.m_buyingInfo.m_buyingOffer == 0)
            {
                if(m_socialData.m_buyingInfo.m_buyingTime > System.DateTime.UtcNow)
                {
                    System.TimeSpan timeLeft = m_socialData.m_buyingInfo.m_buyingTime - System.DateTime.UtcNow;
                    if(m_timeLeft.gameObject.activeInHierarchy == true)
                    {
                        // Prints whole hours with "###", so zero hours prints nothing, then
                        // two-digit minutes and seconds. For example, 1 h 5 min 9 s gives
                        // "1:05'09", 0 h 5 min 9 s gives ":05'09", and 26 h gives "26:..." because
                        // TotalHours is not wrapped.
                        m_timeLeft.text = string.Format("{0:###}:{1:00}'{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
                    }
                }
                else
                {
                    m_socialData.Refresh();
                    SetupBuyMode();
                }
            }
        }
        else if(m_tradingMode == TradingMode.Sell)
        {
            if (m_socialData != null && m_socialData.m_sellingInfo != null && m_socialData.m_sellingInfo.m_sellingCard == 0)
            {
                if(m_socialData.m_sellingInfo.m_sellingTime > System.DateTime.UtcNow)
                {
                    System.TimeSpan timeLeft = m_socialData.m_sellingInfo.m_sellingTime - System.DateTime.UtcNow;
                    if (m_timeLeft.gameObject.activeInHierarchy == true)
                    {
                        m_timeLeft.text = string.Format("{0:###}:{1:00}'{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
                    }
                }
                else
                {
                    m_socialData.Refresh();
                    SetupSellMode();
                }
            }     
        }
    }

    /// <summary>
    /// Call once after the object is created. Most handlers are added with +=, so a second call
    /// would register them twice, while Rule is assigned with =.
    /// </summary>
    public void Begin(SocialData socialData, VoidDelegate onLeave)
    {
        m_socialData = socialData;
        m_onLeave = onLeave;
        transform.Find("Leave").GetComponent<UIEventListener>().onClick += OnLeave;
        transform.Find("Sell").GetComponent<UIEventListener>().onClick += OnSell;
        transform.Find("Buy").GetComponent<UIEventListener>().onClick += OnBuy;
        transform.Find("Rule").GetComponent<UIEventListener>().onClick = OnRule;
        Transform selector = transform.Find("MainFrame/Selector/Element");
        selector.Find("Nature").GetComponent<UIEventListener>().onClick += OnNature;
        selector.Find("Fire").GetComponent<UIEventListener>().onClick += OnFire;
        selector.Find("Earth").GetComponent<UIEventListener>().onClick += OnEarth;
        selector.Find("Water").GetComponent<UIEventListener>().onClick += OnWater;
        selector.Find("Dark").GetComponent<UIEventListener>().onClick += OnDark;
        selector = transform.Find("MainFrame/Selector/Rarity");
        selector.Find("Common").GetComponent<UIEventListener>().onClick += OnCommon;
        selector.Find("Rare").GetComponent<UIEventListener>().onClick += OnRare;
        selector.Find("Miracle").GetComponent<UIEventListener>().onClick += OnMiracle;
        selector.Find("Legendary").GetComponent<UIEventListener>().onClick += OnLegendary;
        transform.Find("Refresh").GetComponent<UIEventListener>().onClick += OnRefresh;

        selector = transform.Find("MainFrame/Element");
        selector.Find("Nature").GetComponent<UIEventListener>().onClick += OnNatureBuy;
        selector.Find("Fire").GetComponent<UIEventListener>().onClick += OnFireBuy;
        selector.Find("Earth").GetComponent<UIEventListener>().onClick += OnEarthBuy;
        selector.Find("Water").GetComponent<UIEventListener>().onClick += OnWaterBuy;
        selector.Find("Dark").GetComponent<UIEventListener>().onClick += OnDarkBuy;

        // Card-in-deck counts must be current before SetupSellMode runs, because the fresh grid
        // subtracts them from the collection.
        MainGameRoot.s_playerData.RecomputeCardInDecks();
        SetupSellMode();
    }

    /// <summary>
    /// Removes each grid item's GameObject, then empties the list so later rebuilds start from
    /// nothing.
    /// </summary>
    private void DestroyAllTradingObject()
    {
        foreach(Sprite_TradingObject tradObj in m_tradingObjectList)
        {
            UITools.RemoveGameObject(tradObj.gameObject);
        }
        m_tradingObjectList.Clear();
    }
    
    private void DestroyMainAnchor()
    {
        if(m_mainAnchor != null)
        {
            Destroy(m_mainAnchor.gameObject);
            m_mainAnchor = null;
        }   
    }

    private void DestroSubAnchor()
    {
        if(m_subAnchor != null)
        {
            Destroy(m_subAnchor.gameObject);
            m_subAnchor = null;
        }
    }

    /// <summary>
    /// A null selling info means nothing is listed, a nonzero card means a card is listed, and a
    /// zero card means cooldown, which Update counts down.
    /// </summary>
    private void SetupSellMode()
    {
        if(m_socialData.m_sellingInfo == null)
        {
            SetupSellMode_Fresh();
        }
        else if(m_socialData.m_sellingInfo.m_sellingCard != 0)
        {
            SetupSellMode_Selling();
        }
        else
        {
            SetupSellMode_Cooldown();
        }
    }

    /// <summary>
    /// Fetches buying info from the server only when the shared throttle allows, then picks a state
    /// the same way SetupSellMode does. Existing info is updated in place with CopyFrom so the
    /// object SocialData holds stays the same one. A server result with no buying info clears the
    /// local info. A null server reply leaves local data untouched but still resets the timestamp.
    /// </summary>
    private void SetupBuyMode()
    {
        if(System.DateTime.UtcNow > (s_lastRefreshTime + Settings.EXCHANGE_COOLDOWN))
        {
            SocialData server = ServerFactory.GetServer().RequestBuyingInfo(MainGameRoot.s_playerGuid);
            if (server != null)
            {
                if (server.m_buyingInfo != null)
                {
                    if (m_socialData.m_buyingInfo == null)
                    {
                        m_socialData.m_buyingInfo = server.m_buyingInfo;
                    }
                    else
                    {
                        m_socialData.m_buyingInfo.CopyFrom(server.m_buyingInfo);
                    }
                }
                else
                {
                    m_socialData.m_buyingInfo = null;
                }
            }
            s_lastRefreshTime = System.DateTime.UtcNow;
        }

        if (m_socialData.m_buyingInfo == null)
        {
            SetupBuyMode_Fresh();
        }
        else if(m_socialData.m_buyingInfo.m_buyingOffer != 0)
        {
            SetupBuyMode_Buying();
        }
        else
        {
            SetupBuyMode_Cooldown();
        }
    }

    /// <summary>
    /// Lists the player's spare copies, meaning the collection minus the cards in decks, filtered
    /// by the selected element and rarity. Each item's click goes to
    /// SetupSellMode_Fresh_OnCardSelected.
    /// </summary>
    private void SetupSellMode_Fresh()
    {
        DestroyMainAnchor();
        DestroyAllTradingObject();
        transform.Find("MainFrame/Title").GetComponent<UILabel>().text = "卡片交換所";

        UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();
        transform.Find("MainFrame/Selector").gameObject.SetActive(true);
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(true);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("SubFrame").gameObject.SetActive(false);
        m_timeLeft.gameObject.SetActive(false);
        transform.Find("MainFrame/Confirm").gameObject.SetActive(false);
        transform.Find("MainFrame/Title").GetComponent<UILabel>().text = "卡片交換所";

        // Clones first so the subtraction does not change the player's real collection.
        DeckData collection = MainGameRoot.s_playerData.CardCollection.Clone();
        collection.Substract(MainGameRoot.s_playerData.CardInDecks);

        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Social/TradingObject");        
        foreach (var pair in collection.m_cardIDMap)
        {
            PropertyField pf = DB_Card.GetPropertyFieldByID(pair.Key);
            if (pf != null)
            {
                // m_element is tested as a bit set, so a card carrying two elements appears under
                // either filter. Neutral cards appear under every element.
                if ((pf.m_element & m_selectingElement) != 0 || pf.m_element == CardElement.CE_Neutral)
                {
                    // Cards whose m_probability is zero or less are never listed for sale.
                    if (pf.m_rarity == m_selectingRarity && pf.m_probability > 0)
                    {
                        GameObject go = UITools.AddGameObject(res, grid.transform);
                        Sprite_TradingObject spt = go.GetComponent<Sprite_TradingObject>();
                        spt.Setup(pf);
                        spt.RegisterHandler(SetupSellMode_Fresh_OnCardSelected);
                        m_tradingObjectList.Add(spt);
                    }
                }
            }
        }

        // Reposition lays out the newly added children, and ResetPosition scrolls back to the
        // start.
        grid.Reposition();
        transform.Find("Scroll").GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Shows the chosen card in the main anchor, hides the selectors and turns on Confirm. onClick
    /// is assigned with = so any handler from an earlier state is replaced. A tap on the shown card
    /// returns to the fresh grid.
    /// </summary>
    private void SetupSellMode_Fresh_OnCardSelected(object val)
    {
        DestroyMainAnchor();
        Sprite_TradingObject spt = (Sprite_TradingObject)val;
        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
        GameObject go = UITools.AddGameObject(res, transform.Find("MainFrame/CardAnchor"));
        m_mainAnchor = go.GetComponent<Sprite_StaticCard>();
        m_mainAnchor.SetInfo(spt.m_propField);
        m_mainAnchor.HideAllCount();

        transform.Find("MainFrame/Selector").gameObject.SetActive(false);
        Transform confirmButton = transform.Find("MainFrame/Confirm");
        confirmButton.gameObject.SetActive(true);
        confirmButton.Find("Text").GetComponent<UILabel>().text = "確認";
        confirmButton.GetComponent<UIEventListener>().onClick = SetupSellMode_Fresh_WaitingForConfirm;
        m_mainAnchor.GetComponent<LongPressListener>().m_onClick += SetupSellMode_Fresh_WaitingForCancel;

        SoundPlayer.Play("03_Character/CardChange", 5);
    }

    /// <summary>
    /// Both handlers are removed before the dialog opens, so extra taps cannot open a second dialog
    /// while the first is showing.
    /// </summary>
    private void SetupSellMode_Fresh_WaitingForConfirm(GameObject go)
    {
        transform.Find("MainFrame/Confirm").GetComponent<UIEventListener>().onClick -= SetupSellMode_Fresh_WaitingForConfirm;
        m_mainAnchor.GetComponent<LongPressListener>().m_onClick -= SetupSellMode_Fresh_WaitingForCancel;
        MessageDialog.Show("你確定要販賣此卡？\n我們將向您收取[gold]" + DB_Curve.GetExchangeCost(m_mainAnchor.m_propField.m_rarity) + "的手續費。", SetupSellMode_Fresh_WaitingForConfirmAgain);
    }

    /// <summary>
    /// On yes, it checks that Money covers the fee for the card's rarity. It then lists the card on
    /// the server, and only on success records it locally and switches to the selling view. On no,
    /// or when funds are short, it rebuilds the fresh grid.
    /// </summary>
    private void SetupSellMode_Fresh_WaitingForConfirmAgain(bool val)
    {
        if (val == true)
        {
            int cost = DB_Curve.GetExchangeCost(m_mainAnchor.m_propField.m_rarity);
            if (MainGameRoot.s_playerData.Money < cost)
            {
                MessageDialog.ShowNoOpt("你持有的[gold]不足，\n無法負擔手續費。", SetupSellMode_Fresh);
                return;
            }
            bool res = ServerFactory.GetServer().SetSellingCard(MainGameRoot.s_playerGuid, m_mainAnchor.m_propField.m_id);
            if (res == true)
            {
                m_socialData.SetSelling(MainGameRoot.s_playerData, m_mainAnchor.m_propField.m_id);
                SetupSellMode_Selling();
                MessageDialog.Show("設定販賣卡片成功！", null);
            }
            else
            {
                MainGameRoot.ShowServerError(null);
            }
        }
        else
        {
            SetupSellMode_Fresh();
        }
    }

    private void SetupSellMode_Fresh_WaitingForCancel(GameObject go)
    {        
        SetupSellMode_Fresh();
    }

    /// <summary>
    /// Keeps the main anchor when it already shows the listed card, as after confirming from the
    /// fresh grid. Otherwise it rebuilds the anchor from the listed id. It then lists friends'
    /// current offers when the throttle allows, and Confirm becomes the cancel-listing button.
    /// </summary>
    private void SetupSellMode_Selling()
    {
        DestroyAllTradingObject();

        if (m_mainAnchor == null || m_mainAnchor.m_propField.m_id != m_socialData.m_sellingInfo.m_sellingCard)
        {
            DestroyMainAnchor();
            int id = m_socialData.m_sellingInfo.m_sellingCard;
            GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
            GameObject go = UITools.AddGameObject(res, transform.Find("MainFrame/CardAnchor"));
            m_mainAnchor = go.GetComponent<Sprite_StaticCard>();
            m_mainAnchor.SetInfo(id);
            m_mainAnchor.HideAllCount();
        }
        
        transform.Find("MainFrame/Selector").gameObject.SetActive(false);
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(true);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("SubFrame").gameObject.SetActive(false);
        m_timeLeft.gameObject.SetActive(false);
        transform.Find("MainFrame/Title").GetComponent<UILabel>().text = "卡片交換所";

        Transform confirmButton = transform.Find("MainFrame/Confirm");
        confirmButton.gameObject.SetActive(true);
        confirmButton.Find("Text").GetComponent<UILabel>().text = "取消";
        confirmButton.GetComponent<UIEventListener>().onClick = SetupSellMode_Selling_WaitingForCancel;

        List<CharacterPackData> bufferCache = null;

        if (s_buyingFriendCache == null || System.DateTime.UtcNow > (s_lastRefreshTime + Settings.EXCHANGE_COOLDOWN))
        {
            bufferCache = ServerFactory.GetServer().RequestCurrentOffer(MainGameRoot.s_playerGuid);
            s_lastRefreshTime = System.DateTime.UtcNow;
        }

        if (bufferCache != null)
        {
            GameObject res = Resources.Load<GameObject>("Prefabs/Main/Social/TradingObject");
            UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();
            // Offers whose card id has no PropertyField are skipped. Each item keeps its
            // CharacterPackData so the offerer can be identified later.
            foreach(CharacterPackData data in bufferCache)
            {
                PropertyField pf = DB_Card.GetPropertyFieldByID(data.m_parameter);
                if (pf != null)
                {
                    GameObject go = UITools.AddGameObject(res, grid.transform);
                    Sprite_TradingObject spt = go.GetComponent<Sprite_TradingObject>();
                    spt.Setup(pf, data);
                    spt.RegisterHandler(SetupSellMode_Selling_OnCardSelected);
                    m_tradingObjectList.Add(spt);
                }
            }
            grid.Reposition();
            transform.Find("Scroll").GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            MainGameRoot.ShowServerError(null);
        }
    }

    /// <summary>
    /// Animates the chosen offer into SubFrame. A new card is spawned under SecretAnchor at the
    /// grid item's world position and scale, and the grid item is hidden. Translationer then slides
    /// the card to local zero over 0.5 s and calls SetupSellMode_Selling_Selecting_Complete when
    /// done. The scroll area tweens out meanwhile.
    /// </summary>
    private void SetupSellMode_Selling_OnCardSelected(object obj)
    {
        DestroSubAnchor();
        Sprite_TradingObject spt = (Sprite_TradingObject)obj;
        Transform sub = transform.Find("SubFrame");
        UITools.ActiveAndPlayAllTweener(sub.gameObject);
        sub.Find("CardFrame/Text").GetComponent<UILabel>().text = "好友出價";
        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
        GameObject go = UITools.AddGameObject(res, transform.Find("SecretAnchor"));
        go.transform.position = spt.m_cardSprite.transform.position;
        go.transform.localScale = spt.m_cardSprite.transform.localScale;
        spt.gameObject.SetActive(false);
        m_subAnchor = go.GetComponent<Sprite_StaticCard>();
        m_subAnchor.SetInfo(spt.m_propField);
        m_subAnchor.HideAllCount();
        // worldPositionStays is true so the world position copied from the grid item is kept.
        m_subAnchor.transform.SetParent(transform.Find("SecretAnchor"), true);
        m_subAnchor.GetComponent<LongPressListener>().m_onClick += SetupSellMode_Selling_CancelSelecting;
        m_subCharPack = spt.m_packData;
        // The slide starts from the card's current local position and ends at Vector3.zero, which
        // is SecretAnchor's origin.
        Translationer.Begin(m_subAnchor.gameObject, m_subAnchor.transform.localPosition, Vector3.zero, 0.5f, SetupSellMode_Selling_Selecting_Complete);
        UITools.PlayAllTweener(transform.Find("Scroll").gameObject, false);
        SoundPlayer.Play("03_Character/CardChange", 5);
    }

    private void SetupSellMode_Selling_CancelSelecting(GameObject go)
    {
        SetupSellMode_Selling();
    }

    /// <summary>
    /// Runs after the slide. It clears the grid and snaps the scroll tween to its end. It reparents
    /// the card with worldPositionStays false so it sits at the SubFrame anchor's origin. The cost
    /// row stays hidden because no fee is charged for accepting an offer.
    /// </summary>
    private void SetupSellMode_Selling_Selecting_Complete()
    {
        DestroyAllTradingObject();
        UITools.ResetToEnd(transform.Find("Scroll").gameObject);
        m_subAnchor.transform.SetParent(transform.Find("SubFrame/CardAnchor"), false);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("SubFrame/Cost").gameObject.SetActive(false);

        Transform confirmButton = transform.Find("SubFrame/Confirm");
        confirmButton.gameObject.SetActive(true);
        confirmButton.Find("Text").GetComponent<UILabel>().text = "確認";
        confirmButton.GetComponent<UIEventListener>().onClick = SetupSellMode_Selling_ConfirmingExchange;
    }

    /// <summary>
    /// Left side shows the player's own card (a null pack makes the window use its own-card label),
    /// right side shows the friend's offer with their name and ID.
    /// </summary>
    private void SetupSellMode_Selling_ConfirmingExchange(GameObject go)
    {
        if(m_mainAnchor != null && m_subAnchor != null)
        {
            //show confirm window            
            ShowExchangeWindow(m_mainAnchor.m_propField, m_subAnchor.m_propField, null, m_subCharPack, "確認交易", SetupSellMode_Selling_ExchangeConfirm);
            
        }
    }

    /// <summary>
    /// Acts only on Yes. The exchange is confirmed on the server with the offerer's player ID, and
    /// only on success is it recorded locally. Cooldown starts after the dialog closes.
    /// </summary>
    private void SetupSellMode_Selling_ExchangeConfirm(bool val)
    {
        if (val)
        {
            if (m_mainAnchor != null && m_subAnchor != null && m_subCharPack != null)
            {
                bool res = ServerFactory.GetServer().ConfirmExchange(MainGameRoot.s_playerGuid, m_subCharPack.m_playerID);
                if (res == true)
                {
                    m_socialData.ConfirmExchangeSeller(m_subCharPack.m_playerID);
                    MessageDialog.ShowNoOpt("交易成功\n請至信箱領取你所獲得的卡片。", SetupSellMode_Cooldown);
                }
                else
                {
                    MainGameRoot.ShowServerError(null);
                }
            }
            else
            {
                Debug.Log("An error occur when offer confirm");
            }
        }
    }

    /// <summary>
    /// Removes itself before asking, so repeated taps cannot stack dialogs. The No branch of the
    /// next method re-adds it.
    /// </summary>
    private void SetupSellMode_Selling_WaitingForCancel(GameObject go)
    {
        transform.Find("MainFrame/Confirm").GetComponent<UIEventListener>().onClick -= SetupSellMode_Selling_WaitingForCancel;
        MessageDialog.Show("你確定要取消嗎？\n[ffef00]手續費不會退還[ffffff]", SetupSellMode_Selling_WaitingForCancelAgain);
    }

    /// <summary>
    /// On yes, it cancels on the server first and only then clears local selling state and returns
    /// to the fresh grid. On no, it restores the handler that was removed before the dialog.
    /// </summary>
    private void SetupSellMode_Selling_WaitingForCancelAgain(bool val)
    {
        if (val)
        {
            bool offerResult = ServerFactory.GetServer().CancelSellingCard(MainGameRoot.s_playerGuid);
            if (offerResult == true)
            {
                m_socialData.CancelSelling();
                SetupSellMode_Fresh();
            }
            else
            {
                MainGameRoot.ShowServerError(null);
            }
        }
        else
        {
            transform.Find("MainFrame/Confirm").GetComponent<UIEventListener>().onClick += SetupSellMode_Selling_WaitingForCancel;
        }
    }

    /// <summary>
    /// Hides everything except the countdown label, whose text Update fills every frame.
    /// </summary>
    private void SetupSellMode_Cooldown()
    {
        DestroyAllTradingObject();
        DestroyMainAnchor();

        transform.Find("MainFrame/Selector").gameObject.SetActive(false);
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("SubFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Confirm").gameObject.SetActive(false);
        m_timeLeft.gameObject.SetActive(true);
        transform.Find("MainFrame/Title").GetComponent<UILabel>().text = "卡片交換所";
    }

    /// <summary>
    /// Lists the cards friends are selling. The list comes from RequestSellerList when the cache is
    /// null or the throttle has expired, and from the static cache otherwise. A null list shows a
    /// server error instead.
    /// </summary>
    private void SetupBuyMode_Fresh()
    {
        if (m_mainAnchor != null)
        {
            Destroy(m_mainAnchor.gameObject);
            m_mainAnchor = null;
        }
        DestroyAllTradingObject();        
        transform.Find("MainFrame/Title").GetComponent<UILabel>().text = "欲購入卡片";

        transform.Find("MainFrame/Selector").gameObject.SetActive(false);
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("SubFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Confirm").gameObject.SetActive(false);
        m_timeLeft.gameObject.SetActive(false);

        // Starts from the cached list so that when the throttle skips the request the cache is
        // displayed.
        List<CharacterPackData> tempCache = s_sellingFriendCache;

        if(s_sellingFriendCache == null || System.DateTime.UtcNow > (s_lastRefreshTime + Settings.EXCHANGE_COOLDOWN))
        {
            tempCache = ServerFactory.GetServer().RequestSellerList(MainGameRoot.s_playerGuid);
            s_lastRefreshTime = System.DateTime.UtcNow;
        }

        if (tempCache != null)
        {
            GameObject res = Resources.Load<GameObject>("Prefabs/Main/Social/TradingObject");
            UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();
            foreach (CharacterPackData data in tempCache)
            {
                PropertyField pf = DB_Card.GetPropertyFieldByID(data.m_parameter);
                if (pf != null)
                {
                    GameObject go = UITools.AddGameObject(res, grid.transform);
                    Sprite_TradingObject spt = go.GetComponent<Sprite_TradingObject>();
                    spt.Setup(pf, data);
                    spt.RegisterHandler(SetupBuyMode_Fresh_OnCardSelected);
                    m_tradingObjectList.Add(spt);
                }
            }
            grid.Reposition();
            transform.Find("Scroll").GetComponent<UIScrollView>().ResetPosition();
        }
        else
        {
            MainGameRoot.ShowServerError(null);
        }
    }

    /// <summary>
    /// Makes the chosen friend's card the target in the main anchor and remembers the seller's pack
    /// for the offer. It shows the element filter and moves on to choosing which card to offer. A
    /// tap on the target card returns to the seller list.
    /// </summary>
    private void SetupBuyMode_Fresh_OnCardSelected(object val)
    {
        DestroyMainAnchor();
        DestroSubAnchor();

        Sprite_TradingObject spt = (Sprite_TradingObject)val;      
        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
        GameObject go = UITools.AddGameObject(res, transform.Find("MainFrame/CardAnchor"));
        m_mainAnchor = go.GetComponent<Sprite_StaticCard>();
        m_mainAnchor.SetInfo(spt.m_propField);
        m_mainAnchor.HideAllCount();
        m_mainAnchor.GetComponent<LongPressListener>().m_onClick += SetupBuyMode_Fresh_WaitingForCancel;
        m_mainCharPack = spt.m_packData;
        
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(true);
        transform.Find("MainFrame/Element").gameObject.SetActive(true);

        SetupBuyMode_Fresh_OfferSelecting();
        SoundPlayer.Play("03_Character/CardChange", 5);
    }

    /// <summary>
    /// Rebuilds the grid with the player's spare cards of the target's rarity, filtered by the
    /// buy-side element or neutral. It needs m_mainAnchor set, because the rarity is read from it.
    /// </summary>
    private void SetupBuyMode_Fresh_OfferSelecting()
    {
        DestroyAllTradingObject();
        
        transform.Find("SubFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Element").gameObject.SetActive(true);
        UIGrid grid = transform.Find("Scroll/Grid").GetComponent<UIGrid>();

        DeckData collection = MainGameRoot.s_playerData.CardCollection.Clone();
        collection.Substract(MainGameRoot.s_playerData.CardInDecks);

        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Social/TradingObject");
        foreach (var pair in collection.m_cardIDMap)
        {
            PropertyField pf = DB_Card.GetPropertyFieldByID(pair.Key);
            if (pf != null)
            {
                if ((pf.m_element & m_selectingElementBuy) != 0 || pf.m_element == CardElement.CE_Neutral)
                {
                    if (pf.m_rarity == m_mainAnchor.m_propField.m_rarity && pf.m_probability > 0)
                    {
                        GameObject go = UITools.AddGameObject(res, grid.transform);
                        Sprite_TradingObject spt = go.GetComponent<Sprite_TradingObject>();
                        spt.Setup(pf);
                        spt.RegisterHandler(SetupBuyMode_Fresh_OfferSelected);
                        m_tradingObjectList.Add(spt);
                    }
                }
            }
        }

        grid.Reposition();
        transform.Find("Scroll").GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Uses the same spawn-and-slide animation as the sell side, ending in
    /// SetupBuyMode_Fresh_OfferSelected_Complete. A tap on the offered card goes back to choosing
    /// an offer.
    /// </summary>
    private void SetupBuyMode_Fresh_OfferSelected(object obj)
    {
        DestroSubAnchor();
        Sprite_TradingObject spt = (Sprite_TradingObject)obj;
        Transform sub = transform.Find("SubFrame");
        UITools.ActiveAndPlayAllTweener(sub.gameObject);
        sub.Find("CardFrame/Text").GetComponent<UILabel>().text = "我的出價";
        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
        GameObject go = UITools.AddGameObject(res, transform.Find("SecretAnchor"));
        go.transform.position = spt.m_cardSprite.transform.position;
        go.transform.localScale = spt.m_cardSprite.transform.localScale;
        spt.gameObject.SetActive(false);
        m_subAnchor = go.GetComponent<Sprite_StaticCard>();
        m_subAnchor.SetInfo(spt.m_propField);
        m_subAnchor.HideAllCount();
        m_subAnchor.transform.SetParent(transform.Find("SecretAnchor"), true);
        m_subAnchor.GetComponent<LongPressListener>().m_onClick += SetupBuyMode_Fresh_OfferCanceled;
        Translationer.Begin(m_subAnchor.gameObject, m_subAnchor.transform.localPosition, Vector3.zero, 0.5f, SetupBuyMode_Fresh_OfferSelected_Complete);
        UITools.PlayAllTweener(transform.Find("Scroll").gameObject, false);
        SoundPlayer.Play("03_Character/CardChange", 5);
    }

    private void SetupBuyMode_Fresh_OfferCanceled(GameObject go)
    {
        SetupBuyMode_Fresh_OfferSelecting();
    }

    /// <summary>
    /// After the slide, it reparents the offer into SubFrame and shows the fee for its rarity, then
    /// points SubFrame's Confirm at the offer confirmation.
    /// </summary>
    private void SetupBuyMode_Fresh_OfferSelected_Complete()
    {
        DestroyAllTradingObject();
        UITools.ResetToEnd(transform.Find("Scroll").gameObject);
        m_subAnchor.transform.SetParent(transform.Find("SubFrame/CardAnchor"), false);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);

        int cost = DB_Curve.GetExchangeCost(m_subAnchor.m_propField.m_rarity);
        transform.Find("SubFrame/Cost").gameObject.SetActive(true);
        transform.Find("SubFrame/Cost/Label").GetComponent<UILabel>().text = "[gold]" + cost;

        Transform confirmButton = transform.Find("SubFrame/Confirm");
        confirmButton.gameObject.SetActive(true);
        confirmButton.Find("Text").GetComponent<UILabel>().text = "確認";
        confirmButton.GetComponent<UIEventListener>().onClick = SetupBuyMode_Fresh_OfferConfirm;
    }

    /// <summary>
    /// The fee is read from the target's rarity. Offers are filtered to that same rarity, so this
    /// matches the figure shown in SubFrame/Cost. When Money is below the fee, it returns to the
    /// seller list instead of opening the window.
    /// </summary>
    private void SetupBuyMode_Fresh_OfferConfirm(GameObject go)
    {
        if(m_mainAnchor != null && m_subAnchor != null)
        {
            int cost = DB_Curve.GetExchangeCost(m_mainAnchor.m_propField.m_rarity);
            if(MainGameRoot.s_playerData.Money < cost)
            {
                MessageDialog.ShowNoOpt("你持有的[gold]不足，\n無法負擔手續費。", SetupBuyMode_Fresh);
            }
            else
            {
                ShowExchangeWindow(m_mainAnchor.m_propField, m_subAnchor.m_propField, m_mainCharPack, null, "確認出價\n手續費[gold]" + cost, SetupBuyMode_Fresh_OfferConfirmResult);
            }            
        }
    }

    /// <summary>
    /// On Yes, it builds an OfferPack from the seller's player ID and the target card id and sends
    /// it with the offered card id. Only on server success is the offer recorded locally and the
    /// buying view shown after the dialog.
    /// </summary>
    private void SetupBuyMode_Fresh_OfferConfirmResult(bool val)
    {
        if (val)
        {            
            if (m_mainAnchor != null && m_mainCharPack != null)
            {
                SocialData.OfferPack offer = new SocialData.OfferPack()
                {
                    m_offerer = m_mainCharPack.m_playerID,
                    m_offering = m_mainAnchor.m_propField.m_id
                };
                bool offerResult = ServerFactory.GetServer().SetBuyingCard(MainGameRoot.s_playerGuid, offer, m_subAnchor.m_propField.m_id);
                if (offerResult == true)
                {
                    m_socialData.SetBuying(MainGameRoot.s_playerData, offer, m_subAnchor.m_propField.m_id);                    
                    MessageDialog.ShowNoOpt("您已成功出價，\n請等候賣方同意。", SetupBuyMode_Buying);
                }
                else
                {
                    MainGameRoot.ShowServerError(null);
                }
            }
            else
            {
                Debug.Log("An error occur when offer confirm");
            }
        }
    }

    private void SetupBuyMode_Fresh_WaitingForCancel(GameObject go)
    {
        SetupBuyMode_Fresh();
    }

    /// <summary>
    /// Rebuilds both anchors from stored ids rather than from the earlier selection: the target's
    /// m_offering goes in the main anchor and m_buyingOffer in the sub anchor. It needs
    /// m_buyingInfo and m_buyingTarget to be non-null.
    /// </summary>
    private void SetupBuyMode_Buying()
    {
        DestroyMainAnchor();
        DestroSubAnchor();
        DestroyAllTradingObject();

        transform.Find("MainFrame/Selector").gameObject.SetActive(false);
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(true);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("MainFrame/Confirm").gameObject.SetActive(false);
        transform.Find("SubFrame").gameObject.SetActive(true);
        transform.Find("SubFrame/Cost").gameObject.SetActive(false);
        m_timeLeft.gameObject.SetActive(false);

        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");        
        m_mainAnchor = UITools.AddGameObject(res, transform.Find("MainFrame/CardAnchor")).GetComponent<Sprite_StaticCard>();
        m_subAnchor = UITools.AddGameObject(res, transform.Find("SubFrame/CardAnchor")).GetComponent<Sprite_StaticCard>();
        m_mainAnchor.SetInfo(m_socialData.m_buyingInfo.m_buyingTarget.m_offering);
        m_mainAnchor.HideAllCount();
        m_subAnchor.SetInfo(m_socialData.m_buyingInfo.m_buyingOffer);
        m_subAnchor.HideAllCount();

        Transform confirmButton = transform.Find("SubFrame/Confirm");
        confirmButton.gameObject.SetActive(true);
        confirmButton.Find("Text").GetComponent<UILabel>().text = "取消出價";
        confirmButton.GetComponent<UIEventListener>().onClick = SetupBuyMode_Buying_Cancel;
    }

    private void SetupBuyMode_Buying_Cancel(GameObject go)
    {
        MessageDialog.Show("你確定要取消嗎？\n[ffef00]手續費不會退還[ffffff]", SetupBuyMode_Buying_Cancel_Confirm);
    }

    /// <summary>
    /// On yes, the offer is cancelled on the server before local state is cleared, then the seller
    /// list is shown. On no nothing changes, and the button keeps this handler.
    /// </summary>
    private void SetupBuyMode_Buying_Cancel_Confirm(bool val)
    {
        if (val)
        {
            bool offerResult = ServerFactory.GetServer().CancelBuyingCard(MainGameRoot.s_playerGuid);
            if (offerResult == true)
            {
                m_socialData.CancelBuying();
                MessageDialog.ShowNoOpt("取消成功\n請至信箱領取退還的卡片。", SetupBuyMode_Fresh);
            }
            else
            {
                MainGameRoot.ShowServerError(null);
            }
        }
    }

    /// <summary>
    /// Same layout as the sell cooldown, with the buy title.
    /// </summary>
    private void SetupBuyMode_Cooldown()
    {
        DestroyAllTradingObject();
        DestroyMainAnchor();

        transform.Find("MainFrame/Selector").gameObject.SetActive(false);
        transform.Find("MainFrame/CardFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Element").gameObject.SetActive(false);
        transform.Find("SubFrame").gameObject.SetActive(false);
        transform.Find("MainFrame/Confirm").gameObject.SetActive(false);
        m_timeLeft.gameObject.SetActive(true);
        transform.Find("MainFrame/Title").GetComponent<UILabel>().text = "欲購入卡片";
    }

    /// <summary>
    /// The leave callback is cleared after its first call, so taps during the closing tween do not
    /// fire it again. The object is destroyed when the tween finishes.
    /// </summary>
    private void OnLeave(GameObject go)
    {
        if (m_onLeave != null)
        {
            m_onLeave();
            m_onLeave = null;
        }
        UITools.PlayAllTweener(gameObject, false, this, "OnFinishLeave", true);
    }

    private void OnFinishLeave(UITweener tw)
    {
        Destroy(gameObject);
    }
    
    /// <summary>
    /// Does nothing if the sell tab is already active. Otherwise it swaps the tab highlight and
    /// rebuilds the sell view.
    /// </summary>
    private void OnSell(GameObject go)
    {
        if (m_tradingMode != TradingMode.Sell)
        {            
            m_tradingMode = TradingMode.Sell;
            transform.Find("Sell").GetComponent<UISprite>().color = UITools.whiteColor;
            transform.Find("Buy").GetComponent<UISprite>().color = UITools.halfColor;
            SetupSellMode();
        }
    }

    /// <summary>
    /// Does nothing if the buy tab is already active. Otherwise it swaps the tab highlight and
    /// rebuilds the buy view, which may request fresh buying info.
    /// </summary>
    private void OnBuy(GameObject go)
    {
        if (m_tradingMode != TradingMode.Buy)
        {
            m_tradingMode = TradingMode.Buy;
            transform.Find("Sell").GetComponent<UISprite>().color = UITools.halfColor;
            transform.Find("Buy").GetComponent<UISprite>().color = UITools.whiteColor;
            SetupBuyMode();
        }
    }

    private void OnRule(GameObject go)
    {
        HintDialog.Show("-交易所可供您與好友交換卡片\n\n-部分活動卡無法進行交易\n\n-販賣的頁面供您上架欲交換之卡片，並等候好友以相同稀有度的卡片來出價。\n\n-販賣卡片時，若您有中意好友出價之卡片，可選擇此卡片並完成交換。\n\n-購買的頁面會列出所有好友正在販售之卡片，您可以擇一競標。\n\n-無論販賣或是購買，卡片上架之前均需繳交手續費。費用多寡依照稀有度而定。\n\n-買/賣方一但交易成功，則一段時間不得再進行買/賣。時間長短依照稀有度而定。", null);
    }

    /// <summary>
    /// Re-runs the active tab's state selection. Server list requests still follow the shared
    /// throttle.
    /// </summary>
    private void OnRefresh(GameObject go)
    {
        if(m_tradingMode == TradingMode.Sell)
        {
            SetupSellMode();
        }
        else if(m_tradingMode == TradingMode.Buy)
        {
            SetupBuyMode();
        }
    }

    private void OnNature(GameObject go)
    {
        OnChangeElement(CardElement.CE_Nature);
    }

    private void OnFire(GameObject go)
    {
        OnChangeElement(CardElement.CE_Fire);
    }

    private void OnEarth(GameObject go)
    {
        OnChangeElement(CardElement.CE_Earth);
    }

    private void OnWater(GameObject go)
    {
        OnChangeElement(CardElement.CE_Water);
    }

    private void OnDark(GameObject go)
    {
        OnChangeElement(CardElement.CE_Dark);
    }    

    private void OnCommon(GameObject go)
    {
        OnChangeRarity(CardRarity.CR_Common);
    }

    private void OnRare(GameObject go)
    {
        OnChangeRarity(CardRarity.CR_Rare);
    }

    private void OnMiracle(GameObject go)
    {
        OnChangeRarity(CardRarity.CR_Miracle);
    }

    private void OnLegendary(GameObject go)
    {
        OnChangeRarity(CardRarity.CR_Legendary);
    }

    /// <summary>
    /// Grays the previously selected button, found by name through ConvertToName, highlights the
    /// new one and rebuilds the fresh sell grid. Choosing the current element does nothing.
    /// </summary>
    private void OnChangeElement(CardElement ce)
    {
        if(m_selectingElement != ce)
        {
            Transform selector = transform.Find("MainFrame/Selector/Element");
            UITools.AdjustColor(selector.Find(ConvertToName(m_selectingElement)).gameObject, UITools.grayColor);
            UITools.AdjustColor(selector.Find(ConvertToName(ce)).gameObject, UITools.whiteColor);
            m_selectingElement = ce;
            SetupSellMode_Fresh();
        }
    }

    /// <summary>
    /// Works like OnChangeElement, but for the rarity selector.
    /// </summary>
    private void OnChangeRarity(CardRarity cr)
    {
        if(m_selectingRarity != cr)
        {
            Transform selector = transform.Find("MainFrame/Selector/Rarity");
            UITools.AdjustColor(selector.Find(ConvertToName(m_selectingRarity)).gameObject, UITools.grayColor);
            UITools.AdjustColor(selector.Find(ConvertToName(cr)).gameObject, UITools.whiteColor);
            m_selectingRarity = cr;
            SetupSellMode_Fresh();
        }
    }

    private void OnNatureBuy(GameObject go)
    {
        OnChangeElementBuy(CardElement.CE_Nature);
    }

    private void OnFireBuy(GameObject go)
    {
        OnChangeElementBuy(CardElement.CE_Fire);
    }

    private void OnEarthBuy(GameObject go)
    {
        OnChangeElementBuy(CardElement.CE_Earth);
    }

    private void OnWaterBuy(GameObject go)
    {
        OnChangeElementBuy(CardElement.CE_Water);
    }

    private void OnDarkBuy(GameObject go)
    {
        OnChangeElementBuy(CardElement.CE_Dark);
    }

    /// <summary>
    /// Same as OnChangeElement for the buy-side filter. It rebuilds the offer grid, which reads
    /// m_mainAnchor.
    /// </summary>
    private void OnChangeElementBuy(CardElement ce)
    {
        if (m_selectingElementBuy != ce)
        {
            Transform selector = transform.Find("MainFrame/Element");
            UITools.AdjustColor(selector.Find(ConvertToName(m_selectingElementBuy)).gameObject, UITools.grayColor);
            UITools.AdjustColor(selector.Find(ConvertToName(ce)).gameObject, UITools.whiteColor);
            m_selectingElementBuy = ce;
            SetupBuyMode_Fresh_OfferSelecting();
        }
    }

    /// <summary>
    /// Pass null for the pack on the side holding the player's own card. That side then shows a
    /// fixed own-card label and an empty ID. onFinish is stored and called by Yes or No.
    /// </summary>
    private void ShowExchangeWindow(PropertyField leftCard, PropertyField rightCard, CharacterPackData leftChar, CharacterPackData rightChar, string text, BoolDelegate onFinish)
    {
        Transform win = transform.Find("ExchangeWindow");
        UITools.ActiveAndPlayAllTweener(win.gameObject);
        GameObject res = Resources.Load<GameObject>("Prefabs/Main/Character/Card");
        leftCardSprite = UITools.AddGameObject(res, win.Find("LeftAnchor")).GetComponent<Sprite_StaticCard>();
        leftCardSprite.SetInfo(leftCard);
        leftCardSprite.HideAllCount();
        rightCardSprite = UITools.AddGameObject(res, win.Find("RightAnchor")).GetComponent<Sprite_StaticCard>();
        rightCardSprite.SetInfo(rightCard);
        rightCardSprite.HideAllCount();

        win.Find("Text/LeftName").GetComponent<UILabel>().text = (leftChar == null ? "你的卡片"  : leftChar.m_characterData.Nickname);
        win.Find("Text/RightName").GetComponent<UILabel>().text = (rightChar == null ? "你的卡片" : rightChar.m_characterData.Nickname);
        win.Find("Text/LeftID").GetComponent<UILabel>().text = (leftChar == null ? string.Empty : leftChar.m_playerID.ToString());
        win.Find("Text/RightID").GetComponent<UILabel>().text = (rightChar == null ? string.Empty : rightChar.m_playerID.ToString());
        win.Find("Confirm").GetComponent<UILabel>().text = text;
        win.Find("Confirm/Yes").GetComponent<UIEventListener>().onClick = ShowExchangeWindow_Yes;
        win.Find("Confirm/No").GetComponent<UIEventListener>().onClick = ShowExchangeWindow_No;
        exchangeWindowOnFinish = onFinish;
    }

    /// <summary>
    /// The callback runs before the closing tween starts. The window's card sprites are destroyed
    /// only once the tween finishes.
    /// </summary>
    private void ShowExchangeWindow_Yes(GameObject go)
    {
        exchangeWindowOnFinish(true);
        UITools.PlayAllTweener(transform.Find("ExchangeWindow").gameObject, false, this, "ShowExchangeWindow_Finish", true);
    }

    private void ShowExchangeWindow_No(GameObject go)
    {
        exchangeWindowOnFinish(false);
        UITools.PlayAllTweener(transform.Find("ExchangeWindow").gameObject, false, this, "ShowExchangeWindow_Finish", true);
    }

    /// <summary>
    /// Hides the window and destroys both card sprites created by ShowExchangeWindow, so the next
    /// opening starts empty.
    /// </summary>
    private void ShowExchangeWindow_Finish(UITweener tw)
    {
        transform.Find("ExchangeWindow").gameObject.SetActive(false);
        Destroy(leftCardSprite.gameObject);
        Destroy(rightCardSprite.gameObject);
        leftCardSprite = null;
        rightCardSprite = null;
    }

    /// <summary>
    /// Maps an element to the child object name under the selector transforms. Unmapped values give
    /// an empty string.
    /// </summary>
    private string ConvertToName(CardElement ce)
    {
        switch (ce)
        {
            case CardElement.CE_Nature:
                return "Nature";

            case CardElement.CE_Fire:
                return "Fire";

            case CardElement.CE_Earth:
                return "Earth";

            case CardElement.CE_Water:
                return "Water";

            case CardElement.CE_Dark:
                return "Dark";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a rarity to the child object name under MainFrame/Selector/Rarity. Unmapped values give
    /// an empty string.
    /// </summary>
    private string ConvertToName(CardRarity cr)
    {
        switch (cr)
        {
            case CardRarity.CR_Common:
                return "Common";

            case CardRarity.CR_Rare:
                return "Rare";

            case CardRarity.CR_Miracle:
                return "Miracle";

            case CardRarity.CR_Legendary:
                return "Legendary";

            default:
                return string.Empty;
        }
    }
}

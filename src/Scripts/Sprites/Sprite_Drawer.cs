/*
 * Runs the bag-drawing screen: it lays out card or jewelry bags three per page, asks for purchase
 * confirmation, calls the server to draw, and plays a reveal sequence that ends with a leave
 * button. Tab and page live in static fields, so a new drawer reopens where the last one stood. A
 * purchase flows through OnBagBuying, OnConfirmBuying, Draw and PlayAnimation, whose tween and
 * coroutine callbacks then run OnFinishCenter, FadeToShow, WaitForPop, PopCard and ShowLeaveButton
 * in that order. Revealed items are tracked in m_anchors, and OnLeave reports completion only
 * after every one has been clicked. EnableFreeJewelry switches bag clicks to revealing a prepared
 * jewelry list instead of buying.
 */
using System.Collections.Generic;
using UnityEngine;

public class Sprite_Drawer : MonoBehaviour
{
    /// <summary>
    /// Static, so the page survives between drawer instances; OnCard and OnJewelry reset it to 0
    /// when the tab changes.
    /// </summary>
    private static int s_currentPage = 0;

    /// <summary>
    /// Called from OnLeave once the reveal is dismissed.
    /// </summary>
    private VoidDelegate m_onDrawn;

    /// <summary>
    /// Revealed anchors not yet clicked; OnCardAnchorClicked removes them and OnLeave waits for the
    /// list to empty.
    /// </summary>
    private List<Sprite_CardAnchor> m_anchors = new List<Sprite_CardAnchor>();
    /// <summary>
    /// Slot positions 370 units apart at one height; c_centerPos is also where all bags gather
    /// during PlayAnimation.
    /// </summary>
    private Vector3 c_leftPos = new Vector3(-370.0f, 30.0f, 0f);
    private Vector3 c_centerPos = new Vector3(0f, 30.0f, 0f);
    private Vector3 c_rightPos = new Vector3(370.0f, 30.0f, 0f);

    private List<Sprite_CardBag> m_showingBags = new List<Sprite_CardBag>();
    /// <summary>
    /// Bag chosen for the current reveal; its effect lengths time each stage of the sequence.
    /// </summary>
    private Sprite_CardBag m_buyingBag;
    /// <summary>
    /// Set for one second after OnLeave force-clicks pending anchors, so a repeated press cannot
    /// leave at once.
    /// </summary>
    private bool m_lockLeave = false;
    private List<BagField> m_fieldList;
    private List<JewelryBagField> m_jewelryFieldList;
    private static bool s_jewelryTab = false;
    /// <summary>
    /// When non-null, clicking a bag reveals these jewelry IDs instead of buying; OnLeave clears it
    /// and then calls m_afterFreeJewelry.
    /// </summary>
    private List<int> m_freeJewelryDrawn = null;
    private VoidDelegate m_afterFreeJewelry = null;



    /// <summary>
    /// Call before use: loads both field lists, draws the remembered page of the remembered tab,
    /// marks the active tab by sprite name, wires the tab buttons and stores the completion
    /// callback.
    /// </summary>
    public void Setup(VoidDelegate onDrawn)
    {
        var parent = this.transform.Find("Draw");

        m_fieldList = DB_Bag.ListAvailableField_Card();
        m_jewelryFieldList = DB_Bag.ListAvailableField_Jewelry();

        if (s_jewelryTab)
        {
            this.RefreshByList(s_currentPage, m_jewelryFieldList);

            this.transform.Find("Tab/Card").GetComponent<UISprite>().spriteName = "CardTab0";
            this.transform.Find("Tab/Jewelry").GetComponent<UISprite>().spriteName = "JewelryTab1";
        }
        else
        {
            this.RefreshByList(s_currentPage, m_fieldList);

            this.transform.Find("Tab/Card").GetComponent<UISprite>().spriteName = "CardTab1";
            this.transform.Find("Tab/Jewelry").GetComponent<UISprite>().spriteName = "JewelryTab0";
        }

        this.transform.Find("Tab/Card").GetComponent<UIEventListener>().onClick = OnCard;
        this.transform.Find("Tab/Jewelry").GetComponent<UIEventListener>().onClick = OnJewelry;

        m_onDrawn = onDrawn;
    }

    /// <summary>
    /// Must be set before a bag is clicked for the free path in OnBagBuying to apply.
    /// </summary>
    public void EnableFreeJewelry(List<int> drawn, VoidDelegate onFinish)
    {
        m_freeJewelryDrawn = drawn;
        m_afterFreeJewelry = onFinish;
    }

    /// <summary>
    /// Acts only when switching away from jewelry; pressing the selected tab again does nothing.
    /// </summary>
    private void OnCard(GameObject go)
    {
        if (s_jewelryTab == true)
        {
            s_jewelryTab = false;
            s_currentPage = 0;

            this.RefreshByList(0, m_fieldList);

            this.transform.Find("Tab/Card").GetComponent<UISprite>().spriteName = "CardTab1";
            this.transform.Find("Tab/Jewelry").GetComponent<UISprite>().spriteName = "JewelryTab0";
        }
    }

    private void OnJewelry(GameObject go)
    {
        // The jewelry tab opens only at player level 20 or above; lower levels get a hint dialog
        // and the tab stays as it was.
        if(MainGameRoot.s_playerData.Level >= 20)
        {
            if(s_jewelryTab == false)
            {
                s_jewelryTab = true;
                s_currentPage = 0;

                this.RefreshByList(0, m_jewelryFieldList);

                this.transform.Find("Tab/Card").GetComponent<UISprite>().spriteName = "CardTab0";
                this.transform.Find("Tab/Jewelry").GetComponent<UISprite>().spriteName = "JewelryTab1";
            }
        }
        else
        {
            HintDialog.Show("你等級未滿20，還沒有辦法穿戴飾品喔。\n此功能將在20級後解鎖。");
        }
    }

    /// <summary>
    /// Destroys every bag from the previous page before a redraw.
    /// </summary>
    private void DestroyBags()
    {
        foreach (var bag in m_showingBags)
        {
            GameObject.Destroy(bag.gameObject);
        }

        m_showingBags.Clear();
    }

    private void RefreshByList(int page, List<BagField> fieldList)
    {
        this.DestroyBags();

        var parent = this.transform.Find("Draw");

        BagField field = null;
        Sprite_CardBag bag = null;

        // Count of bags from this page onward, used for centering. With 4 fields on page 1, remain
        // is 1, so the lone bag (index 3) goes to the center; with remain 2 the two bags take left
        // and right; with 3 or more they fill left, center and right.
        int remain = fieldList.Count - page * 3;

        for (int i = 0; i < 3; ++i)
        {
            int index = page * 3 + i;

            if (index < fieldList.Count)
            {
                field = fieldList[index];
                bag = null;
                // The slot index alone names the object Copper, Silver or Golden, whichever field
                // it shows.
                switch (i)
                {
                    case 0:
                        bag = Sprite_CardBag.CreateObject(parent, field, remain == 1 ? c_centerPos : c_leftPos, this.OnBagBuying);
                        bag.gameObject.name = "Copper";
                        break;
                    case 1:
                        bag = Sprite_CardBag.CreateObject(parent, field, remain == 2 ? c_rightPos : c_centerPos, this.OnBagBuying);
                        bag.gameObject.name = "Silver";
                        break;
                    case 2:
                        bag = Sprite_CardBag.CreateObject(parent, field, c_rightPos, this.OnBagBuying);
                        bag.gameObject.name = "Golden";
                        break;
                    default:
                        break;
                }

                if (bag != null)
                {
                    m_showingBags.Add(bag);
                }
            }
        }

        // Last valid page: 4 fields give (4 - 1) / 3 = 1, 3 fields give 0, and 0 fields give -1 /
        // 3, which C# truncates to 0, hiding both arrows.
        int maxPage = (fieldList.Count - 1) / 3;

        Transform left = this.transform.Find("ArrowL");
        Transform right = this.transform.Find("ArrowR");
        if (page > 0)
        {
            left.gameObject.SetActive(true);
            // Assigned with =, so repeated refreshes keep a single handler.
            left.GetComponent<UIEventListener>().onClick = this.OnPageLeft;
        }
        else
        {
            left.gameObject.SetActive(false);
        }

        if (page < maxPage)
        {
            right.gameObject.SetActive(true);
            right.GetComponent<UIEventListener>().onClick = this.OnPageRight;
        }
        else
        {
            right.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same layout and paging rules as the card overload, applied to jewelry fields.
    /// </summary>
    private void RefreshByList(int page, List<JewelryBagField> fieldList)
    {
        this.DestroyBags();

        var parent = this.transform.Find("Draw");

        JewelryBagField field = null;
        Sprite_CardBag bag = null;

        int remain = fieldList.Count - page * 3;

        for (int i = 0; i < 3; ++i)
        {
            int index = page * 3 + i;

            if (index < fieldList.Count)
            {
                field = fieldList[index];
                bag = null;
                switch (i)
                {
                    case 0:
                        bag = Sprite_CardBag.CreateObject(parent, field, remain == 1 ? c_centerPos : c_leftPos, this.OnBagBuying);
                        bag.gameObject.name = "Copper";
                        break;
                    case 1:
                        bag = Sprite_CardBag.CreateObject(parent, field, remain == 2 ? c_rightPos : c_centerPos, this.OnBagBuying);
                        bag.gameObject.name = "Silver";
                        break;
                    case 2:
                        bag = Sprite_CardBag.CreateObject(parent, field, c_rightPos, this.OnBagBuying);
                        bag.gameObject.name = "Golden";
                        break;
                    default:
                        break;
                }

                if (bag != null)
                {
                    m_showingBags.Add(bag);
                }
            }
        }

        int maxPage = (fieldList.Count - 1) / 3;

        Transform left = this.transform.Find("ArrowL");
        Transform right = this.transform.Find("ArrowR");
        if (page > 0)
        {
            left.gameObject.SetActive(true);
            left.GetComponent<UIEventListener>().onClick = this.OnPageLeft;
        }
        else
        {
            left.gameObject.SetActive(false);
        }

        if (page < maxPage)
        {
            right.gameObject.SetActive(true);
            right.GetComponent<UIEventListener>().onClick = this.OnPageRight;
        }
        else
        {
            right.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// No bounds check here; the arrows are visible only when the target page exists.
    /// </summary>
    private void OnPageLeft(GameObject go)
    {
        s_currentPage--;

        if (s_jewelryTab)
        {
            this.RefreshByList(s_currentPage, m_jewelryFieldList);
        }
        else
        {
            this.RefreshByList(s_currentPage, m_fieldList);
        }
    }

    private void OnPageRight(GameObject go)
    {
        s_currentPage++;

        if (s_jewelryTab)
        {
            this.RefreshByList(s_currentPage, m_jewelryFieldList);
        }
        else
        {
            this.RefreshByList(s_currentPage, m_fieldList);
        }
    }

    /// <summary>
    /// Free mode ignores which bag was clicked and reveals the prepared list: it needs more than
    /// four IDs, shows the first five and plays as BT_P5; with four or fewer nothing happens.
    /// Otherwise a confirmation dialog opens carrying the bag's type as its data.
    /// </summary>
    private void OnBagBuying(object obj)
    {
        if (m_freeJewelryDrawn != null)
        {
            var cardsPrefab = Resources.Load("Prefabs/Main/Draw/CardAnchor") as GameObject;

            if(m_freeJewelryDrawn.Count > 4)
            {
                for (int i = 0; i < 5; ++i)
                {
                    var cardGO = cardsPrefab.AddGameObject(this.transform.Find("Show/Offset/" + i));
                    var anchor = cardGO.GetComponent<Sprite_CardAnchor>();
                    anchor.SetJewelryID(m_freeJewelryDrawn[i], this.OnCardAnchorClicked);
                    m_anchors.Add(anchor);
                }

                this.PlayAnimation(BagType.BT_P5);
            }
        }
        else
        {
            Sprite_CardBag bag = obj as Sprite_CardBag;
            if (bag != null)
            {
                var content = string.Format("是否要花費{0}，\n購買[ffef00]{1}[ffffff]呢？", bag.GetPriceString(), bag.GetBagName());
                MessageDialog.Show(content, this.OnConfirmBuying, bag.GetBagType());
            }
        }
    }

    /// <summary>
    /// data is the BagType handed to MessageDialog.Show; the current tab decides between card and
    /// jewelry.
    /// </summary>
    private void OnConfirmBuying(bool value, object data)
    {
        if (value)
        {
            BagType bagType = (BagType)data;
            Draw(bagType, s_jewelryTab);
        }
    }

    /// <summary>
    /// Checks run in order: known bag type, enough currency, then capacity, before the server is
    /// called. Currency and collections change only after the server returns a non-null list.
    /// </summary>
    private void Draw(BagType bagType, bool jewelry)
    {
        if(jewelry)
        {
            if (DB_Bag.JewelryBagMap.ContainsKey(bagType))
            {
                var bagInfo = DB_Bag.JewelryBagMap[bagType];
                var data = MainGameRoot.s_playerData;

                if (data.CurrencyOwned.GreaterOrEqualThan(bagInfo.m_cost))
                {
                    // Rejects when the bag would overflow the limit: limit 50, 46 owned and a
                    // 5-item bag give 51 > 50, so the draw is refused.
                    if (data.JewelryCollection.m_count + bagInfo.GetCount() > data.JewelryLimit)
                    {
                        MessageDialog.Show("你的飾品背包已滿，\n請先丟棄或是合成不要的飾品，\n或是提高等級以擴充飾品背包。");
                    }
                    else
                    {
                        var server = ServerFactory.GetServer();
                        var jewelryList = server.DrawJewelry(MainGameRoot.s_playerGuid, bagType);

                        if (jewelryList != null)
                        {
                            data.CurrencyOwned -= bagInfo.m_cost;

                            data.JewelryCollection.AddJewelryList(jewelryList);

                            var cardsPrefab = Resources.Load("Prefabs/Main/Draw/CardAnchor") as GameObject;

                            // Only the first five results get anchors and a reveal; a shorter list
                            // is still added to the collection but nothing plays.
                            if (jewelryList.Count > 4)
                            {
                                for (int i = 0; i < 5; ++i)
                                {
                                    var cardGO = cardsPrefab.AddGameObject(this.transform.Find("Show/Offset/" + i));
                                    var anchor = cardGO.GetComponent<Sprite_CardAnchor>();
                                    anchor.SetJewelryID(jewelryList[i], this.OnCardAnchorClicked);
                                    m_anchors.Add(anchor);
                                }

                                this.PlayAnimation(bagType);
                            }
                        }
                        else
                        {
                            MainGameRoot.ShowServerError();
                        }
                    }
                }
                else
                {
                    MessageDialog.Show("你持有的貨幣不足，\n無法購買。");
                }
            }
        }
        else
        {
            if (DB_Bag.BagMap.ContainsKey(bagType))
            {
                var bagInfo = DB_Bag.BagMap[bagType];
                var data = MainGameRoot.s_playerData;

                if (data.CurrencyOwned.GreaterOrEqualThan(bagInfo.m_cost))
                {
                    if (data.CardCollection.m_count + bagInfo.GetCount() > data.CardLimit)
                    {
                        MessageDialog.Show("你的卡片背包容量不足，\n請先賣掉不要的卡片\n或是擴充背包。");
                    }
                    else if(data.JewelryCollection.m_count > data.JewelryLimit)
                    {
                        MessageDialog.Show("你的飾品背包已滿，\n請先丟棄或是合成不要的飾品，\n或是提高等級以擴充飾品背包。");
                    }
                    else
                    {
                        var server = ServerFactory.GetServer();
                        var cardIDList = server.DrawCard(MainGameRoot.s_playerGuid, bagType);

                        if (cardIDList != null)
                        {
                            data.CurrencyOwned -= bagInfo.m_cost;

                            data.AddCardByList(cardIDList);

                            var cardsPrefab = Resources.Load("Prefabs/Main/Draw/CardAnchor") as GameObject;

                            if (cardIDList.Count > 4)
                            {
                                for (int i = 0; i < 5; ++i)
                                {
                                    var cardGO = cardsPrefab.AddGameObject(this.transform.Find("Show/Offset/" + i));
                                    var anchor = cardGO.GetComponent<Sprite_CardAnchor>();
                                    anchor.SetCardID(cardIDList[i], this.OnCardAnchorClicked);
                                    m_anchors.Add(anchor);
                                }

                                this.PlayAnimation(bagType);
                            }
                        }
                        else
                        {
                            MainGameRoot.ShowServerError();
                        }
                    }
                }
                else
                {
                    MessageDialog.Show("你持有的貨幣不足，\n無法購買。");
                }
            }
        }
    }

    /// <summary>
    /// Marks a revealed item as seen so OnLeave can finish once all are clicked.
    /// </summary>
    private void OnCardAnchorClicked(GameObject go)
    {
        var anchor = go.GetComponent<Sprite_CardAnchor>();

        m_anchors.Remove(anchor);
    }

    /// <summary>
    /// The blocker stops further input during the sequence. Only the bag whose type matches carries
    /// the chain on through OnFinishCenter; the others slide to center, fade and shrink over one
    /// second.
    /// </summary>
    private void PlayAnimation(BagType bagType)
    {
        this.transform.Find("Blocker").gameObject.SetActive(true);

        foreach (var bagSprite in m_showingBags)
        {
            var bagGO = bagSprite.gameObject;

            if (bagSprite.GetBagType() == bagType)
            {
                m_buyingBag = bagSprite;
                Translationer.Begin(bagGO, bagGO.transform.localPosition, c_centerPos, 1.0f, this.OnFinishCenter);
            }
            else
            {
                Translationer.Begin(bagGO, bagGO.transform.localPosition, c_centerPos, 1.0f, null);
                Alphator.Begin(bagGO, 1.0f, 0.0f, 1.0f, null);
                Scalator.Begin(bagGO, 1.0f, 0.0f, 1.0f, false, null);
            }
        }
    }

    /// <summary>
    /// Plays the bag's effect when it names one, then waits its first effect length before fading
    /// to the results.
    /// </summary>
    private void OnFinishCenter()
    {
        if (m_buyingBag != null)
        {
            if (m_buyingBag.GetEffectName() != null)
            {
                UIParticle.Play(m_buyingBag.GetEffectName(), this.transform.Find("EffectCenter"), null);
            }

            float seconds = m_buyingBag.GetEffectLengthX();
            StartCoroutine(this.WaitForSecondAndDo(seconds, this.FadeToShow));
        }
    }

    /// <summary>
    /// Cross-fades over one second; WaitForPop runs when the bag area has faded out.
    /// </summary>
    private void FadeToShow()
    {
        var show = this.transform.Find("Show").gameObject;
        show.SetActive(true);

        Alphator.Begin(this.transform.Find("Draw").gameObject, 1.0f, 0.0f, 1.0f, this.WaitForPop);
        Alphator.Begin(show, 0f, 1.0f, 1.0f, null);
    }

    private void WaitForPop()
    {
        float seconds = m_buyingBag.GetEffectLengthY();
        StartCoroutine(this.WaitForSecondAndDo(seconds, this.PopCard));
    }

    /// <summary>
    /// Each of the five result slots flies from the center out to its layout position while scaling
    /// up from zero over 0.6 seconds.
    /// </summary>
    private void PopCard()
    {
        for (int i = 0; i < 5; ++i)
        {
            var go = this.transform.Find("Show/Offset/" + i).gameObject;
            var localPos = go.transform.localPosition;
            Translationer.Begin(go, Vector3.zero, localPos, 0.6f, null);
            Scalator.Begin(go, 0f, 1f, 0.6f, false, null);
        }

        float seconds = m_buyingBag.GetEffectLengthZ();
        StartCoroutine(this.WaitForSecondAndDo(seconds, this.ShowLeaveButton));
    }

    private void ShowLeaveButton()
    {
        var go = this.transform.Find("Show/Offset/OK").gameObject;

        go.SetActive(true);
        go.GetComponent<UIEventListener>().onClick += OnLeave;
    }

    /// <summary>
    /// Leaves only when every revealed item has been clicked and no lock is active; then m_onDrawn
    /// runs, followed by the free-jewelry callback, with the free list cleared first.
    /// </summary>
    private void OnLeave(GameObject go) 
    {
        if (m_anchors.Count == 0 && m_lockLeave == false)
        {
            if (m_onDrawn != null)
            {
                m_onDrawn();
            }

            if(m_freeJewelryDrawn != null && m_afterFreeJewelry != null)
            {
                m_freeJewelryDrawn = null;
                m_afterFreeJewelry();
            }
        }
        else
        {
            // Iterates a copy so the loop is unaffected if clicks remove anchors from m_anchors;
            // the lock then blocks leaving for one second.
            var array = m_anchors.ToArray();
            foreach(var a in array)
            {
                a.ForceClick();
            }
            m_lockLeave = true;
            StartCoroutine(WaitForSecondAndDo(1, Unlock));
        }
    }

    private void Unlock()
    {
        m_lockLeave = false;
    }

    /// <summary>
    /// Waits the given seconds, then runs the callback if it is not null.
    /// </summary>
    protected IEnumerator<YieldInstruction> WaitForSecondAndDo(float seconds, VoidDelegate something)
    {
        yield return new WaitForSeconds(seconds);

        if (something != null)
        {
            something();
        }
    }
}

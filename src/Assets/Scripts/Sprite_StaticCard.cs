/*
 * Displays one card in a card list. SetInfo stores a PropertyField and the owned, used and deck
 * counts, then fills named child objects and shows or hides each one by card type and flags. A
 * shared "Sub" label can then show either a sell tally or a deck tally, and m_subShowing tracks
 * which one. The Set*Count methods refresh that label only while their mode is showing, and the
 * Show* methods rebuild it when the mode switches. A long press on the card opens CardDetail for
 * its properties.
 */
using UnityEngine;
using System;

public class Sprite_StaticCard : MonoBehaviour
{
    /// <summary>
    /// 卡片屬性
    /// </summary>
    public PropertyField m_propField { get; private set; }

    /// <summary>
    /// 卡片數量
    /// </summary>
    public int m_count{get;private set;}

    /// <summary>
    /// 已使用數量
    /// </summary>
    public int m_usedCount { get; private set; }

    /// <summary>
    /// 準備販賣的數量
    /// </summary>
    public int m_sellCount { get; private set; }

    /// <summary>
    /// 準備放入卡堆的數量
    /// </summary>
    public int m_deckCount { get; private set; }

    // 當前次要說明說明的類型
    private enum SubShowing
    {
        /// <summary>
        /// Which tally the Sub label currently shows; NONE means HideSubInfo has hidden it.
        /// </summary>
        NONE                = 0,
        USED                = 1,
        DECK                = 2,
    }
    /// <summary>
    /// This starts at NONE, the zero default, so the first ShowSellInfo or ShowDeckInfo fills in
    /// and shows the label.
    /// </summary>
    private SubShowing m_subShowing;

    private void Start()
    {
        // Without a LongPressListener on the object, long presses open no detail view.
        LongPressListener llsCard = base.GetComponent<LongPressListener>();
        if (llsCard != null)
        {
            llsCard.m_onLongPress += new LongPressListener.VoidDelegate(this.OnLongPressed);
        }
    }

    // 長按時顯示卡片細節
    private void OnLongPressed(UnityEngine.GameObject go)
    {
        // Shows the properties most recently stored by SetInfo.
        CardDetail.Show(this.m_propField);
    }

    #region 回調函數群
    // 加載卡片圖像回調函數
    private void OnImageLoaded(UnityEngine.Object go)
    {
        // Only a Sprite result replaces the image; any other object or null leaves the image
        // unchanged.
        Sprite sprite = go as Sprite;
        if (sprite != null)
        {
            this.transform.Find("Image").GetComponent<UI2DSprite>().sprite2D = sprite;
        }
    }
    #endregion

    /// <summary>
    /// 設置靜態卡片信息
    /// </summary>
    /// <param name="cardID">卡片數據庫ID</param>
    public void SetInfo(int cardID)
    {
        // Looks the card up by its database id and shows it with all counts zero.
        this.SetInfo(DB_Card.GetPropertyFieldByID(cardID));
    }

    /// <summary>
    /// 設置靜態卡片信息
    /// </summary>
    /// <param name="propField">卡片數據</param>
    public void SetInfo(PropertyField propField)
    {
        // Owned, used and deck counts are all zero, so the Count label shows 0.
        this.SetInfo(propField, 0, 0, 0);
    }

    /// <summary>
    /// 設置靜態卡片信息
    /// </summary>
    /// <param name="propField">卡片數據</param>
    /// <param name="count">卡片數量</param>
    /// <param name="usedCount">已裝備數量</param>
    public void SetInfo(PropertyField propField, int count, int usedCount, int deckCount)
    {
        #region Step 1 更新引用
        // The sell count resets to 0 on every SetInfo, while the other counts come from the
        // arguments.
        this.m_propField = propField;
        this.m_count = count;
        this.m_usedCount = usedCount;
        this.m_sellCount = 0;
        this.m_deckCount = deckCount;
        #endregion

        #region Step 2 更新各種信息位置
        UnityEngine.Transform trans = null;

        // 卡片名稱
        trans = this.transform.Find("Name");
        trans.GetComponent<UILabel>().text = propField.m_name;

        // 卡片種族
        trans = this.transform.Find("Race");
        trans.GetComponent<UILabel>().text = propField.m_race;

        // 卡片元素層
        trans = this.transform.Find("ElementLayer");
        trans.GetComponent<UISprite>().spriteName = this.SelectElement(propField.m_element);

        // 卡片類型層
        trans = this.transform.Find("TypeLayer");
        trans.GetComponent<UISprite>().spriteName = this.SelectType(propField.m_type);

        // 卡片圖像
        string imgName = propField.m_className;
        trans = this.transform.Find("Image");
        // The image is loaded synchronously from the card bundle, using the card's class name.
        trans.GetComponent<UI2DSprite>().sprite2D = MainGameRoot.s_ab_Cards.LoadAsset<Sprite>(imgName);

        // 成本
        trans = this.transform.Find("CostText");
        // Cost and value are floats that display truncated to int, so 2.9 displays as 2.
        if ( propField.m_castable )
        {
            trans.GetComponent<UILabel>().text = ((int)propField.m_cost).ToString();
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        
        // 價值
        trans = this.transform.Find("ValueText");
        if ( propField.m_cyclable )
        {
            trans.GetComponent<UILabel>().text = ((int)propField.m_value).ToString();
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        trans = this.transform.Find("ValueIcon");
        if ( propField.m_cyclable )
        {
            trans.gameObject.SetActive(true);
            // The icon depends on thresholds around 100. A value of 101 gives ValueB, 99 gives
            // ValueA, and anything from 99.5 to 100.5, such as exactly 100, gives Value.
            if ( propField.m_value > 100.5f)
            {
                trans.GetComponent<UISprite>().spriteName = "ValueB";
            }
            else if ( propField.m_value < 99.5f)
            {
                trans.GetComponent<UISprite>().spriteName = "ValueA";
            }
            else
            {
                trans.GetComponent<UISprite>().spriteName = "Value";
            }
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        // 生命值&耐久度
        trans = this.transform.Find("LifeText");
        // Sorcery cards hide both the life text and its icon, and every other type shows them.
        if (propField.m_type != CardType.CT_Sorcery)
        {
            trans.GetComponent<UILabel>().text = ((int)propField.m_life).ToString();
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        trans = this.transform.Find("LifeIcon");
        if (propField.m_type != CardType.CT_Sorcery)
        {
            trans.GetComponent<UISprite>().spriteName = "Life";
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        // 攻擊力
        trans = this.transform.Find("AttackText");
        // Ritual is checked before m_attackable, so a Ritual always shows attack above goal on two
        // lines with the Progress icon. For example, attack 3 and goal 5 display as 3 over 5.
        if ( propField.m_type == CardType.CT_Ritual )
        {
            UILabel plblAttack = trans.GetComponent<UILabel>();
            plblAttack.text = ((int)propField.m_attack).ToString() + "\n" + ((int)propField.m_goal).ToString();
            trans.gameObject.SetActive(true);
        }
        else if ( propField.m_attackable )
        {
            trans.GetComponent<UILabel>().text = ((int)propField.m_attack).ToString();
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        trans = this.transform.Find("AttackIcon");
        if ( propField.m_type == CardType.CT_Ritual )
        {
            trans.GetComponent<UISprite>().spriteName = "Progress";
            trans.gameObject.SetActive(true);
        }
        else if ( propField.m_attackable )
        {
            trans.GetComponent<UISprite>().spriteName = "Attack";
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }
        // 寶石
        trans = this.transform.Find("Gem");
        // The gem sprite name is the element name plus Gem, such as FireGem; an element that
        // SelectElement does not match gives just Gem.
        trans.GetComponent<UISprite>().spriteName = this.SelectElement(propField.m_element) + "Gem";

        // 卡片描述
        bool bSmallDescription = propField.m_type == CardType.CT_Ritual
                              || propField.m_type == CardType.CT_Trap;
        trans = this.transform.Find("Description");
        UILabel plblDescirption = trans.GetComponent<UILabel>();
        plblDescirption.text = propField.m_description;
        // Ritual and Trap cards also show the Condition label, and their description is 80 high
        // rather than 170.
        if ( bSmallDescription )
        {
            plblDescirption.height = 80;
        }
        else
        {
            plblDescirption.height = 170;
        }

        // 附加條件
        trans = this.transform.Find("Condition");
        if ( bSmallDescription )
        {
            trans.GetComponent<UILabel>().text = propField.m_condition;
            trans.gameObject.SetActive(true);
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        // 稀有度
        trans = this.transform.Find("Rarity");
        UISprite psprRarity = trans.GetComponent<UISprite>();
        psprRarity.spriteName = this.SelectRarity(propField.m_rarity);
        // 按照卡片稀有度調整長和寬，同時修改星星位置
        int w, h;
        // ResizeByRarity supplies the sprite size, and for an unlisted rarity it also moves the
        // sprite and gives it size 0 by 0.
        this.ResizeByRarity(trans, propField.m_rarity, out w, out h);
        psprRarity.width  = w;
        psprRarity.height = h;

        // 數量
        trans = this.transform.Find("Count");
        trans.GetComponent<UILabel>().text = count.ToString();
        #endregion

        #region Step 3 關閉補充標籤
        // The Sub label starts hidden after every SetInfo.
        this.transform.Find("Sub").gameObject.SetActive(false);
        #endregion
    }
	
    /// <summary>
    /// 更改數量
    /// </summary>
    /// <param name="count"></param>
    public void SetCount(int count)
    {
        // Updates only the stored count and the Count label; an open Sub tally keeps its old text
        // until its next refresh.
        this.m_count = count;
        this.transform.Find("Count").GetComponent<UILabel>().text = count.ToString();
    }

    /// <summary>
    /// 隱藏卡片數量
    /// </summary>
    public void HideCount()
    {
        // Only deactivates Count, so SetCount still updates its text.
        this.transform.Find("Count").gameObject.SetActive(false);
    }

    /// <summary>
    /// 更改縮放值
    /// </summary>
    public void SetScale(float scale)
    {
        // Tweens over 0.30 seconds to the same factor on all three axes, which requires an
        // ActiveControl on this object.
        this.GetComponent<ActiveControl>().BeginTweenScale(0.30f, new UnityEngine.Vector3(scale, scale, scale));
    }

    /// <summary>
    /// 設置要出售牌的數量，顯示正確信息
    /// </summary>
    /// <param name="count"></param>
    public void SetSellCount(int count)
    {
        // The label changes only while the sell tally is showing; otherwise the new count appears
        // at the next ShowSellInfo.
        this.m_sellCount = count;
        // 如果次信息正在顯示
        if ( this.m_subShowing == SubShowing.USED )
        {
            UnityEngine.GameObject go = this.transform.Find("Sub").gameObject;
            // The sell tally reads sell / (owned - used). With 5 owned, 2 used and 1 to sell, it
            // shows 1 / 3.
            go.GetComponent<UILabel>().text = this.m_sellCount.ToString() + " / " +
                                              (this.m_count - this.m_usedCount).ToString();
        }
    }

    /// <summary>
    /// 設置此卡已被使用牌的數量
    /// </summary>
    /// <param name="count"></param>
    public void SetUsedCount(int count)
    {
        // The used count is the tally's subtrahend, so this refreshes the same sell text.
        this.m_usedCount = count;
        // 如果次信息正在顯示，動態刷新
        if ( this.m_subShowing == SubShowing.USED )
        {
            UnityEngine.GameObject go = this.transform.Find("Sub").gameObject;
            go.GetComponent<UILabel>().text = this.m_sellCount.ToString() + " / " +
                                              (this.m_count - this.m_usedCount).ToString();
        }
    }

    /// <summary>
    /// 改變信息圖標顯示
    /// </summary>
    public void ShowSellInfo()
    {
        // Returns without doing anything if the sell tally is already showing, because
        // SetSellCount and SetUsedCount keep it current.
        if ( this.m_subShowing != SubShowing.USED )
        {
            UnityEngine.GameObject go = this.transform.Find("Sub").gameObject;
            go.GetComponent<UILabel>().text = this.m_sellCount.ToString() + " / " +
                                              (this.m_count - this.m_usedCount).ToString();
            go.SetActive(true);
            this.m_subShowing = SubShowing.USED;
        }
    }

    /// <summary>
    /// 設置要進入新卡堆牌的數量
    /// </summary>
    /// <param name="count"></param>
    public void SetDeckCount(int count)
    {
        this.m_deckCount = count;
        if ( this.m_subShowing == SubShowing.DECK )
        {
            UnityEngine.GameObject go = this.transform.Find("Sub").gameObject;
            // The limit is the rarity's limit from DB_Curve, capped by the owned count. With a
            // limit of 3, 2 owned and 1 in the deck, the label shows 1 / 2.
            int iLimit = DB_Curve.GetLimit(this.m_propField.m_rarity);
            iLimit = Math.Min(iLimit, this.m_count);
            go.GetComponent<UILabel>().text = this.m_deckCount.ToString() + " / " + iLimit.ToString();
        }
    }

    /// <summary>
    /// 顯示卡堆投入提示
    /// </summary>
    public void ShowDeckInfo()
    {
        if ( this.m_subShowing != SubShowing.DECK )
        {
            // Switching from the sell tally overwrites the same shared label with the deck text.
            UnityEngine.GameObject go = this.transform.Find("Sub").gameObject;
            int iLimit = DB_Curve.GetLimit(this.m_propField.m_rarity);
            iLimit = Math.Min(iLimit, this.m_count);
            go.GetComponent<UILabel>().text = this.m_deckCount.ToString() + " / " + iLimit.ToString();
            go.SetActive(true);
            this.m_subShowing = SubShowing.DECK;
        }
    }

    /// <summary>
    /// 隱藏次要信息
    /// </summary>
    public void HideSubInfo()
    {
        if ( this.m_subShowing != SubShowing.NONE )
        {
            // Acts only when a tally is recorded as showing.
            this.transform.Find("Sub").gameObject.SetActive(false);
            this.m_subShowing = SubShowing.NONE;
        }
    }

    /// <summary>
    /// 隱藏數量和補充顯示的信息
    /// </summary>
    public void HideAllCount()
    {
        // Deactivates both labels without changing m_subShowing.
        this.transform.Find("Count").gameObject.SetActive(false);
        this.transform.Find("Sub").gameObject.SetActive(false);
    }

    /// <summary>
    /// 根據卡片屬性，取得圖層名稱
    /// </summary>
    /// <param name="ce"></param>
    /// <returns></returns>
    private string SelectElement(CardElement ce)
    {
        // The case labels combine elements with bitwise OR. Single elements, the five listed pairs
        // and CE_All map to sprite names, and any other value, such as Nature with Earth, gives an
        // empty string.
        switch (ce)
        {
            #region 單元素
            case CardElement.CE_None:
                return "None";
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
            #endregion 單元素

            #region 雙元素
            case CardElement.CE_Nature | CardElement.CE_Fire:
                return "NatureFire";
            case CardElement.CE_Fire | CardElement.CE_Earth:
                return "FireEarth";
            case CardElement.CE_Earth | CardElement.CE_Water:
                return "EarthWater";
            case CardElement.CE_Water | CardElement.CE_Dark:
                return "WaterDark";
            case CardElement.CE_Nature | CardElement.CE_Dark:
                return "DarkNature";
            #endregion 雙元素

            #region 全元素
            case CardElement.CE_All:
                return "AllElement";
            #endregion 全元素
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 根據卡片類型，取得圖層名稱
    /// </summary>
    /// <param name="ct"></param>
    /// <returns></returns>
    private string SelectType(CardType ct)
    {
        // Types that are not listed give an empty sprite name.
        switch (ct)
        {
            case CardType.CT_Creature:
                return "Creature";
            case CardType.CT_Sorcery:
                return "Sorcery";
            case CardType.CT_Enchantment:
                return "Enchantment";
            case CardType.CT_Trap:
                return "Trap";
            case CardType.CT_Ritual:
                return "Ritual";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 根據卡片稀有度，取得圖層名稱
    /// </summary>
    /// <param name="cr"></param>
    /// <returns></returns>
    private string SelectRarity(CardRarity cr)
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

    /// <summary>
    /// 按照卡片稀有度調整長和寬，同時修改星星位置
    /// </summary>
    private void ResizeByRarity(UnityEngine.Transform trans, CardRarity cr, out int width, out int height)
    {
        // Rare and Miracle share one size. Only the default case moves the transform, placing it
        // at (0, -297, -0.5) with zero size.
        switch (cr)
        {
            case CardRarity.CR_Common:
                width = 52;
                height = 45;
                break;
            case CardRarity.CR_Rare:
                width = 95;
                height = 52;
                break;
            case CardRarity.CR_Miracle:
                width = 95;
                height = 52;
                break;
            case CardRarity.CR_Legendary:
                width = 182;
                height = 65;
                break;
            default:
                trans.localPosition = new UnityEngine.Vector3(0.0f, -297.0f, -0.5f);
                width = 0;
                height = 0;
                break;
        }
    }
}

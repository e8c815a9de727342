/*
 * Fills one store entry's UI from either an in-game goods record or a real-money merchant record.
 * Each SetInfo overload clears the other record, sets m_type and m_currencyType, writes the price
 * button and sale markers, then instantiates an Item prefab child and hands it the attachment to
 * draw. An optional external image is placed last. Clicking the Box child shows a description hint
 * for the item type. Merchant entries are described as stones. Each SetInfo call adds another item
 * child under this object.
 */
using UnityEngine;


public class Sprite_Goods : MonoBehaviour
{
    public enum GoodsType
    {
        General,
        Money,
    }

    /// <summary>
    /// Set only by the goods overload and null for merchant entries. After any SetInfo, exactly one
    /// of m_gData and m_mData is non-null.
    /// </summary>
    public GoodsData m_gData { get; private set; }
    public MerchantData m_mData { get; private set; }
    public GoodsType m_type { get; private set; }
    /// <summary>
    /// Empty for goods entries. For merchant entries it holds a copy of the currency code that was
    /// passed in.
    /// </summary>
    public string m_currencyType { get; private set; }

    void Awake()
    {
        // Registered in Awake, while the fields are read only at click time. A click before any
        // SetInfo finds both records null, resolves to None, and shows nothing.
        transform.Find("Box").GetComponent<UIEventListener>().onClick = OnGoodsDesc;
    }

    void OnGoodsDesc( GameObject go )
    {
        // Goods use their attachment's type, while any merchant entry is described as Stone,
        // whatever it sells.
        ItemType type = (ItemType)(m_gData != null ? m_gData.m_item.m_type : (m_mData != null ? ItemType.Stone : ItemType.None));
        string desc = string.Empty;
        switch (type)
        {
        case ItemType.Stone:            desc = "開採自具有魔力的稀有礦脈的寶石，皇室常用的貨幣。";    break;
        case ItemType.Backpack:         desc = "可以增加你咒語卡的容量上限";    break;
        case ItemType.Energy:           desc = "購買後可以一次性將你的行動力回復至上限。";    break;
        case ItemType.Friend:           desc = "可以增加你的好友數量上限。\n更多的好友意味著你出戰時有更多選擇，\n也更常能享有好友帶來的金幣加成。";    break;
        case ItemType.Exp:              desc = "可以同時增加你的帳號以及當前角色的經驗值，幫助你快速成長的道具。";    break;
        case ItemType.Power:            desc = "可以讓你獲得定量的行動力。";    break;
        }
        // Types with no case, such as Card or Jewelry, leave desc empty, so no dialog opens.
        if (desc != string.Empty)
            HintDialog.Show(desc, null);
    }

    public void SetInfo(GoodsData data )
    {
        m_gData = data;
        m_mData = null;
        m_type = GoodsType.General;
        m_currencyType = string.Empty;
        // Runs before the item child is created. It only touches the Button children, so this
        // order is not load-bearing.
        ParsePrice( data );

        GameObject item_prefab = Resources.Load( "Prefabs/Main/Store/Item", typeof(GameObject) ) as GameObject;
        Sprite_Item item = UITools.AddGameObject( item_prefab, this.transform ).GetComponent<Sprite_Item>();

        // Any non-null applied discount lights the Sale marker, even when neither its bonus nor
        // its discount value is positive.
        bool isOnSale = (data.m_appliedDiscount != null);
        this.transform.Find("Sale").gameObject.SetActive( isOnSale );

        // With a positive bonus, the original field's param becomes the baseline, so the item
        // shows the gain. For example, a current 30 against an original 20 shows "+30" and
        // "(+10)".
        if(isOnSale && data.m_appliedDiscount.m_bonus > 0f)
        {
            item.SetItem( m_gData.m_item, data.m_originalField.m_item.m_param );
        }
        else
        {
            item.SetItem(m_gData.m_item);
        }

        // The overlay is positioned and sized from the record, and its sprite is loaded from the
        // "Others" external folder as a PNG at that same size.
        if( data.m_imageObject != null )
        {
            Transform tran = transform.Find("Image");
            tran.gameObject.SetActive(true);
            tran.localPosition = new Vector3(data.m_imageObject.m_positionX, data.m_imageObject.m_positionY, 0f);
            UI2DSprite sprite = tran.GetComponent<UI2DSprite>();
            sprite.width = data.m_imageObject.m_width;
            sprite.height = data.m_imageObject.m_height;
            sprite.sprite2D = ExternalLoader.LoadSprite("Others",
                                                        data.m_imageObject.m_spriteName,
                                                        data.m_imageObject.m_width,
                                                        data.m_imageObject.m_height,
                                                        ExternalLoader.ImageType.PNG);
        }
    }

    public void SetInfo(MerchantData data, string currencyType)
    {
        m_gData = null;
        m_mData = data;
        m_type = GoodsType.Money;
        // string.Copy throws on a null argument, so currencyType must not be null here.
        m_currencyType = string.Copy(currencyType);
        UILabel label = transform.Find("Button/Label").GetComponent<UILabel>();
        label.text = data.m_finalPrice.ToString();
        // The label is shifted and the goods price icon hidden to make room for the currency
        // symbol or code shown below.
        label.transform.localPosition = new Vector3(50f, 0f, 0f);
        transform.Find("Button/Icon").gameObject.SetActive(false);

        string icon_name = string.Empty;
        // Only these codes map to a symbol sprite. Any other code, including an empty one, is
        // written as plain text in the Currency label.
        switch (currencyType)
        {
        case "TWD": icon_name = "MoneyTwd"; break;
        case "USD": icon_name = "MoneyUsd"; break;
        case "MYR": icon_name = "MoneyMyr"; break;
        case "SGD": icon_name = "MoneySgd"; break;
        case "EUR": icon_name = "MoneyEur"; break;
        }

        if (icon_name != string.Empty)
        {
            UISprite money = transform.Find("Button/Money").GetComponent<UISprite>();
            money.gameObject.SetActive(true);
            money.spriteName = icon_name;
        }
        else
        {
            UILabel currency = transform.Find("Button/Currency").GetComponent<UILabel>();
            currency.gameObject.SetActive(true);
            currency.text = currencyType;
        }

        GameObject item_prefab = Resources.Load("Prefabs/Main/Store/Item", typeof(GameObject)) as GameObject;
        Sprite_Item item = UITools.AddGameObject(item_prefab, this.transform).GetComponent<Sprite_Item>();

        // The 0.001 margin keeps float noise from marking an unchanged price as reduced. A larger
        // final amount also counts as a sale. For example, 4.99 against 4.99 with amounts 100 and
        // 120 is on sale.
        bool isOnSale = data.m_originPrice > data.m_finalPrice + 0.001f || data.m_originAmount < data.m_finalAmount;
        this.transform.Find("Sale").gameObject.SetActive(isOnSale);

        if (data.m_originPrice > data.m_finalPrice + 0.001f)
        {
            transform.Find("Button/OnSale").gameObject.SetActive(true);
            transform.Find("Button/OnSale/Icon").GetComponent<UISprite>().spriteName = icon_name;
            // "#.##" prints at most two decimals and drops zero digits. For example, 5.50 gives
            // "5.5", 4.999 rounds to "5", and 0.5 gives ".5".
            transform.Find("Button/OnSale/Label").GetComponent<UILabel>().text = string.Format("{0:#.##}", data.m_originPrice);
        }

        // 作成一個 ATTACHMENT 來顯示商品
        Attachment att = new Attachment()
        {
            m_type = ItemType.Stone,
            m_param = data.m_finalAmount,
        };

        // The stone attachment carries the final amount. When the amount was raised, the original
        // amount is passed as the baseline, so 120 over 100 displays "+120" and "(+20)".
        if (data.m_originAmount < data.m_finalAmount)
        {
            item.SetItem(att, data.m_originAmount);
        }
        else
        {
            item.SetItem(att);
        }

        if (data.m_imageObject != null)
        {
            Transform tran = transform.Find("Image");
            tran.gameObject.SetActive(true);
            tran.localPosition = new Vector3(data.m_imageObject.m_positionX, data.m_imageObject.m_positionY, 0f);
            UI2DSprite sprite = tran.GetComponent<UI2DSprite>();
            sprite.width = data.m_imageObject.m_width;
            sprite.height = data.m_imageObject.m_height;
            sprite.sprite2D = ExternalLoader.LoadSprite("Others",
                                                        data.m_imageObject.m_spriteName,
                                                        data.m_imageObject.m_width,
                                                        data.m_imageObject.m_height,
                                                        ExternalLoader.ImageType.PNG);
        }
    }
    /// <summary>
    /// Shows the first positive price, checked in this order: gold, stone, honor, money, activity
    /// coin. For example, gold 0 and stone 50 gives "50" with IconStone. If none applies, the label
    /// and icon keep their prefab contents.
    /// </summary>
    protected void ParsePrice(GoodsData data)
    {
        UILabel label = transform.Find("Button/Label").GetComponent<UILabel>();
        UISprite sprite = transform.Find("Button/Icon").GetComponent<UISprite>();

        if (data.m_priceGold > 0)
        {
            label.text = data.m_priceGold.ToString();
            sprite.spriteName = "IconGold";
        }
        else if (data.m_priceStone > 0)
        {
            label.text = data.m_priceStone.ToString();
            sprite.spriteName = "IconStone";
        }
        else if(data.m_priceHonor > 0)
        {
            label.text = data.m_priceHonor.ToString();
            sprite.spriteName = "IconHonor";
        }
        else if (data.m_priceMoney > 0f)
        {
            label.text = data.m_priceMoney.ToString();
            sprite.spriteName = "IconMoney";
        }
        else if (data.m_activityCoin != null)
        {
            label.text = data.m_activityCoin.m_amount.ToString();
                        sprite.spriteName = ActivityCoinSet.ConvertCoinTypeToIconName(data.m_activityCoin.m_coinType);
        }

        // Discount!!
        if (data.m_appliedDiscount != null && data.m_appliedDiscount.m_discount > 0f)
        {
            transform.Find("Button/Discount").gameObject.SetActive(true);
            UILabel original_label = transform.Find("Button/Discount/Label").GetComponent<UILabel>();
            UISprite original_sprite = transform.Find("Button/Discount/Icon").GetComponent<UISprite>();

            var origin_data = data.m_originalField;

            if (origin_data.m_priceGold > 0)
            {
                original_label.text = origin_data.m_priceGold.ToString();
                original_sprite.spriteName = "IconGold";
            }
            else if (origin_data.m_priceStone > 0)
            {
                original_label.text = origin_data.m_priceStone.ToString();
                original_sprite.spriteName = "IconStone";
            }
            else if(origin_data.m_priceHonor > 0)
            {
                original_label.text = origin_data.m_priceHonor.ToString();
                original_sprite.spriteName = "IconHonor";
            }
            else if (origin_data.m_priceMoney > 0f)
            {
                original_label.text = origin_data.m_priceMoney.ToString();
                original_sprite.spriteName = "IconMoney";
            }
            else if (origin_data.m_activityCoin != null)
            {
                original_label.text = origin_data.m_activityCoin.m_amount.ToString();
                                original_sprite.spriteName = ActivityCoinSet.ConvertCoinTypeToIconName(origin_data.m_activityCoin.m_coinType);
            }
        }

    }
}

/// <summary>
/// Builds the shop-facing copy of a GoodsField. BuildGoodsData clones the item, coin and image, and
/// when the field reports a discount it runs each price and the coin amount through that discount.
/// The source field and the applied discount are kept, and only this class can set them.
/// </summary>
public class GoodsData
{
    public int m_id;
    public Attachment m_item;
    public int m_priceGold;
    public int m_priceStone;
    public int m_priceHonor;
    public float m_priceMoney;
    public ActivityCoin m_activityCoin;
    public ImageObject m_imageObject;

    public GoodsData()
    {
    }

    public GoodsField m_originalField { get; private set; }

    public GoodsField.DiscountDefinition m_appliedDiscount { get; private set; }

    public static GoodsData BuildGoodsData(GoodsField origField)
    {
        GoodsData data = null;
        // origField and its m_item must be non-null, since both are dereferenced.
        GoodsField.DiscountDefinition discount = origField.GetDiscount();
        // Without a discount, prices are copied unchanged.
        if (discount == null)
        {
            data = new GoodsData
            {
                m_originalField = origField,
                m_appliedDiscount = discount,
                m_id = origField.m_id,
                m_item = origField.m_item.Clone(),
                m_priceGold = origField.m_priceGold,
                m_priceStone = origField.m_priceStone,
                m_priceHonor = origField.m_priceHonor,
                m_priceMoney = origField.m_priceMoney,
                m_activityCoin = (origField.m_activityCoin == null) ? null : origField.m_activityCoin.Clone(),
                m_imageObject = (origField.m_imageObject == null) ? null : origField.m_imageObject.Clone()
            };
        }
        else
        {
            // The coin is rebuilt rather than cloned so that its amount can carry the discount.
            data = new GoodsData
            {
                m_originalField = origField,
                m_appliedDiscount = discount,
                m_id = origField.m_id,
                m_item = origField.m_item.Clone(),
                m_priceGold = discount.GetDiscountValue(origField.m_priceGold),
                m_priceStone = discount.GetDiscountValue(origField.m_priceStone),
                m_priceHonor = discount.GetDiscountValue(origField.m_priceHonor),
                m_priceMoney = discount.GetDiscountValue(origField.m_priceMoney),
                m_activityCoin = (origField.m_activityCoin == null) ? null : new ActivityCoin { m_coinType = origField.m_activityCoin.m_coinType, m_amount = discount.GetDiscountValue(origField.m_activityCoin.m_amount) },
                m_imageObject = (origField.m_imageObject == null) ? null : origField.m_imageObject.Clone()
            };
            // For these item types the discount also passes the item's parameter through
            // GetBonusValue; m_item is a clone, so the GoodsField's own item is untouched.
            switch (data.m_item.m_type)
            {
                case ItemType.Money:
                case ItemType.Exp:
                case ItemType.Stone:
                case ItemType.Honor:
                case ItemType.Backpack:
                case ItemType.Friend:
                    data.m_item.m_param = discount.GetBonusValue(data.m_item.m_param);
                    break;
            }
        }
        return data;
    }
}

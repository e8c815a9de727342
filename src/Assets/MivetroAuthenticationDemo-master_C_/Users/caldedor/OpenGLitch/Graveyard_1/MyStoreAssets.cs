/// <summary>
/// This class defines our example game's economy, which is the number of virtual currencies,
/// virtual currency packs and virtual goods, and the prices' mechanisms. 
/// You can also change the example to your liking.
/// </summary>
using System.Collections.Generic;
using Soomla.Store;

public class MyStoreAssets : IStoreAssets
{
    int m_version = -1;
    public MyStoreAssets()
    {
    }

    /// <summary>
    /// see parent.
    /// </summary>
    public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
        "Stone",    // name
        "Stone currency",            // description
        "lom_stone" // item id
    );

    /// <summary>
    /// see parent.
    /// </summary>
    public static VirtualCurrencyPack HUND_COIN_PACK = new VirtualCurrencyPack(
        "1 Stone",                                   // name
        "1 Stone currency unit",                         // description
        "lom_stone_1",                              // item id
        1,                                          // number currency units in pack
        "lom_stone",                       // the currency associated with this pack
        new PurchaseWithMarket("lom_stone_1", 0.99)); // purchase with real money worth 0.99$

	/// <summary>
	/// see parent.
	/// </summary>
	public static VirtualCurrencyPack HUND_COIN_PACK2 = new VirtualCurrencyPack(
		"1 Stone",                                   // name
		"1 Stone currency unit",                         // description
		"lom_stone_5",                              // item id
		1,                                          // number currency units in pack
		"lom_stone",                       // the currency associated with this pack
		new PurchaseWithMarket("lom_stone_5", 1.99)); // purchase with real money worth 1.99$

    /// <summary>
    /// see parent.
    /// </summary>
    public static VirtualGood SHIELD_GOOD = new SingleUseVG(
        "Shield",                     
        "Protect yourself from enemies",   
        "shield_ID",                    
        new PurchaseWithVirtualItem("coin_currency_ID", 225));


    /// <summary>
    /// In this example we use a very simple lifetime good of type
    /// "non-consumable". Our users only buy this good once.
    /// </summary>
    public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
        "No Ads",                       // name
        "No More Ads!",     // description
        "no_ads_ID",             // item id
        new PurchaseWithMarket("no_ads_PROD_ID", 0.99));  // the way this virtual item is purchased


    /// <summary>
    /// Our categories. We define only one category in addition
    /// to the default one (which is defined internally in the SDK).
    /// </summary>
    public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
        "General", new List<string>( new string[] { SHIELD_GOOD.ItemId })
    );

    /// <summary>
    /// Currency and CurrencyPack Data
    /// </summary>


	public bool SetMerchantData(MerchantPackage data){
		// -1 means no merchant data has been applied yet, so the first call always rebuilds. After
		// that, only a different version rebuilds, and the same version returns false with the
		// packs unchanged.
		if (m_version == -1 || m_version !=data.m_version){
			m_version = data.m_version;
			List<VirtualCurrencyPack> tempLom = new List<VirtualCurrencyPack>();
			foreach(MerchantData tempData in data.m_merchantData){
				// Each trade becomes one pack whose name and description come from m_finalAmount,
				// so an amount of 5 gives "5 Stone". m_tradeID serves as both the item id and the
				// market product id.
				tempLom.Add(new VirtualCurrencyPack(tempData.m_finalAmount + " Stone", // name
					tempData.m_finalAmount + " Stone currency unit",                         // description
					tempData.m_tradeID,                              // item id
					1,                                          // number currency units in pack
					"lom_stone",                       // the currency associated with this pack
					new PurchaseWithMarket(tempData.m_tradeID, (double)tempData.m_finalPrice)));
			}
			// The packs are swapped in as a whole new array, never changed in place.
			m_currencyPack = tempLom.ToArray();
			return true;
		}else{
			return false;
		}
	}
	public int GetVersion(){
		return m_version;
	}
    public VirtualCurrency[] GetCurrencies()
    {
        return new VirtualCurrency[]{COIN_CURRENCY};
    }

    public VirtualGood[] GetGoods()
    {
		// The static goods above are not offered here, so the store gets no goods.
		return new VirtualGood[0];
    }

	/// <summary>
	/// Starts empty rather than null, so packs can be read before any merchant data arrives.
	/// </summary>
	VirtualCurrencyPack[] m_currencyPack = new VirtualCurrencyPack[0];
	public VirtualCurrencyPack[] GetCurrencyPacks()
    {
		// Hands out the stored array itself, not a copy.
		return m_currencyPack;
    }

    public VirtualCategory[] GetCategories()
    {
        // No categories are registered, including GENERAL_CATEGORY.
        return new VirtualCategory[]{};
    }
}

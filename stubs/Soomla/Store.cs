// Stand-in for the Soomla Store SDK (Soomla.Store, in-app billing through Google Play), written for this project:
// only the members the game calls. No market is reachable from here: nothing is ever bought. A market purchase ends
// in the store's failure event (OnUnexpectedStoreError, PURCHASE_FAIL) and nothing is given. Only a test's own call
// (SoomlaStore.ApproveNextPurchaseForTest) makes the next purchase go through, with the receipt that test gives.
// As from the native store, the events arrive on the player loop in a later frame, not inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public abstract class VirtualItem
	{
		public string ItemId;

		internal VirtualItem(string name, string description, string itemId)
		{
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}
	}

	// how an item is paid for
	public abstract class PurchaseType
	{
	}

	// paid with real money on the market, under the market's product id
	public class PurchaseWithMarket : PurchaseType
	{
		internal MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}
	}

	// paid with another virtual item (a currency) of the game
	public class PurchaseWithVirtualItem : PurchaseType
	{
		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
		}
	}

	// a product of the market; the Market* fields are what the market reported about it
	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency;
		public string MarketCurrencyCode;
		public long MarketPriceMicros;

		internal MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		internal PurchaseType PurchaseType;

		internal PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		internal VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	// used up when given
	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	// bought once, kept for ever
	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class VirtualCategory
	{
		public VirtualCategory(string name, List<string> goodItemIds)
		{
		}
	}

	// the game's catalogue, as last given to the store
	public static class StoreInfo
	{
		static IStoreAssets s_assets;

		public static void SetStoreAssets(IStoreAssets storeAssets)
		{
			s_assets = storeAssets;
		}

		// the pack or good sold on the market under this product id (null when the catalogue has none)
		internal static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId)
		{
			if (s_assets == null)
				return null;

			List<PurchasableVirtualItem> items = new List<PurchasableVirtualItem>();
			items.AddRange(s_assets.GetCurrencyPacks());
			items.AddRange(s_assets.GetGoods());
			foreach (PurchasableVirtualItem item in items)
			{
				PurchaseWithMarket pwm = item.PurchaseType as PurchaseWithMarket;
				if (pwm != null && pwm.MarketItem.ProductId == productId)
					return item;
			}
			return null;
		}
	}

	// The store's events (static delegates, as in the SDK). The store's answers come back as the native store sends
	// them: on the game's main loop, in a frame after the call, through the "StoreEvents" object.
	public class StoreEvents : MonoBehaviour
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action OnMarketItemsRefreshStarted = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static Action OnRestoreTransactionsStarted = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		// item, payload, receipt of the market (purchase token, order id, signature...)
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		// 0 GENERAL, 1 VERIFICATION_TIMEOUT, 2 VERIFICATION_FAIL, 3 PURCHASE_FAIL
		public static Action<int> OnUnexpectedStoreError = delegate { };

		static StoreEvents s_instance;
		Queue<Action> m_pending = new Queue<Action>();

		internal static void Post(Action raise)
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("StoreEvents");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<StoreEvents>();
			}
			s_instance.m_pending.Enqueue(raise);
		}

		void Update()
		{
			while (m_pending.Count > 0)
				m_pending.Dequeue()();
		}
	}

	public static class SoomlaStore
	{
		const int PURCHASE_FAIL = 3;

		static bool s_initialized = false;
		static Dictionary<string, string> s_approvedReceipt = null;

		public static bool Initialized
		{
			get { return s_initialized; }
		}

		public static void Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
			s_initialized = true;
			StoreEvents.Post(delegate { StoreEvents.OnSoomlaStoreInitialized(); });
			RefreshInventory();
		}

		// restores past purchases and asks the market for its products: there are none to restore, and the
		// market reports no product details (the catalogue keeps the game's own prices)
		public static void RefreshInventory()
		{
			StoreEvents.Post(delegate { StoreEvents.OnRestoreTransactionsStarted(); });
			StoreEvents.Post(delegate { StoreEvents.OnRestoreTransactionsFinished(false); });
			StoreEvents.Post(delegate { StoreEvents.OnMarketItemsRefreshStarted(); });
			StoreEvents.Post(delegate { StoreEvents.OnMarketItemsRefreshFinished(new List<MarketItem>()); });
		}

		// nobody pays here: the purchase fails, unless a test approved it
		public static void BuyMarketItem(string productId, string payload)
		{
			PurchasableVirtualItem item = s_initialized ? StoreInfo.GetPurchasableItemWithProductId(productId) : null;
			Dictionary<string, string> receipt = s_approvedReceipt;
			s_approvedReceipt = null;

			if (item == null || receipt == null)
			{
				StoreEvents.Post(delegate { StoreEvents.OnUnexpectedStoreError(PURCHASE_FAIL); });
				return;
			}

			Dictionary<string, string> extra = new Dictionary<string, string>(receipt);
			StoreEvents.Post(delegate { StoreEvents.OnMarketPurchase(item, payload, extra); });
		}

		// For tests only: the next market purchase goes through and reports this receipt.
		public static void ApproveNextPurchaseForTest(Dictionary<string, string> receipt)
		{
			s_approvedReceipt = receipt;
		}
	}
}

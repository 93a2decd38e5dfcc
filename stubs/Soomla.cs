// Stand-in for the billing library (Soomla.Store), not rebuilt: there is no market here, so every
// purchase request stays unpaid; only a test's own call to StoreInventory.GiveItem changes a balance.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Store {

	public interface IStoreAssets {
		PurchasableVirtualItem[] GetGoods ();
	}

	public class MarketItem {
		public string ProductId;
		public double Price;
		// Filled by a market only, so it stays empty here.
		public string MarketPriceAndCurrency = string.Empty;
		public MarketItem (string productId, double price) { ProductId = productId; Price = price; }
	}

	public class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;
		public PurchaseWithMarket (string productId, double price) { MarketItem = new MarketItem (productId, price); }
	}

	public class PurchasableVirtualItem {
		public string Name, ItemId;
		public PurchaseType PurchaseType;
		public PurchasableVirtualItem (string name, string itemId, PurchaseType purchaseType) { Name = name; ItemId = itemId; PurchaseType = purchaseType; }
	}

	public static class SoomlaStore {
		public static bool Initialized { get; internal set; }
		public static bool Initialize (IStoreAssets storeAssets) {
			StoreInfo.goods = storeAssets.GetGoods ();
			Initialized = true;
			Debug.Log ("Store: initialized with " + string.Join (", ", StoreInfo.goods.Select (g => g.ItemId)));
			return true;
		}
		public static void StartIabServiceInBg () { Debug.Log ("Store: billing service started in background"); }
		public static void StopIabServiceInBg () { Debug.Log ("Store: billing service stopped"); }
	}

	public static class StoreEvents {
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
		public static Action<PurchasableVirtualItem> OnMarketRefund;
		public static Action OnRestoreTransactionsStarted;
	}

	public static class StoreInfo {
		internal static PurchasableVirtualItem[] goods = new PurchasableVirtualItem[0];
		public static PurchasableVirtualItem GetPurchasableItemWithProductId (string productId) {
			return goods.FirstOrDefault (g => g.PurchaseType is PurchaseWithMarket m && m.MarketItem.ProductId == productId);
		}
	}

	public static class StoreInventory {
		internal static Dictionary<string, int> balances = new Dictionary<string, int> ();
		public static int GetItemBalance (string itemId) { return balances.GetValueOrDefault (itemId); }
		public static void BuyItem (string itemId) { Debug.Log ("Store: purchase of " + itemId + " requested; no market answers, so it stays unpaid"); }
		// Stand-in only, for tests: the balance a market would have granted (or taken back).
		public static void GiveItem (string itemId, int amount) { balances [itemId] = GetItemBalance (itemId) + amount; }
	}
}

using Soomla.Store;

public class SA_StoreDefinitions : IStoreAssets {

	// Chapter 1 is one good, bought through the market product of the same id.
	public PurchasableVirtualItem[] GetGoods () {
		return new PurchasableVirtualItem[] {
			new PurchasableVirtualItem ("Chapter 1", "chapter_1", new PurchaseWithMarket ("chapter_1", 1.08))
		};
	}
}

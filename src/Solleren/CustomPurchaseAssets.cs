/*
 * Defines the three crystal packs for the store, each crediting the same currency id and bought
 * with a market purchase whose product id equals the pack id. GetCurrencyPacks returns them from
 * cheapest to dearest; the middle pack also sets AdHide and the last one IsLast.
 */
using Soomla.Store;

namespace Solleren {
	/// <summary>
	/// 課金アイテム（クリスタルパック）の定義
	/// </summary>
	public class CustomPurchaseAssets : IStoreAssets {
		public const string CRYSTAL_ITEM_ID = "crystal_item_id";

		public static VirtualCurrencyPack CRYSTAL_10_PACK = new VirtualCurrencyPack(
			"クリスタル10個", "", "crystal_10", 10, CRYSTAL_ITEM_ID, new PurchaseWithMarket("crystal_10", 120));

		/// <summary>
		/// 購入すると広告が非表示になる
		/// </summary>
		public static VirtualCurrencyPack CRYSTAL_60_PACK = new VirtualCurrencyPack(
			"クリスタル60個（広告非表示）", "", "crystal_60", 60, CRYSTAL_ITEM_ID, new PurchaseWithMarket("crystal_60", 600)) { AdHide = true };

		public static VirtualCurrencyPack CRYSTAL_130_PACK = new VirtualCurrencyPack(
			"クリスタル130個", "", "crystal_130", 130, CRYSTAL_ITEM_ID, new PurchaseWithMarket("crystal_130", 1200)) { IsLast = true };

		public VirtualCurrencyPack[] GetCurrencyPacks() {
			return new VirtualCurrencyPack[] { CRYSTAL_10_PACK, CRYSTAL_60_PACK, CRYSTAL_130_PACK };
		}
	}
}

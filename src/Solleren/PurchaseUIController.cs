/*
 * Lists each currency pack as a purchasable row under ParentNode and keeps a crystal balance label
 * current while the screen is open. Tapping a row's buy button blocks further taps through the
 * static IsClickEnable flag, shows a loading indicator and asks the store to buy that pack. The
 * store events subscribed in Start report the outcome. Success, cancel, balance change and error
 * all go through onMarcketPurchaseFinishLastCall, which stops the indicator and re-enables taps.
 * OnInVisible unsubscribes those handlers and then destroys the object, so it is the way to close
 * this screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Soomla.Store;

namespace Solleren{
	public class PurchaseUIController : UIControllerBase {
		public Text CountText;
		public Transform ParentNode;
		public GameObject PurchaseNode;
		/// <summary>
		/// Static, so the flag is shared by every instance and outlives this object; it is false
		/// only while a purchase started here is waiting for a store result.
		/// </summary>
		private static bool IsClickEnable;

		void Awake () {
	
		}

		void Start () {
			InitPurchaseNode ();
			IsClickEnable = true;
			RefreashCountText ();
			StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
			StoreEvents.OnMarketPurchase += onMarketPurchase;
			StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
			StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
			StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		}

		public void OnInVisible(){
			StoreEvents.OnCurrencyBalanceChanged -= onCurrencyBalanceChanged;
			StoreEvents.OnMarketPurchaseStarted -= onMarketPurchaseStarted;
			StoreEvents.OnMarketPurchase -= onMarketPurchase;
			StoreEvents.OnMarketPurchaseCancelled -= onMarketPurchaseCancelled;
			StoreEvents.OnUnexpectedStoreError -= onUnexpectedStoreError;
			Destroy (this.gameObject);
		}

		public void OnClickReturn (Button button) {
			if (IsClickEnable) {
				SoundManager.Instance.PlayEffect (EffectType.BUTTON , true , 1f);
				OnAnimClickButton (button, button.gameObject, 1.5f, 0f, delegate {
					GameManager.Instance.StartEvent (GameEventType.STORE);
				});
			}
		}

		private void InitPurchaseNode(){
			// Each pack must be bought through the market, because its PurchaseType is cast with
			// as and dereferenced right away. The PurchaseNode prefab's child order matters: 1 is
			// the amount text, 2 the price text, 3 the buy button, 4 a text that is hidden, and 5
			// an image hidden on the last pack.
			foreach (VirtualCurrencyPack pack in UtilityManager.customPurchaseAssets.GetCurrencyPacks()) {
				GameObject purchaseGameObject = null;
				purchaseGameObject =  Instantiate (PurchaseNode);
				// A pack of 100 units shows "x100".
				purchaseGameObject.transform.GetChild (1).GetComponent<Text> ().text = "x" + pack.CurrencyAmount;
				PurchaseWithMarket withMarket = pack.PurchaseType as PurchaseWithMarket;
				purchaseGameObject.transform.GetChild (2).GetComponent<Text> ().text = withMarket.MarketItem.MarketPriceAndCurrency;
				Button buyButton = purchaseGameObject.transform.GetChild (3).GetComponent<Button> ();
				buyButton.onClick.AddListener (delegate {
					if (IsClickEnable){
						SoundManager.Instance.PlayButtonEffect ();
						OnAnimClickButton (buyButton, buyButton.gameObject, 1.5f, 1, delegate {	
							// Cleared before BuyItem so that any store event raised for this
							// purchase finds the flag false and releases the indicator.
							IsClickEnable = false;
							GameManager.Instance.StartCoroutine(UtilityManager.Instance.StartIndicator());
							StoreInventory.BuyItem (pack.ItemId);
						});
					}
				});
				purchaseGameObject.transform.GetChild (4).GetComponent<Text> ().enabled = false;
				// Passing false keeps the prefab's local layout instead of its world position when
				// it is placed under ParentNode.
				purchaseGameObject.transform.SetParent (ParentNode, false);
				if (pack.IsLast) {
					purchaseGameObject.transform.GetChild (5).GetComponent<Image> ().enabled = false;
				}
			}
		}

		private void RefreashCountText(){
			// Shows the stored balance of the item with that ID, so a balance of 25 shows "x25".
			CountText.text = "x" + StoreInventory.GetItemBalance ("crystal_item_id").ToString ();
		}

		public void onMarketPurchaseStarted(PurchasableVirtualItem pvi){
			Debug.Log ("---- onMarketPurchaseStarted ----");
			Debug.Log ("ID:" + pvi.ID);
			Debug.Log ("ItemId:" + pvi.ItemId);
			Debug.Log ("------------------------------------");

		}
		public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra){
			Debug.Log ("---- onMarketPurchase ----");
			Debug.Log ("ID:" + pvi.ID);
			Debug.Log ("ItemId:" + pvi.ItemId);
			Debug.Log ("------------------------------------");
			foreach (VirtualCurrencyPack pack in UtilityManager.customPurchaseAssets.GetCurrencyPacks()) {
				// Records that ad hiding was bought when the purchased item matches a pack flagged
				// AdHide.
				if (pvi.ItemId == pack.ID && pack.AdHide) {
					OneTimeClass.IsAdHidePurchased = true;	
				}
			}
			onMarcketPurchaseFinishLastCall ();
		}
		public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi){
			Debug.Log ("---- onMarketPurchaseCancelled ----");
			Debug.Log ("ID:" + pvi.ID);
			Debug.Log ("ItemId:" + pvi.ItemId);
			Debug.Log ("------------------------------------");
			onMarcketPurchaseFinishLastCall ();
		}
		public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded){
			Debug.Log ("---- onCurrencyBalanceChanged ----");
			Debug.Log ("ItemId:" + virtualCurrency.ItemId);
			Debug.Log ("balance:" + balance);
			Debug.Log ("amountAdded:" + amountAdded);
			Debug.Log ("------------------------------------");
			RefreashCountText ();
			// A balance change also ends the waiting state, so whichever of this and
			// onMarketPurchase arrives first re-enables taps; the guard makes the later call do
			// nothing.
			onMarcketPurchaseFinishLastCall ();
		}
		public void onUnexpectedStoreError(int errorCode){
			Debug.Log ("---- onUnexpectedStoreError ----");
			Debug.Log ("errorCode:" + errorCode);
			Debug.Log ("------------------------------------");
			onMarcketPurchaseFinishLastCall ();
			DialogManager.Instance.SetLabel ("OK", "OK" , "OK");
			// The dialog callback ignores its result, and the screen stays open.
			DialogManager.Instance.ShowSubmitDialog ("通信に失敗しました。\n購入処理はキャンセルされました。" ,delegate(bool result){ });
		}

		private void onMarcketPurchaseFinishLastCall(){
			// The guard stops the indicator only once per purchase even though several events can
			// follow one purchase, and events with no pending tap here leave the indicator alone.
			if (!IsClickEnable){
				UtilityManager.Instance.StopIndicator();
				IsClickEnable = true;
			}
		}
	}
}

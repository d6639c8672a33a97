/*
 * Runs the store screen, which shows coin and crystal balances, sells upgrades for three stats
 * (attack power, coin drop count, launch count) and sells a gacha that costs crystals. OnVisible
 * redraws every label from GameStatusClass, the Soomla inventory and LoadData.StoreJson,
 * subscribes to currency balance changes and plays the slide-in clip. OnInVisible removes the
 * subscription and plays the slide-out clip, whose completion hands control to the home screen.
 * Each buy handler reads its price from StoreJson and checks the balance at click time. It then
 * applies the level increase, the payment and the label refresh inside the callback passed to
 * OnAnimClickButton. Coin balances live in GameStatusClass, and crystals live in StoreInventory
 * under "crystal_item_id".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Soomla.Store;

namespace Solleren{
    public class StoreUIController : UIControllerBase
    {
		/// <summary>
		/// OnVisible and OnInVisible play clips on this by name, so clips named
		/// UI_SlideInButtomToTop and UI_SlideOutTopToButtom must exist on it.
		/// </summary>
		[SerializeField] UnityEngine.Animation				   purchaseUIAnimation;
		[Space(10)]
		[SerializeField] UnityEngine.UI.Text				   HeaderCoinCountText;
		[SerializeField] UnityEngine.UI.Text				   HeaderCrystalCountText;
		
		/// <summary>
		/// Each upgrade row has a coin variant and a crystal variant, each with a level label, a
		/// "current → next" value label, a price label and a buy button; the Refresh methods write
		/// the same level and value text to both variants.
		/// </summary>
		[Space(10)][SerializeField] UnityEngine.UI.Text		   AttackPowerLevelByCoinText;
		[SerializeField] UnityEngine.UI.Text				   AttackPowerValueByCoinText;
		[SerializeField] UnityEngine.UI.Text				   AttackPowerPriceByCoinText;
		[SerializeField] UnityEngine.UI.Button				   AttackPowerByCoinButton;

		[Space(10)][SerializeField] UnityEngine.UI.Text		   AttackPowerLevelByCrystalText;
		[SerializeField] UnityEngine.UI.Text                   AttackPowerValueByCrystalText;
        [SerializeField] UnityEngine.UI.Text				   AttackPowerPriceByCrystalText;
        [SerializeField] UnityEngine.UI.Button                 AttackPowerByCrystalButton;

        [Space(10)][SerializeField] UnityEngine.UI.Text		   CoinDropCountLevelByCoinText;
		[SerializeField] UnityEngine.UI.Text				   CoinDropCountValueByCoinText;
		[SerializeField] UnityEngine.UI.Text				   CoinDropCountPriceByCoinText;
		[SerializeField] UnityEngine.UI.Button				   CoinDropCountByCoinButton;

		[Space(10)][SerializeField] UnityEngine.UI.Text		   CoinDropCountLevelByCrystalText;
		[SerializeField] UnityEngine.UI.Text				   CoinDropCountValueByCrystalText;
		[SerializeField] UnityEngine.UI.Text				   CoinDropCountPriceByCrystalText;
		[SerializeField] UnityEngine.UI.Button				   CoinDropCountByCrystalButton;

		[Space(10)][SerializeField] UnityEngine.UI.Text		   LaunchCountLevelByCoinText;
		[SerializeField] UnityEngine.UI.Text                   LaunchCountValueByCoinText;
        [SerializeField] UnityEngine.UI.Text				   LaunchCountPriceByCoinText;
        [SerializeField] UnityEngine.UI.Button                 LaunchCountByCoinButton;

        [Space(10)][SerializeField] UnityEngine.UI.Text		   LaunchCountLevelByCrystalText;
        [SerializeField] UnityEngine.UI.Text                   LaunchCountValueByCrystalText;
        [SerializeField] UnityEngine.UI.Text				   LaunchCountPriceByCrystalText;
        [SerializeField] UnityEngine.UI.Button                 LaunchCountByCrystalButton;

		/// <summary>
		/// The gacha is sold for crystals alone, so it has just a price label and a button.
		/// </summary>
		[Space(10)][SerializeField] UnityEngine.UI.Text		   GachaPriceByCrystalText;
		[SerializeField] UnityEngine.UI.Button                 GachaByCrystalButton;

		/// <summary>
		/// The refresh comes before the subscription so the labels are current before the first
		/// balance event arrives. Call this paired with OnInVisible: calling it twice without
		/// OnInVisible adds the handler twice, and each balance change is then handled twice.
		/// </summary>
		public void OnVisible()
		{
			this.RefreshAllText();

			StoreEvents.OnCurrencyBalanceChanged += this.onCurrencyBalanceChanged;
			this.purchaseUIAnimation.Play("UI_SlideInButtomToTop");
		}
		/// <summary>
		/// Removing the handler here stops the hidden store from redrawing on balance changes made
		/// elsewhere.
		/// </summary>
		public void OnInVisible()
		{
			StoreEvents.OnCurrencyBalanceChanged -= this.onCurrencyBalanceChanged;
			this.purchaseUIAnimation.Play("UI_SlideOutTopToButtom");
		}
		public void OnAnimationSlideInStart(){}
        public void OnAnimationSlideInMiddle(){}
        public void OnAnimationSlideInComplete(){}
        public void OnAnimationSlideOutStart(){}
        public void OnAnimationSlideOutMiddle(){}
        /// <summary>
        /// Switches to HOME_GAME only while STORE is still the active event, so a slide-out that
        /// ends after another event has begun does not override that event.
        /// </summary>
        public void OnAnimationSlideOutComplete()
        {
            if(GameManager.Instance.ActiveEventType == GameEventType.STORE)
            {
                GameManager.Instance.StartEvent(GameEventType.HOME_GAME);
            }
        }
        /// <summary>
        /// Return only starts the slide-out; the move to the home screen happens in
        /// OnAnimationSlideOutComplete.
        /// </summary>
        public void OnClickReturn(Button button)
		{
			SoundManager.Instance.PlayButtonEffect();
			this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
			{
				this.OnInVisible();
			},true);
		}
        public void OnClickGachaInfo(Button button)
		{
			SoundManager.Instance.PlayButtonEffect();
			this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
			{
				GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_GACHA_INFO);
			},true);
		}
		/// <summary>
		/// Opens the same PURCHASE event that the short-crystal dialog offers.
		/// </summary>
		public void OnClickBuyCrystal(Button button)
		{
			SoundManager.Instance.PlayButtonEffect();
			this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
			{
				GameManager.Instance.StartEvent(GameEventType.PURCHASE);
            }, true);
		}
		/// <summary>
		/// The crystal check happens at click time, but the crystals are taken inside the callback,
		/// after the GACHA event starts and the button is disabled. The button stays
		/// non-interactable until RefreshGachaButton runs again, for example through RefreshAllText
		/// on the next OnVisible.
		/// </summary>
		public void OnClickGacha(Button button)
		{
			// int.Parse throws if the configured value is not an integer string, and this happens
			// before any sound or animation plays.
			int LRequerCrystalCount = int.Parse(LoadData.StoreJson["gacha"]["crystalCount"].Get<string>());
			
			// With a cost of 5, a balance of exactly 5 goes ahead, while a balance of 4 takes the
			// else branch.
			if(LRequerCrystalCount <= StoreInventory.GetItemBalance("crystal_item_id"))
			{
				SoundManager.Instance.PlayEffect(EffectType.BUTTON, true, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					GameManager.Instance.StartEvent(GameEventType.GACHA);
					this.RefreshGachaButton();
					GachaByCrystalButton.interactable = false;
                    StoreInventory.TakeItem("crystal_item_id", LRequerCrystalCount);
				},true);
			}
			else
			{
				// An insufficient balance still animates the button through the disabled variant,
				// then offers to open the crystal purchase screen.
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCrystalDialog();
				} );
			}
		}
		/// <summary>
		/// The coin price depends on the level: the key is the next level as a string, so at
		/// AttackLevel 3 the price comes from levelPrice["4"]. The price is read once here and
		/// captured by the callback, so the amount deducted is the amount that was checked.
		/// </summary>
		public void OnClickAttackPowerByCoin(Button button)
		{
			int LRequerCoinCount = int.Parse(LoadData.StoreJson["attackPower"]["levelPrice"][(GameStatusClass.AttackLevel + 1).ToString()].Get<string>());
			
			if(GameStatusClass.CoinCount >= LRequerCoinCount)
			{
				SoundManager.Instance.PlayEffect(EffectType.STATUS_UP, false, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					// The level rises before the refresh so the labels show the new level and the
					// next step; the coin header is refreshed after the deduction for the same
					// reason.
					GameStatusClass.AttackLevel++;
					this.RefreshAttackPowerText();
					GameStatusClass.CoinCount -= LRequerCoinCount;
					this.RefreshHeaderCoinText();
				},true);
			}
			else
			{
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCoinDialog();
				} );
			}
		}
		/// <summary>
		/// Crystal upgrades cost the single crystalCount entry whatever the level, unlike the
		/// per-level coin price.
		/// </summary>
		public void OnClickAttackPowerByCrystal(Button button)
		{
			int LRequerCrystalCount = int.Parse(LoadData.StoreJson["attackPower"]["crystalCount"].Get<string>());
			
			if(LRequerCrystalCount <= StoreInventory.GetItemBalance("crystal_item_id"))
			{
				SoundManager.Instance.PlayEffect(EffectType.STATUS_UP, false, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					GameStatusClass.AttackLevel++;
					this.RefreshAttackPowerText();
					StoreInventory.TakeItem("crystal_item_id", LRequerCrystalCount);
					this.RefreshHeaderCrystalText();
				},true);
			}
			else
			{
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCrystalDialog();
				} );
			}
		}
		/// <summary>
		/// Same flow as OnClickAttackPowerByCoin, but keyed on CoinDropLevel and the dropCoin
		/// section of StoreJson.
		/// </summary>
		public void OnClickCoinDropCountByCoin(Button button)
		{
			int LRequerCoinCount = int.Parse(LoadData.StoreJson["dropCoin"]["levelPrice"][(GameStatusClass.CoinDropLevel + 1).ToString()].Get<string>());
			
			if(GameStatusClass.CoinCount >= LRequerCoinCount)
			{
				SoundManager.Instance.PlayEffect(EffectType.STATUS_UP, false, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					GameStatusClass.CoinDropLevel++;
					this.RefreshCoinDropCountText();
					GameStatusClass.CoinCount -= LRequerCoinCount;
					this.RefreshHeaderCoinText();
				},true);
			}
			else
			{
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCoinDialog();
				} );
			}
		}
		/// <summary>
		/// Same flat crystal pricing as the attack row, read from dropCoin.crystalCount.
		/// </summary>
		public void OnClickCoinDropCountByCrystal(Button button)
		{
			int LRequerCrystalCount = int.Parse(LoadData.StoreJson["dropCoin"]["crystalCount"].Get<string>());
			
			if(LRequerCrystalCount <= StoreInventory.GetItemBalance("crystal_item_id"))
			{
				SoundManager.Instance.PlayEffect(EffectType.STATUS_UP, false, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					GameStatusClass.CoinDropLevel++;
					this.RefreshCoinDropCountText();
					StoreInventory.TakeItem("crystal_item_id", LRequerCrystalCount);
					this.RefreshHeaderCrystalText();
				},true);
			}
			else
			{
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCrystalDialog();
				} );
			}
		}
		/// <summary>
		/// Besides raising LaunchLevel, each launch upgrade also adds one to
		/// PlayerManager.PlayerLaunchAbleCount.
		/// </summary>
		public void OnClickLauchCountByCoin(Button button)
		{
			int LRequerCoinCount = int.Parse(LoadData.StoreJson["launchMaxCount"]["levelPrice"][(GameStatusClass.LaunchLevel + 1).ToString()].Get<string>());
			
			if(GameStatusClass.CoinCount >= LRequerCoinCount)
			{
				SoundManager.Instance.PlayEffect(EffectType.STATUS_UP, false, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					GameStatusClass.LaunchLevel++;
					PlayerManager.PlayerLaunchAbleCount++;
					this.RefreshLaunchCountText();
					GameStatusClass.CoinCount -= LRequerCoinCount;
					this.RefreshHeaderCoinText();
				},true);
			}
			else
			{
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCoinDialog();
				} );
			}
		}
		/// <summary>
		/// Mirrors OnClickLauchCountByCoin, using the flat crystal price from
		/// launchMaxCount.crystalCount.
		/// </summary>
		public void OnClickLauchCountByCrystal(Button button)
		{
			int LRequerCrystalCount = int.Parse(LoadData.StoreJson["launchMaxCount"]["crystalCount"].Get<string>());
			
			if(LRequerCrystalCount <= StoreInventory.GetItemBalance("crystal_item_id"))
			{
				SoundManager.Instance.PlayEffect(EffectType.STATUS_UP, false, 1.0f);
				this.OnAnimClickButton(button, button.gameObject, 1.50f, 1.00f,delegate()
				{
					GameStatusClass.LaunchLevel++;
					PlayerManager.PlayerLaunchAbleCount++;
					this.RefreshLaunchCountText();
					StoreInventory.TakeItem("crystal_item_id", LRequerCrystalCount);
					this.RefreshHeaderCrystalText();
				},true);
			}
			else
			{
				this.OnAnimClickButtonUnEnable(button, button.gameObject, delegate()
				{
					OnStoreShortCrystalDialog();
				} );
			}
		}

		
        /// <summary>
        /// Subscribed in OnVisible and removed in OnInVisible. Whichever currency changed, only the
        /// crystal header is redrawn; the coin header is redrawn by the coin purchase paths,
        /// because coins live in GameStatusClass.
        /// </summary>
        public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded)
		{
			Debug.Log("Hi! PurchaseUIController onCurrencyBalanceChanged");
			Debug.Log("ItemId:" + virtualCurrency.ItemId);
			Debug.Log("balance:" + balance);
			Debug.Log("amountAdded:" + amountAdded);
			Debug.Log("------------------------------------");

            this.RefreshHeaderCrystalText();
        }

#region PRIVAT_FUNC
		
		/// <summary>
		/// Called from OnVisible so every row reflects state that may have changed while the store
		/// was hidden.
		/// </summary>
		private void RefreshAllText()
		{
			this.RefreshHeaderCoinText();
			this.RefreshHeaderCrystalText();
			this.RefreshAttackPowerText();
			this.RefreshCoinDropCountText();
			this.RefreshLaunchCountText();
			this.RefreshGachaButton();
		}
		private void RefreshHeaderCoinText()
		{
			this.HeaderCoinCountText.text = ConvertCoinToStr(GameStatusClass.CoinCount);
		}
		/// <summary>
		/// Reads the crystal balance straight from StoreInventory on each call, so it reflects any
		/// change made outside this screen.
		/// </summary>
		public void RefreshHeaderCrystalText()
		{
			this.HeaderCrystalCountText.text = StoreInventory.GetItemBalance("crystal_item_id").ToString();
		}
		
		/// <summary>
		/// Builds the level label from the current level and the value label as "current → next".
		/// For example, AttackPower 10, AttackLevel 3 and levelPower["4"] = "12" give "10 → 12",
		/// with the price taken from levelPrice["4"].
		/// </summary>
		private void RefreshAttackPowerText()
		{
			string LTmpLevelIndex = (GameStatusClass.AttackLevel + 1).ToString();
			string LLevelPriceStr = "";
			string LValuePriceStr = "";
			LLevelPriceStr = "攻撃力 Level" +GameStatusClass.AttackLevel;
			LValuePriceStr = GameStatusClass.AttackPower.ToString();

			// The level counts as maxed once it reaches the number of entries in levelPower; with
			// 5 entries, level 5 is maxed. Both price labels then show the marker text, both
			// buttons are disabled with transparent images, and the value label shows only the
			// current value.
			if(GameStatusClass.AttackLevel >= LoadData.StoreJson["attackPower"]["levelPower"].Count)
			{
				this.AttackPowerPriceByCoinText.text = "完";
				this.AttackPowerPriceByCrystalText.text = "完";
				this.AttackPowerByCoinButton.interactable = false;
				this.AttackPowerByCrystalButton.interactable = false;
				this.AttackPowerByCoinButton.transform.GetComponent<Image>().color = Color.clear;
				this.AttackPowerByCrystalButton.transform.GetComponent<Image>().color = Color.clear;
			}
			else
			{
				LValuePriceStr +=  " → " + LoadData.StoreJson["attackPower"]["levelPower"][LTmpLevelIndex].Get<string>();
				// The price is parsed as float for ConvertCoinToStr, while the buy handler parses
				// the same entry with int.Parse.
				this.AttackPowerPriceByCoinText.text = ConvertCoinToStr(float.Parse(LoadData.StoreJson["attackPower"]["levelPrice"][LTmpLevelIndex].Get<string>()));
				this.AttackPowerPriceByCrystalText.text = "x" + LoadData.StoreJson["attackPower"]["crystalCount"].Get<string>();
			}
			this.AttackPowerLevelByCoinText.text = LLevelPriceStr;
			this.AttackPowerLevelByCrystalText.text = LLevelPriceStr;
			this.AttackPowerValueByCoinText.text = LValuePriceStr;
			this.AttackPowerValueByCrystalText.text = LValuePriceStr;

		}
		/// <summary>
		/// Same layout as RefreshAttackPowerText; the maxed check and the next value both use
		/// dropCoin.levelCount, while the price uses dropCoin.levelPrice.
		/// </summary>
		private void RefreshCoinDropCountText()
		{
			string LTmpLevelIndex = (GameStatusClass.CoinDropLevel + 1).ToString();
			
			string LLevelPriceStr = "";
			string LValuePriceStr = "";
			LLevelPriceStr = "コイン単価 Level" +GameStatusClass.CoinDropLevel;
			LValuePriceStr = GameStatusClass.CoinDropCount.ToString();

			if(GameStatusClass.CoinDropLevel >= LoadData.StoreJson["dropCoin"]["levelCount"].Count)
			{
				this.CoinDropCountPriceByCoinText.text = "完";
				this.CoinDropCountPriceByCrystalText.text = "完";
				this.CoinDropCountByCoinButton.interactable = false;
				this.CoinDropCountByCrystalButton.interactable = false;
				this.CoinDropCountByCoinButton.transform.GetComponent<Image>().color = Color.clear;
				this.CoinDropCountByCrystalButton.transform.GetComponent<Image>().color = Color.clear;
			}
			else
			{
				LValuePriceStr +=  " → " + LoadData.StoreJson["dropCoin"]["levelCount"][LTmpLevelIndex].Get<string>();
				this.CoinDropCountPriceByCoinText.text = ConvertCoinToStr(float.Parse(LoadData.StoreJson["dropCoin"]["levelPrice"][LTmpLevelIndex].Get<string>()));
				this.CoinDropCountPriceByCrystalText.text = "x" + LoadData.StoreJson["dropCoin"]["crystalCount"].Get<string>();
			}
			this.CoinDropCountLevelByCoinText.text = LLevelPriceStr;
			this.CoinDropCountValueByCoinText.text = LValuePriceStr;
			this.CoinDropCountValueByCrystalText.text = LValuePriceStr;
			this.CoinDropCountLevelByCrystalText.text = LLevelPriceStr;
		}
		/// <summary>
		/// Same layout again; the maxed check and the next value both use
		/// launchMaxCount.levelCount, and the current value is GameStatusClass.LaunchMaxCount.
		/// </summary>
		private void RefreshLaunchCountText()
		{
			string LTmpLevelIndex = (GameStatusClass.LaunchLevel + 1).ToString();
			
			string LLevelPriceStr = "";
			string LValuePriceStr = "";
			LLevelPriceStr = "発射回数 Level" +GameStatusClass.LaunchLevel;
			LValuePriceStr = GameStatusClass.LaunchMaxCount.ToString();

			if(GameStatusClass.LaunchLevel >= LoadData.StoreJson["launchMaxCount"]["levelCount"].Count)
			{
				this.LaunchCountPriceByCoinText.text = "完";
				this.LaunchCountPriceByCrystalText.text = "完";
				this.LaunchCountByCoinButton.interactable = false;
				this.LaunchCountByCrystalButton.interactable = false;
				this.LaunchCountByCoinButton.transform.GetComponent<Image>().color = Color.clear;
				this.LaunchCountByCrystalButton.transform.GetComponent<Image>().color = Color.clear;
			}
			else
			{
				LValuePriceStr +=  " → " + LoadData.StoreJson["launchMaxCount"]["levelCount"][LTmpLevelIndex].Get<string>();
				this.LaunchCountPriceByCoinText.text = ConvertCoinToStr(float.Parse(LoadData.StoreJson["launchMaxCount"]["levelPrice"][LTmpLevelIndex].Get<string>()));
				this.LaunchCountPriceByCrystalText.text = "x" + LoadData.StoreJson["launchMaxCount"]["crystalCount"].Get<string>();
			}

			this.LaunchCountLevelByCoinText.text = LLevelPriceStr;
			this.LaunchCountValueByCoinText.text = LValuePriceStr;
			this.LaunchCountLevelByCrystalText.text = LLevelPriceStr;
			this.LaunchCountValueByCrystalText.text = LValuePriceStr;
		}
		/// <summary>
		/// The gacha counts as finished when no player with DropType "gacha" is still unowned; the
		/// loop stops at the first unowned one. An empty PlayerDictionary, or one with no gacha
		/// players, leaves the flag true and disables the button.
		/// </summary>
		private void RefreshGachaButton()
		{
			bool LAllPlayerDrop = true;
			foreach (PlayerClass playerData in PlayerManager.Instance.PlayerDictionary.Values)
			{
				if(playerData.DropType == "gacha" && playerData.IsHave == false)
				{
					LAllPlayerDrop = false;
					break;
				}
			}
			if(LAllPlayerDrop)
			{
				this.GachaPriceByCrystalText.text = "完";
				this.GachaByCrystalButton.interactable = false;
				this.GachaByCrystalButton.transform.GetComponent<Image>().color = Color.clear;
			}
			else
			{
				// Unlike the upgrade rows, this branch sets interactable back to true, which
				// undoes the disable from OnClickGacha on the next refresh.
				this.GachaPriceByCrystalText.text = "x" + LoadData.StoreJson["gacha"]["crystalCount"].Get<string>();
				this.GachaByCrystalButton.interactable = true;
			}
		}

		/// <summary>
		/// The labels are set before the dialog is shown. Choosing yes starts the PURCHASE event,
		/// the same target as OnClickBuyCrystal; any other answer does nothing here.
		/// </summary>
		private void OnStoreShortCrystalDialog()
		{
			DialogManager.Instance.SetLabel("はい", "いいえ", "閉じる");
			DialogManager.Instance.ShowSelectDialog("クリスタルが足りません!\nクリスタル購入画面へ移動しますか？", delegate(bool result) {
				if(result)
				{
					GameManager.Instance.StartEvent(GameEventType.PURCHASE);
				}
			});
		}
		private void OnStoreShortCoinDialog()
		{
		}

#endregion
    }
}

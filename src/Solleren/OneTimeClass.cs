/*
 * Keeps one-time flags (tutorial steps finished, ad removal purchased, bonus button clicked) as
 * "True"/"False" strings in PlayerPrefs under short fixed keys. Each static property parses the
 * stored string on every get, falling back to its default constant when the key is absent, and
 * writes value.ToString() on set. The fever flag instead caches the parsed value in static fields
 * after the first read, so later reads skip PlayerPrefs. The ad-removal setter also asks the home
 * UI to switch to its purchased state when set to true.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// 1回のみのアクションをセーブする際に使用するクラス
	/// </summary>
	public class OneTimeClass {
		/// <summary>
		/// 会話チュートリアル一回のみセーブキー
		/// </summary>
		private const string KEY_ONETIME_TALK = "OTTalk";
		/// <summary>
		/// プニコン育成チュートリアル一回のみセーブキー
		/// </summary>
		private const string KEY_ONETIME_PUNIKON = "OTPuni";
		/// <summary>
		/// フィーバー開始チュートリアル一回のみセーブキー
		/// </summary>
		private const string KEY_ONETIME_FEVER = "OTFvr";
		/// <summary>
		/// 親密ポイント開始チュートリアル一回のみセーブキー
		/// </summary>
		private const string KEY_ONETIME_GUAGE = "OTGag";
		/// <summary>
		/// 子どもだしてチュートリアル一回のみセーブキー
		/// </summary>
		private const string KEY_ONETIME_HP = "OTHp";
		/// <summary>
		/// 広告非表示購入済み
		/// </summary>
		private const string KEY_ONETIME_AD_HIDE_PURCHASE = "OTAHPrchs";
		/// <summary>
		/// ボーナスボタンチュートリアル一回のみセーブキー
		/// </summary>
		private const string KEY_ONETIME_CLICKED_BONUS_BUTTON = "OTClkedBB";

		/// <summary>
		/// 会話チュートリアル一回のみセーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_TALK = false;
		/// <summary>
		/// プニコン育成チュートリアル一回のみセーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_PUNIKON = false;
		/// <summary>
		/// フィーバー開始チュートリアル一回のみセーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_FEVER = false;
		/// <summary>
		/// 親密ポイントチュートリアル一回のみセーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_GUAGE = false;
		/// <summary>
		/// 子どもだしてチュートリアル一回のみセーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_HP = false;
		/// <summary>
		/// 広告非表示購入済み　セーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_AD_HIDE_PURCHASE = false;
		/// <summary>
		/// ボーナスボタンチュートリアル一回のみセーブ初期値
		/// </summary>
		private const bool VALUE_ONETIME_CLICKED_BONUS_BUTTON = false;
		
		/// <summary>
		/// 会話を終了しているか
		/// </summary>
		public static bool IsEndedTutorialTalk {
			get {
				// With no stored key the default false.ToString() gives "False", so this returns
				// false; any stored string other than true or false in any letter case makes
				// bool.Parse throw.
				return bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_TALK, VALUE_ONETIME_TALK.ToString()));
			}
			set {
				// Nothing here calls PlayerPrefs.Save, so the value reaches disk on Unity's own
				// save timing.
				PlayerPrefs.SetString(KEY_ONETIME_TALK, value.ToString ());
			}
		}
		
		/// <summary>
		/// プニコン育成チュートリアルを終了しているか
		/// </summary>
		public static bool IsEndedTutorialPunikon { 
			get {
				return bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_PUNIKON, VALUE_ONETIME_PUNIKON.ToString()));
			}
			set {
				PlayerPrefs.SetString(KEY_ONETIME_PUNIKON, value.ToString ());
			}
		}

		/// <summary>
		/// フィーバーチュートリアルを終了しているか
		/// </summary>
		private static bool _isCheckedTutorialFever;
		/// <summary>
		/// _isCheckedTutorialFever marks whether this cache has been loaded from PlayerPrefs yet.
		/// </summary>
		private static bool _isEndedTutorialFever;
		public static bool IsEndedTutorialFever {
			get {
				// Once loaded, the cached value is returned as is, so a change written to the key
				// directly through PlayerPrefs rather than this setter is not seen by this getter.
				if (_isCheckedTutorialFever) {
					return _isEndedTutorialFever;
				}
				
				_isEndedTutorialFever = bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_FEVER, VALUE_ONETIME_FEVER.ToString()));
				_isCheckedTutorialFever = true;
				
				return _isEndedTutorialFever;
			}
			set {
				// The setter updates the cache but leaves the loaded marker untouched; if no get
				// has run yet, the first get still reads PlayerPrefs, which by then holds this
				// same value.
				_isEndedTutorialFever = value;
				PlayerPrefs.SetString(KEY_ONETIME_FEVER, _isEndedTutorialFever.ToString ());
			}
		}

		/// <summary>
		/// 親密ポイントチュートリアルを終了しているか
		/// </summary>
		public static bool IsEndedTutorialGuage { 
			get {
				return bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_GUAGE, VALUE_ONETIME_GUAGE.ToString()));
			}
			set {
				PlayerPrefs.SetString(KEY_ONETIME_GUAGE, value.ToString ());
			}
		}

		/// <summary>
		/// 子どもだしてチュートリアルを終了しているか
		/// </summary>
		public static bool IsEndedTutorialHp { 
			get {
				return bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_HP, VALUE_ONETIME_HP.ToString()));
			}
			set {
				PlayerPrefs.SetString(KEY_ONETIME_HP, value.ToString ());
			}
		}

		public static bool IsAdHidePurchased {
			get {
				return bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_AD_HIDE_PURCHASE, VALUE_ONETIME_AD_HIDE_PURCHASE.ToString()));
			}
			set {
				PlayerPrefs.SetString(KEY_ONETIME_AD_HIDE_PURCHASE, value.ToString ());
				// Only true triggers the UI switch; false is just stored. The value is saved
				// before the call, so it persists even if GameManager.Instance or its
				// HomeGameUIController is null and the call throws.
				if (value) {
					GameManager.Instance.HomeGameUIController.CheckSwitchPurchasedUI();
				}
			}
		}

		/// <summary>
		/// ボーナスボタンをクリック済みか
		/// </summary>
		public static bool IsClickedBonusButton { 
			get {
				return bool.Parse(PlayerPrefs.GetString(KEY_ONETIME_CLICKED_BONUS_BUTTON, VALUE_ONETIME_CLICKED_BONUS_BUTTON.ToString()));
			}
			set {
				PlayerPrefs.SetString(KEY_ONETIME_CLICKED_BONUS_BUTTON, value.ToString ());
			}
		}
	}
}

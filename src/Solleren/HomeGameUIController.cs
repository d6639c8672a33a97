using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

namespace Solleren {
	/// <summary>
	/// ホーム画面のHUD（コイン・クリスタル・発射回数・ソウルポイント・フィーバーゲージとボタン）
	/// </summary>
	public class HomeGameUIController : UIControllerBase {
		[SerializeField] private Text CoinCountText;
		[SerializeField] private Text CrystalCountText;
		[SerializeField] private Text LaunchCountText;
		[SerializeField] private Text SoulPointText;
		[SerializeField] private Text FeverText;
		[SerializeField] private GameObject FooterLaunchGameObject;
		[SerializeField] private GameObject AdSpaceGameObject;
		[SerializeField] private Button NextStageButton;
		/// <summary>
		/// 発射回数が1回復する秒数
		/// </summary>
		[SerializeField] private float LaunchCureOnSecond = 3.0f;

		private static bool isNextStage = false;
		private static int soulPoint = 0;
		private float launchCureTime = 0f;
		private float feverCureTime = 0f;

		/// <summary>
		/// ソウルポイントが溜まり次のステージへ進めるか。falseにするとソウルポイントも戻る
		/// </summary>
		public bool IsNextStage {
			get { return isNextStage; }
			set {
				isNextStage = value;
				if (!value) {
					soulPoint = 0;
				}
			}
		}

		void Update() {
			if (GameManager.Instance.ActiveEventType != GameEventType.HOME_GAME) {
				return;
			}

			launchCureTime += Time.deltaTime;
			if (PlayerManager.PlayerLaunchAbleCount >= GameStatusClass.LaunchMaxCount) {
				launchCureTime = 0f;
			} else if (launchCureTime >= LaunchCureOnSecond) {
				launchCureTime = 0f;
				PlayerManager.PlayerLaunchAbleCount++;
				RefreshFooterLaunchCountImage();
			}

			feverCureTime += Time.deltaTime;
			if (feverCureTime >= GameStatusClass.FeverCureOnSecond) {
				feverCureTime = 0f;
				GameStatusClass.FeverValue += 1;
			}
			RefreshFeverText();

			if (GameStatusClass.FeverValue >= GameStatusClass.FEVER_MAX && !OneTimeClass.IsEndedTutorialFever) {
				OneTimeClass.IsEndedTutorialFever = true;
				GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_TUTORIAL_FEVER);
			}
		}

		public void OnVisible() {
			transform.GetChild(0).gameObject.SetActive(true);
			RefreshCoinText();
			RefreshCrystalText();
			RefreshFooterLaunchCountImage();
			RefreshSoulPointText();
			RefreshFeverText();
			NextStageButton.gameObject.SetActive(IsNextStage);
			CheckSwitchPurchasedUI();
			TargetManager.Instance.StartCoroutineTargetCreator();

			if (!OneTimeClass.IsEndedTutorialPunikon) {
				OneTimeClass.IsEndedTutorialPunikon = true;
				GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_TUTORIAL_PUNIKON);
			}
		}

		public void OnInVisible() {
			transform.GetChild(0).gameObject.SetActive(false);
			TargetManager.Instance.StopCoroutineTargetCreator();
		}

		public void AddCoinAndUIAnimation() {
			GameStatusClass.CoinCount += GameStatusClass.CoinDropCount;
			RefreshCoinText();
		}

		public void AddCrystalAndUIAnimation() {
			StoreInventory.GiveItem(CustomPurchaseAssets.CRYSTAL_ITEM_ID, 1);
			RefreshCrystalText();
		}

		/// <summary>
		/// ソウルボールが届いた（ステージのソウルポイントまで）。達したら次のステージへのボタンを出す
		/// </summary>
		public void iTweenCallbackSoulAttackBall() {
			soulPoint = Mathf.Min(soulPoint + GameStatusClass.AttackPower, GameStatusClass.Stage.SoulPoint);
			GamePieceManager.Instance.Opponent.GetComponent<Animator>().Play("SoulDamage", 0, 0f);
			RefreshSoulPointText();

			if (!IsNextStage && soulPoint >= GameStatusClass.Stage.SoulPoint) {
				IsNextStage = true;
				NextStageButton.gameObject.SetActive(true);
			}
		}

		public void RefreshFooterLaunchCountImage() {
			LaunchCountText.text = PlayerManager.PlayerLaunchAbleCount + "/" + GameStatusClass.LaunchMaxCount;
		}

		public void OnLaunchEmpltyAnimation() {
			OnAnimClickButtonUnEnable(null, FooterLaunchGameObject);
		}

		/// <summary>
		/// 広告非表示を購入済みなら広告枠を隠す
		/// </summary>
		public void CheckSwitchPurchasedUI() {
			AdSpaceGameObject.SetActive(!OneTimeClass.IsAdHidePurchased);
		}

		#region Button
		public void OnClickStore(Button button) {
			OnClickSwitchEvent(button, GameEventType.STORE);
		}

		public void OnClickMission(Button button) {
			OnClickSwitchEvent(button, GameEventType.MISSION);
		}

		public void OnClickBook(Button button) {
			OnClickSwitchEvent(button, GameEventType.BOOKS3D);
		}

		public void OnClickNextStage(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			OnAnimClickButton(button, button.gameObject, 1.5f, 1f, () => {
				GameManager.Instance.StartEvent(GameEventType.BEAT_OPPONENT);
			});
		}

		/// <summary>
		/// ゲージが満タンならフィーバー開始（ゲージは空に）、足りなければ回復条件のダイアログ
		/// </summary>
		public void OnClickFever(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			OnAnimClickButton(button, button.gameObject, 1.5f, 1f, () => {
				if (GameStatusClass.FeverValue >= GameStatusClass.FEVER_MAX) {
					GameStatusClass.FeverValue = 0f;
					GameManager.Instance.StartEvent(GameEventType.FEVER);
				} else {
					GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_FEVER_EMPTY);
				}
			});
		}

		private void OnClickSwitchEvent(Button button, GameEventType eventType) {
			SoundManager.Instance.PlayButtonEffect();
			OnAnimClickButton(button, button.gameObject, 1.5f, 1f, () => {
				OnInVisible();
				GameManager.Instance.StartEvent(eventType);
			});
		}
		#endregion

		#region Text
		private void RefreshCoinText() {
			CoinCountText.text = ConvertCoinToStr(GameStatusClass.CoinCount);
		}

		private void RefreshCrystalText() {
			CrystalCountText.text = StoreInventory.GetItemBalance(CustomPurchaseAssets.CRYSTAL_ITEM_ID).ToString();
		}

		private void RefreshSoulPointText() {
			SoulPointText.text = soulPoint + "/" + GameStatusClass.Stage.SoulPoint;
		}

		private void RefreshFeverText() {
			FeverText.text = "FEVER " + (int)GameStatusClass.FeverValue + "/" + (int)GameStatusClass.FEVER_MAX;
		}
		#endregion
	}
}

/*
 * Controls the screen that plays before the next stage. Start hides and disables its buttons and
 * spawns copies of the opponent and the active player at the stage position, keeping the player
 * inactive. OnCustomEnable sets up the camera and starts its first step;
 * SetScreenButtonGraduallyShowSNS later scales the buttons in and enables the screen button only
 * when its tween completes. A screen tap moves on to the clear result event, the share buttons
 * post through SocialPost and log analytics events, and OnRemoveUICleanUp destroys the spawned
 * copies along with this screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
	/// <summary>
	/// 次のステージへ進む前の追撃演出。カメラの追撃ステップ1～5の後に画面ボタンとSNSボタンを出す
	/// </summary>
	public class BeatOpponentUIController : UIControllerBase {
		[SerializeField] private Button ScreenButton;
		[SerializeField] private Transform SNSContentTF;

		public GameObject TmpTargetGameObject { get; private set; }
		public GameObject TmpPlayerGameObject { get; private set; }

		void Start() {
			ScreenButton.interactable = false;
			// A zero scale keeps the button out of sight until the scale tween runs; the example
			// host also refuses to tap zero-scaled buttons.
			ScreenButton.transform.localScale = Vector3.zero;
			SNSContentTF.localScale = Vector3.zero;

			// These instances belong to this screen and are destroyed again in OnRemoveUICleanUp.
			TmpTargetGameObject = Instantiate(GamePieceManager.Instance.Opponent, GameStatusClass.Stage.Position, Quaternion.Euler(0f, 270f, 0f)) as GameObject;

			// プレイヤーは追撃ステップ2まで隠しておく
			TmpPlayerGameObject = Instantiate(PlayerManager.Instance.ActivePlayerClass.PlayerGameObject, GameStatusClass.Stage.Position + new Vector3(-8f, 0.5f, -5f), Quaternion.Euler(0f, 90f, 0f)) as GameObject;
			TmpPlayerGameObject.GetComponent<PlayerController>().SetWeapon(WeaponHandType.RIGHT);
			TmpPlayerGameObject.SetActive(false);
		}

		public void OnCustomEnable() {
			CameraManager.Instance.InitBeatOpponentCameraPosition();
			CameraManager.Instance.OnITweenBeatOpponentStep1();
		}

		/// <summary>
		/// 画面ボタンとSNSボタンを拡大表示し、押せるようにする
		/// </summary>
		public void SetScreenButtonGraduallyShowSNS() {
			Hashtable hash = new Hashtable();
			hash.Add("scale", Vector3.one);
			hash.Add("time", 0.5f);
			hash.Add("easetype", iTween.EaseType.easeOutBack);
			// The tween runs on the button's object, so oncompletetarget sends the callback to
			// this object instead; the string must match the method name exactly.
			hash.Add("oncomplete", "OnCompleteITweenScreenButtonShow");
			hash.Add("oncompletetarget", gameObject);
			iTween.ScaleTo(ScreenButton.gameObject, hash);
			// The share panel starts 0.3 s later and has no completion callback; its buttons were
			// only scaled to zero, never disabled.
			iTween.ScaleTo(SNSContentTF.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutBack));
		}

		private void OnCompleteITweenScreenButtonShow() {
			ScreenButton.interactable = true;
		}

		public void OnClickScreen(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			// The tapped button is disabled first, so a second tap cannot start the clear result
			// event again.
			button.interactable = false;
			GameManager.Instance.StartEvent(GameEventType.CLEAR_RESULT);
		}

		public void OnClickSNSTwitter(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			// The share call waits for the button's click animation, while the tap event below is
			// logged at once.
			OnAnimClickButton(button, button.gameObject, 1.5f, 1, delegate {
				// The indicator started here is stopped by whichever share callback runs.
				GameManager.Instance.StartCoroutine(UtilityManager.Instance.StartIndicator());
				SocialPost.twitter(UtilityManager.Instance.GetShareMessage(UtilityManager.SNSType.TWITTER), LoadData.LoadShareSpriteByte(), CallbackShareSuccess, CallbackShareFailure);
			});
			LogSNSEvent("Twitterタップ");
		}

		public void OnClickSNSLine(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			OnAnimClickButton(button, button.gameObject, 1.5f, 1, delegate {
				SocialPost.line(UtilityManager.Instance.GetShareMessage(UtilityManager.SNSType.LINE));
			});
			LogSNSEvent("LINEタップ");
		}

		/// <summary>
		/// Native code calls this back, so on AOT platforms it must be static and carry
		/// MonoPInvokeCallback.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(SocialPost.CallbackSuccess))]
		static void CallbackShareSuccess() {
			UtilityManager.Instance.StopIndicator();
			LogSNSEvent("Twitter送信");
		}

		[AOT.MonoPInvokeCallback(typeof(SocialPost.CallbackFailure))]
		static void CallbackShareFailure() {
			UtilityManager.Instance.StopIndicator();
			LogSNSEvent("Twitterキャンセル");
		}

		/// <summary>
		/// Every share event has the same category, label and value 0; only the action text
		/// differs.
		/// </summary>
		private static void LogSNSEvent(string action) {
			GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder()
				.SetEventCategory("SNS連携状況")
				.SetEventAction(action)
				.SetEventLabel("追撃画面")
				.SetEventValue(0));
		}

		/// <summary>
		/// クリア結果画面ができた後に、演出用のモデルと画面を消す
		/// </summary>
		public void OnRemoveUICleanUp() {
			// The copies were instantiated without a parent, so destroying this screen would not
			// remove them.
			Destroy(TmpTargetGameObject);
			Destroy(TmpPlayerGameObject);
			Destroy(gameObject);
		}
	}
}

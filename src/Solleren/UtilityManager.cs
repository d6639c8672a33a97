/*
 * Gathers shared services on the scene object named UtilityManager. It passes screen fades and
 * flashes to UtilityScreenController, picks particle effects from an array by ParticleType, drives
 * the device activity indicator, builds share text and registers the store assets. A particle can
 * be stopped after a delay through the CustomInvoke coroutine, or moved with iTween, which calls
 * back into this object when it arrives.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Soomla.Store;

namespace Solleren {
	/// <summary>
	/// 画面フェード、パーティクル、インジケーター、シェアなどの共通処理
	/// </summary>
	public class UtilityManager : MonoBehaviour {
		public delegate void OnMiddleCallback();
		public delegate void OnCompleteCallBack();
		public delegate void OnUGUIClickCallBack();

		public enum SNSType {
			TWITTER,
			LINE,
		}

		private const string SHARE_URL = "https://play.google.com/store/apps/details?id=com.example.game";

		private static UtilityManager _instance;

		/// <summary>
		/// ゲームの課金アイテム定義
		/// </summary>
		public static IStoreAssets customPurchaseAssets = new CustomPurchaseAssets();

		[SerializeField] private UtilityScreenController utilityScreenController;
		/// <summary>
		/// ParticleTypeの順に並べる
		/// </summary>
		[SerializeField] private ParticleSystem[] particleSystems;
		[SerializeField] private bool isAppleReviewSpan = false;

		public static UtilityManager Instance {
			get {
				_instance = _instance ?? (_instance = GameObject.Find("UtilityManager").GetComponent<UtilityManager>());
				return _instance;
			}
		}

		/// <summary>
		/// シェア成功時にネイティブ側から呼ばれるコールバック
		/// </summary>
		public SocialPost.CallbackSuccess AndroidCallBack { get; set; }

		/// <summary>
		/// ストアのレビュー期間中か
		/// </summary>
		public bool IsAppleReviewSpan {
			get { return isAppleReviewSpan; }
		}

		/// <summary>
		/// 日本のネットワーク（端末の言語が日本語）か
		/// </summary>
		public bool IsJapanNetWork {
			// Only the system language decides this, so a Japanese-language device counts as true
			// on any network.
			get { return Application.systemLanguage == SystemLanguage.Japanese; }
		}

		/// <summary>
		/// シェア画像のパス
		/// </summary>
		public string ShareFile {
			// persistentDataPath belongs to this app and is kept between runs.
			get { return Path.Combine(Application.persistentDataPath, "share.png"); }
		}

		void Awake() {
			SoomlaStore.Initialize(customPurchaseAssets);
		}

		public void StartFadeBlackGUIScreen(float interval, float alpha, OnMiddleCallback onMiddleCallback, OnCompleteCallBack onCompleteCallback = null) {
			utilityScreenController.GUIDisplayDark(interval, alpha, onMiddleCallback, onCompleteCallback);
		}

		public void GUIFlash() {
			utilityScreenController.GUIFlash();
		}

		/// <summary>
		/// Must be run through StartCoroutine; the action fires once after the given seconds of
		/// scaled time.
		/// </summary>
		public IEnumerator CustomInvoke(Action action, float seconds) {
			yield return new WaitForSeconds(seconds);
			action();
		}

		#region Particle
		public ParticleSystem GetParticleSystem4Type(ParticleType type) {
			// The enum value is the array index, so particleSystems must follow ParticleType's
			// order. A value past the end throws IndexOutOfRangeException.
			return particleSystems[(int)type];
		}

		/// <summary>
		/// 指定位置で再生し、secondsが0より大きければその秒数後に止める
		/// </summary>
		public void StartParticleSystem(ParticleType type, Vector3 position, float seconds) {
			ParticleSystem particle = GetParticleSystem4Type(type);
			particle.transform.position = position;
			particle.Play();
			// With seconds at 0 or less, nothing here stops the particle; StopParticleSystem or
			// the system's own duration must end it.
			if (seconds > 0f) {
				StartCoroutine(CustomInvoke(particle.Stop, seconds));
			}
		}

		public void StopParticleSystem(ParticleType type) {
			GetParticleSystem4Type(type).Stop();
		}

		/// <summary>
		/// パーティクルを指定位置へ移動させ、到着後にcallbackを呼ぶ
		/// </summary>
		public void ITweenParticle(ParticleType type, Vector3 position, string easetype, float time, float delay, OnCompleteCallBack callback) {
			Hashtable hash = new Hashtable();
			hash.Add("position", position);
			hash.Add("easetype", easetype);
			hash.Add("time", time);
			hash.Add("delay", delay);
			// iTween calls OnITweenParticleComplete by name on oncompletetarget and hands it the
			// callback from oncompleteparams, so renaming that method breaks the callback.
			hash.Add("oncomplete", "OnITweenParticleComplete");
			hash.Add("oncompleteparams", callback);
			hash.Add("oncompletetarget", gameObject);
			iTween.MoveTo(GetParticleSystem4Type(type).gameObject, hash);
		}

		private void OnITweenParticleComplete(OnCompleteCallBack callback) {
			callback();
		}
		#endregion

		#region Indicator
		public IEnumerator StartIndicator() {
			Handheld.StartActivityIndicator();
			// After starting the indicator, the coroutine waits one frame before it ends.
			yield return 0;
		}

		public void StopIndicator() {
			Handheld.StopActivityIndicator();
		}
		#endregion

		#region SNS
		public string GetShareMessage(SNSType type) {
			// Example: NumberName Stage 3 and TargetName Slime give Stage 3『Slime』に挑戦中！, then the
			// hashtag for Twitter, a newline and the store link.
			string message = GameStatusClass.Stage.NumberName + "『" + GameStatusClass.Stage.TargetName + "』に挑戦中！";
			if (type == SNSType.TWITTER) {
				message += " #ゲーム";
			}
			return message + "\n" + SHARE_URL;
		}

		/// <summary>
		/// シェア成功時にActivityからUnitySendMessageで呼ばれる
		/// </summary>
		private void AndroidCallBackSuccess(string result) {
			// Does nothing when no callback was set; result is never read.
			if (AndroidCallBack != null) {
				AndroidCallBack();
			}
		}
		#endregion
	}
}

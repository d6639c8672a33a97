/*
 * Runs the character selection screen, which opens both before play and from the 3D book view;
 * ActiveEventType decides which buttons show and which event follows. OnVisible builds the scroll
 * of character nodes and previews the remembered character. ChageMainCharacter previews another
 * index, and the select button commits the previewed character by setting its tag and playing its
 * select pose. Closing fades to black, and SwitchNextUI then removes the nodes and starts the next
 * event. The chosen indices and the preview object are static, so they persist between openings of
 * the screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren{
	public class SelectPlayerUIController : UIControllerBase {

		[SerializeField]
		private InfiniteScroll m_InfiniteScroll;
		[SerializeField]
		private Transform SelectMainCharacterParent;
		[SerializeField]
		private Transform Horizontal3DNodesParent;
		[SerializeField]
		private Text CompleteText;
		[SerializeField]
		private Text NameText;
		[SerializeField]
		private Text StatusText;

		[SerializeField]
		private Transform SNSContentTF;
		[SerializeField]
		private Button ReturnButton;

		[SerializeField]
		private Text SelectButtonText;
		[SerializeField]
		private Button SelectButton;

		[SerializeField]
		private Material BkgMaterial;
		[SerializeField]
		private float AddOffSetX;
		[SerializeField]
		private float AddOffSetY;
		/// <summary>
		/// Current scroll offsets of the background texture, kept below 1 plus one step.
		/// </summary>
		private float tmpOffSetX;
		private float tmpOffSetY;
 
		private static bool IsVisible = false;
		/// <summary>
		/// Index of the node last asked for; it may point to a character the player does not own.
		/// </summary>
		private static int selectCharacterNumber = 1;
		/// <summary>
		/// Index of the last owned character that was previewed; a select commits this one.
		/// </summary>
		private static int selectedCharacterNumber = 1;
		private static GameObject selectCharacterGameObject;

		void Start () {
			OnVisible ();
		}

		void Update () {
			if (IsVisible){
				// Wraps the offset. With AddOffSetX at 0.3 it goes 0, 0.3, 0.6, 0.9, 1.2 and then
				// 0.2, so the texture keeps scrolling without the value growing.
				tmpOffSetX = (tmpOffSetX >= 1) ? tmpOffSetX - 1 : tmpOffSetX + AddOffSetX;
				tmpOffSetY = (tmpOffSetY >= 1) ? tmpOffSetY - 1 : tmpOffSetY + AddOffSetY;
				// Y is negated, so a positive AddOffSetY moves the texture the opposite way on
				// that axis.
				BkgMaterial.SetTextureOffset ("_MainTex", new Vector2 (tmpOffSetX, -tmpOffSetY));
			}
		}
		public void OnVisible(){
			if (GameManager.Instance.ActiveEventType == GameEventType.BOOKS3D){
				SNSContentTF.gameObject.SetActive (true);
				ReturnButton.gameObject.SetActive (true);
				SelectButtonText.text = "チェンジ";
				// The player is hidden while this screen covers it; SwitchNextUI shows it again on
				// the way back.
				PlayerManager.Instance.ActivePlayerController.gameObject.SetActive (false);
			}else if (GameManager.Instance.ActiveEventType == GameEventType.SELECT_PLAYER){
				SNSContentTF.gameObject.SetActive (false);
				ReturnButton.gameObject.SetActive (false);
				SelectButtonText.text = "スタート";
			}
			transform.GetChild (0).gameObject.SetActive (true);
			m_InfiniteScroll.InitHorizontalPlayer3DNodes (CompleteText);
			// Rebuilds the preview for selectCharacterNumber, and the next line re-enables the
			// select button that the previous commit disabled.
			SetSelectCharacter (false);		
			IsVisible = true;
			SelectButton.interactable = true;
		}

		public void OnInVisible(){
			// SwitchNextUI runs as the completion callback of the fade.
			UtilityManager.Instance.StartFadeBlackGUIScreen (CanvasManager.FADE_SPEED, 1f, SwitchNextUI);
		}


		public void OnClickReturn(Button button){
			OnAnimClickButton (button, button.gameObject, 1.5f, 1, delegate {
				SoundManager.Instance.PlayButtonEffect ();
				OnInVisible();
			});
		}

		public void OnClickCharacterSelect(Button button){
			OnAnimClickButton (button, button.gameObject, 1.5f, 1, delegate {
				SoundManager.Instance.PlayButtonEffect ();
				SetSelectCharacter (true);
				// Disabled so a second commit cannot start while the pose plays; OnVisible enables
				// it again.
				button.interactable = false;
			});
		}

		public void OnClickSNSTwitter(Button button){
			SoundManager.Instance.PlayButtonEffect ();
			OnAnimClickButton (button, button.gameObject, 1.5f, 1, delegate {
				GameManager.Instance.StartCoroutine(UtilityManager.Instance.StartIndicator());
				SocialPost.twitter (UtilityManager.Instance.GetShareMessage (UtilityManager.SNSType.TWITTER), LoadData.LoadShareSpriteByte (), CallbackShareSuccess, CallbackShareFailure);
			});
			// The tap is logged right away, before the post is attempted; the callbacks log the
			// send or the cancel.
			GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder ()
				.SetEventCategory("SNS連携状況")  
				.SetEventAction("Twitterタップ")
				.SetEventLabel("選択画面")
				.SetEventValue(0)); 
		}

		public void OnClickSNSLine(Button button){
			SoundManager.Instance.PlayButtonEffect ();
			OnAnimClickButton (button, button.gameObject, 1.5f, 1, delegate {
				SocialPost.line (UtilityManager.Instance.GetShareMessage(UtilityManager.SNSType.LINE));
			});
			GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder ()
				.SetEventCategory("SNS連携状況")  
				.SetEventAction("LINEタップ")
				.SetEventLabel("選択画面")
				.SetEventValue(0)); 
		}

		/// <summary>
		/// Static and marked MonoPInvokeCallback because native plugin code calls back into managed
		/// code, and under AOT compilation such callbacks must be static methods.
		/// </summary>
		[AOT.MonoPInvokeCallback(typeof(SocialPost.CallbackSuccess))]
		static void CallbackShareSuccess() {
			UtilityManager.Instance.StopIndicator();
			GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder ()
				.SetEventCategory("SNS連携状況")  
				.SetEventAction("Twitter送信")
				.SetEventLabel("選択画面")
				.SetEventValue(0)); 
		}

		[AOT.MonoPInvokeCallback(typeof(SocialPost.CallbackFailure))]
		static void CallbackShareFailure() {
			UtilityManager.Instance.StopIndicator();
			GoogleAnalyticsV3.instance.LogEvent(new EventHitBuilder ()
				.SetEventCategory("SNS連携状況")  
				.SetEventAction("Twitterキャンセル")
				.SetEventLabel("選択画面")
				.SetEventValue(0)); 
		}

		private void SetSelectCharacter(bool LIsChange){
			// Passing true commits the last owned preview; passing false previews the requested
			// index.
			int localCharacterNumber = (LIsChange) ? selectedCharacterNumber : selectCharacterNumber;
			// Children of Horizontal3DNodesParent are indexed in scroll order, and each node's
			// name is its key in PlayerDictionary.
			GameObject node = Horizontal3DNodesParent.GetChild (localCharacterNumber).gameObject;
			string nodeName = node.name;
			if (PlayerManager.Instance.PlayerDictionary [nodeName].IsHave) {
				// Only a new preview replaces the old object. A commit reuses it, so
				// selectCharacterGameObject must already exist when LIsChange is true.
				if (selectCharacterGameObject != null && !LIsChange) {
					Destroy (selectCharacterGameObject);
					selectCharacterGameObject = null;
				}
				PlayerClass player = PlayerManager.Instance.PlayerDictionary [nodeName];
				if (LIsChange) {
					GameStatusClass.PlayerTag = player.Tag;
					selectCharacterGameObject.transform.GetComponent<Animator> ().Play ("SelectPose", 0 , 0);
				} else {
					// Only owned characters are recorded here, so a commit never picks an unowned
					// one.
					selectedCharacterNumber = selectCharacterNumber;
					selectCharacterGameObject = CanvasManager.Instance.Instantiate3dOn2d (player.PlayerGameObject, SelectMainCharacterParent, 1, Quaternion.Euler (Vector3.zero));
					selectCharacterGameObject.transform.GetComponent<PlayerController> ().SetWeapon (WeaponHandType.RIGHT);
					NameText.text = player.Name;
					string starText = string.Empty;
					for (int i = 0; i < player.StarCount; i++) {
						starText += "★";
					}
					// Example: StarCount 3, Speed 2 and SpecialType "sprite" with SpecialNumber 1
					// give three stars, then a speed of 3 and a spread value of 4 on the lines
					// below.
					starText += "\n" + "スピード:" + (player.Speed + 1) + "\n" + "特殊能力：";
					if (player.SpecialType == "rush") {
						starText += "突進";
					} else if (player.SpecialType == "sprite") {
						starText += "拡散" + (player.SpecialNumber + 3);
					} else {
						starText += "なし";
					}
					StatusText.text = starText;
					Hashtable scaleParmas = new Hashtable (); 
					// The target scale is 350 times the per-character factor that player.Scale
					// selects.
					scaleParmas.Add ("scale", Vector3.one * 350f * PlayerManager._CharacterFakeScale [player.Scale]);
					scaleParmas.Add ("time", 0.4f);
					scaleParmas.Add ("easetype", iTween.EaseType.easeOutBack); 
					iTween.ScaleTo (selectCharacterGameObject, scaleParmas);
					Hashtable rotateParmas = new Hashtable ();
					// A local Y of 1080 degrees is three full turns, so the character spins as it
					// grows.
					rotateParmas.Add ("y", 1080f);
					rotateParmas.Add ("time", 0.8f);
					rotateParmas.Add ("islocal", true);
					rotateParmas.Add ("easetype", iTween.EaseType.easeOutBack);
					iTween.RotateTo (selectCharacterGameObject, rotateParmas);
				} 
			} else {
				// An unowned character plays the disabled-button animation on its node instead of
				// a preview, and the previous preview stays.
				OnAnimClickButtonUnEnable (node.transform.GetChild(2).GetComponent<Button>() , node.transform.GetChild(1).gameObject);
			}
		}

		public void CallAnimaitonSelectPoseComplete(){
			UtilityManager.Instance.StartFadeBlackGUIScreen (CanvasManager.FADE_SPEED, 1f, SwitchNextUI);
		}

		private void RemoveCharacterNodes(){
			foreach (Transform child in Horizontal3DNodesParent) { 
				// The child named BaseNode is kept, and every other child is destroyed.
				if (child.name != "BaseNode") {
					Destroy (child.gameObject);
				}
			}
		}

		public void SwitchNextUI(){
			RemoveCharacterNodes ();
			gameObject.transform.GetChild (0).gameObject.SetActive (false);
			IsVisible = false;
			// BOOKS3D returns to HOME_GAME and shows the player again; SELECT_PLAYER moves on to
			// TARGET.
			if (GameManager.Instance.ActiveEventType == GameEventType.BOOKS3D) {
				GameManager.Instance.StartEvent (GameEventType.HOME_GAME);
				PlayerManager.Instance.ActivePlayerController.gameObject.SetActive (true);
			} else if (GameManager.Instance.ActiveEventType == GameEventType.SELECT_PLAYER) {
				GameManager.Instance.StartEvent (GameEventType.TARGET);
			}
		}

		public void ChageMainCharacter(int LNumber){
			// Choosing the character already previewed does nothing. An unowned index never
			// updates selectedCharacterNumber, so tapping it again retries.
			if (selectedCharacterNumber == LNumber) {
				return;
			}
			selectCharacterNumber = LNumber;
			SetSelectCharacter (false);
		}
	}
}

/*
 * Presents a two-way choice. After the prompt text is typed out, the opponent and the player's own
 * figure spin and grow in, and then each button pops in and becomes clickable. OnCustomEnable
 * starts the typing, Update drives it through DrowTextUpdate, and OnDrowTextComplete starts the
 * character tweens. Picking a button records status 111 or 112 and starts the STAGE_TALK event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren{
	public class SelectStoryUIController : DrowTextBase {

		[SerializeField]
		private Text TitleText;
		[SerializeField]
		private Button SelectMotokareButton;
		[SerializeField]
		private Button SelectOwnButtom;
		[SerializeField]
		private Transform MotokareParent;
		[SerializeField]
		private Transform OwnParent;

		private GameObject MotokareGameObject;
		private GameObject OwnGameObject;

		void Start () {
			InitSelectStory ();
		}

		// Update is called once per frame
		void Update () {
			DrowTextUpdate ();
		}

		protected override void OnDrowTextComplete(){
			ITweenCharacterShow (MotokareGameObject , SelectMotokareButton);
			ITweenCharacterShow (OwnGameObject , SelectOwnButtom);
		}

		public void OnCustomEnable(){
			OnDrowTextStart ("ダレを消しますか？");
		}

		public void OnClickSelectMotokare(Button button){
			SoundManager.Instance.PlayButtonEffect ();
			OnAnimClickButton (button, button.gameObject, 1.5f, 0, delegate {
				// Both buttons are disabled after the choice so the status and the event cannot be
				// set twice.
				GameManager.Instance.UpdateGameStatus (111);
				GameManager.Instance.StartEvent (GameEventType.STAGE_TALK);
				SelectMotokareButton.interactable = false;
				SelectOwnButtom.interactable = false;
			});
		}

		public void OnClickSelectOwn(Button button){
			SoundManager.Instance.PlayButtonEffect ();
			OnAnimClickButton (button, button.gameObject, 1.5f, 0, delegate {
				GameManager.Instance.UpdateGameStatus (112);
				GameManager.Instance.StartEvent (GameEventType.STAGE_TALK);
				SelectMotokareButton.interactable = false;
				SelectOwnButtom.interactable = false;
			});
		}

		private void InitSelectStory(){
			InitDrowTextBase ();
			TitleText.text = string.Empty;
			SelectMotokareButton.interactable = false;
			// The buttons start at zero scale and disabled; ITweenCharacterShowComplete grows
			// them, and OnCompleteITweenAnimButtonFadeIn then enables them.
			SelectMotokareButton.transform.localScale = Vector3.zero;
			SelectOwnButtom.interactable = false;
			SelectOwnButtom.transform.localScale = Vector3.zero;
			// Both figures are turned 180 degrees about Y to face the camera.
			MotokareGameObject = CanvasManager.Instance.Instantiate3dOn2d (GamePieceManager.Instance.Opponent, MotokareParent, 1, Quaternion.Euler (0, 180, 0));
			OwnGameObject = CanvasManager.Instance.Instantiate3dOn2d (GamePieceManager.Instance.OwnInsanityGameObject, OwnParent, 1, Quaternion.Euler (0, 180, 0));
		}

		private void ITweenCharacterShow(GameObject targetGameobject , Button targetButton){
			Hashtable roteteParam = new Hashtable ();
			// RotateBy takes its amount in revolutions, so 2 means two full turns over 3 seconds.
			roteteParam.Add("y", 2f);
			roteteParam.Add ("easetype", "easeOutElastic");
			roteteParam.Add ("time", 3f);
			iTween.RotateBy (targetGameobject , roteteParam);

			Hashtable scaleParam = new Hashtable ();
			scaleParam.Add ("scale", Vector3.one * 200);
			scaleParam.Add ("easetype", "easeOutElastic");
			// iTween calls the completion by method name on oncompletetarget, so renaming these
			// private methods breaks the chain without any error; the button is passed along as
			// the parameter.
			scaleParam.Add ("oncomplete", "ITweenCharacterShowComplete");
			scaleParam.Add ("oncompletetarget", this.gameObject);
			scaleParam.Add ("oncompleteparams", targetButton);
			scaleParam.Add ("time", 3f);
			iTween.ScaleTo (targetGameobject, scaleParam);
		}

		private void ITweenCharacterShowComplete(Button targetButton){
			Hashtable scaleParam = new Hashtable ();
			scaleParam.Add ("time", 0.5f);
			scaleParam.Add ("delay", 0f);
			// Each button grows from zero to its normal scale in half a second.
			scaleParam.Add ("scale", Vector3.one);
			scaleParam.Add ("easetype", iTween.EaseType.easeOutBack);
			scaleParam.Add ("oncomplete", "OnCompleteITweenAnimButtonFadeIn");
			scaleParam.Add ("oncompletetarget", gameObject);
			scaleParam.Add ("oncompleteparams", targetButton);
			iTween.ScaleTo (targetButton.gameObject, scaleParam);
		}

		private void OnCompleteITweenAnimButtonFadeIn(Button targetButton){
			targetButton.interactable = true;
		}

		public void Remove(){
			Destroy (this.gameObject);
		}
	}
}

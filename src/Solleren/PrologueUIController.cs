/*
 * Shows a prologue as a sequence of styled messages, one page at a time, and moves the game on to
 * the next event once every message has been shown. Start loads the message list for the active
 * event, and each click on the next button calls NextText, which either draws the next message
 * directly or first fades to black to change the background color. The message list, the current
 * index and the shown background color are static, so every instance shares them. The next button
 * and the blinking triangle stay disabled while a message is being drawn and are enabled again in
 * OnDrowTextComplete.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
	public class PrologueUIController : DrowTextBase {
		private const string TRIANGLE = "Prologue_Triangle";

		[SerializeField]
		private Transform				PrologueTextTransform;
		[SerializeField]
		private	Image					Background;
		[SerializeField]
		private	Button					NextButton;
		[SerializeField]
		private	Animation				anim;
		[SerializeField]
		private GameObject				TriangleGameObject;

		private static PrologueClass	prologueClass;
		private static PrologueMessageClass prologueMessageClass;
		/// <summary>
		/// Index of the next message to show; reset to 0 in InitStoryPrologue and advanced only in
		/// SetDrowText.
		/// </summary>
		private static	int				prologuedCount = 0;

		private static Color			activeUIColor = Color.clear;

		/// ==========================================================
		private void Start() {
			InitStoryPrologue();

			SwitchTriangleEnable(false);
		}
		
		private void Update() {
			DrowTextUpdate();
		}

		protected override void OnDrowTextComplete() {
			NextButton.interactable = true;
			SwitchTriangleEnable(true);
		}

		public void OnCustomEnable() {
			NextText();
		}

		//==============button event ======================
		public void OnClickNextMessage() {
			if (NextButton.interactable) {
				NextText();
			}
		}

		//==================================================
		private void NextText() {
			SwitchTriangleEnable(false);
			NextButton.interactable = false;

			// When the index reaches the list count, every message has been shown and the active
			// event is advanced instead.
			if (prologueClass.MessageList.Count  > prologuedCount) {
				prologueMessageClass = prologueClass.MessageList[ prologuedCount ];

				// A color change fades through black: the midpoint callback swaps the background
				// and the completion callback draws the text. With an unchanged color, the text is
				// drawn at once. For example, message 0 never fades, because InitStoryPrologue
				// seeds activeUIColor from that message's color.
				if (!prologueMessageClass.UIColor.Equals(activeUIColor)) {
				
					// camera stop.
					CameraManager.Instance.StopITweenOfCamera();

					//FadeInOut.
					UtilityManager.Instance.StartFadeBlackGUIScreen(CanvasManager.FADE_SPEED, 1f, SetMiddleSwitchBackgroundColor, SetCompleteSwitchBackgroundColor);
				} else {
					SetDrowText();
				}
			}
			else {		// Next Scene
				if (GameManager.Instance.ActiveEventType == GameEventType.STORY_PROLOGUE) {
					GameManager.Instance.StartEvent(GameEventType.SELECT_STORY);
				}
				else if (GameManager.Instance.ActiveEventType == GameEventType.ENDING_PROLOUGE) {
					GameManager.Instance.StartEvent(GameEventType.END_RESTART);
				}
			}
		}
		//==================================================

		private void InitStoryPrologue() {
			InitDrowTextBase();

			if (GameManager.Instance.ActiveEventType == GameEventType.STORY_PROLOGUE) {
				prologueClass = new PrologueClass( LoadData.PrologueJson[ "storyPrologue" ] );
			} else if (GameManager.Instance.ActiveEventType == GameEventType.ENDING_PROLOUGE) {
				prologueClass = new PrologueClass( LoadData.PrologueJson[ "endingPrologue" ][ "stage" + GameStatusClass.StageNumber.ToString() ] );
			}
	
			activeUIColor = prologueClass.MessageList[ 0 ].UIColor;
			Background.color = activeUIColor;

			prologuedCount = 0;
			// Stays disabled until a message finishes drawing, so clicks during drawing or fading
			// are ignored.
			NextButton.interactable = false;
		}

		private void SetDrowText() {
			DrowText.fontSize = prologueMessageClass.FontSize;
			DrowText.color = prologueMessageClass.FontColor;
			DrowText.alignment = prologueMessageClass.TextAnchor;;
					
			RectTransform rt = PrologueTextTransform.GetComponent<RectTransform>();
			rt.anchorMax = prologueMessageClass.RectTransAnchors.AnchorMax;
			rt.anchorMin = prologueMessageClass.RectTransAnchors.AnchorMin;
			// Zero offsets make the text rect fill exactly the area between the message's anchors.
			rt.offsetMin = new Vector2(0, 0);
			rt.offsetMax = new Vector2(0, 0);

			activeUIColor = prologueMessageClass.UIColor;
			OnDrowTextStart( prologueMessageClass.Message );
			// The index advances here, so on the fade path it moves on only after the fade
			// completes.
			prologuedCount++;
		}

		private void SwitchTriangleEnable(bool LEnabled) {
			TriangleGameObject.SetActive( LEnabled );

			if (LEnabled) {
				anim.Play(TRIANGLE);
			} else {
				anim.Stop(TRIANGLE);
			}
		}

		private void SetMiddleSwitchBackgroundColor() {
			// Clears the old message so it does not show over the new background.
			DrowText.text = string.Empty;
			activeUIColor = prologueMessageClass.UIColor;
			Background.color = activeUIColor;
		}

		private void SetCompleteSwitchBackgroundColor() {
			SetDrowText();
		}

		public void Remove() {
			Destroy( this.gameObject );
		}

	}

}

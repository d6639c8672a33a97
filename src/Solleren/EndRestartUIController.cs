/*
 * Runs the restart screen shown after the ending: Awake empties the count text and disables the
 * button, OnCustomEnable fills in the clear count and enables it, and a tap plays the click
 * animation before going back to stage 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
	/// <summary>
	/// エンディング後のリスタート画面
	/// </summary>
	public class EndRestartUIController : UIControllerBase {
		[SerializeField] private Text ClearCountText;
		[SerializeField] private Button RestartButton;

		void Awake() {
			ClearCountText.text = string.Empty;
			RestartButton.interactable = false;
		}

		public void OnCustomEnable() {
			// With a ClearCount of 3 this reads 3回目のクリア！.
			ClearCountText.text = GameStatusClass.ClearCount + "回目のクリア！";
			RestartButton.interactable = true;
		}

		/// <summary>
		/// ステージ1の会話から始め直す
		/// </summary>
		public void OnClickRestart(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			OnAnimClickButton(button, button.gameObject, 1.5f, 1f, () => {
				// The stage number is reset before the talk event starts, so the talk is built for
				// stage 1.
				GameManager.Instance.UpdateGameStatus(1);
				GameManager.Instance.StartEvent(GameEventType.STAGE_TALK);
				Destroy(gameObject);
			});
		}
	}
}

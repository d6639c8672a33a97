// SpriteTargetController
// スプライトターゲット挙動用スクリプト
namespace Solleren {
	using UnityEngine;
	
	public class SpriteTargetController : MonoBehaviour {

		public enum TargetType {
			Target = 0,
			Opponent = 1,
		}

		/// <summary>
		/// Defaults to Opponent; Target sprites always hide when their animation ends.
		/// </summary>
		public TargetType targetType = TargetType.Opponent;
		
		//--------------------------------------------------
		// method
		//--------------------------------------------------

		private void OnAnimationSpriteStart() {

		}

		private void OnAnimationSpriteComplete() {

			// Only an Opponent sprite during a beat-opponent event stays visible and brings in the
			// SNS buttons. In every other case the sprite deactivates.
			if (targetType == TargetType.Opponent && GameManager.Instance.ActiveEventType == GameEventType.BEAT_OPPONENT) {
				GameManager.Instance.BeatOpponentUIController.SetScreenButtonGraduallyShowSNS();
			} else {
				gameObject.SetActive(false);
			}
		}
	}
}

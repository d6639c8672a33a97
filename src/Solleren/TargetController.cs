/*
 * Moves a target forward every frame during home play and fever, faster in fever. It hides the
 * target when it reaches DestroyArea or is hit. A hit by a player or a spread body plays the burst
 * effect and sound, drops pieces, and may launch more spread bodies.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// レーンを歩くターゲット。プレイヤーか拡散体に当たると弾けてピースを落とす
	/// </summary>
	public class TargetController : MonoBehaviour {

		void Update() {
			GameEventType eventType = GameManager.Instance.ActiveEventType;
			// ホームの上に開いたダイアログの間も歩き続け、DestroyAreaで消える
			if (eventType.ToString().StartsWith("CUSTOM_DIALOG_")) {
				// Example: a dialog opened during fever still moves targets at the fever speed.
				eventType = GameManager.Instance.PreEventType;
			}
			if (eventType == GameEventType.HOME_GAME || eventType == GameEventType.FEVER) {
				float speed = TargetManager._TargetSpeed[eventType == GameEventType.FEVER ? 1 : 0];
				transform.Translate(Vector3.forward * Time.deltaTime * speed);
			}
		}

		void OnTriggerEnter(Collider col) {
			if (col.gameObject.name == "DestroyArea") {
				gameObject.SetActive(false);
				return;
			}

			SpreadBodyController spreadBody = col.GetComponent<SpreadBodyController>();
			if (col.GetComponent<PlayerController>() == null && spreadBody == null) {
				return;
			}

			TargetManager.Instance.BompSpriteTarget(transform);
			SoundManager.Instance.PlayEffect(EffectType.TARGET_DAMAGE1, true, 1.0f);
			GamePieceManager.Instance.DropPieces(transform.position);

			// 拡散キャラクターの攻撃と拡散体は、さらに拡散体を飛ばす
			if (spreadBody != null) {
				SpreadBodyManager.Instance.SpreadBody(transform.position, spreadBody.ClitionNumber);
			} else if (PlayerManager.Instance.ActivePlayerClass.SpecialType == "sprite") {
				// The count passed is SpecialNumber plus 2, so SpecialNumber 1 gives 3. A spread
				// body passes on its own ClitionNumber instead.
				SpreadBodyManager.Instance.SpreadBody(transform.position, PlayerManager.Instance.ActivePlayerClass.SpecialNumber + 2);
			}

			gameObject.SetActive(false);
		}
	}
}

/*
 * Shows a dropped coin bouncing and then flying to the home UI coin icon to be credited. An
 * animation event calls OnAnimationDropBoundCompleate, which stops the Animation and starts an
 * iTween move, and iTween's oncomplete message then calls CompleteHandler, which adds the coin and
 * deactivates the parent.
 */
using System.Collections;
using UnityEngine;

namespace Solleren
{
	public class DropCoinController : MonoBehaviour {

		public Animation anim;

		private Hashtable hashtable = new Hashtable();

		private void Start () {

		}

		private void OnEnable() {
			transform.localScale = Vector3.one;
			anim.enabled = true;
			anim.Play ("Coin_DropBound");
		}

		private void OnAnimationDropBoundCompleate() {
			anim.enabled = false;
			OnMoveToHomeUICoinPosition ();
		}

		private void OnMoveToHomeUICoinPosition() {
			hashtable = new Hashtable ();
			// The target is offset from the icon's world position; an icon at (0, 0, 0) gives
			// (4.2, -37, 45).
			Vector3 target = new Vector3 (MappingCanvasManager.Instance.HomeGameUICoinIconWorldPosition.x + 4.2f, MappingCanvasManager.Instance.HomeGameUICoinIconWorldPosition.y - 37.0f, MappingCanvasManager.Instance.HomeGameUICoinIconWorldPosition.z + 45.0f);
			hashtable.Add ("position", target);
			hashtable.Add ("oncomplete", "CompleteHandler");
			hashtable.Add ("time", 0.3f);
			hashtable.Add ("easetype", iTween.EaseType.linear);
			iTween.MoveTo (this.gameObject, hashtable);
		}

		private void CompleteHandler() {
			GameManager.Instance.HomeGameUIController.AddCoinAndUIAnimation ();
			this.transform.parent.gameObject.SetActive (false);
		}
	}
}

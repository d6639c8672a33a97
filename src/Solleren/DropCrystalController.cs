/*
 * Shows a dropped crystal bouncing and then flying to the home UI crystal icon. The bounce
 * animation's event starts a half-second iTween move, and its oncomplete calls CompleteHandler,
 * which credits the crystal and deactivates the parent.
 */
using System.Collections;
using UnityEngine;

namespace Solleren
{
	public class DropCrystalController : MonoBehaviour {

		public Animation anim;
		private Hashtable hashtable = new Hashtable();

		private void Start () {

		}

		private void OnEnable() {
			anim.enabled = true;
			anim.Play ("Crystal_DropBound");
		}

		private void OnAnimationDropBoundCompleate() {
			anim.enabled = false;
			OnMoveToHomeUICrystalPosition ();
		}

		private void OnMoveToHomeUICrystalPosition() {
			// The z offset here is 44, one less than the coin's 45.
			Vector3 target = new Vector3 (MappingCanvasManager.Instance.HomeGameUICrystalIconWorldPosition.x + 4.2f, MappingCanvasManager.Instance.HomeGameUICrystalIconWorldPosition.y - 37.0f, MappingCanvasManager.Instance.HomeGameUICrystalIconWorldPosition.z + 44.0f);
			hashtable = new Hashtable ();
			hashtable.Add ("position", target);
			hashtable.Add ("oncomplete", "CompleteHandler");
			hashtable.Add ("time", 0.5f);
			// iTween accepts the ease type as a string as well as the enum, so the move starts
			// slow and speeds up.
			hashtable.Add ("easetype", "easeInQuad");
			iTween.MoveTo (this.gameObject, hashtable);
		}

		private void CompleteHandler() {
			GameManager.Instance.HomeGameUIController.AddCrystalAndUIAnimation ();
			this.transform.parent.gameObject.SetActive (false);
		}
	}
}

using UnityEngine;
using System.Collections;

namespace Solleren
{
	/// <summary>
	/// Orb that flies in an arc from where it appears to the UI target each time it is enabled.
	/// </summary>
	public class SoulAttackBallController : MonoBehaviour
	{
		Hashtable hashtable = new Hashtable ();

		// Use this for initialization
		void Start ()
		{
		}

		void OnEnable ()
		{
			OnMoveToHomeUITargetPosition ();
		}

		void OnMoveToHomeUITargetPosition ()
		{
			int movePathArrayNumber = 3;
			Vector3[] path = new Vector3[movePathArrayNumber];
			float x = transform.position.x;
			float y = transform.position.y;
			float z = transform.position.z;

			// Fills every point but the last with random bends 2 to 5 units above the start, so
			// each orb takes a different arc.
			for (int i = 0; i < (movePathArrayNumber - 1); i++) {
				path [i].Set (UnityEngine.Random.Range (x - 3.0f, x + 3.0f), UnityEngine.Random.Range (y + 2.0f, y + 5.0f), UnityEngine.Random.Range (z - 3.0f, z + 3.0f));
			}

			// Offsets from the UI target's world position place the end point at the UI target.
			Vector3 targetPosition = new Vector3 (MappingCanvasManager.Instance.HomeGameUITargetWorldPosition.x - 2.0f, MappingCanvasManager.Instance.HomeGameUITargetWorldPosition.y - 35.0f, MappingCanvasManager.Instance.HomeGameUITargetWorldPosition.z + 40.0f);
			path [movePathArrayNumber - 1] = targetPosition;

			hashtable = new Hashtable ();
			hashtable.Add ("path", path);
			hashtable.Add ("oncomplete", "ITweenCompleteHandler");
			hashtable.Add ("time", 1.0f);
			hashtable.Add ("easetype", "easeInQuad");
			iTween.MoveTo (gameObject, hashtable);
		}

		void ITweenCompleteHandler ()
		{
			GameManager.Instance.HomeGameUIController.iTweenCallbackSoulAttackBall ();
			// Hides the parent rather than this object, so the whole orb group can be reused.
			transform.parent.gameObject.SetActive (false);
		}
	}
}

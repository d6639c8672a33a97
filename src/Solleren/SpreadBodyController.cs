/*
 * Moves a projectile along ForwardVector, starting when that vector is set. It is counted in
 * SpreadBodyManager while enabled. It deactivates after 6 s or on entering DestroyArea, and
 * OnInvisible resets its state for reuse.
 */
using UnityEngine;

namespace Solleren
{
	public class SpreadBodyController : MonoBehaviour
	{
		[SerializeField]
		private TrailRenderer trailRenderer;

		/// <summary>
		/// Multiplies ForwardVector, so its units are per second.
		/// </summary>
		public float ForwardSpeed = 20.0f;

		private int _clitionNumber = 3;

		private Vector3 _forwardVector;

		private bool isMove;

		private float movedTime;

		private void OnEnable ()
		{
			SpreadBodyManager.Instance.SpreadBodyCount++;
		}

		void Update ()
		{
			if (isMove) {
				// 発射地点から進行方向へ移動させる
				transform.Translate (ForwardVector * Time.deltaTime * ForwardSpeed);

				// The check runs before the increment, so deactivation happens on the first frame
				// after movedTime passes 6.
				if (movedTime > 6.0f) {
					base.gameObject.SetActive (false);
				}
				movedTime += Time.deltaTime;

				// The trail is enabled only after 0.5 s of flight.
				if (movedTime > 0.5f) {
					trailRenderer.enabled = true;
				}
			}
		}

		private void OnDisable ()
		{
			OnInvisible ();
		}

		void OnTriggerEnter (Collider col)
		{
			if (col.gameObject.name == "DestroyArea") {
				base.gameObject.SetActive (false);
			}
		}

		private void OnInvisible ()
		{
			// Pairs with the increment in OnEnable to keep the manager's count balanced.
			SpreadBodyManager.Instance.SpreadBodyCount--;
			base.gameObject.SetActive (false);

			isMove = false;
			trailRenderer.enabled = false;
			movedTime = 0.0f;
		}

		public int ClitionNumber {
			get { return _clitionNumber; }
			set { _clitionNumber = value; }
		}

		public Vector3 ForwardVector {
			get { return _forwardVector; }
			// Setting the direction is what starts the movement.
			set {

				this._forwardVector = value;
				isMove = true;
			}
		}
	}
}

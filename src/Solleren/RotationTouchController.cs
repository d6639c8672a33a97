/*
 * Rotates the object while exactly one finger drags on the screen. Each Moved frame compares the
 * horizontal and vertical deltas, adding the static carry-over values, and turns about a single
 * axis. A horizontal drag turns the object about Y and a vertical drag turns it about X, both
 * scaled by Speed. Other touch phases only write log lines.
 */
using System.Linq;
using UnityEngine;

namespace Solleren
{
	public class RotationTouchController : MonoBehaviour
	{
		/// <summary>
		/// These fields are static, so every instance shares them.
		/// </summary>
		private static float Speed = 0.1F;
		private static float preDeltaPosX = 0;
		private static float preDeltaPosY = 0;

		// Use this for initialization
		void Awake ()
		{

		}

		// Use this for initialization
		void Start ()
		{

		}
	
		// Update is called once per frame
		void Update ()
		{
			// Counts only active touches; with zero, or with two or more, nothing rotates.
			int tc = Input.touches.Count (t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);

			if (tc == 1) {
				// Picks the same active touch that was counted above.
				Touch t = Input.touches.First (l => l.phase != TouchPhase.Ended && l.phase != TouchPhase.Canceled);

				switch (t.phase) {

				//指が触れている時の処理
				case TouchPhase.Moved:

					float deltaY = preDeltaPosY + t.deltaPosition.y;
					float deltaX = preDeltaPosX + t.deltaPosition.x;

					// isY is true when the horizontal movement is larger: deltaX 10 and deltaY 4
					// give a 1-degree turn about Y at Speed 0.1.
					bool isY = Mathf.Abs (deltaY) < Mathf.Abs (deltaX);

					if (isY) {
						transform.Rotate (0, deltaX * Speed, 0);
					} else {
						// A vertical drag with deltaY 8 gives a 0.8-degree turn about X.
						transform.Rotate (deltaY * Speed, 0, 0);
					}

					Debug.Log ("----------TouchPhase.Moved---------");
					Debug.Log ("t.deltaPosition.y:" + t.deltaPosition.y);
					Debug.Log ("t.deltaPosition.x:" + t.deltaPosition.x);
					break;

				//触れた時
				case TouchPhase.Began:
					Debug.Log ("----------TouchPhase.Began---------");
					Debug.Log ("t.deltaPosition.y:" + t.deltaPosition.y);
					Debug.Log ("t.deltaPosition.x:" + t.deltaPosition.x);

					break;

				// 指が離れた時・ボタン移動終了
				case TouchPhase.Canceled:
					Debug.Log ("----------TouchPhase.Canceled---------");
					break;
				
				// 指が離れた時・ボタンクリック終了
				case TouchPhase.Ended:
					Debug.Log ("----------TouchPhase.Ended---------");
					break;
				
				// 表示画面上でそこに留まっている時
				case TouchPhase.Stationary:
					Debug.Log ("----------TouchPhase.Stationary---------");

					break;
	
				}
			}
		}
	}
}

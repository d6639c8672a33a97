/*
 * Places a light circle at a random spot and size, then spins it around y forever. Start
 * randomizes scale, the child's distance from the centre, position, direction and lap time. It
 * then starts a RotateBy tween whose oncomplete calls the same method on this object, so each
 * finished lap starts the next.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Solleren
{
	public class LightCircleController : UIControllerBase {
	
		private int rotateValue = 1;

		private float speed = 3;


		private void Awake() {

		}

		// Use this for initialization
		private void Start ()
		{			
			float scale = UnityEngine.Random.Range (0.8f, 1.2f);
			transform.localScale = new Vector3(scale, scale, scale);
			transform.GetChild(0).localPosition = new Vector3(UnityEngine.Random.Range(4.0f, 8.0f), 0f, 0f);
			transform.localPosition = new Vector3(UnityEngine.Random.Range(-8.0f, 8.0f), 0.1f, UnityEngine.Random.Range(-8.0f, 8.0f));

			// A draw of exactly 0 maps to -1, so both directions have about even odds.
			rotateValue = UnityEngine.Random.Range(-1.0f, 1.0f) > 0 ? 1 : -1;
			speed = UnityEngine.Random.Range (4.0f, 10.0f);

			OnITweenCircleMove ();
		}
	
		// Update is called once per frame
		private void Update () {
		
		}

		private void OnITweenCircleMove( )
		{
		
			Hashtable ht = new Hashtable();
			// RotateBy counts in full turns, so ±1 is one revolution per lap, taking speed seconds
			// (4 to 10).
			ht.Add("y", rotateValue);
			ht.Add("easetype", "linear");
			ht.Add("oncomplete","OnITweenCircleMove");
			ht.Add("oncompletetarget", this.gameObject);
			ht.Add("time", speed);
			iTween.RotateBy(gameObject, ht);
			
		}
	}
}

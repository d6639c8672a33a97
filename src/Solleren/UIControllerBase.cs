/*
 * Base MonoBehaviour for UI screens, giving shared helpers: toggling a serialized set of 3D
 * objects, clearing children, iTween button-feedback animations and formatting coin counts with
 * Japanese unit suffixes. The click animation chains two scale tweens through iTween completion
 * messages sent to this object, passing one Hashtable with the target, button, final scale and
 * callback. The shake animation shares a static counter across all instances with a one-second
 * fallback coroutine, so its completion runs even when iTween's message does not arrive.
 */
using UnityEngine;
using System.Collections;

namespace Solleren {
	/// <summary>
	/// UIの基底クラス
	/// </summary>
	public abstract class UIControllerBase : MonoBehaviour {
		/// <summary>
		/// 一兆
		/// </summary>
		static private float TRILLION = Mathf.Pow(10, 12);
		/// <summary>
		/// 一億
		/// </summary>
		static private float HUNDERD_MILLION = Mathf.Pow(10, 8);
		/// <summary>
		/// 一万
		/// </summary>
		static private float TEN_THOUSAND = Mathf.Pow(10, 4);
		/// <summary>
		/// 千
		/// </summary>
		static private float THOUSAND = Mathf.Pow(10, 3);

		[SerializeField]
		protected GameObject[] ThreeDGameObjects;
		/// <summary>
		/// Static, so shared by every instance: each shake start and each shake completion
		/// increments it, and a pending fallback runs only if the value is unchanged since its own
		/// start.
		/// </summary>
		static private int _itweenCheckCount = 0;
		public void OnVisible3D() {
			if (ThreeDGameObjects.Length<=0) {return ;}
			foreach (GameObject LGameObject in ThreeDGameObjects) {
				LGameObject.SetActive(true);	
			}
		}
		public void OnInVisible3D() {
			if (ThreeDGameObjects.Length<=0) {return ;}
			foreach (GameObject LGameObject in ThreeDGameObjects) {
				LGameObject.SetActive(false);
			}
		}
		public void RemoveAllChild(Transform LParent) {
			// Destroy is deferred to the end of the frame, so children stay under the parent
			// during this loop and the iteration is not disturbed.
			foreach (Transform LChild in LParent) {
				Destroy(LChild.gameObject);
			}
		}
		/// <summary>
		/// Disables the button so it cannot be clicked again during the animation; the target
		/// scales to scaleFrom over 0.15 seconds, then to scaleTo over 0.05 seconds, and only then
		/// is the button re-enabled and the callback run. SetAsLastSibling draws the target above
		/// its siblings.
		/// </summary>
		public void OnAnimClickButton(UnityEngine.UI.Button targetButton, GameObject targetGameobject, float scaleFrom, float scaleTo, UtilityManager.OnUGUIClickCallBack callback, bool isSetAsLastSibling=true) {
		
			targetButton.interactable = false;
			if (isSetAsLastSibling) {
				targetGameobject.transform.SetAsLastSibling();
			}
			Hashtable LParameHash = new Hashtable();
			LParameHash.Add("callback",callback);
			LParameHash.Add("targetGameobject",targetGameobject);
			LParameHash.Add("targetButton",targetButton);
			LParameHash.Add("targetScaleTo",scaleTo);

			Hashtable LHashtable1 = new Hashtable();
			LHashtable1.Add("time",0.15f);
			LHashtable1.Add("scale",Vector3.one * scaleFrom);
			LHashtable1.Add("easetype",iTween.EaseType.easeOutExpo);
			// iTween finds the completion handler by this method name on oncompletetarget, so
			// renaming the private handlers breaks the chain.
			LHashtable1.Add("oncomplete","OnCompleteITweenAnimClickButton1");
			LHashtable1.Add("oncompleteparams",LParameHash);
			LHashtable1.Add("oncompletetarget",this.gameObject);

			iTween.ScaleTo(targetGameobject, LHashtable1);
		}
		private void OnCompleteITweenAnimClickButton1(Hashtable paramHash) {
			
			Hashtable LHashtable2 = new Hashtable();
			LHashtable2.Add("time",0.05f);
			// The final scale was stored as a boxed float, so it must be unboxed as float.
			LHashtable2.Add("scale",Vector3.one * (float)paramHash["targetScaleTo"]);
			LHashtable2.Add("easetype",iTween.EaseType.easeInQuad);
			LHashtable2.Add("oncomplete","OnCompleteITweenAnimClickButton2");
			LHashtable2.Add("oncompleteparams",paramHash);
			LHashtable2.Add("oncompletetarget",this.gameObject);
			
			iTween.ScaleTo((GameObject)paramHash["targetGameobject"], LHashtable2);
		}
		private void OnCompleteITweenAnimClickButton2(Hashtable paramHash) {
			
			((UnityEngine.UI.Button)paramHash["targetButton"]).interactable = true;

			// The exact type check ignores a callback of any other delegate type.
			if (paramHash.Contains("callback") && paramHash["callback"] != null && paramHash["callback"].GetType() == typeof(UtilityManager.OnUGUIClickCallBack)) {
				UtilityManager.OnUGUIClickCallBack LCallback = (UtilityManager.OnUGUIClickCallBack)paramHash["callback"];

				if (LCallback != null)
				{
					LCallback();
				}
			}
		}
		/// <summary>
		/// Shakes the target in local space with shrinking swings, 35, 20, 10 and 5 units each way,
		/// over 0.5 seconds; for a start x of 100 the path runs 135, 65, 120, 80, 110, 90, 105, 95,
		/// 100. targetButton may be null.
		/// </summary>
		public void OnAnimClickButtonUnEnable(UnityEngine.UI.Button targetButton, GameObject targetGameobject, UtilityManager.OnUGUIClickCallBack callback = null) {
			
			// The counter value taken here identifies this shake for the fallback below.
			_itweenCheckCount ++; int LTmpItweenCheckCount = _itweenCheckCount;

			Vector3 originalPosition = targetGameobject.transform.localPosition;
			Vector3[] LPath = new Vector3[] {
				originalPosition + Vector3.right * 35,
				originalPosition + Vector3.left * 35,

				originalPosition + Vector3.right * 20,
				originalPosition + Vector3.left * 20,

				originalPosition + Vector3.right * 10,
				originalPosition + Vector3.left * 10,

				originalPosition + Vector3.right * 5,
				originalPosition + Vector3.left * 5,

				originalPosition,
			};

			if (targetButton != null) {
				targetButton.interactable = false;
			}
			Hashtable LParameHash = new Hashtable();
			LParameHash.Add("callback",callback);
			LParameHash.Add("targetGameobject",targetGameobject);
			LParameHash.Add("targetLocalvector3",originalPosition);
			LParameHash.Add("targetButton",targetButton);

			Hashtable LHashtable = new Hashtable();
			LHashtable.Add("path",LPath);
			LHashtable.Add("movetopath",false);
			LHashtable.Add("time",0.5f);
			LHashtable.Add("islocal",true);
			LHashtable.Add("easetype",iTween.EaseType.easeInQuad);
			LHashtable.Add("oncomplete","OnCompleteITweenAnimButtonUnEnable");
			LHashtable.Add("oncompleteparams",LParameHash);
			LHashtable.Add("oncompletetarget",this.gameObject);

			iTween.MoveTo(targetGameobject, LHashtable);

			// One second later, if no other shake started or completed in the meantime, this runs
			// the completion itself, restoring position and button; the coroutine runs on
			// GameManager rather than this object.
			GameManager.Instance.StartCoroutine(UtilityManager.Instance.CustomInvoke(() => {
				if (LTmpItweenCheckCount == _itweenCheckCount) {
					this.OnCompleteITweenAnimButtonUnEnable(LParameHash);
				}
			},1.0f));
		}
		private void OnCompleteITweenAnimButtonUnEnable(Hashtable paramHash) {
			
			// Incrementing here cancels every pending fallback, so a completion already done by
			// iTween is not repeated.
			_itweenCheckCount ++; 
			
			Transform LTrasnform = ((GameObject)paramHash["targetGameobject"]).transform;
			// Snaps back to the saved position, whatever point the tween stopped at.
			LTrasnform.localPosition = (Vector3)paramHash["targetLocalvector3"];

			if (paramHash["targetButton"] != null) {
				((UnityEngine.UI.Button)paramHash["targetButton"]).interactable = true;
			}
			
			if (paramHash.Contains("callback") && paramHash["callback"] != null && paramHash["callback"].GetType() == typeof(UtilityManager.OnUGUIClickCallBack)) {
				UtilityManager.OnUGUIClickCallBack LCallback = (UtilityManager.OnUGUIClickCallBack)paramHash["callback"];
				
				if (LCallback != null)
				{
					LCallback();
				}
			}
		}
		/// <summary>
		/// After a 3-second delay, punches the target's z rotation by -90 over 1 second with
		/// ping-pong looping; the completion handler resets its local rotation to zero.
		/// </summary>
		public void OnAnimAppeal(GameObject targetGameobject) {
			
			Hashtable LHashtable = new Hashtable();
			LHashtable.Add("time",1f);
			LHashtable.Add("delay",3f);
			LHashtable.Add("z",-90d);
			LHashtable.Add("Space",Space.Self);
			LHashtable.Add("easetype",iTween.EaseType.easeInQuad);
			LHashtable.Add("looptype",iTween.LoopType.pingPong);
			LHashtable.Add("oncomplete","OnCompleteITweenAnimAppeal");
			LHashtable.Add("oncompleteparams", targetGameobject);
			LHashtable.Add("oncompletetarget",this.gameObject);
			
			iTween.PunchRotation(targetGameobject, LHashtable);
		}
		private void OnCompleteITweenAnimAppeal(GameObject targetGameobject) {
			targetGameobject.transform.localEulerAngles = Vector3.zero;
		}
		/// <summary>
		/// Below 10,000 the number is returned as is. Otherwise units are appended from largest
		/// down, and a lower unit is added only while the original number is under 100 of the next
		/// unit up, so roughly two units show. For 56,789: 5万 leaves 6,789, then 6千 since 56,789 is
		/// under 1,000,000, giving "5万6千".
		/// </summary>
		public string ConvertCoinToStr(float number) {
			
			float remainNumber = number;
			string convertedStr = string.Empty;
			
			if (TEN_THOUSAND > remainNumber) {
				convertedStr = remainNumber.ToString();
				return convertedStr;
			}
			
			int convertedNumber = 0;
			if (remainNumber >= UIControllerBase.TRILLION) {
				convertedNumber = (int)(remainNumber / UIControllerBase.TRILLION);
				remainNumber -= convertedNumber * UIControllerBase.TRILLION;
				convertedStr += convertedNumber.ToString() + "兆";
			}
			// The upper bound tests the original number, not the remainder, so large values drop
			// their lower units.
			if (remainNumber >= UIControllerBase.HUNDERD_MILLION && UIControllerBase.TRILLION * 100 > number) {
				convertedNumber = (int)(remainNumber / UIControllerBase.HUNDERD_MILLION);
				remainNumber -= convertedNumber * UIControllerBase.HUNDERD_MILLION;
				convertedStr += convertedNumber.ToString() + "億";
			} 
			if (remainNumber >= UIControllerBase.TEN_THOUSAND  && UIControllerBase.HUNDERD_MILLION * 100 > number) {
				convertedNumber = (int)(remainNumber / UIControllerBase.TEN_THOUSAND);
				remainNumber -= convertedNumber * UIControllerBase.TEN_THOUSAND;
				convertedStr += convertedNumber.ToString() + "万";
			} 
			// The remainder is not reduced after this step because nothing follows, so any part
			// below a thousand is dropped.
			if (remainNumber >= UIControllerBase.THOUSAND  && UIControllerBase.TEN_THOUSAND * 100 > number  ) {
				convertedNumber = (int)(remainNumber / UIControllerBase.THOUSAND);
				convertedStr += convertedNumber.ToString() + "千";
			} 
			return convertedStr;
		}
	}
}

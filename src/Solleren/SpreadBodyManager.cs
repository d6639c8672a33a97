/*
 * Spawns a fan of pooled SpreadBody objects at a collision point and sends each one in a
 * horizontal direction taken from an angle table. SpreadBody chooses RotationsX or RotationsY from
 * the stage's RotationType and a row from the collision number. It reuses inactive objects through
 * GetSpreadBody and gives each SpreadBodyController its direction and a collision number one
 * higher. SpreadBodyCount is a static counter set from outside. When it falls to zero or below, a
 * 0.5 s iTween delay runs, then EndedComboChecker reports the end of the combo to GamePieceManager
 * if the count is still non-positive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Solleren {
	public class SpreadBodyManager : MonoBehaviour {
		static SpreadBodyManager _instance;
		// 作成元となるGameObject
		public GameObject SpreadBodyGameObject;
		// 親子関係をすっきりさせるために親を指定
		public Transform SpreadBodyParent;

		/// <summary>
		/// The pool grows when no inactive object is free and is never shrunk.
		/// </summary>
		List<GameObject> pooledSpreadBodyObjects = new List<GameObject>();

		// 扇の形式を固定しない為に、X軸タイプを定義
		float[][] RotationsX = new float[13][] {
			new float[] {180, 360},
			new float[] {90, 270},new float[] {90, 270, 360},
			new float[] {90, 270, 360},new float[] {90, 180, 270, 360},
			new float[] {90, 180, 270, 360},new float[] {90, 180, 270, 360, 45},
			new float[] {90, 180, 270, 360, 45},new float[] {90, 180, 270, 360, 45, 225},
			new float[] {90, 180, 270, 360, 45, 225},new float[] {90, 180, 270, 360, 45, 225, 315},
			new float[] {90, 180, 270, 360, 45, 225, 315},new float[] {90, 180, 270, 360, 45, 225, 315, 135},
		};

		/// <summary>
		/// Row n serves collision number n+2. Both tables hold 2,2,3,3,…,7,7,8 angles per row, so
		/// collision 2 yields two bodies and collision 14 (row 12) yields eight.
		/// </summary>
		float[][] RotationsY = new float[13][] {
			new float[] {90, 270},
			new float[] {180, 360},
			new float[] {90, 180, 360},
			new float[] {90, 180, 360},
			new float[] {90, 180, 270, 360},
			new float[] {90, 180, 270, 360},
			new float[] {90, 180, 270, 360, 135},
			new float[] {90, 180, 270, 360, 135},
			new float[] {90, 180, 270, 360, 135, 315},
			new float[] {90, 180, 270, 360, 135, 315},
			new float[] {90, 180, 270, 360, 135, 315, 45},
			new float[] {90, 180, 270, 360, 135, 315, 45},
			new float[] {90, 180, 270, 360, 135, 315, 45, 225},
		};

		float[][] Rotations;		// 使用するRotation

		/// <summary>
		/// Because this is static, every instance shares the count.
		/// </summary>
		static int _spreadBodyCount = 0;

		// 名前をつけとくけど、タグを使わないのと名前が同じだったら外部から触れない
		public static string SPREAD_BODY_GAMEOBJECT_NAME = "SpreadBody";


		public static SpreadBodyManager Instance {
			get {
				_instance = _instance ?? (_instance = GameObject.Find("SpreadBodyManager").GetComponent<SpreadBodyManager>());
				return _instance;
			}
		}
		
		void Start () {
		
		}
		
		void Update () {
		
		}

		// 生成できるSpreadBodyは最大12個なので、最大衝突回数で入れ込む配列を決める
		public void SpreadBody (Vector3 Lpos, int LcollisionNumber) {
			// Capping at 14 keeps the row index at 12 or below. Callers must pass at least 2,
			// since lower values have no row.
			if (LcollisionNumber > 14)
				LcollisionNumber = 14;
			Rotations = GameStatusClass.Stage.RotationType == "x" ? RotationsX : RotationsY;
			// For example, collision 5 on an "x" stage uses row 3, {90, 270, 360}, and so spawns
			// three bodies.
			float[] LAngles = Rotations[LcollisionNumber - 2];
			for (int i = 0; i < LAngles.Length; i++)
			{
				// Each body spawns one unit above the collision point.
				GameObject instance = GetSpreadBody(true, Lpos + Vector3.up);
				instance.transform.GetComponent<SpreadBodyController>().ClitionNumber = LcollisionNumber+1;
				double Lradian = LAngles[i] * Math.PI / 180;

                float Lsin = (float)System.Math.Sin(Lradian);
                float Lcos = (float)System.Math.Cos(Lradian);
				// The angle is measured on the XZ plane from +Z toward +X. 90° gives (1,0,0), 180°
				// gives (0,0,-1) and 360° gives (0,0,1).
				Vector3 targetVec = new Vector3(Lsin, 0f, Lcos);
				instance.transform.GetComponent<SpreadBodyController>().ForwardVector = targetVec;
			}
		}
		
		public int SpreadBodyCount {
			get {
				return _spreadBodyCount;
			}
			set {
				_spreadBodyCount = value;
				if(_spreadBodyCount <= 0){
					// The tween serves only as a 0.5 s delay, since iTweenUpdate does nothing.
					// Each assignment of zero or below starts another delay.
					iTween.ValueTo( this.gameObject, iTween.Hash("from", 0f, "to", 1f, "onupdate", "iTweenUpdate", "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "EndedComboChecker", "oncompletetarget", this.gameObject));
				}
			}
		}

		#region ItweenEventメソッド
		void iTweenUpdate (float value) {
		}

		// コンボが終了した時に実行される
		// 次のターゲットが登場しないにしたいので、取り払われるスプリットオブジェクトがなくなった時に実行する
		void EndedComboChecker(){
			// The count is checked again so that a spread started during the delay keeps the combo
			// going.
			if(_spreadBodyCount <= 0) { 
				GamePieceManager.Instance.EndedCombo();
			}		
		}
		#endregion

		/// <summary>
		/// Reuses the first inactive pooled object, moved to the position and set active or
		/// inactive. Otherwise it instantiates, names, parents and pools a new one.
		/// </summary>
		GameObject GetSpreadBody (bool LisActive, Vector3 Lposition) {

			bool LisSet = false;
			GameObject instance = null;
				
			for (int i = 0; i < pooledSpreadBodyObjects.Count; i++) {
				if (!pooledSpreadBodyObjects[i].activeInHierarchy) {
					instance = pooledSpreadBodyObjects[i];
					instance.transform.position = Lposition;
					instance.SetActive(LisActive);
					LisSet = true;
					break;
				}
			}

			if (!LisSet || instance == null){
				instance = Instantiate(SpreadBodyGameObject, Lposition, Quaternion.Euler(0, 0, 0)) as GameObject;
				instance.name = SPREAD_BODY_GAMEOBJECT_NAME;
				// worldPositionStays true keeps Lposition in world space, as for a reused piece.
				instance.transform.SetParent(SpreadBodyParent, true);
				instance.SetActive(LisActive);
				pooledSpreadBodyObjects.Add(instance);
			}

			return instance;
		}
	}
}

/*
 * Spawns targets at random respawn points, alternating between the right and left lists, from a
 * pool that a coroutine draws on at random intervals. It also replays a "Sprite" animation on a
 * second, fixed pool. Awake places the respawn parent from stage data, sets the spawn interval
 * range to 0.3–1.0 s and builds 15 inactive targets and 7 inactive sprite targets.
 * StartCoroutineTargetCreator and StopCoroutineTargetCreator share one cached enumerator and a
 * running flag, so a restart continues the same loop instead of making a new one. The pools,
 * prefab references, coroutine and timing are static, so they outlive a single instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solleren
{
	public class TargetManager : MonoBehaviour
	{
		public const string TARGET_GAMEOBJECT_NAME = "Target";
		public const string SPRITE_TARGET_GAMEOBJECT_NAME = "SpriteTarget";
		
		static TargetManager _instance;
		[SerializeField] GameObject[] RespawnsRight;
		[SerializeField] GameObject[] RespawnsLeft;
		
		[SerializeField] Transform TargetRespawnParent;
		[SerializeField] Transform TargetParent;
		[SerializeField] Transform SpriteTargetParent;
		public Shader CharacterShader;
		public Shader CharacterUnShadowShader;

		// ターゲットCreateのコルーチンのリファレンス
		static IEnumerator _targetCreaterRoutine;
		// 一つのレーンに登場することの出来るターゲットの最大数(実質1)
		const int _onePlayeeCreateMax = 1;

		/// <summary>
		/// These defaults are overwritten by Awake, which sets 0.3 and 1.0.
		/// </summary>
		static float respawnFromTime = 0.1f;
		static float respawnToTime = 1.0f;

		// ターゲットの速度
		public static float[]_TargetSpeed = new float[]{3.5f,7.0f};

		static GameObject _targetGameObject; // タグごとに変わるので、プロパティに対応する
		static GameObject _spriteTargetGameObject; // タグごとに変わるので、プロパティに対応する

		/// <summary>
		/// This is flipped before each placement, with 0 meaning right and 1 meaning left. Starting
		/// from 0, the first placement goes left.
		/// </summary>
		int RightLeftAlt = 0;

		static bool isEnemyCreaterRoutineRunning = false;

		static List<GameObject> pooledTargetObjects = new List<GameObject>();
		static List<GameObject> pooledSpriteTargetObjects = new List<GameObject>();

		/// <summary>
		/// Index of the next sprite target to replay. It wraps to 0 after the last pool entry.
		/// </summary>
		static int poolNum = 0;
		public static TargetManager Instance{
			get{
				_instance = _instance ?? (_instance = GameObject.Find("TargetManager").GetComponent<TargetManager>());
				return _instance;
			}
		}

		private void Awake(){
			SetPosition ();
			RespawnFromTime = 0.3f;
			RespawnToTime = 1.0f;
			InitTargets ();
		}

		// コルーチンのプロパティ
		private static IEnumerator targetCreaterRoutine {
			get {
				// The enumerator is created once from Instance and then cached, so Stop and Start
				// act on the same loop object.
				_targetCreaterRoutine = _targetCreaterRoutine ?? (_targetCreaterRoutine = Instance.TargetCreator ());
				return _targetCreaterRoutine;
			}
		}
		
		public GameObject TargetGameObject {
			get {
				// The prefab is loaded once and held statically. A different TargetTag takes
				// effect only after the setter replaces or clears it.
				if(_targetGameObject == null) _targetGameObject = LoadData.LoadTargetGameObject(GameStatusClass.Stage.TargetTag);
				return _targetGameObject;
			}
			set {
				_targetGameObject = value;
			}
		}

		public GameObject SpriteTargetGameObject {
			get {
				if(_spriteTargetGameObject == null) _spriteTargetGameObject = LoadData.LoadSpriteTargetGameObject(GameStatusClass.Stage.TargetTag);
				return _spriteTargetGameObject;
			}
			set {
				_spriteTargetGameObject = value;
			}
		}

		public float RespawnFromTime {
			get {
				return respawnFromTime;
			}
			set {
				respawnFromTime = value;
			}
		}

		public float RespawnToTime {
			get {
				return respawnToTime;
			}
			set {
				respawnToTime = value;
			}
		}
		
#region InitInstances
		// ステージ情報からポジションをゲット
		public void SetPosition () {
			TargetRespawnParent.localPosition = GameStatusClass.Stage.Position;

			// Stages with rotation "x" keep zero rotation. All other stages turn the respawn
			// parent 90° about Y.
			if (GameStatusClass.Stage.RotationType == "x") {
				TargetRespawnParent.eulerAngles = Vector3.zero;
			} else {
				TargetRespawnParent.eulerAngles = Vector3.up * 90;
			}
		}

		// キャラクターを全てリスタートする
		public void InitTargets () {
			foreach (Transform child in TargetParent)
				Destroy(child.gameObject);
			
			// The list is replaced rather than cleared, so no target that is being destroyed can
			// be drawn from the pool.
			pooledTargetObjects = new List<GameObject>();
			// With a per-lane maximum of 1, this builds 15 inactive targets.
			for (int i = 0; i < _onePlayeeCreateMax * 15; i ++) {
				InstantiateTarget(false);
			}

			InitSpriteTargets ();	// 完成度を確かめるためのターゲット群
		}

		void InitSpriteTargets () {
			foreach (Transform child in SpriteTargetParent)
				Destroy(child.gameObject);
			
			pooledSpriteTargetObjects = new List<GameObject>();
			// Seven sprite targets, cycled round-robin by BompSpriteTarget.
			for (int i = 0; i < 7; i ++) {
				InstantiateSpriteTarget(false);
			}
		}
#endregion 

		#region コルーチンとランニングスイッチ
		// ターゲットを作り出すコルーチンを起動
		public void StartCoroutineTargetCreator () {
			// The flag keeps repeated calls from starting the same enumerator twice.
			if (!isEnemyCreaterRoutineRunning) {
				StartCoroutine(targetCreaterRoutine);
				isEnemyCreaterRoutineRunning = true;
			}
		}
		// ターゲットを作り出すコルーチンを止める
		public void StopCoroutineTargetCreator () {
			if (isEnemyCreaterRoutineRunning) {
				StopCoroutine(targetCreaterRoutine);
				isEnemyCreaterRoutineRunning = false;
				// Hiding the active targets returns them all to the pool for the next run.
				for (int i = 0; i < pooledTargetObjects.Count; i++) {
					if (pooledTargetObjects[i].activeInHierarchy) 
						pooledTargetObjects[i].SetActive(false);
				}
			}
		}
		#endregion

		//　プール制で「ターゲット」を作り出す関数
		IEnumerator TargetCreator () {
			while(true) {
				bool LisSet = false;
				// The first inactive target is reused at a random point on the current side. Only
				// the point's Y rotation is kept.
				for (int i = 0; i < pooledTargetObjects.Count; i++) {
					if (!pooledTargetObjects[i].activeInHierarchy) {
						RightLeftAlt = RightLeftAlt == 0 ? 1 : 0;
						GameObject[] LRespawns = RightLeftAlt == 0 ? RespawnsRight : RespawnsLeft;
						int LLRespawnPosNumber = Random.Range(0, LRespawns.Length);
						pooledTargetObjects[i].transform.position = LRespawns[LLRespawnPosNumber].transform.position;
						pooledTargetObjects[i].transform.rotation = Quaternion.Euler(
							0
							, LRespawns[LLRespawnPosNumber].transform.eulerAngles.y
							, 0);
						pooledTargetObjects[i].SetActive(true);
						LisSet = true;
						break;
					}
				}

				// When every target is active, the pool grows by one, already placed and active.
				if (!LisSet) 
					InstantiateTarget(true);			

				// Waits a random time between RespawnFromTime and RespawnToTime, for example
				// anywhere from 0.3 to 1.0 s after Awake.
				float LLwaiteRandomSec = Random.Range(RespawnFromTime, RespawnToTime);
				yield return new WaitForSeconds(LLwaiteRandomSec);
			}
		}

		GameObject InstantiateTarget (bool LisActive) {
			
			// This toggles the same side flag, so the initial pool fill also alternates between
			// sides.
			RightLeftAlt = RightLeftAlt == 0 ? 1 : 0;
			GameObject[] LRespawns = RightLeftAlt == 0 ? RespawnsRight : RespawnsLeft;
			int LLRespawnPosNumber = Random.Range(0, LRespawns.Length);
			GameObject instance = Instantiate(TargetGameObject, LRespawns[LLRespawnPosNumber].transform.position, Quaternion.Euler(0, LRespawns[LLRespawnPosNumber].transform.eulerAngles.y, 0)) as GameObject;
			instance.name = TARGET_GAMEOBJECT_NAME;
			instance.transform.localScale = Vector3.one * 2.5f;
			instance.SetActive(LisActive);
			// With worldPositionStays false, the respawn position given to Instantiate becomes the
			// local position under TargetParent.
			instance.transform.SetParent(TargetParent, false);
			pooledTargetObjects.Add(instance);
			return instance;
		}

		GameObject InstantiateSpriteTarget (bool LisActive) {
			
			// The spawn position does not matter, because BompSpriteTarget overwrites the local
			// transform before each use.
			GameObject instance = Instantiate(SpriteTargetGameObject, transform.position, Quaternion.identity) as GameObject;
			instance.name = SPRITE_TARGET_GAMEOBJECT_NAME;
			instance.transform.localScale = Vector3.one * 2.5f;
			instance.SetActive(LisActive);
			instance.transform.SetParent(SpriteTargetParent, false);
			pooledSpriteTargetObjects.Add(instance);
			return instance;
		}

		public void BompSpriteTarget(Transform LParentTransform){
			// Takes entries round-robin, so with 7 entries the eighth call reuses the first even
			// if it is still animating.
			GameObject instance = pooledSpriteTargetObjects [poolNum];
			// initialize position and scale
			instance.transform.localPosition = LParentTransform.localPosition;
			instance.transform.localScale = LParentTransform.localScale;
			instance.transform.localRotation = LParentTransform.localRotation;
			// The animator is reset before activation, then Play starts "Sprite" on layer 0 from
			// time 0.
			instance.transform.GetComponent<Animator> ().SetTime (0);
			instance.SetActive (true);
			instance.transform.GetComponent<Animator> ().Play ("Sprite", 0, 0f);
			poolNum++;
			if (pooledSpriteTargetObjects.Count == poolNum)
				poolNum = 0;
		}
	}
}

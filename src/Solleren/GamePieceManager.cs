/*
 * Places dropped pieces at a position and reuses them through a pool of inactive copies.
 * DropPieces places a coin and a soul attack ball each time and adds a crystal with probability
 * CrystalDropRate. ActivatePiece takes an inactive pooled copy with the prefab's name or
 * instantiates a new one under PieceParent, then positions and activates it. A copy becomes
 * reusable again as soon as anything deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// ホームステージの相手と、ターゲットが落とすコイン・クリスタル・ソウルボール
	/// </summary>
	public class GamePieceManager : MonoBehaviour {
		private static GamePieceManager _instance;

		/// <summary>
		/// ホームステージに立つ相手
		/// </summary>
		public GameObject Opponent;
		/// <summary>
		/// ストーリー分岐のもう一つの選択肢のモデル
		/// </summary>
		public GameObject OwnInsanityGameObject;

		[SerializeField] private GameObject DropCoinGameObject;
		[SerializeField] private GameObject DropCrystalGameObject;
		[SerializeField] private GameObject SoulAttackBallGameObject;
		[SerializeField] private Transform PieceParent;
		/// <summary>
		/// クリスタルが落ちる確率
		/// </summary>
		[SerializeField][Range(0f, 1f)] private float CrystalDropRate = 0.1f;

		private List<GameObject> pooledPieceObjects = new List<GameObject>();

		public static GamePieceManager Instance {
			get {
				_instance = _instance ?? (_instance = GameObject.Find("GamePieceManager").GetComponent<GamePieceManager>());
				return _instance;
			}
		}

		/// <summary>
		/// コンボ終了でフィーバーゲージが1回復する
		/// </summary>
		public void EndedCombo() {
			GameStatusClass.FeverValue += 1;
		}

		public void DropPieces(Vector3 position) {
			ActivatePiece(DropCoinGameObject, position);
			ActivatePiece(SoulAttackBallGameObject, position);
			// Float Random.Range includes both ends; at the default 0.1 about one drop in ten adds
			// a crystal, and a rate of 0 never adds one.
			if (Random.Range(0f, 1f) < CrystalDropRate) {
				ActivatePiece(DropCrystalGameObject, position);
			}
		}

		/// <summary>
		/// 非表示のピースを使い回し、なければ生成する。子が飛んだ位置は元に戻す
		/// </summary>
		private void ActivatePiece(GameObject piece, Vector3 position) {
			// Name matching works because new copies are renamed to the prefab's name below;
			// active copies are in use and are skipped.
			GameObject instance = pooledPieceObjects.Find(pooled => pooled.name == piece.name && !pooled.activeSelf);
			if (instance == null) {
				instance = Instantiate(piece) as GameObject;
				instance.name = piece.name;
				instance.SetActive(false);
				instance.transform.SetParent(PieceParent, false);
				pooledPieceObjects.Add(instance);
			}
			instance.transform.position = position;
			// The first child is the part that flies off, so its offset is reset; otherwise a
			// reused piece would appear where its last flight ended.
			instance.transform.GetChild(0).localPosition = Vector3.zero;
			instance.SetActive(true);
		}
	}
}

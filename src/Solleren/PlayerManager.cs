/*
 * Keeps the character table and the players waiting at the stage. PlayerDictionary is built once
 * from LoadData.PlayerJson, and ActivePlayerClass picks the entry for GameStatusClass.PlayerTag.
 * InitPlayer destroys every child of PlayerParent, resets the launch count and spawns the waiting
 * player. GoLaunchPlayer marks that player launched and replaces it, reusing a hidden object of
 * the same character if one exists. Every spawned object is named Player_ plus its tag; reuse
 * finds objects by that name, and a changed character is detected by it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// キャラクター一覧と、発射を待つプレイヤーの生成・入れ替え
	/// </summary>
	public class PlayerManager : MonoBehaviour {
		private static PlayerManager _instance;
		private static Dictionary<string, PlayerClass> _playerDictionary;

		/// <summary>
		/// PlayerClass.Scaleで引く表示倍率
		/// </summary>
		public static float[] _CharacterFakeScale = new float[] { 0.8f, 1.0f, 1.2f };
		/// <summary>
		/// PlayerClass.Speedで引く走る速さの倍率
		/// </summary>
		public static float[] _CharacterSpeed = new float[] { 0.8f, 1.0f, 1.2f };

		/// <summary>
		/// ステージ位置からの待機位置と向き
		/// </summary>
		public static Vector3 ResponePosiPlus = new Vector3(-4f, 0f, -14f);
		public static Vector3 ResponeRotaPlus = new Vector3(0f, 90f, 0f);
		/// <summary>
		/// ステージ位置からの発射位置と向き
		/// </summary>
		public static Vector3 SetPositionPlus = new Vector3(0f, 0f, -10f);
		public static Vector3 PlayerRotaPlus = Vector3.zero;

		/// <summary>
		/// 残り発射回数
		/// </summary>
		public static int PlayerLaunchAbleCount = 0;

		public Shader CharacterUnShadowShader;

		[SerializeField] private Transform PlayerParent;

		public static PlayerManager Instance {
			get {
				_instance = _instance ?? (_instance = GameObject.Find("PlayerManager").GetComponent<PlayerManager>());
				return _instance;
			}
		}

		/// <summary>
		/// タグで引くキャラクター一覧（JSONの順）
		/// </summary>
		public Dictionary<string, PlayerClass> PlayerDictionary {
			get {
				if (_playerDictionary == null) {
					_playerDictionary = new Dictionary<string, PlayerClass>();
					foreach (JsonNode json in LoadData.PlayerJson) {
						PlayerClass player = new PlayerClass(json);
						// Dictionary.Add throws if a tag repeats in the player JSON.
						_playerDictionary.Add(player.Tag, player);
					}
				}
				return _playerDictionary;
			}
		}

		public PlayerClass ActivePlayerClass {
			// Throws KeyNotFoundException when the saved player tag is missing from the table.
			get { return PlayerDictionary[GameStatusClass.PlayerTag]; }
		}

		private PlayerController activePlayerController;

		/// <summary>
		/// 発射を待っているプレイヤー。図鑑でキャラクターが替わっていれば、替えたキャラクターを出し直す
		/// </summary>
		public PlayerController ActivePlayerController {
			get {
				// A name that differs from PlayerName means the selected character changed since
				// this object spawned. A null controller is returned as is, not created.
				if (activePlayerController != null && activePlayerController.name != PlayerName) {
					Destroy(activePlayerController.gameObject);
					activePlayerController = CreatePlayer();
				}
				return activePlayerController;
			}
			private set { activePlayerController = value; }
		}

		public void InitPlayer() {
			RemovePlayerChildren();
			PlayerLaunchAbleCount = GameStatusClass.LaunchMaxCount;
			ActivePlayerController = CreatePlayer();
			// 会話などで動いたカメラをホームの位置へ戻す
			CameraManager.Instance.InitHomeGameCameraPosition();
		}

		/// <summary>
		/// 待機中のプレイヤーを走らせ、次のプレイヤーを待機位置に出す。
		/// 攻撃を終えて非表示になった同じキャラクターを使い回し、いなければ生成する。フィーバー中は両手に武器を持つ
		/// </summary>
		public void GoLaunchPlayer() {
			ActivePlayerController.IsLaunch = true;
			// Only an inactive child with the current character's name is reused, so hidden
			// objects of other characters stay where they are.
			ActivePlayerController = ReusePlayer() ?? CreatePlayer();
			ActivePlayerController.SetWeapon(GameManager.Instance.ActiveEventType == GameEventType.FEVER ? WeaponHandType.BOTH : WeaponHandType.RIGHT);
		}

		private PlayerController ReusePlayer() {
			foreach (Transform child in PlayerParent) {
				// Inactive children are earlier players that finished and were hidden; active
				// ones, waiting or running, are skipped.
				if (child.name == PlayerName && !child.gameObject.activeSelf) {
					child.gameObject.SetActive(true);
					return child.GetComponent<PlayerController>();
				}
			}
			return null;
		}

		public void SetPlayerLunchRotate(float LRotate) {
			// Replaces the rotation with PlayerRotaPlus plus a yaw of LRotate around world up.
			// Example: LRotate 30 gives euler angles (0, 30, 0).
			ActivePlayerController.transform.eulerAngles = PlayerRotaPlus + Vector3.up * LRotate;
		}

		public void RemovePlayerChildren() {
			foreach (Transform child in PlayerParent) {
				Destroy(child.gameObject);
			}
		}

		private string PlayerName {
			get { return "Player_" + ActivePlayerClass.Tag; }
		}

		private PlayerController CreatePlayer() {
			// Spawns at the stage position plus ResponePosiPlus, so a stage at the origin gives
			// (-4, 0, -14). SetParent with false then keeps those values as the local position
			// under PlayerParent.
			GameObject player = Instantiate(ActivePlayerClass.PlayerGameObject, GameStatusClass.Stage.Position + ResponePosiPlus, Quaternion.Euler(ResponeRotaPlus)) as GameObject;
			player.name = PlayerName;
			// Scale indexes a three-entry table, so only 0 to 2 are valid. Scale 2 draws the
			// character at 1.2 times its size.
			player.transform.localScale = Vector3.one * _CharacterFakeScale[ActivePlayerClass.Scale];
			player.transform.SetParent(PlayerParent, false);
			player.GetComponent<PlayerController>().SetWeapon(WeaponHandType.RIGHT);
			return player.GetComponent<PlayerController>();
		}
	}
}

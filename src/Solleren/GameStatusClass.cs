using UnityEngine;

namespace Solleren {
	/// <summary>
	/// ゲーム進行状況（セーブ値はOneTimeClass同様PlayerPrefsの文字列）
	/// </summary>
	public static class GameStatusClass {
		private const string KEY_STAGE_NUMBER = "GSStage";
		private const string KEY_COIN_COUNT = "GSCoin";
		private const string KEY_CLEAR_COUNT = "GSClear";
		private const string KEY_PLAYER_TAG = "GSPlayer";
		private const string KEY_ATTACK_LEVEL = "GSAtkLv";
		private const string KEY_COIN_DROP_LEVEL = "GSCoinLv";
		private const string KEY_LAUNCH_LEVEL = "GSLaunchLv";

		/// <summary>
		/// フィーバーゲージの満タン値
		/// </summary>
		public const float FEVER_MAX = 400f;

		/// <summary>
		/// フィーバーゲージが1回復する秒数（ダイアログの1ポイント0.1125分と同じ）
		/// </summary>
		public const float FeverCureOnSecond = 6.75f;

		private static StageClass _stage;
		private static float _feverValue;

		public static int StageNumber {
			get { return int.Parse(PlayerPrefs.GetString(KEY_STAGE_NUMBER, "1")); }
			set {
				PlayerPrefs.SetString(KEY_STAGE_NUMBER, value.ToString());
				_stage = null;
			}
		}

		public static StageClass Stage {
			get { return _stage ?? (_stage = new StageClass(LoadData.StageJson[StageNumber.ToString()])); }
		}

		public static float CoinCount {
			get { return float.Parse(PlayerPrefs.GetString(KEY_COIN_COUNT, "0")); }
			set { PlayerPrefs.SetString(KEY_COIN_COUNT, value.ToString()); }
		}

		/// <summary>
		/// 全ステージクリア回数
		/// </summary>
		public static int ClearCount {
			get { return int.Parse(PlayerPrefs.GetString(KEY_CLEAR_COUNT, "0")); }
			set { PlayerPrefs.SetString(KEY_CLEAR_COUNT, value.ToString()); }
		}

		/// <summary>
		/// 使用キャラクターのタグ（初期値は最初のdefaultキャラクター）
		/// </summary>
		public static string PlayerTag {
			get {
				if (!PlayerPrefs.HasKey(KEY_PLAYER_TAG)) {
					foreach (JsonNode player in LoadData.PlayerJson) {
						if (player["dropType"].Get<string>() == "default") {
							return player["tag"].Get<string>();
						}
					}
				}
				return PlayerPrefs.GetString(KEY_PLAYER_TAG);
			}
			set { PlayerPrefs.SetString(KEY_PLAYER_TAG, value); }
		}

		public static int AttackLevel {
			get { return int.Parse(PlayerPrefs.GetString(KEY_ATTACK_LEVEL, "0")); }
			set { PlayerPrefs.SetString(KEY_ATTACK_LEVEL, value.ToString()); }
		}

		public static int CoinDropLevel {
			get { return int.Parse(PlayerPrefs.GetString(KEY_COIN_DROP_LEVEL, "0")); }
			set { PlayerPrefs.SetString(KEY_COIN_DROP_LEVEL, value.ToString()); }
		}

		public static int LaunchLevel {
			get { return int.Parse(PlayerPrefs.GetString(KEY_LAUNCH_LEVEL, "0")); }
			set { PlayerPrefs.SetString(KEY_LAUNCH_LEVEL, value.ToString()); }
		}

		/// <summary>
		/// 攻撃力（ソウルポイントの加算値）
		/// </summary>
		public static int AttackPower {
			get { return LevelValue("attackPower", "levelPower", AttackLevel); }
		}

		/// <summary>
		/// コイン単価
		/// </summary>
		public static int CoinDropCount {
			get { return LevelValue("dropCoin", "levelCount", CoinDropLevel); }
		}

		/// <summary>
		/// 発射回数の上限
		/// </summary>
		public static int LaunchMaxCount {
			get { return LevelValue("launchMaxCount", "levelCount", LaunchLevel); }
		}

		/// <summary>
		/// フィーバーゲージ（0～400）
		/// </summary>
		public static float FeverValue {
			get { return _feverValue; }
			set { _feverValue = Mathf.Clamp(value, 0f, FEVER_MAX); }
		}

		/// <summary>
		/// ストア表のレベルの値。レベル0はdefault
		/// </summary>
		private static int LevelValue(string storeKey, string tableKey, int level) {
			JsonNode json = LoadData.StoreJson[storeKey];
			return int.Parse(level == 0 ? json["default"].Get<string>() : json[tableKey][level.ToString()].Get<string>());
		}
	}

	/// <summary>
	/// ステージ情報
	/// </summary>
	public class StageClass {
		public StageClass(JsonNode json) {
			Number = int.Parse(json["number"].Get<string>());
			NumberName = json["numberName"].Get<string>();
			TargetName = json["targetName"].Get<string>();
			TargetTag = json["targetTag"].Get<string>();
			Position = LoadData.ToVector3(json["position"]);
			RotationType = json["rotationType"].Get<string>();
			GrantCoin = int.Parse(json["grantCoin"].Get<string>());
			GrantCrystal = int.Parse(json["grantCrystal"].Get<string>());
			SoulPoint = int.Parse(json["soulPoint"].Get<string>());
		}

		public int Number {get; set;}

		public string NumberName {get; set;}

		public string TargetName {get; set;}

		public string TargetTag {get; set;}

		public Vector3 Position {get; set;}

		/// <summary>
		/// "x" か、それ以外（y軸90度回転の配置）
		/// </summary>
		public string RotationType {get; set;}

		public int GrantCoin {get; set;}

		public int GrantCrystal {get; set;}

		/// <summary>
		/// クリアに必要なソウルポイント
		/// </summary>
		public int SoulPoint {get; set;}
	}
}

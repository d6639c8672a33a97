/*
 * Holds one combo challenge read from a JSON node, with its cleared and reward-received flags
 * mirrored in PlayerPrefs. The constructor copies the text fields, parses the numeric ones from
 * strings, and then loads both flags from PlayerPrefs under SaveKey plus "CL" or "GT". Setting
 * either flag writes it straight back, so SaveKey must be assigned before the flags, which the
 * constructor's order ensures.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// コンボ挑戦クラス
	/// </summary>
	public class ComboMission {
		public ComboMission(JsonNode json) {
			SaveKey = json["saveKey"].Get<string>();
			// The JSON keys must match the data exactly as spelled here; int.Parse throws if the
			// stored string is not an integer.
			NodeNumber = int.Parse(json["nodeNomber"].Get<string>());
			MissionDescription = json["missionDescription"].Get<string>();
			PresentDescription = json["pressentDescriptoin"].Get<string>();
			PresentTag = json["pressentTag"].Get<string>();
			PresentAmount = int.Parse(json["pressentAmount"].Get<string>());
			Record = int.Parse(json["record"].Get<string>());
			// Assigning through the property also writes the flag back, so construction re-saves
			// it, as "False" when the key was absent.
			IsCleared = bool.Parse(PlayerPrefs.GetString(SaveKey + "CL", "false"));
			IsGat = bool.Parse(PlayerPrefs.GetString(SaveKey + "GT", "false"));
		}

		/// <summary>
		/// キー
		/// </summary>
		public string SaveKey {get; set;}

		/// <summary>
		/// ノード番号
		/// </summary>
		public int NodeNumber {get; set;}

		/// <summary>
		/// 達成難易度
		/// </summary>
		public string MissionDescription {get; set;}

		/// <summary>
		/// ごほうび
		/// </summary>
		public string PresentDescription {get; set;}

		/// <summary>
		/// プレイヤープリファレンスタグ
		/// </summary>
		public string PresentTag {get; set;}

		/// <summary>
		/// ごほうび数
		/// </summary>
		public int PresentAmount {get; set;}

		/// <summary>
		/// 記録
		/// </summary>
		public int Record {get; set;}
		
		/// <summary>
		/// クリア済みか
		/// </summary>
		private bool _isCleared;
		public bool IsCleared {
			get {
				return this._isCleared;
			}
			set {
				this._isCleared = value;
				// bool.ToString gives "True"/"False", which bool.Parse reads back
				// case-insensitively.
				PlayerPrefs.SetString(this.SaveKey + "CL", value.ToString());
			}
		}
		
		/// <summary>
		/// ごほうび受け取り済みか
		/// </summary>
		private bool _isGat;
		public bool IsGat {
			get {
				return this._isGat;
			}
			set {
				this._isGat = value;
				PlayerPrefs.SetString(this.SaveKey + "GT", value.ToString());
			}
		}
	}
}

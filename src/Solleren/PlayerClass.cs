/*
 * Holds one character's data read from a JSON object. Numeric fields arrive as strings and go
 * through int.Parse, so a missing key or a non-numeric value throws. Ownership is not kept in the
 * object; it lives in PlayerPrefs under PLHave plus the tag. A character with nothing saved counts
 * as owned only when its drop type is default.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// キャラクター情報
	/// </summary>
	public class PlayerClass {
		private const string KEY_IS_HAVE = "PLHave";

		public PlayerClass(JsonNode json) {
			Tag = json["tag"].Get<string>();
			Name = json["name"].Get<string>();
			StarCount = int.Parse(json["starCount"].Get<string>());
			DropType = json["dropType"].Get<string>();
			Scale = int.Parse(json["scale"].Get<string>());
			Speed = int.Parse(json["speed"].Get<string>());
			SpecialType = json["specialType"].Get<string>();
			SpecialNumber = int.Parse(json["specialNumber"].Get<string>());
		}

		public string Tag {get; set;}

		public string Name {get; set;}

		/// <summary>
		/// レア度
		/// </summary>
		public int StarCount {get; set;}

		/// <summary>
		/// 入手方法（default / gacha / mission）
		/// </summary>
		public string DropType {get; set;}

		/// <summary>
		/// PlayerManager._CharacterFakeScaleの添字
		/// </summary>
		public int Scale {get; set;}

		/// <summary>
		/// PlayerManager._CharacterSpeedの添字
		/// </summary>
		public int Speed {get; set;}

		/// <summary>
		/// 特殊能力（none / rush / sprite）
		/// </summary>
		public string SpecialType {get; set;}

		public int SpecialNumber {get; set;}

		/// <summary>
		/// 所持しているか（defaultキャラクターは最初から所持）
		/// </summary>
		public bool IsHave {
			// bool.Parse reads the True or False text that the setter writes. Example: tag cat
			// with nothing saved and DropType gacha gives false.
			get { return bool.Parse(PlayerPrefs.GetString(KEY_IS_HAVE + Tag, (DropType == "default").ToString())); }
			set { PlayerPrefs.SetString(KEY_IS_HAVE + Tag, value.ToString()); }
		}

		public GameObject PlayerGameObject {
			get { return LoadData.LoadPlayerGameObject(Tag); }
		}
	}
}

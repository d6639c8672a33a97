using System.IO;
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// Resources配下のデータ読み込み（JSONは一度だけ解析する）
	/// </summary>
	public static class LoadData {
		private static JsonNode _storeJson;
		private static JsonNode _stageJson;
		private static JsonNode _stageTalkJson;
		private static JsonNode _prologueJson;
		private static JsonNode _playerJson;
		private static JsonNode _missionJson;

		public static JsonNode StoreJson {
			get { return _storeJson ?? (_storeJson = LoadJson("Store")); }
		}

		public static JsonNode StageJson {
			get { return _stageJson ?? (_stageJson = LoadJson("Stage")); }
		}

		public static JsonNode StageTalkJson {
			get { return _stageTalkJson ?? (_stageTalkJson = LoadJson("StageTalk")); }
		}

		public static JsonNode PrologueJson {
			get { return _prologueJson ?? (_prologueJson = LoadJson("Prologue")); }
		}

		public static JsonNode PlayerJson {
			get { return _playerJson ?? (_playerJson = LoadJson("Player")); }
		}

		public static JsonNode MissionJson {
			get { return _missionJson ?? (_missionJson = LoadJson("Mission")); }
		}

		private static JsonNode LoadJson(string name) {
			return JsonNode.Parse(Resources.Load<TextAsset>("Json/" + name).text);
		}

		public static GameObject LoadTargetGameObject(string tag) {
			return Resources.Load<GameObject>("Target/" + tag);
		}

		public static GameObject LoadSpriteTargetGameObject(string tag) {
			return Resources.Load<GameObject>("SpriteTarget/" + tag);
		}

		public static Sprite LoadCharacterSprite(string tag) {
			return Resources.Load<Sprite>("CharacterSprite/" + tag);
		}

		public static GameObject LoadPlayerGameObject(string tag) {
			return Resources.Load<GameObject>("Player/" + tag);
		}

		/// <summary>
		/// シェア画像のバイト列。ネイティブ側が読めるようにShareFileへも書き出す
		/// </summary>
		public static byte[] LoadShareSpriteByte() {
			byte[] bytes = Resources.Load<TextAsset>("ShareImage").bytes;
			File.WriteAllBytes(UtilityManager.Instance.ShareFile, bytes);
			return bytes;
		}

		/// <summary>
		/// "r,g,b,a" の文字列を色へ
		/// </summary>
		public static Color ToColor(JsonNode json) {
			string[] values = json.Get<string>().Split(',');
			return new Color(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2]), float.Parse(values[3]));
		}

		/// <summary>
		/// "x,y" または "x,y,z" の文字列をベクトルへ
		/// </summary>
		public static Vector3 ToVector3(JsonNode json) {
			string[] values = json.Get<string>().Split(',');
			return new Vector3(float.Parse(values[0]), float.Parse(values[1]), values.Length > 2 ? float.Parse(values[2]) : 0f);
		}
	}
}

/*
 * Keeps one mission table per run and marks missions cleared from game progress. The table is
 * built from LoadData.MissionJson on first use and is shared through a static field. Each Check
 * method feeds one list a single progress value: the stage number, the total clear count, or the
 * number of owned characters counted from PlayerManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solleren {
	public class MissionManager : MonoBehaviour {
		private static MissionManager _instance;
		/// <summary>
		/// Static, so every MissionManager reads the same parsed table and the JSON is parsed only
		/// once.
		/// </summary>
		private static Mission _mission;

		public static MissionManager Instance {
			get {
				_instance = _instance ?? (_instance = GameObject.Find("MissionManager").GetComponent<MissionManager>());
				return _instance;
			}
		}

		public Mission Mission {
			get { return _mission ?? (_mission = new Mission(LoadData.MissionJson)); }
		}

		/// <summary>
		/// ステージ到達ミッション
		/// </summary>
		public void CheckClearMission() {
			Mission.Check(Mission.StageMissionList, GameStatusClass.StageNumber);
		}

		/// <summary>
		/// 全クリア回数ミッション
		/// </summary>
		public void CheckClearSituation() {
			Mission.Check(Mission.SituationMissionList, GameStatusClass.ClearCount);
		}

		/// <summary>
		/// キャラクター収集ミッション
		/// </summary>
		public void CheckCompleteMission() {
			int haveCount = 0;
			foreach (PlayerClass player in PlayerManager.Instance.PlayerDictionary.Values) {
				if (player.IsHave) {
					haveCount++;
				}
			}
			// Example: with five characters owned, every uncleared collection mission whose Record
			// is 5 or less becomes cleared.
			Mission.Check(Mission.CompleteMissionList, haveCount);
		}
	}

	/// <summary>
	/// ミッション一覧（saveKeyで引けるComboMission）
	/// </summary>
	public class Mission {
		public Mission(JsonNode json) {
			NormalMissionDictionary = new Dictionary<string, ComboMission>();
			StageMissionList = Add(json["stage"]);
			SituationMissionList = Add(json["situation"]);
			CompleteMissionList = Add(json["complete"]);
			// Review missions go only into NormalMissionDictionary, so no Check list ever clears
			// them.
			Add(json["review"]);
		}

		public Dictionary<string, ComboMission> NormalMissionDictionary {get; private set;}

		public List<ComboMission> StageMissionList {get; private set;}

		public List<ComboMission> SituationMissionList {get; private set;}

		public List<ComboMission> CompleteMissionList {get; private set;}

		/// <summary>
		/// 記録が現在値以下になった未クリアのミッションをクリアにする
		/// </summary>
		public void Check(List<ComboMission> missions, int value) {
			foreach (ComboMission mission in missions) {
				// Record is a threshold: with value 10, missions with Record 5 or 10 clear and one
				// with 11 stays open. Check only sets IsCleared to true, never back to false.
				if (!mission.IsCleared && mission.Record <= value) {
					mission.IsCleared = true;
				}
			}
		}

		private List<ComboMission> Add(JsonNode json) {
			List<ComboMission> missions = new List<ComboMission>();
			foreach (JsonNode missionJson in json) {
				ComboMission mission = new ComboMission(missionJson);
				// Dictionary.Add throws ArgumentException when a save key repeats in any group, so
				// keys must be unique across the whole file.
				NormalMissionDictionary.Add(mission.SaveKey, mission);
				missions.Add(mission);
			}
			return missions;
		}
	}
}

/*
 * Builds the mission list screen and hands out rewards. CustomStart empties NodeParent, copies
 * every mission from MissionManager's dictionary, sorts the copies by NodeNumber and clones
 * MissionNode for each one. A row's receive button is enabled only when the mission is cleared and
 * its reward is not yet taken. Pressing the button marks the reward taken, then either adds
 * crystals or grants the character named by PresentTag. The dialog text or character is stored in
 * static fields before the matching dialog event starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

namespace Solleren {
	/// <summary>
	/// ミッション一覧。クリア済みで未受け取りのミッションのごほうびを受け取る
	/// </summary>
	public class MissionUIController : UIControllerBase {
		/// <summary>
		/// ミッションクリアダイアログに表示する内容
		/// </summary>
		public static string MissionDescription;
		/// <summary>
		/// Reward text for the crystal dialog, set just before that event starts.
		/// </summary>
		public static string PressentDescriptoin;
		/// <summary>
		/// 新しい仲間ダイアログに表示するキャラクター
		/// </summary>
		public static PlayerClass NewCharacterClass;

		[SerializeField] private Transform NodeParent;
		/// <summary>
		/// 子0が内容、子1がごほうび、子2が受け取りボタン
		/// </summary>
		[SerializeField] private GameObject MissionNode;

		void Start() {
			CustomStart();
		}

		public void CustomStart() {
			transform.GetChild(0).gameObject.SetActive(true);
			RemoveAllChild(NodeParent);

			List<ComboMission> missions = new List<ComboMission>(MissionManager.Instance.Mission.NormalMissionDictionary.Values);
			// Row order comes from NodeNumber in ascending order, not from dictionary order.
			missions.Sort((a, b) => a.NodeNumber.CompareTo(b.NodeNumber));
			foreach (ComboMission mission in missions) {
				GameObject node = Instantiate(MissionNode) as GameObject;
				node.name = mission.SaveKey;
				node.transform.GetChild(0).GetComponent<Text>().text = mission.MissionDescription;
				node.transform.GetChild(1).GetComponent<Text>().text = mission.PresentDescription;
				Button button = node.transform.GetChild(2).GetComponent<Button>();
				button.interactable = mission.IsCleared && !mission.IsGat;
				// C# gives each foreach pass a fresh variable, so each listener keeps its own
				// row's button and mission.
				button.onClick.AddListener(() => OnClickReceive(button, mission));
				// Passing false keeps the prefab's local layout under NodeParent.
				node.transform.SetParent(NodeParent, false);
				node.SetActive(true);
			}
		}

		private void OnClickReceive(Button button, ComboMission mission) {
			SoundManager.Instance.PlayButtonEffect();
			// Disabling the button first stops a second tap from giving the same reward again.
			button.interactable = false;
			mission.IsGat = true;

			if (mission.PresentTag == "crystal") {
				StoreInventory.GiveItem(CustomPurchaseAssets.CRYSTAL_ITEM_ID, mission.PresentAmount);
				MissionDescription = mission.MissionDescription;
				PressentDescriptoin = mission.PresentDescription;
				GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_MISSION_CRYSTAL);
			} else {
				// Any PresentTag other than crystal must be a key of PlayerDictionary, or the
				// indexer throws KeyNotFoundException.
				NewCharacterClass = PlayerManager.Instance.PlayerDictionary[mission.PresentTag];
				NewCharacterClass.IsHave = true;
				GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_NEW_CHARACTER);
			}
		}

		public void OnClickReturn(Button button) {
			SoundManager.Instance.PlayButtonEffect();
			// The panel closes and the home event starts only in the button animation's completion
			// callback.
			OnAnimClickButton(button, button.gameObject, 1.5f, 1f, () => {
				transform.GetChild(0).gameObject.SetActive(false);
				GameManager.Instance.StartEvent(GameEventType.HOME_GAME);
			});
		}
	}
}

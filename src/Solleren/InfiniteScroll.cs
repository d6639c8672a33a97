using UnityEngine;
using UnityEngine.UI;

namespace Solleren {
	/// <summary>
	/// キャラクター選択の横並びノード
	/// </summary>
	public class InfiniteScroll : MonoBehaviour {
		/// <summary>
		/// 子0にBaseNode（子1が見た目、子2がボタン）を置く
		/// </summary>
		[SerializeField] private Transform NodesParent;

		public void InitHorizontalPlayer3DNodes(Text LCompleteText) {
			GameObject baseNode = NodesParent.GetChild(0).gameObject;
			int haveCount = 0;
			foreach (PlayerClass player in PlayerManager.Instance.PlayerDictionary.Values) {
				GameObject node = Instantiate(baseNode) as GameObject;
				node.name = player.Tag;
				node.transform.SetParent(NodesParent, false);
				node.SetActive(true);
				if (player.IsHave) {
					haveCount++;
					CanvasManager.Instance.Instantiate3dOn2d(player.PlayerGameObject, node.transform.GetChild(1), 100f, Quaternion.Euler(0f, 180f, 0f));
				}
				int number = node.transform.GetSiblingIndex();
				node.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(() => {
					GameManager.Instance.SelectPlayerUIController.ChageMainCharacter(number);
				});
			}
			LCompleteText.text = haveCount + "/" + PlayerManager.Instance.PlayerDictionary.Count;
		}
	}
}

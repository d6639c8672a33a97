/*
 * Switches the scene's sky box through a singleton found on first use; each call writes
 * RenderSettings.skybox, so the latest call decides.
 */
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// 空とガチャステージ
	/// </summary>
	public class EnvironmentManager : MonoBehaviour {
		private static EnvironmentManager _instance;

		public Transform GachaStageCharacterRespawnParent;

		/// <summary>
		/// SkyBoxTypeの順に並べる
		/// </summary>
		[SerializeField] private Material[] SkyBoxes;
		[SerializeField] private Material StageSkyBox;

		public static EnvironmentManager Instance {
			get {
				// The first access finds the object named EnvironmentManager and caches its
				// component, so that object must exist under that exact name.
				_instance = _instance ?? (_instance = GameObject.Find("EnvironmentManager").GetComponent<EnvironmentManager>());
				return _instance;
			}
		}

		void Awake() {
			InitWeather();
		}

		public void SwitchSkyBox(SkyBoxType type) {
			RenderSettings.skybox = SkyBoxes[(int)type];
		}

		/// <summary>
		/// ステージの空に戻す
		/// </summary>
		public void InitWeather() {
			RenderSettings.skybox = StageSkyBox;
		}
	}
}

/*
 * Plays a fever intro, then switches the game into fever mode for a fixed time. Start builds a UI
 * copy of the current player and hides the real one. Half a second later the copy strikes its
 * pose, and the end of the pose starts a black fade. At the fade's midpoint the real player
 * returns and fever either begins or, when the next stage is pending, ends at once. At the fade's
 * end, if fever is still active, targets start spawning and OnCustomFeverEnd is scheduled 20
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
	public class FeverUIController : MonoBehaviour
	{
		[SerializeField]
		private Transform PlayerParent;

		[SerializeField]
		private Transform FeverOppningParent;

		[SerializeField]
		private Transform FeverLightParent;

		/// <summary>
		/// Static, so it holds the copy made by the most recent Start.
		/// </summary>
		private static Animator playerAnim;

		private void Start() 
		{
			FeverLightParent.gameObject.SetActive(false);
			PlayerParent.gameObject.SetActive(false);

			GameObject feverPlayerFakeObject = CanvasManager.Instance.Instantiate3dOn2d(PlayerManager.Instance.PlayerDictionary[GameStatusClass.PlayerTag].PlayerGameObject, PlayerParent, 300f, Quaternion.Euler(11f, 172f, 0f));
			playerAnim = feverPlayerFakeObject.GetComponent<Animator>();
			// AlwaysAnimate keeps the pose playing even when the copy's renderers are not visible.
			playerAnim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
			feverPlayerFakeObject.GetComponent<PlayerController>().SetWeapon(WeaponHandType.NONE);

			GameManager.Instance.StartCoroutine(UtilityManager.Instance.CustomInvoke(OnPlayerSlideIn, 0.5f));

			PlayerManager.Instance.ActivePlayerController.gameObject.SetActive(false);
		}

		private void OnCustomFeverInit()
		{
			Time.timeScale = 1.5f;
			FeverLightParent.gameObject.SetActive(true);
			EnvironmentManager.Instance.SwitchSkyBox(SkyBoxType.BLACK);

			TargetManager.Instance.RespawnFromTime = 0.3f;
			TargetManager.Instance.RespawnToTime = 0.3f;
			PlayerManager.Instance.ActivePlayerController.SetWeapon(WeaponHandType.BOTH);
		}

		public void OnCustomFeverEnd()
		{
			// Both the 20-second timer and the next-stage path call this, and the check makes it
			// do nothing unless the active event is FEVER.
			if (GameManager.Instance.ActiveEventType == GameEventType.FEVER)
			{
				Time.timeScale = 1f;
				TargetManager.Instance.StopCoroutineTargetCreator();
				EnvironmentManager.Instance.InitWeather();

				// Widens the spawn window from the fever setting of 0.3 to 0.3 seconds back to 0.3
				// to 1 second.
				TargetManager.Instance.RespawnFromTime = 0.3f;
				TargetManager.Instance.RespawnToTime = 1f;

				GameManager.Instance.StartEvent(GameEventType.HOME_GAME);
				PlayerManager.Instance.ActivePlayerController.SetWeapon(WeaponHandType.RIGHT);
				playerAnim.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
				Destroy(gameObject);
			}
		}

		private void OnPlayerSlideIn()
		{
			PlayerParent.gameObject.SetActive(true);
			playerAnim.Play("FeverPose", 0, 0f);
		}

		public void OnAnimationFeverPoseComplete()
		{
			UtilityManager.Instance.StartFadeBlackGUIScreen(CanvasManager.MIDDLE_FADE_SPEED, 1f, SetMiddleCleanUI, SetCompleteOnCustomEnable);
		}

		private void SetMiddleCleanUI()
		{
			PlayerManager.Instance.ActivePlayerController.gameObject.SetActive(true);
			FeverOppningParent.gameObject.SetActive(false);

			if (GameManager.Instance.HomeGameUIController.IsNextStage)
			{
				// 町へ戻る
				OnCustomFeverEnd();
			}
			else
			{
				OnCustomFeverInit();
			}
		}

		private void SetCompleteOnCustomEnable()
		{
			if (GameManager.Instance.ActiveEventType == GameEventType.FEVER)
			{
				TargetManager.Instance.StartCoroutineTargetCreator();
				GameManager.Instance.HomeGameUIController.OnVisible();
				GameManager.Instance.StartCoroutine(UtilityManager.Instance.CustomInvoke(() => OnCustomFeverEnd(), 20f));
			}
		}
	}
}

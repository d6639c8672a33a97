/*
 * Shows the gacha reveal of a newly won character. Start disables Next, places a copy of the
 * active player and draws a random unowned gacha character into static fields. Animation and tween
 * callbacks then chain: the old character gives way to a light ball that flies down while the
 * camera chases it, and the new character stands up where it lands. Star effects and animations
 * follow its StarCount, and Next becomes usable once the star text ends. The new-character
 * dialog's callback fades back to the store and destroys the stage objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Solleren
{
	public class GachaUIController : UIControllerBase
	{
		[SerializeField]
		private Button NextButton;

		[SerializeField]
		private Animator UIAnim;

		[SerializeField]
		private Sprite StarSprite;

		private Vector3 m_GachaRespownV3 = Vector3.zero;

		private static GameObject defaultCharacter;
		private static GameObject newCharacter;
		/// <summary>
		/// Its StarCount chooses both the particle effect and animation state names such as
		/// PiecesGachaStar3.
		/// </summary>
		public static PlayerClass NewCharacterClass;

		private void Start()
		{
			NextButton.interactable = false;
			InitCharacterRespawn();
			SelectNewCharacter();
		}

		public void OnClickNext()
		{
			GameManager.Instance.StartEvent(GameEventType.CUSTOM_DIALOG_NEW_CHARACTER);
		}

		public void OnCallBackCharacterDialog()
		{
			UtilityManager.Instance.StartFadeBlackGUIScreen(CanvasManager.FADE_SPEED, 1f, SetMiddleGachaReturnStoreEvent, null);
		}

		public void OnCustomEnable()
		{
			defaultCharacter.transform.GetComponent<Animator>().Play("Henshin", 0, 0f);
		}

		private void InitCharacterRespawn()
		{
			defaultCharacter = Instantiate(PlayerManager.Instance.ActivePlayerClass.PlayerGameObject, this.m_GachaRespownV3, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
			// Scale is 3 times the table entry for the class's Scale; for example, an entry of 0.5
			// gives 1.5.
			defaultCharacter.transform.localScale = Vector3.one * 3f * PlayerManager._CharacterFakeScale[PlayerManager.Instance.ActivePlayerClass.Scale];
			defaultCharacter.transform.GetComponent<PlayerController>().SetWeapon(WeaponHandType.NONE);
			// Passing false keeps the position, rotation and scale set above as local values under
			// the stage parent.
			defaultCharacter.transform.SetParent(EnvironmentManager.Instance.GachaStageCharacterRespawnParent, false);
		}

		public void OnStartUIAnimation()
		{
			UIAnim.Play("HenshinText", 0, 0f);
		}

		private void OnAnimationPiecesGachaStarStart()
		{
			SoundManager.Instance.PlayEffect(EffectType.GACHA_3, true, 1f);

			// A StarCount of 1 or less starts no particle. SetMiddleGachaReturnStoreEvent stops
			// the matching particle using the same branches.
			if (NewCharacterClass.StarCount == 2)
			{
				UtilityManager.Instance.StartParticleSystem(ParticleType.KIRA2_CIRCLE, m_GachaRespownV3 + (Vector3.up * 5.5f), 0f);
			}
			else if (NewCharacterClass.StarCount == 3)
			{
				
				UtilityManager.Instance.StartParticleSystem(ParticleType.KIRA2_DIAMOND, m_GachaRespownV3 + (Vector3.up * 5.5f), 0f);
			}
			else if (NewCharacterClass.StarCount >= 4)
			{
				UtilityManager.Instance.StartParticleSystem(ParticleType.KIRA2_STAR, m_GachaRespownV3 + (Vector3.up * 5.5f), 0f);
			}
		}

		private void OnAnimationPiecesGachaStarComplete()
		{
			NextButton.interactable = false;

			// The state name is built from the count, so a StarCount of 3 plays
			// PiecesGachaTextStar3.
			UIAnim.Play("PiecesGachaTextStar" + NewCharacterClass.StarCount, 0, 0f);
		}

		private void OnAnimationPiecesGachaStarTextStart()
		{
			
		}

		private void OnAnimationPiecesGachaStarTextComplete()
		{
			NextButton.interactable = true;
		}

		public void OnStartLightBallRespawnAnimation()
		{
			UtilityManager.Instance.StartParticleSystem(ParticleType.LIGHT_BALL, m_GachaRespownV3 + (Vector3.up * 100f), 7f);

			Destroy(defaultCharacter);

			CameraManager.Instance.StartGachaChaseLightBallAnimation(ITweenCallBackChaseLightBall);

			UtilityManager.Instance.ITweenParticle(ParticleType.LIGHT_BALL, m_GachaRespownV3, "easeInQuint", 1.5f, 0.3f, OnCallBackCharacterRespawnAnimation);

			GameManager.Instance.StartCoroutine(UtilityManager.Instance.CustomInvoke(Slapstick2, 1.8f));
		}

		private void Slapstick2()
		{
			UtilityManager.Instance.StartParticleSystem(ParticleType.SLAPSTICK2, m_GachaRespownV3 + new Vector3(0, 1, -3), 10f);
		}

		private void ITweenCallBackChaseLightBall()
		{
			UIAnim.Play("PiecesGachaStar" + NewCharacterClass.StarCount, 0, 0f);
		}

		private void OnCallBackCharacterRespawnAnimation()
		{
			SoundManager.Instance.PlayEffect(EffectType.GACHA_2, true, 1f);

			UtilityManager.Instance.StopParticleSystem(ParticleType.LIGHT_BALL);

			// Instantiates from the prefab chosen in SelectNewCharacter and overwrites the static
			// with the new instance, which SetMiddleGachaReturnStoreEvent later destroys.
			newCharacter = Instantiate(newCharacter, m_GachaRespownV3, Quaternion.Euler(0f, 180f, 0f)) as GameObject;
			newCharacter.transform.localScale = Vector3.one * 3f * PlayerManager._CharacterFakeScale[NewCharacterClass.Scale];
			// Without a false argument, the world position from Instantiate is kept rather than
			// being treated as local.
			newCharacter.transform.SetParent(EnvironmentManager.Instance.GachaStageCharacterRespawnParent);
			newCharacter.transform.GetComponent<Animator>().Play("StandUp", 0, 0f);
			newCharacter.transform.GetComponent<PlayerController>().SetWeapon(WeaponHandType.RIGHT);
		}

		private void SetMiddleGachaReturnStoreEvent()
		{
			GameManager.Instance.StartEvent(GameEventType.STORE);

			if (NewCharacterClass.StarCount == 2)
			{
				UtilityManager.Instance.StopParticleSystem(ParticleType.KIRA2_CIRCLE);
			}
			else if (NewCharacterClass.StarCount == 3)
			{
				UtilityManager.Instance.StopParticleSystem(ParticleType.KIRA2_DIAMOND);
			}
			else if (NewCharacterClass.StarCount >= 4)
			{
				UtilityManager.Instance.StopParticleSystem(ParticleType.KIRA2_STAR);
			}

			CameraManager.Instance.InitHomeGameCameraPosition();
			Destroy(newCharacter);
			Destroy(gameObject);
		}

		private void SelectNewCharacter()
		{
			List<string> newCharacterList = new List<string>();

			foreach (PlayerClass playerClass in PlayerManager.Instance.PlayerDictionary.Values)
			{
				// Only characters the player does not own and whose DropType is exactly "gacha"
				// can be drawn.
				if (!playerClass.IsHave && playerClass.DropType == "gacha")
				{
					newCharacterList.Add(playerClass.Tag);
				}
			}

			if (newCharacterList.Count > 0)
			{
				// The upper bound is exclusive, so with 3 candidates the index is 0, 1 or 2.
				int index = Random.Range(0, newCharacterList.Count);
				GachaUIController.NewCharacterClass = PlayerManager.Instance.PlayerDictionary[newCharacterList[index]];
				GachaUIController.newCharacter = NewCharacterClass.PlayerGameObject;
				// Ownership is recorded at draw time, before the reveal plays. With no candidates
				// nothing is assigned, and both statics keep their earlier values, or null if they
				// were never set.
				NewCharacterClass.IsHave = true;
			}
		}
	}
}

/*
 * Runs a store dialog that slides in, offers a one-time crystal bonus and slides out on return.
 * Awake makes its images and text transparent and shows the bonus button only while
 * OneTimeClass.IsClickedBonusButton is false, and Start plays the slide-in.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

namespace Solleren
{
	public class CustomDialogGachaInfoUIController : UIControllerBase
	{
		[SerializeField]
		private Text DescriptionText;

		[SerializeField]
		private Image BackShadowImage;

		[SerializeField]
		private Image FrameImage;

		[SerializeField]
		private Button ReturnButton;

		[SerializeField]
		private Button BonusButton;

		[SerializeField]
		private Animator animator;

		private void Awake()
		{
			BackShadowImage.color = Color.clear;
			FrameImage.color = Color.clear;
			DescriptionText.color = Color.clear;
			ReturnButton.transform.GetComponent<Image>().color = Color.clear;

			BonusButton.interactable = !OneTimeClass.IsClickedBonusButton;
			BonusButton.gameObject.SetActive(!OneTimeClass.IsClickedBonusButton);
		}

		void Start()
		{
			animator.Play("GachaInfoSlideIn", 0, 0f);
		}

		public void OnClickReturn()
		{
			SoundManager.Instance.PlayButtonEffect();
			// The store event and the slide-out run inside the callback given to
			// OnAnimClickButton; the dialog is destroyed only when
			// OnAnimationGachaInfoSlideOutComplete runs.
			OnAnimClickButton(ReturnButton, ReturnButton.gameObject, 1.5f, 0f, delegate 
			{
				GameManager.Instance.StartEvent(GameEventType.STORE);
				animator.Play("GachaInfoSlideOut", 0, 0f);
			}, true);
		}

		public void OnClickBonus(Button button)
		{
			SoundManager.Instance.PlayButtonEffect();

			DialogManager.Instance.SetLabel("OK", "OK", "OK");
			OnAnimClickButton(button, button.gameObject, 1.5f, 0f, delegate
			{
				// The callback ignores its bool, so the 25 crystals are granted and the one-time
				// flag is set however the dialog closes.
				DialogManager.Instance.ShowSubmitDialog("発見！！", "クリスタル25個プレゼント", delegate(bool result)
				{
					// クリスタル25個取得
					StoreInventory.GiveItem("crystal_item_id", 25);

					OneTimeClass.IsClickedBonusButton = true;
					BonusButton.interactable = false;
					BonusButton.gameObject.SetActive(false);

					GameManager.Instance.StoreUIController.RefreshHeaderCrystalText();
				});
			}, true);
		}
		private void OnAnimationGachaInfoSlideInStart()
		{
			
		}
		private void OnAnimationGachaInfoSlideInComplete()
		{
			
		}
		private void OnAnimationGachaInfoSlideOutStart()
		{
			
		}
		private void OnAnimationGachaInfoSlideOutComplete()
		{
			Destroy(gameObject);
		}
	}
}

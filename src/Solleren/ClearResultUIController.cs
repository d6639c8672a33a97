/*
 * Shows the stage-clear result screen and hands control to the next game event once the player
 * continues. Start fills the target model, the reward amounts and the stage name, and runs the
 * mission checks. It then keeps the Next button disabled until a delayed scale tween finishes. The
 * tween's completion handler enables the button and attaches OnSwitchEvent. A click either opens
 * the review dialog or calls OnDefaultEvent, which grants the rewards and picks the next event by
 * stage number.
 */
using System.Collections;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    public class ClearResultUIController : UIControllerBase
    {

        [SerializeField]
        private Transform TargetParent;

        [SerializeField]
        private Text CrystalText;

        [SerializeField]
        private Text CoinText;

        [SerializeField]
        private Text DescriptionText;

        [SerializeField]
        private Button NextButton;

        [SerializeField]
        private GameObject NextButtonGameObj;

        // Use this for initialization
        void Start ()
        {
            // Puts the current target object into the canvas under TargetParent as a 3D model,
            // turned 180 degrees about Y; 110.0f is passed as given.
            CanvasManager.Instance.Instantiate3dOn2d (TargetManager.Instance.TargetGameObject, TargetParent, 110.0f, Quaternion.Euler (0.0f, 180f, 0f));
            // For example, a GrantCrystal of 5 displays "x5"; coins use the same format.
            CrystalText.text = "x" + GameStatusClass.Stage.GrantCrystal.ToString ();
            CoinText.text = "x" + GameStatusClass.Stage.GrantCoin.ToString ();
            DescriptionText.text = GameStatusClass.Stage.NumberName + "\n" + GameStatusClass.Stage.TargetName;

            MissionManager.Instance.CheckClearMission ();
            MissionManager.Instance.CheckClearSituation ();

            // The button starts unclickable, so nothing can be clicked before the fade-in tween
            // ends.
            NextButton.interactable = false;
            // Clears runtime listeners, so the single AddListener in the completion handler leaves
            // exactly one click handler.
            NextButton.onClick.RemoveAllListeners ();
            iTweenNextButtonFadeIn ();
        }

        private void OnSwitchEvent ()
        {
            SoundManager.Instance.PlayButtonEffect ();
            // The lambda runs as the callback of OnAnimClickButton; 1.5f, 0 and true are passed as
            // given.
            OnAnimClickButton (NextButton, NextButton.gameObject, 1.5f, 0, () => {
                

                // The review dialog is started only when mReview is uncleared, the review span is
                // off and the network is Japanese; that branch hides the 3D view and does not call
                // OnDefaultEvent.
                if ( 
                    !MissionManager.Instance.Mission.NormalMissionDictionary["mReview"].IsCleared &&
                    !UtilityManager.Instance.IsAppleReviewSpan && 
                    UtilityManager.Instance.IsJapanNetWork 
                )
                {
                    base.OnInVisible3D ();
                    GameManager.Instance.StartEvent (GameEventType.CUSTOM_DIALOG_REVIEW);
                }else{
                    OnDefaultEvent ();
                }                
            }, true);
        }

        /// <summary>
        /// Grants the rewards, then routes by StageNumber: 9 logs, advances to 10 and starts
        /// STAGE_TALK; 10 to 100 start STORY_PROLOGUE; 101 or more increments ClearCount and starts
        /// the ending.
        /// </summary>
        public void OnDefaultEvent ()
        {
            // クリア報酬付与
            StoreInventory.GiveItem ("crystal_item_id", GameStatusClass.Stage.GrantCrystal);
            // Crystals go through the store inventory, while coins are added straight to the
            // counter.
            GameStatusClass.CoinCount += GameStatusClass.Stage.GrantCoin;

            if (GameStatusClass.StageNumber > 100) {
                // Incremented before the log, so the label carries the new count, e.g. 2 on the
                // second full clear.
                GameStatusClass.ClearCount++;
                GameManager.Instance.StartEvent (GameEventType.ENDING_PROLOUGE);

                GoogleAnalyticsV3.instance.LogEvent (new EventHitBuilder ()
               .SetEventCategory ("ユーザーのGame状況")
               .SetEventAction ("全面クリア")
               .SetEventLabel (GameStatusClass.ClearCount + "週目")
               .SetEventValue (0));
                
            } else if (GameStatusClass.StageNumber >= 10) {
                GameManager.Instance.StartEvent (GameEventType.STORY_PROLOGUE);
            } else {
                GoogleAnalyticsV3.instance.LogEvent (new EventHitBuilder ()
               .SetEventCategory ("ユーザーのGame状況")
               .SetEventAction ("ステージクリア")
               .SetEventLabel (GameStatusClass.Stage.NumberName)
               .SetEventValue (0));
                
                // 次のステージの準備
                GameManager.Instance.UpdateGameStatus (GameStatusClass.StageNumber + 1);
                // The stage status is updated before STAGE_TALK starts, so the talk sees the next
                // stage.
                GameManager.Instance.StartEvent (GameEventType.STAGE_TALK);
            }
        }

        /// <summary>
        /// After a 3 s delay, scales the button to Vector3.one over 0.5 s with an easeOutBack
        /// overshoot.
        /// </summary>
        private void iTweenNextButtonFadeIn ()
        {
            Hashtable args = new Hashtable ();
            args.Add ("time", 0.5f);
            args.Add ("delay", 3.0f);
            args.Add ("scale", Vector3.one);
            args.Add ("includechildren", false);
            args.Add ("easetype", iTween.EaseType.easeOutBack);
            args.Add ("oncomplete", "OnCompleteITweenNextButtonFadeIn");
            // The tween runs on NextButtonGameObj while the handler is on this object, so without
            // this target iTween would send the completion message to the button.
            args.Add ("oncompletetarget", base.gameObject);
            iTween.ScaleTo (NextButtonGameObj, args);
        }

        private void OnCompleteITweenNextButtonFadeIn ()
        {
            NextButton.interactable = true;
            NextButton.onClick.AddListener (OnSwitchEvent);
        }
    }
}

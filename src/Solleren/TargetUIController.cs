/*
 * Shows the stage's target as a 3D model above the stage number name and target name, and sets up
 * the player and the targets. After a fixed 3-second wait it fades to black, and at the fade
 * midpoint it starts the home game event and destroys this UI object.
 */
using UnityEngine;
using UnityEngine.UI;
using Solleren.Event;

namespace Solleren
{
    /// <summary>
    /// ターゲットUIController.
    /// </summary>
    public class TargetUIController : UIControllerBase
    {
        #region
        /// <summary>
        /// The fade begins after this fixed time rather than when loading reports that it is done.
        /// </summary>
        const float WAIT_FOR_LOAD_DATA_SECOND = 3.0f;

        [SerializeField]private Text TargetNameText = null;//!<ターゲット名.
        [SerializeField]private Transform TargetParent = null;//!<ターゲットのペアレント.
        #endregion

        private void Start()
        {
            InitTarget3DUI();

            // The number name and the target name appear on two lines.
            TargetNameText.text = GameStatusClass.Stage.NumberName + "\n" + GameStatusClass.Stage.TargetName;

            PlayerManager.Instance.InitPlayer();
            TargetManager.Instance.InitTargets();

            // The coroutine runs on GameManager, so destroying this object in SetHomeGameEvent
            // does not stop it.
            GameManager.Instance.StartCoroutine(UtilityManager.Instance.CustomInvoke(() =>
            {
                UtilityManager.Instance.StartFadeBlackGUIScreen(CanvasManager.FADE_SPEED, 1f, SetHomeGameEvent, null);
            }, WAIT_FOR_LOAD_DATA_SECOND));
        }

        ///////////////////////////////////////////////////////////////////////
        private void Update()
        {
        }
        //////////////////////////////////////////////////////////////////////

        //! ターゲットの生成.
        private void InitTarget3DUI()
        {
            // This target is built like the one in the talk UI but sits at the origin, turned 180
            // degrees, at a scale of 300. No reference to it is kept, so it goes away only with
            // its parent.
            GameObject target = Instantiate(TargetManager.Instance.TargetGameObject, Vector3.zero, Quaternion.Euler(0, 180, 0)) as GameObject;
            target.GetComponent<CapsuleCollider>().enabled = false;
            target.GetComponent<TargetController>().enabled = false;
            target.transform.localScale = new Vector3(3f, 3f, 3f) * 100;
            target.transform.SetParent(TargetParent, false);
        }

        public void SetHomeGameEvent()
        {
            // IsNextStage is cleared before HOME_GAME starts, and then this UI removes itself from
            // the scene.
            GameManager.Instance.HomeGameUIController.IsNextStage = false;
            GameManager.Instance.StartEvent(GameEventType.HOME_GAME);
            Destroy(gameObject);
        }
    }
}

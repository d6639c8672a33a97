/*
 * Builds and switches the game's screen prefabs under four layered canvas transforms, driven by
 * the event type handed to CreateUI. Most events go through UtilityManager's black fade, which is
 * given a setup method from this class and sometimes an enabling method; the setup methods read
 * GameManager.Instance.PreEventType to tear down the screen being left before creating the next
 * one. Each created screen's controller is stored on GameManager, and later steps call those
 * controllers, so the enabling step and several teardown branches need an earlier setup to have
 * run. Some prefab instances are also kept in static fields so they can be destroyed or reused
 * later.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Solleren{
	public class CanvasManager : MonoBehaviour {

		public const float FADE_SPEED = 0.5f;
		public const float MIDDLE_FADE_SPEED = 0.25f;
		/// <summary>
		/// Hierarchy paths are built by concatenation, e.g. MISSION_UI_PATH becomes
		/// "CanvasManager/MiddleLevel/MissionUI"; CANVAS_MANAGER_PATH is also the name the Instance
		/// getter searches for.
		/// </summary>
		public const string CANVAS_MANAGER_PATH 		= "CanvasManager";
		public const string BOTTOM_LEVEL_PATH 			= CANVAS_MANAGER_PATH + "/BottomLevel";
		public const string MIDDLE_LEVEL_PATH 			= CANVAS_MANAGER_PATH + "/MiddleLevel";
		public const string MIDDLE_TOP_LEVEL_PATH 		= CANVAS_MANAGER_PATH + "/MiddleTopLevel";
		public const string TOP_LEVEL_PATH 				= CANVAS_MANAGER_PATH + "/TopLevel";
		public const string HOME_GAME_UI_PATH		 	= BOTTOM_LEVEL_PATH + "/HomeGameUI";
		public const string MISSION_UI_PATH				= MIDDLE_LEVEL_PATH + "/MissionUI";
		public const string PURCHASE_UI_PATH			= MIDDLE_LEVEL_PATH + "/PurchaseUI";
		public const string BOOKS_3D_UI_PATH			= MIDDLE_LEVEL_PATH + "/Books3DUI";
		public const string STORE_UI_PATH				= MIDDLE_LEVEL_PATH + "/StoreUI";
		public const string BEAT_MOTOKARE_UI_PATH		= MIDDLE_LEVEL_PATH + "/BeatMotokareUI";
		public const string CLEAR_RESULT_UI_PATH		= MIDDLE_LEVEL_PATH + "/ClearResultUI";
		public const string TALK_UI_PATH				= MIDDLE_LEVEL_PATH + "/TalkUI";
		public const string SELECT_PLAYER_UI_PATH		= MIDDLE_LEVEL_PATH + "/SelectPlayerUI";
		public const string TARGET_UI_PATH				= MIDDLE_LEVEL_PATH + "/TargetUI";
		public const string PROLOGUE_UI_PATH			= MIDDLE_LEVEL_PATH + "/PrologueUI";
		public const string SELECT_STORY_UI_PATH		= MIDDLE_LEVEL_PATH + "/SelectStoryUI";
		public const string GACHA_UI_PATH				= MIDDLE_LEVEL_PATH + "/GachaUI";
		public const string FEVER_UI_PAHT				= MIDDLE_LEVEL_PATH + "/FeverUI";
		public const string END_RESTART_UI_PATH			= MIDDLE_LEVEL_PATH + "/EndRestartUI";

		public const string CUSTOM_DIALOG_AD_ADD_UI		= TOP_LEVEL_PATH + "/CustomDialogAdAddUI";

		/// <summary>
		/// Layer parents for created screens: most go under MiddleLevel, the purchase screen under
		/// MiddleTopLevel and the gacha info dialog under TopLevel.
		/// </summary>
		public Transform BottomLevel;
		public Transform MiddleLevel;
		public Transform MiddleTopLevel;
		public Transform TopLevel;

		[Space(10.0f)]
		[SerializeField] GameObject MissionUI;
		[SerializeField] GameObject PurchaseUI;
		[SerializeField] GameObject StoreUI;
		[SerializeField] GameObject BeatMotokareUI;
		[SerializeField] GameObject ClearResultUI;
		[SerializeField] GameObject TalkUI;
		[SerializeField] GameObject SelectPlayerUI;
		[SerializeField] GameObject TargetUI;
		[SerializeField] GameObject PrologueUI;
		[SerializeField] GameObject SelectStoryUI;
		[SerializeField] GameObject GachaUI;
		[SerializeField] GameObject FeverUI;
		[SerializeField] GameObject EndRestartUI;
		[SerializeField] GameObject CustomDialogGachaInfoUI;

		/// <summary>
		/// Static, so these references outlive this component; Unity's overloaded == makes a
		/// destroyed object compare equal to null, which the null checks below depend on.
		/// </summary>
		static GameObject LMissionUI;
		static GameObject LPurchaseUI;
		static GameObject LSelectPlayerUI;
		static GameObject LStoreUI;
		static GameObject LClearResultUI;
		static GameObject LTalkUI;
		static GameObject LGachaUI;
		static GameObject LTargetUI;
		static GameObject LCustomDialogGachaInfoUI;

		public static RectTransform CanvasRectTransform;

		//===========================================
		//プロパティ
		static CanvasManager _instance = null;
		public static CanvasManager Instance{
			get{
				// Falls back to a scene search only until Awake assigns _instance; if no object
				// named CanvasManager exists, GetComponent is called on null and throws.
				_instance = _instance ?? (_instance = GameObject.Find(CANVAS_MANAGER_PATH).GetComponent<CanvasManager>());
				return _instance;
			}
		}
		
		//Property
		//===========================================

		// Awake is called when the script instance is being loaded
		void Awake () {
			_instance = this;

			// The store screen is the only one created eagerly at startup, so the STORE case in
			// CreateUI can just show it.
			GameManager.Instance.StoreUIController = InitStoreUI ();
			CanvasRectTransform = gameObject.GetComponent(typeof(RectTransform)) as RectTransform;
		}
		
		//==========================================
		//Public関数群
		
		#region Public
		public void CreateUI( GameEventType LeventType ) {
			// Event types without a case here do nothing.
			switch (LeventType) {
			case GameEventType.TUTORIAL_TALK:
				// The tutorial talk shares its setup and enabling methods with STAGE_TALK below.
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleTalkStageUIAndEnvironment, SetCompleteTalkStageOnCustomEnable );
				break;
			case GameEventType.HOME_GAME:
				GameManager.Instance.HomeGameUIController.OnVisible();
				break;
			case GameEventType.STORE:
				// The gacha info dialog is drawn on TopLevel without hiding the store, so
				// returning from it needs no change to the store.
				if( GameManager.Instance.PreEventType == GameEventType.CUSTOM_DIALOG_GACHA_INFO ) {
					break;
				}

				// Coming back from purchase needs a fade because the purchase screen must be
				// hidden and the store shown; any other source just shows the store directly.
				if( GameManager.Instance.PreEventType == GameEventType.PURCHASE ) {
					UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleReturnStoreUI, null );
				} else {
					GameManager.Instance.StoreUIController.OnVisible();
				}
				break;
			// BOOKS3D falls through and opens the select-player screen.
			case GameEventType.BOOKS3D:
			case GameEventType.SELECT_PLAYER:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleSelectPlayerUI, null );
				break;
			case GameEventType.MISSION:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleMissionUI, null );
				break;
			case GameEventType.PURCHASE:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddlePurchaseUI, null );
				break;
			case GameEventType.BEAT_OPPONENT:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleBeatOpponentUI, SetCompleteBeatOpponentUI );
				break;
			case GameEventType.CLEAR_RESULT:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleClearResultUI, null );
				break;
			case GameEventType.STAGE_TALK:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleTalkStageUIAndEnvironment, SetCompleteTalkStageOnCustomEnable );
				break;
			// TARGET, FEVER and the custom dialogs are created immediately, with no fade.
			case GameEventType.TARGET:
				SetTargetUI();
				break;
			case GameEventType.STORY_PROLOGUE:
			case GameEventType.ENDING_PROLOUGE:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddlePrologueUI, SetCompletePrologueOnCustomEnable );
				break;
			case GameEventType.SELECT_STORY:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleSelectStoryUI, SetCompleteSelectStoryOnCustomEnable );
				break;
			case GameEventType.GACHA:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleGachaUI, SetCompleteGachaOnCustomEnable );
				break;
			case GameEventType.FEVER:
				SetStartFeverUI();
				break;
			case GameEventType.END_RESTART:
				UtilityManager.Instance.StartFadeBlackGUIScreen( CanvasManager.FADE_SPEED, 1, SetMiddleEndRestartUI, SetCompleteEndRestartUI );
				break;
			case GameEventType.CUSTOM_DIALOG_GACHA_INFO:
				SetCustomDialogGachaInfoUI();
				break;
			case GameEventType.CUSTOM_DIALOG_NEW_CHARACTER:
			case GameEventType.CUSTOM_DIALOG_REVIEW:
			case GameEventType.CUSTOM_DIALOG_TUTORIAL_PUNIKON:
			case GameEventType.CUSTOM_DIALOG_TUTORIAL_FEVER:
			case GameEventType.CUSTOM_DIALOG_LAUNCH_EMPTY:
			case GameEventType.CUSTOM_DIALOG_MISSION_CRYSTAL:
			case GameEventType.CUSTOM_DIALOG_FEVER_EMPTY:
				SetCustomDialogAdAddUI();
				break;
			}
		}

		/// <summary>
		/// The instance is renamed because Instantiate appends "(Clone)" to the name; passing false
		/// to SetParent keeps the prefab's local layout instead of its world position.
		/// </summary>
		StoreUIController InitStoreUI() {
			LStoreUI = Instantiate( StoreUI ) as GameObject;
			LStoreUI.name = "StoreUI";
			LStoreUI.transform.SetParent( MiddleLevel, false );

			return LStoreUI.GetComponent<StoreUIController>();
		}

		/// <summary>
		/// Makes a display-only copy of a 3D prefab for UI use: the copy is created at the world
		/// origin with LRotation, its gameplay controllers and capsule collider are switched off so
		/// it neither acts nor collides, and it is scaled uniformly, e.g. LScale 2 gives localScale
		/// (2, 2, 2). With worldPositionStays false the zero position and LRotation become local to
		/// LParentTransform, so the copy sits at the parent's origin. Only the root object's
		/// components are checked.
		/// </summary>
		public GameObject Instantiate3dOn2d( GameObject L3dGameObject, Transform LParentTransform, float LScale, Quaternion LRotation ) {
			GameObject L3dObject = Instantiate( L3dGameObject, Vector3.zero, LRotation ) as GameObject;

			if( L3dObject.transform.GetComponent<TargetController>() != null ) {
				L3dObject.GetComponent<TargetController>().enabled = false;
			}

			if( L3dObject.transform.GetComponent<PlayerController>() != null ) {
				L3dObject.GetComponent<PlayerController>().enabled = false;
			}

			if( L3dObject.transform.GetComponent<OpponentController>() != null ) {
				L3dObject.GetComponent<OpponentController>().enabled = false;
			}

			if( L3dObject.transform.GetComponent<CapsuleCollider>() != null ) {
				L3dObject.GetComponent<CapsuleCollider>().enabled = false;
			}

			L3dObject.transform.localScale = Vector3.one * LScale;
			L3dObject.transform.SetParent( LParentTransform, false );

			return L3dObject;
		}

		#endregion Public

		//---------------------
		//UI初期化
		//---------------------
		#region Private Methods
		
		public void SetMiddleSelectPlayerUI() {
			// The talk screen is destroyed when moving on to player selection.
			if( LTalkUI != null ) {
				Destroy( LTalkUI );
			}
			// Created only once; later calls reuse the registered controller, so
			// GameManager.SelectPlayerUIController must still point at it. If SetMiddlePrologueUI
			// destroyed the instance, the null check passes again and a new one is created.
			if( LSelectPlayerUI == null ) {
				LSelectPlayerUI = Instantiate( SelectPlayerUI ) as GameObject;
				LSelectPlayerUI.name = "SelectPlayerUI";
				LSelectPlayerUI.transform.SetParent( MiddleLevel, false );
				GameManager.Instance.SelectPlayerUIController = LSelectPlayerUI.GetComponent<SelectPlayerUIController>();
			} else {
				GameManager.Instance.SelectPlayerUIController.OnVisible();
			}
		}

		public void SetMiddleMissionUI () {
			// Same create-once pattern as select player, but a reused mission screen is restarted
			// with CustomStart rather than OnVisible.
			if( LMissionUI == null ) {
				LMissionUI = Instantiate( MissionUI ) as GameObject;
				LMissionUI.name = "MissionUI";
				LMissionUI.transform.SetParent( MiddleLevel, false );
				GameManager.Instance.MissionUIController = LMissionUI.GetComponent<MissionUIController>();
			} else {
				GameManager.Instance.MissionUIController.CustomStart();
			}
		}

		/// <summary>
		/// A new purchase screen is created on every call and replaces the stored reference and
		/// controller; the store is only hidden, and SetMiddleReturnStoreUI reverses this.
		/// </summary>
		void SetMiddlePurchaseUI () {
			GameManager.Instance.StoreUIController.OnInVisible();
			LPurchaseUI = Instantiate( PurchaseUI ) as GameObject;
			LPurchaseUI.name = "PurchaseUI";
			LPurchaseUI.transform.SetParent( MiddleTopLevel, false );
			GameManager.Instance.PurchaseUIController = LPurchaseUI.GetComponent<PurchaseUIController>();
		}

		void SetMiddleReturnStoreUI() {
			GameManager.Instance.PurchaseUIController.OnInVisible();
			GameManager.Instance.StoreUIController.OnVisible();
		}

		/// <summary>
		/// Camera tweens are stopped and the home UI and player children removed before the result
		/// screen appears, all while the fade is running.
		/// </summary>
		public void SetMiddleBeatOpponentUI() {
			CameraManager.Instance.StopITweenOfCamera();
			GameManager.Instance.HomeGameUIController.OnInVisible();
			PlayerManager.Instance.RemovePlayerChildren();

			GameObject LBeatOpponentUI = Instantiate( BeatMotokareUI ) as GameObject;
			LBeatOpponentUI.name = "BeatMotokareUI";
			LBeatOpponentUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.BeatOpponentUIController = LBeatOpponentUI.GetComponent<BeatOpponentUIController>();
		}

		/// <summary>
		/// Needs the controller registered by SetMiddleBeatOpponentUI.
		/// </summary>
		public void SetCompleteBeatOpponentUI() {
			GameManager.Instance.BeatOpponentUIController.OnCustomEnable();
		}

		/// <summary>
		/// Expects a beat-opponent screen from the previous step, because its controller's cleanup
		/// is called right after the clear result screen is created.
		/// </summary>
		public void SetMiddleClearResultUI() {
			LClearResultUI = Instantiate( ClearResultUI ) as GameObject;
			LClearResultUI.name = "ClearResultUI";
			LClearResultUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.ClearResultUIController = LClearResultUI.GetComponent<ClearResultUIController>();

			GameManager.Instance.BeatOpponentUIController.OnRemoveUICleanUp();

			CameraManager.Instance.InitClearCameraPosition();
		}

		/// <summary>
		/// Removes whatever the previous event left: the clear result screen after a result or the
		/// new-character and review dialogs (which also reset the ad dialog), the select-story
		/// screen, or a hidden home UI. The talk screen is then created, the camera moved and the
		/// current stage number sent to Google Analytics.
		/// </summary>
		public void SetMiddleTalkStageUIAndEnvironment() {
			if( GameManager.Instance.PreEventType == GameEventType.CLEAR_RESULT ) {
				Destroy( LClearResultUI );
			} else if( GameManager.Instance.PreEventType == GameEventType.CUSTOM_DIALOG_NEW_CHARACTER ) {
				Destroy( LClearResultUI );
				GameManager.Instance.CustomDialogAdAddUIController.UIInitAndData();
			} else if( GameManager.Instance.PreEventType == GameEventType.CUSTOM_DIALOG_REVIEW ) {
				Destroy( LClearResultUI );
				GameManager.Instance.CustomDialogAdAddUIController.UIInitAndData();
			} else if( GameManager.Instance.PreEventType == GameEventType.SELECT_STORY ) {
				GameManager.Instance.SelectStoryUIController.Remove();
			} else if( GameManager.Instance.PreEventType == GameEventType.HOME_GAME ) {
				GameManager.Instance.HomeGameUIController.OnInVisible();
			}

			LTalkUI = Instantiate( TalkUI ) as GameObject;
			LTalkUI.name = "TalkUI";
			LTalkUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.TalkUIController = LTalkUI.GetComponent<TalkUIController>();

			CameraManager.Instance.InitStageTalkCameraPosition();
			GoogleAnalyticsV3.instance.LogEvent( new EventHitBuilder()
                                                 .SetEventCategory( "ユーザーのGame状況" )
			                                     .SetEventAction( "ステージ" )
			                                     .SetEventLabel( "ステージ番号" )
			                                     .SetEventValue( GameStatusClass.Stage.Number ) );
		}


		/// <summary>
		/// Needs the controller registered by SetMiddleTalkStageUIAndEnvironment.
		/// </summary>
		public void SetCompleteTalkStageOnCustomEnable() {
			GameManager.Instance.TalkUIController.OnCustomEnable();
		}

		/// <summary>
		/// Unlike the other screens, no controller is registered on GameManager for the target
		/// screen.
		/// </summary>
		void SetTargetUI() {
			LTargetUI = Instantiate( TargetUI ) as GameObject;
			LTargetUI.name = "TargetUI";
			LTargetUI.transform.SetParent( MiddleLevel, false );
		}

		/// <summary>
		/// After the new-character or review dialog, the select-player screen is destroyed as well,
		/// so its static reference compares as null and the next player selection rebuilds it.
		/// </summary>
		void SetMiddlePrologueUI() {
			if( GameManager.Instance.PreEventType == GameEventType.CLEAR_RESULT ) {
				Destroy( LClearResultUI );
			} else if( GameManager.Instance.PreEventType == GameEventType.CUSTOM_DIALOG_NEW_CHARACTER ) {
				Destroy( LClearResultUI );
				Destroy( LSelectPlayerUI );
			} else if( GameManager.Instance.PreEventType == GameEventType.CUSTOM_DIALOG_REVIEW ) {
				Destroy( LClearResultUI );
				Destroy( LSelectPlayerUI );
			}

			GameObject LPrologueUI = Instantiate( PrologueUI ) as GameObject;
			LPrologueUI.name = "PrologueUI";
			LPrologueUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.PrologueUIController = LPrologueUI.GetComponent<PrologueUIController>();

			CameraManager.Instance.InitPrologueCameraPosition();
		}

		/// <summary>
		/// Needs the controller registered by SetMiddlePrologueUI.
		/// </summary>
		void SetCompletePrologueOnCustomEnable() {
			GameManager.Instance.PrologueUIController.OnCustomEnable();
		}

		/// <summary>
		/// Requires a prologue controller from an earlier prologue event, since it is removed
		/// before the story selection is created.
		/// </summary>
		void SetMiddleSelectStoryUI() {
			GameManager.Instance.PrologueUIController.Remove();

			GameObject LSelectStoryUI = Instantiate( SelectStoryUI ) as GameObject;
			LSelectStoryUI.name = "SelectStroy";
			LSelectStoryUI.transform.SetParent( MiddleLevel, false );

			GameManager.Instance.SelectStoryUIController = LSelectStoryUI.GetComponent<SelectStoryUIController>();
		}

		/// <summary>
		/// Needs the controller registered by SetMiddleSelectStoryUI.
		/// </summary>
		void SetCompleteSelectStoryOnCustomEnable() {
			GameManager.Instance.SelectStoryUIController.OnCustomEnable();
		}

		/// <summary>
		/// The store is hidden only when the gacha is opened from it; other sources leave nothing
		/// to hide.
		/// </summary>
		void SetMiddleGachaUI() {
			if( GameManager.Instance.PreEventType == GameEventType.STORE ) {
				GameManager.Instance.StoreUIController.OnInVisible();
			}

			LGachaUI = Instantiate( GachaUI ) as GameObject;
			LGachaUI.name = "Gacha";
			LGachaUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.GachaUIController = LGachaUI.GetComponent<GachaUIController>();

			CameraManager.Instance.InitGachaCameraPosition();
		}

		/// <summary>
		/// Needs the controller registered by SetMiddleGachaUI.
		/// </summary>
		void SetCompleteGachaOnCustomEnable() {
			GameManager.Instance.GachaUIController.OnCustomEnable();
		}

		/// <summary>
		/// Runs without a fade, so the home UI is hidden at once when fever starts from the home
		/// game.
		/// </summary>
		void SetStartFeverUI() {
			if( GameManager.Instance.PreEventType == GameEventType.HOME_GAME ) {
				GameManager.Instance.HomeGameUIController.OnInVisible();
			}

			GameObject LFeverUI = Instantiate( FeverUI ) as GameObject;
			LFeverUI.name = "FeverUI";
			LFeverUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.FeverUIController = LFeverUI.GetComponent<FeverUIController>();
		}

		/// <summary>
		/// Like story selection, this removes the prologue screen first, so a prologue controller
		/// must already be registered.
		/// </summary>
		void SetMiddleEndRestartUI() {
			GameManager.Instance.PrologueUIController.Remove();

			GameObject LEndRestartUI = Instantiate( EndRestartUI ) as GameObject;
			LEndRestartUI.name = "EndRestartUI";
			LEndRestartUI.transform.SetParent( MiddleLevel, false );
			GameManager.Instance.EndRestartUIController = LEndRestartUI.GetComponent<EndRestartUIController>();
		}

		/// <summary>
		/// Needs the controller registered by SetMiddleEndRestartUI.
		/// </summary>
		void SetCompleteEndRestartUI() {
			GameManager.Instance.EndRestartUIController.OnCustomEnable();
		}


		/// <summary>
		/// Placed on TopLevel so the dialog covers the store, which stays visible beneath it.
		/// </summary>
		void SetCustomDialogGachaInfoUI() {
			LCustomDialogGachaInfoUI = Instantiate( CustomDialogGachaInfoUI ) as GameObject;
			LCustomDialogGachaInfoUI.name = "CustomDialogGachaInfoUI";
			LCustomDialogGachaInfoUI.transform.SetParent( TopLevel, false );
		}

		/// <summary>
		/// All seven ad-add dialog events reuse one controller already registered on GameManager;
		/// nothing is instantiated here.
		/// </summary>
		void SetCustomDialogAdAddUI() {
			GameManager.Instance.CustomDialogAdAddUIController.CustomStart();
		}
		#endregion PrivateMethods
	}
}

/*
 * Switches between game events and holds a reference to each screen controller. StartEvent records
 * the previous and new event, changes the music for some events and asks CanvasManager to build
 * that event's UI. Start opens the target event once the tutorial talk has ended, otherwise the
 * tutorial talk. The instance is found by object name on first access, and two controllers are
 * likewise found by path when first read. Time is the device clock at type load plus real time
 * since startup, and it is stamped when the app pauses.
 */
using System;
using UnityEngine;

namespace Solleren {
	/// <summary>
	/// ゲーム全体のイベント遷移と各UIControllerの参照を持つ
	/// </summary>
	public class GameManager : MonoBehaviour {
		private static GameManager _instance;
		/// <summary>
		/// Read once, when the type is initialized, so changes to the device clock later on leave
		/// GetNistDateTime unaffected.
		/// </summary>
		private static readonly DateTime startDateTime = DateTime.Now;
		private HomeGameUIController _homeGameUIController;
		private CustomDialogAdAddUIController _customDialogAdAddUIController;

		public static GameManager Instance {
			get {
				_instance = _instance ?? (_instance = GameObject.Find("GameManager").GetComponent<GameManager>());
				return _instance;
			}
		}

		public GameEventType ActiveEventType { get; set; }
		public GameEventType PreEventType { get; set; }

		/// <summary>
		/// 起動処理中（AwakeからStartまで）か
		/// </summary>
		public bool IsAwake { get; set; }

		/// <summary>
		/// 最後にポーズした時刻（Ticks）
		/// </summary>
		public long OnPauseTime { get; set; }

		public StoreUIController StoreUIController { get; set; }
		public SelectPlayerUIController SelectPlayerUIController { get; set; }
		public MissionUIController MissionUIController { get; set; }
		public PurchaseUIController PurchaseUIController { get; set; }
		public BeatOpponentUIController BeatOpponentUIController { get; set; }
		public ClearResultUIController ClearResultUIController { get; set; }
		public TalkUIController TalkUIController { get; set; }
		public PrologueUIController PrologueUIController { get; set; }
		public SelectStoryUIController SelectStoryUIController { get; set; }
		public GachaUIController GachaUIController { get; set; }
		public FeverUIController FeverUIController { get; set; }
		public EndRestartUIController EndRestartUIController { get; set; }

		public HomeGameUIController HomeGameUIController {
			// Found by path on the first read and then served from the cached field.
			get { return _homeGameUIController ?? (_homeGameUIController = GameObject.Find(CanvasManager.HOME_GAME_UI_PATH).GetComponent<HomeGameUIController>()); }
		}

		public CustomDialogAdAddUIController CustomDialogAdAddUIController {
			get { return _customDialogAdAddUIController ?? (_customDialogAdAddUIController = GameObject.Find(CanvasManager.CUSTOM_DIALOG_AD_ADD_UI).GetComponent<CustomDialogAdAddUIController>()); }
		}

		void Awake() {
			IsAwake = true;
		}

		void Start() {
			IsAwake = false;
			StartEvent(OneTimeClass.IsEndedTutorialTalk ? GameEventType.TARGET : GameEventType.TUTORIAL_TALK);
		}

		void OnApplicationPause(bool isPause) {
			if (isPause) {
				// Stores ticks of the computed time, not DateTime.Now, so pause stamps use the
				// same clock as GetNistDateTime.
				OnPauseTime = GetNistDateTime().Ticks;
			}
		}

		/// <summary>
		/// イベントを切り替え、そのイベントのBGMとUIを開始する
		/// </summary>
		public void StartEvent(GameEventType LEventType) {
			// The old value is saved before being overwritten, so PreEventType trails by one call;
			// starting the same event twice makes the two equal.
			PreEventType = ActiveEventType;
			ActiveEventType = LEventType;

			// Events not listed here leave the current music playing.
			switch (LEventType) {
			case GameEventType.FEVER:
				SoundManager.Instance.PlayMusic(MusicType.FEVER);
				break;
			case GameEventType.SELECT_PLAYER:
			case GameEventType.CLEAR_RESULT:
			case GameEventType.BEAT_OPPONENT:
				SoundManager.Instance.PlayMusic(MusicType.SELECT_PLAYER_AND_CLEAR_AND_BEAT);
				break;
			case GameEventType.GACHA:
				SoundManager.Instance.PlayMusic(MusicType.GACHA);
				break;
			}

			// The UI is created for every event type, including those without a music change.
			CanvasManager.Instance.CreateUI(LEventType);
		}

		/// <summary>
		/// ステージを切り替え、ステージ位置を読み直す
		/// </summary>
		public void UpdateGameStatus(int LStageNumber) {
			// The cached target objects are cleared before the camera and targets are repositioned
			// for the new stage number.
			GameStatusClass.StageNumber = LStageNumber;
			TargetManager.Instance.TargetGameObject = null;
			TargetManager.Instance.SpriteTargetGameObject = null;
			CameraManager.Instance.SetPosition();
			TargetManager.Instance.SetPosition();
		}

		/// <summary>
		/// 現在時刻（時刻サーバーには届かないので、起動時の端末の時刻に起動からの経過時間を足す）
		/// </summary>
		public DateTime GetNistDateTime() {
			// Using real time rather than scaled game time means Time.timeScale does not affect
			// it; 90 s after a 10:00:00 start this gives 10:01:30.
			return startDateTime.AddSeconds(Time.realtimeSinceStartup);
		}
	}
}

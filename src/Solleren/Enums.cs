/*
 * Enumerations shared by the game. MusicType, EffectType, ParticleType and SkyBoxType serve as
 * array indexes, so their members must stay in the same order as the arrays they index; inserting
 * a member in the middle shifts every later one.
 */
namespace Solleren {
	/// <summary>
	/// ゲームイベント種別（GameManager.StartEventで切り替える）
	/// </summary>
	public enum GameEventType {
		/// <summary>
		/// NONE is value 0, the default that ActiveEventType and PreEventType hold before the first
		/// StartEvent.
		/// </summary>
		NONE,
		TUTORIAL_TALK,
		STAGE_TALK,
		SELECT_PLAYER,
		BOOKS3D,
		TARGET,
		HOME_GAME,
		STORE,
		PURCHASE,
		MISSION,
		GACHA,
		FEVER,
		BEAT_OPPONENT,
		CLEAR_RESULT,
		STORY_PROLOGUE,
		SELECT_STORY,
		ENDING_PROLOUGE,
		END_RESTART,
		CUSTOM_DIALOG_GACHA_INFO,
		CUSTOM_DIALOG_NEW_CHARACTER,
		CUSTOM_DIALOG_REVIEW,
		CUSTOM_DIALOG_TUTORIAL_PUNIKON,
		CUSTOM_DIALOG_TUTORIAL_FEVER,
		CUSTOM_DIALOG_LAUNCH_EMPTY,
		CUSTOM_DIALOG_MISSION_CRYSTAL,
		CUSTOM_DIALOG_FEVER_EMPTY,
	}

	/// <summary>
	/// BGM種別（SoundManager.musicsの添字）
	/// </summary>
	public enum MusicType {
		NONE,
		TALK_1,
		TALK_2,
		FEVER,
		SELECT_PLAYER_AND_CLEAR_AND_BEAT,
		GACHA,
	}

	/// <summary>
	/// SE種別（SoundManager.effectesの添字）
	/// </summary>
	public enum EffectType {
		BUTTON,
		STATUS_UP,
		TARGET_DAMAGE1,
		CHARA_TAP,
		BIG_BOMB,
		BEAT_1,
		BEAT_2,
		BEAT_3,
		GACHA_1,
		GACHA_2,
		GACHA_3,
	}

	/// <summary>
	/// パーティクル種別（UtilityManagerのパーティクル配列の添字）
	/// </summary>
	public enum ParticleType {
		KIRA2_CIRCLE,
		KIRA2_DIAMOND,
		KIRA2_STAR,
		LIGHT_BALL,
		SLAPSTICK2,
	}

	/// <summary>
	/// 武器を持つ手
	/// </summary>
	public enum WeaponHandType {
		RIGHT,
		LEFT,
		BOTH,
		NONE,
	}

	/// <summary>
	/// スカイボックス種別
	/// </summary>
	public enum SkyBoxType {
		BLACK,
	}
}

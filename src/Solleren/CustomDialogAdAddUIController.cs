/*
 * Shows a pop-up panel holding one of seven content pages, picked by GameManager's active event
 * type, animates it in with iTween, and sends the player onward when its button is pressed.
 * CustomStart resets the panel and calls ActionSwitcher with "init", which picks a child page and
 * runs that page's OnInit method. Each OnInit binds the page's images, texts and buttons to the
 * member fields, hides them, and calls ITweenContentParentShow. When the background shadow tween
 * ends, ActionSwitcher runs again with "iTween", shows the page and starts its staged fades.
 * Buttons become clickable only in their scale-in completion callbacks, and most exit paths call
 * CustomEnd to hide everything again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Solleren
{
	/// <summary>
	/// Overrides DrowTextBase's OnDrowTextComplete with an empty body and calls the base class's
	/// OnAnimClickButton for every button press.
	/// </summary>
	public class CustomDialogAdAddUIController : DrowTextBase
	{

		/// <summary>
		/// ContentParentGameObj is the panel that scales and rotates into view; BkgShadowImage is
		/// the backdrop that darkens behind it.
		/// </summary>
		[ SerializeField ]
		private GameObject	ContentParentGameObj;
		[ SerializeField ]
		private Image		BkgShadowImage;

		/// <summary>
		/// Holds the page roots that ActionSwitcher indexes 0 to 6. It is static and set in Awake,
		/// so all instances share the value from the latest Awake.
		/// </summary>
		private static Transform	m_ContentsParent;
		/// <summary>
		/// The page chosen by the latest "init" pass; the "iTween" pass returns early while it is
		/// still null.
		/// </summary>
		private static Transform	m_contentTransform;

		//Thumbnail
		private Image		m_thumbnail1;
		/// <summary>
		/// Each OnInit method rebinds these element fields from the current page's children, so an
		/// OnITween method only works right after its own page's OnInit has run.
		/// </summary>
		private Image		m_thumbnail2;
		private Image		m_thumbnail3;
		private Image		m_thumbnail4;
		private Image		m_thumbnail5;
		private Image		m_thumbnail6;
		private Image		m_thumbnail7;

		//Button
		private Button		m_button1;
		private Button		m_button2;

		//Text
		private Text		m_text1;
		private Text		m_text2;
		private Text		m_text3;

		//Mission
		private static bool isReviewPause;
		/// <summary>
		/// Scratch colour rebuilt on every LaunchEmpty fade step; feverUpdateColor below plays the
		/// same role for the Fever page.
		/// </summary>
		private static Color launchEmptyUpdateColor;

		//New Character
		private GameObject	newCharacterGameObjt;
		/// <summary>
		/// newCharacterGameObjt is the character's own object, taken from the gacha or mission
		/// screen; newCharacterInitedGameObj is the copy placed inside the page and animated.
		/// </summary>
		private GameObject	newCharacterInitedGameObj;

		//Fever
		private static Color feverUpdateColor;

		#region MonoBehaviour
		void Awake()
		{
			// The contents parent must be fetched before UIInitAndData, because UIInitAndData
			// loops over its children to hide them.
			m_ContentsParent	= transform.GetChild(0).GetChild( 1 );
			
			UIInitAndData();
		}
		
		/// <summary>
		/// Entry point for showing the dialog. It resets to the closed pose first, so a panel left
		/// open by an earlier event restarts its animation from scratch.
		/// </summary>
		public void		CustomStart(){
			UIInitAndData();

			ActionSwitcher( "init" );
		}

		/// <summary>
		/// Only hides and resets the panel; each caller starts the next game event itself, right
		/// after this call.
		/// </summary>
		private void	CustomEnd(){
			UIInitAndData();
		}
	
		// Update is called once per frame
		void Update()
		{
		}

		private IEnumerator		OnApplicationPause( bool isPause ){
			// All six conditions must hold, so a plain resume, a resume while asleep, or a resume
			// with the flag unset does nothing.
			if( GameManager.Instance.ActiveEventType == GameEventType.CUSTOM_DIALOG_REVIEW &&	//レビュークリックを認識
				!GameManager.Instance.IsAwake && 		//スリープ状態ではない
				!isPause && 							//ゲームに戻ってきた
				IsReviewPause &&						//レビューで戻ってきた
				!UtilityManager.Instance.IsAppleReviewSpan && 	//AppStoreレビュー時ではない
				UtilityManager.Instance.IsJapanNetWork 			//日本のネットワーク
			){
				// The flag is cleared before the time check, so even a return that is too short
				// uses it up, and the player must press Yes again to retry.
				IsReviewPause = false;	//ミッション対象へ戻す

				// Ticks divided by TicksPerSecond gives whole seconds. The difference is truncated
				// toward zero, so 14.9 seconds counts as 14 and fails the check.
				int pauseSpanTime	=  (int)( (GameManager.Instance.GetNistDateTime().Ticks - GameManager.Instance.OnPauseTime ) / System.TimeSpan.TicksPerSecond);
				// Example: paused at 100 s and back at 114.9 s gives 14, which shows the retry
				// message; back at 115 s gives 15, which clears the mission.
				if( pauseSpanTime >= 15 ){	//15秒以上
					//レビューコンプリート処理
					MissionManager.Instance.Mission.NormalMissionDictionary[ "mReview" ].IsCleared = true;		//クリアへ
					
					DialogManager.Instance.SetLabel("閉じる", "閉じる", "閉じる" );
					DialogManager.Instance.ShowSubmitDialog (
						"レビューありがとう！\n報酬はミッション画面から受け取ってね！",
						(result) => {
							CustomEnd();
							
							// After the thank-you dialog closes, control goes back to the
							// clear-result screen's default flow, the same way the No button hands
							// it back.
							GameManager.Instance.ClearResultUIController.OnDefaultEvent();
						}
					);
				}else{
					DialogManager.Instance.SetLabel("閉じる", "閉じる", "閉じる" );
					DialogManager.Instance.ShowSubmitDialog (
						"レビューが確認できないよ。\nもう一度お願いします。",
						(result) => {
						}
					);
				}
			}

			yield break;
		}
		#endregion MonoBehaviour

		#region DrowTextBase
		protected override void OnDrowTextComplete()
		{
		}
		#endregion DrowTextBase

		#region UIData And Init
		/// <summary>
		/// Sets the starting pose that ITweenContentParentShow animates from: half scale, turned
		/// 270 degrees about z, transparent shadow, all pages hidden. This must run before each
		/// show, or the pop-in starts from wherever the last one ended.
		/// </summary>
		public void UIInitAndData(){
			ContentParentGameObj.SetActive( false );
			ContentParentGameObj.transform.localScale			= Vector3.one * 0.5f;
			ContentParentGameObj.transform.localEulerAngles		= Vector3.forward * 270.0f;
			BkgShadowImage.color				= Color.clear;
			foreach( Transform cTransform in m_ContentsParent ){
				cTransform.gameObject.SetActive(false);
		
			}
		}
		#endregion UIData And Init

		//Mission
		private bool IsReviewPause
		{
			set{ isReviewPause = value; }
			get{ return isReviewPause;}
		}
		
		#region iTween
		/// <summary>
		/// Timeline: the panel grows from 0.5 to full scale and turns back to 0 degrees over 0.4 s.
		/// The shadow starts at 0.2 s and ends at 0.7 s, and only its completion moves on to the
		/// page animations.
		/// </summary>
		private void	ITweenContentParentShow(){
			ContentParentGameObj.SetActive( true );
			iTween.ScaleTo(ContentParentGameObj, new Hashtable(){
				{"scale",			Vector3.one},
				{"time",			0.4f},
				{"easetype",		iTween.EaseType.easeOutBack},
			});
			
			iTween.RotateTo(ContentParentGameObj, new Hashtable(){
				{"z",					0f},
				{"time",				0.4f},
				{"islocal",				true},
				{"easetype",			iTween.EaseType.easeOutBack},
			});
			
			
			
			// The shadow fade is the only tween here with an oncomplete, so the page contents
			// appear only after the backdrop reaches half opacity.
			iTween.ValueTo(BkgShadowImage.gameObject, new Hashtable(){	
				{"from",				0f},
				{"to",					0.5f},
				{"delay",				0.2f},
				{"time",				0.5f},
				{"onupdate",			"ITweenBkgShadowUpdate"},
				{"onupdatetarget",		gameObject},
				{"oncomplete",			"OnITweenCompleteStepSwitcher"},
				{"oncompletetarget",	gameObject               },
				{"easetype",			iTween.EaseType.linear},
			});
		}
		
		private void	ITweenBkgShadowUpdate( float newValue ) 
		{
			// Multiplying black by the value scales the alpha as well, so 0.5 gives a black at
			// half opacity.
			BkgShadowImage.color		=	Color.black * newValue;
		}
		
		private void	OnITweenCompleteStepSwitcher(){
			ActionSwitcher("iTween");
		}

		/// <summary>
		/// One dispatcher for both phases. "init" chooses the page child and binds its fields; any
		/// other type string (only "iTween" is passed) shows the chosen page and runs its content
		/// tweens.
		/// </summary>
		private void	ActionSwitcher( string type ){
			if(type == "iTween") {
				// Guards the callback from arriving before any "init" pass has picked a page.
				if(m_contentTransform == null) {
					return;
				}

				m_contentTransform.gameObject.SetActive(true);

			}

			// Event types not listed here do nothing, so the panel stays in its reset state.
			switch( GameManager.Instance.ActiveEventType ){
			case GameEventType.CUSTOM_DIALOG_TUTORIAL_FEVER:
				//チュートリアル終了 ->ゲーム開始 フィーバーダイアログ
				if( type == "init" ) {
					m_contentTransform	=	m_ContentsParent.GetChild(0);
					OnInitFever();
				}else{
					OnITweenFever();
				}

				break;
			case GameEventType.CUSTOM_DIALOG_NEW_CHARACTER://ガチャ画面で、仲間追加
			// Gacha and mission results share page 1; OnInitNewCharacter tells them apart by the
			// previous event type.
			case GameEventType.CLEAR_RESULT:           //ミッション完了画面で、仲間追加
				if( type == "init" ){
					m_contentTransform	=	m_ContentsParent.GetChild(1);
					OnInitNewCharacter();
				}else{
					OnITweenNewCharacter();
				}

				break;
			case GameEventType.CUSTOM_DIALOG_TUTORIAL_PUNIKON:	//はじめての操作
				if( type == "init" ) {
					m_contentTransform	=	m_ContentsParent.GetChild(2);
					OnInitPunikonHowTo();
				}else{
					OnITweenPunikonHowTo();
				}

				break;
			case GameEventType.CUSTOM_DIALOG_REVIEW://レビュー依頼
				if( type == "init" ) {
					m_contentTransform	=	m_ContentsParent.GetChild(3);
					OnInitReview();
				}else{
					OnITweenReview();
				}

				break;
			case GameEventType.CUSTOM_DIALOG_LAUNCH_EMPTY:	
				//球が無かった時 パリィン
				if( type == "init" ) {
					m_contentTransform	=	m_ContentsParent.GetChild(4);
					OnInitLaunchEmpty();
				}else{
					OnITweenLaunchEmpty();
				}
				
				break;
			case GameEventType.CUSTOM_DIALOG_MISSION_CRYSTAL:
				//クリスタルクリア
				if( type == "init" ) {
					m_contentTransform	=	m_ContentsParent.GetChild(5);
					OnInitMissionCrystal();
				}else{
					OnITweenMissionCrystal();
				}
				break;
			case GameEventType.CUSTOM_DIALOG_FEVER_EMPTY:
				//フィーパー回復報告
				if( type == "init" ) {
					m_contentTransform	=	m_ContentsParent.GetChild(6);
					OnInitFeverEmpty();
				}else{
					OnITweenFeverEmpty();
				}
				break;
			}
		}
		#endregion iTween

		#region FeverEmpty
		/// <summary>
		/// Children 0 to 2 are the three labels and child 3 is the close button; all must exist in
		/// that order under page 6.
		/// </summary>
		private void	OnInitFeverEmpty(){
			m_text1				= m_contentTransform.GetChild(0).GetComponent<Text>();
			m_text2				= m_contentTransform.GetChild(1).GetComponent<Text>();
			m_text3				= m_contentTransform.GetChild(2).GetComponent<Text>();
			m_button1			= m_contentTransform.GetChild(3).GetComponent<Button>();
			// 前に開いた時のカウントダウンを止める
			iTween.Stop(m_text1.gameObject, false);


			// FeverValue fills toward FEVER_MAX. Example: FeverValue 310 leaves 90
			// points, and 90 * 0.1125 is 10.125, which truncates to 10.
			int nokori			= (int)(GameStatusClass.FEVER_MAX - GameStatusClass.FeverValue);
			int nokoriSeconds	= (int)(nokori * 0.1125f);

			m_text1.color		= Color.clear;
			m_text1.text		= "【フィーバー】\n\n満タンになる条件";
			m_text2.color		= Color.clear;
			m_text2.text		= "残り『 " + nokoriSeconds.ToString() + " 』分";
			m_text3.color		= Color.clear;
			m_text3.text		= "( Comboでも回復するよ!! 残り『 " + nokori.ToString() + " 』回 )";

			// The button starts at zero scale, disabled and with no listeners. The completion
			// callback adds exactly one listener, so reopening the page never stacks click
			// handlers.
			m_button1.transform.localScale		= Vector3.zero;
			m_button1.interactable				= false;
			m_button1.onClick.RemoveAllListeners();

			ITweenContentParentShow();

		}

		/// <summary>
		/// The three labels fade in 0.2 s apart, and the button scales in after 3 s.
		/// </summary>
		private void	OnITweenFeverEmpty(){
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.2f );
			CommonITweenTextColor( m_text2.gameObject , "ITweenTextColorUpdate2" , 0.4f );
			CommonITweenTextColor( m_text3.gameObject , "ITweenTextColorUpdate3" , 0.6f );
			
			// The countdown runs alongside the fades, so its first values can arrive while the
			// labels are still transparent.
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 3.0f , "OnITweenFeverEmptyCompleteButtonFadeIn" );

			// The countdown length is the remaining points times FeverCureOnSecond. Example: 90
			// points at 6.75 s gives a 607.5-second tween, the 0.1125 minutes a point of the first label.
			float delayTime	= (GameStatusClass.FEVER_MAX - GameStatusClass.FeverValue) * GameStatusClass.FeverCureOnSecond;
			//カウントダウンタイマーを表示
			iTween.ValueTo(m_text1.gameObject, new Hashtable(){	
				{"from",				(int)( delayTime + 3.0f )},	//表示遅延時間分を加算
				{"to",					0},
				{"time",				delayTime},
				{"onupdate",			"OnITweenFeverEmptyUpdate"},
				{"onupdatetarget",		gameObject},
				{"oncomplete",			"OnITweenFeverEmptyComplete"},
				{"oncompletetarget",	gameObject               },
				{"easetype",			iTween.EaseType.linear},
			});
		}

		/// <summary>
		/// iTween passes the tweened value as an int here. Example with 6.75 s per point: 610 shows
		/// "10:10" and 610 / 6.75 = 90.37, shown as 90 points. The minutes wrap at 60, so 3700 s
		/// shows "01:40".
		/// </summary>
		private void	OnITweenFeverEmptyUpdate( int newValue ) 
		{
			string MM		=  string.Format( "{0:00}" , (newValue/60)%60 );
			string SS		=  string.Format( "{0:00}" , newValue%60 );

			// This turns the seconds left back into points left.
			int nokori					= (int)(newValue / GameStatusClass.FeverCureOnSecond);
			m_text2.text			= "残り『 " + MM + ":" + SS + " 』分";
			m_text3.text			= "( Comboでも回復するよ!! 残り『 " + nokori.ToString() + " 』回 )";
		}
		
		/// <summary>
		/// Reaching zero on the countdown returns to the home game, the same route as the close
		/// button.
		/// </summary>
		private void	OnITweenFeverEmptyComplete(){
			//Home へ戻る
			CustomEnd();
			GameManager.Instance.StartEvent( GameEventType.HOME_GAME );
		}

		/// <summary>
		/// Runs once the button has scaled in. Only now can the player tap through, and the tap
		/// also returns home.
		/// </summary>
		private void	OnITweenFeverEmptyCompleteButtonFadeIn( Button button ){
			button.interactable					= true;
			button.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( button , button.gameObject , 1.5f , 0.0f , () =>
				                  {
					CustomEnd();

					GameManager.Instance.StartEvent( GameEventType.HOME_GAME );
				} , true );
			});
		}

		#endregion FeverEmpty

		#region MissionCrystalClear
		/// <summary>
		/// Page 5 has one label and one button; the text is assembled from the mission and reward
		/// descriptions that MissionUIController holds statically.
		/// </summary>
		private void	OnInitMissionCrystal(){
			m_text1					= m_contentTransform.GetChild(0).GetComponent<Text>();
			m_button1				= m_contentTransform.GetChild(1).GetComponent<Button>();
			
			m_text1.color			= Color.clear;
			// The label is built before the fade so that it appears already filled in.
			m_text1.text			= "ミッションクリア\n\n" + MissionUIController.MissionDescription + "\n" + MissionUIController.PressentDescriptoin + "\n";
			
			m_button1.transform.localScale				= Vector3.zero;
			m_button1.interactable						= false;
			m_button1.onClick.RemoveAllListeners();
			
			ITweenContentParentShow();
			
		}
		
		private void	OnITweenMissionCrystal(){
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.2f );
			
			// The text fades in from 0.2 s, and the button follows at 3 s.
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 3.0f , "OnITweenMissionCrystalCompleteButtonFadeIn" );
		}

		private void	OnITweenMissionCrystalCompleteButtonFadeIn( Button button ){
			button.interactable					= true;
			button.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
			OnAnimClickButton( button , button.gameObject , 1.5f , 0.0f , () =>
				{
					CustomEnd();
					
					// Leaving this page goes to the mission screen rather than home.
					GameManager.Instance.StartEvent( GameEventType.MISSION );
				} , true );
			});
		}

		#endregion MissionCrystalClear
		
		#region LaunchEmpty
		/// <summary>
		/// Child 0 is an image with two image children, which fade together; child 1 is the text
		/// and child 2 is the button.
		/// </summary>
		private void	OnInitLaunchEmpty(){
			m_thumbnail1		= m_contentTransform.GetChild(0).GetComponent<Image>();
			m_thumbnail2		= m_contentTransform.GetChild(0).GetChild(0).GetComponent<Image>();
			m_thumbnail3		= m_contentTransform.GetChild(0).GetChild(1).GetComponent<Image>();
			m_text1				= m_contentTransform.GetChild(1).GetComponent<Text>();
			m_button1			= m_contentTransform.GetChild(2).GetComponent<Button>();
			
			m_thumbnail1.transform.localScale								= Vector3.one * 0.75f;
			m_thumbnail1.color				= Color.clear;
			m_thumbnail2.color				= Color.clear;
			m_thumbnail3.color				= Color.clear;

			
			m_text1.color		= Color.clear;
			
			m_text1.text		= "球切れですm(_ _)m\nゲージが溜まるまで数秒まってね。\n\n発射回数の上限は\n『パワー/がちゃ』から増やせるよ！";
			
			m_button1.transform.localScale				= Vector3.zero;
			m_button1.interactable						= false;
			m_button1.onClick.RemoveAllListeners();
			
			ITweenContentParentShow();
			
		}
		
		private void	OnITweenLaunchEmpty(){
			// The parent image grows, hops and fades in together with no delay, and the text
			// follows at 0.6 s.
			CommonITweenThumbnailScale( m_thumbnail1.gameObject 	, 0.0f);
			CommonITweenThumbnailMove( m_thumbnail1.gameObject 		, 0.0f);
			CommonITweenThumbnailColor( m_thumbnail1.gameObject , "ITweenLaunchEmptyUpdate" 		, 0.0f );
			
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.6f );
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 3.0f , "OnITweenLaunchEmptyCompleteButtonFadeIn" );
		}
		
		/// <summary>
		/// Called by the thumbnail colour tween with values from 0 to 1 over 0.2 s.
		/// </summary>
		private void	ITweenLaunchEmptyUpdate( float newValue ) 
		{
			launchEmptyUpdateColor			= new Color( 1.0f , 1.0f , 1.0f , newValue );
			// The parent stays a dark shade capped below full opacity (1.0 / 1.5 is about 0.67),
			// while both child images reach full white.
			m_thumbnail1.color					= new Color( 0.0f , 0.0f , 0.0f , newValue/1.5f );
			m_thumbnail2.color					= launchEmptyUpdateColor;
			m_thumbnail3.color					= launchEmptyUpdateColor;
		}
		
		private void	OnITweenLaunchEmptyCompleteButtonFadeIn( Button button ){
			button.interactable					= true;
			button.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( button , button.gameObject , 1.5f , 0.0f , () =>
				                  {
					CustomEnd();
					
					GameManager.Instance.StartEvent( GameEventType.HOME_GAME );
				} , true );
			});
		}
		
		#endregion LaunchEmpty

		#region Review
		/// <summary>
		/// Page 3 has three images, one text and two buttons. Child 4 is used as the No button and
		/// child 5 as the Yes button in the handlers below.
		/// </summary>
		private void	OnInitReview(){
			m_thumbnail1		= m_contentTransform.GetChild(0).GetComponent<Image>();
			m_thumbnail2		= m_contentTransform.GetChild(1).GetComponent<Image>();
			m_thumbnail3		= m_contentTransform.GetChild(2).GetComponent<Image>();
			m_text1				= m_contentTransform.GetChild(3).GetComponent<Text>();
			m_button1			= m_contentTransform.GetChild(4).GetComponent<Button>();
			m_button2			= m_contentTransform.GetChild(5).GetComponent<Button>();

			m_thumbnail1.transform.localScale								= Vector3.one * 0.75f;
			m_thumbnail2.transform.localScale								= Vector3.one * 0.75f;
			m_thumbnail3.transform.localScale								= Vector3.one * 0.75f;
			m_thumbnail1.color				= Color.clear;
			m_thumbnail2.color				= Color.clear;
			m_thumbnail3.color				= Color.clear;
			m_text1.color		= Color.clear;
			
			m_text1.text		= "クリスタル大量ゲット！！\nレビューで★５をしてほしいです！\n\nレビューを書いてくれたら、クリスタル15個\nプレゼントしますm(_ _)m";
			
			m_button1.transform.localScale				= Vector3.zero;
			m_button2.transform.localScale				= Vector3.zero;
			m_button1.interactable						= false;
			m_button2.interactable						= false;
			m_button1.onClick.RemoveAllListeners();
			m_button2.onClick.RemoveAllListeners();
			
			ITweenContentParentShow();

		}
		
		private void	OnITweenReview(){
			// The three images hop in one after another, 0.2 s apart, and each uses its own colour
			// callback.
			CommonITweenThumbnailScale( m_thumbnail1.gameObject 	, 0.0f);
			CommonITweenThumbnailMove( m_thumbnail1.gameObject 		, 0.0f);
			CommonITweenThumbnailColor( m_thumbnail1.gameObject , "ITweenColor1Update" 		, 0.0f );
			
			CommonITweenThumbnailScale( m_thumbnail2.gameObject , 0.2f);
			CommonITweenThumbnailMove( m_thumbnail2.gameObject , 0.2f);
			CommonITweenThumbnailColor( m_thumbnail2.gameObject , "ITweenColor2Update" , 0.2f );
			
			CommonITweenThumbnailScale( m_thumbnail3.gameObject , 0.4f);
			CommonITweenThumbnailMove( m_thumbnail3.gameObject , 0.4f);
			CommonITweenThumbnailColor( m_thumbnail3.gameObject , "ITweenColor3Update" , 0.4f );
			
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.6f );
			// The No button appears at 4.0 s and the Yes button at 4.2 s, after all fades are
			// done.
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 4.0f , "OnITweenReviewCompleteButton1FadeIn" );
			CommonITweenButtonFadeIn( m_button2 , 0.5f , 4.2f , "OnITweenReviewCompleteButton2FadeIn" );
		}

		/// <summary>
		/// Unlike the other pages, this handler adds the listener before enabling the button. The
		/// bool passed to OnAnimClickButton is false for both review buttons but true on the other
		/// pages.
		/// </summary>
		private void	OnITweenReviewCompleteButton1FadeIn( Button buttonNo ){
			buttonNo.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( buttonNo , buttonNo.gameObject , 1.5f , 0.0f , () =>
				                  {
					CustomEnd();
					
					// Declining skips the review and returns to the clear-result screen's default
					// flow.
					GameManager.Instance.ClearResultUIController.OnDefaultEvent();
				} , false );
			});
			buttonNo.interactable				= true;
		}

		/// <summary>
		/// This path does not call CustomEnd, so the panel stays up while the store is open;
		/// OnApplicationPause closes it after a long enough visit.
		/// </summary>
		private void	OnITweenReviewCompleteButton2FadeIn( Button buttonYes ){
			buttonYes.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( buttonYes , buttonYes.gameObject , 1.5f , 1.0f , () =>
				                  {

					// Set before leaving the app, so that the resume check in OnApplicationPause
					// will treat the next return as coming from the review.
					IsReviewPause = true;	//はじめからにしとかんとにゃ
					//バージョン分岐
					AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION");
					int sdkInt = version.GetStatic<int>("SDK_INT");			
			
					// Below API level 18 the mission is marked cleared at once, without waiting
					// for the 15-second return check.
					if(sdkInt < 18){
						MissionManager.Instance.Mission.NormalMissionDictionary[ "mReview" ].IsCleared = true;
					}
					// Opens the store listing, which pauses the app and sets off the return check.
					Application.OpenURL( "market://details?id=com.example.game" );
				} , false );
			});
			buttonYes.interactable				= true;
		}

		#endregion Review
		
		#region PunikonHowTo
		/// <summary>
		/// Page 2 has one image, one label and one button, in that child order.
		/// </summary>
		private void	OnInitPunikonHowTo(){
			m_thumbnail1		= m_contentTransform.GetChild(0).GetComponent<Image>();
			m_text1				= m_contentTransform.GetChild(1).GetComponent<Text>();
			m_button1			= m_contentTransform.GetChild(2).GetComponent<Button>();
			
			m_thumbnail1.transform.localScale								= Vector3.one * 0.75f;
			m_thumbnail1.color				= Color.clear;
			
			m_text1.color		= Color.clear;
			
			m_text1.text		= "キャラクターを『ひっぱって』発射！\n相手にぶつけて攻撃しよう！";
			
			m_button1.transform.localScale				= Vector3.zero;
			m_button1.interactable						= false;
			m_button1.onClick.RemoveAllListeners();
			
			ITweenContentParentShow();
			
		}
		
		private void	OnITweenPunikonHowTo(){
			CommonITweenThumbnailScale( m_thumbnail1.gameObject 	, 0.0f);
			CommonITweenThumbnailMove( m_thumbnail1.gameObject 		, 0.0f);
			CommonITweenThumbnailColor( m_thumbnail1.gameObject , "ITweenColor1Update" 		, 0.0f );
			
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.6f );
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 3.0f , "OnITweenPunikonHowToCompleteButtonFadeIn" );
		}
		
		/// <summary>
		/// The listener is added to the m_button1 field, while the click animation uses the button
		/// passed in by the completion callback.
		/// </summary>
		private void	OnITweenPunikonHowToCompleteButtonFadeIn( Button button ){
			m_button1.interactable						= true;
			m_button1.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( button , button.gameObject , 1.5f , 0.0f , () =>
				                  {
					CustomEnd();
					
					GameManager.Instance.StartEvent( GameEventType.HOME_GAME );
				} , true );
			});
		}
		
		#endregion PunikonHowTo

		#region NewCharacter
		/// <summary>
		/// The new character comes from the gacha screen or the mission screen, depending on which
		/// event ran before this one.
		/// </summary>
		private void	OnInitNewCharacter(){
			PlayerClass newChara				= null;

			if( GameManager.Instance.PreEventType == GameEventType.GACHA ){
				newChara						= GachaUIController.NewCharacterClass;
			}else if( GameManager.Instance.PreEventType == GameEventType.MISSION ){
				newChara						= MissionUIController.NewCharacterClass;
			}



			//準備
			newCharacterGameObjt				= newChara.PlayerGameObject;
			// The weapon is set on the source object before it is copied into the page.
			newCharacterGameObjt.transform.GetComponent<PlayerController>().SetWeapon( WeaponHandType.RIGHT );

			m_text1				= m_contentTransform.GetChild(1).GetComponent<Text>();
			m_button1			= m_contentTransform.GetChild(2).GetComponent<Button>();
			
			m_text1.color		= Color.clear;
			
			m_button1.transform.localScale				= Vector3.zero;
			m_button1.interactable						= false;
			m_button1.onClick.RemoveAllListeners();
			
			string starsStr		= "";
			// Builds one star per rarity level, e.g. StarCount 3 gives "★★★"; a count of 0 leaves
			// the rarity empty.
			for( int i = 0 ; i < newChara.StarCount; i++ ){
				starsStr		+= "★";
			}
			m_text1.text		= "『" + newChara.Name + "』が仲間に加わりました。\nレア度：" + starsStr ;

		
		
			//前回のを削除
			foreach( Transform cTransform in m_contentTransform.GetChild(0) ){
				// Clears the model from the last time this page opened. Unity's Destroy is
				// deferred until the end of the frame, so for the rest of this frame the old model
				// sits beside the new one.
				Destroy( cTransform.gameObject );
			}
			//一時生成
			newCharacterInitedGameObj			= CanvasManager.Instance.Instantiate3dOn2d( 
			                                                                               newCharacterGameObjt , m_contentTransform.GetChild(0) , 
			                                                                               1.0f , 
			                                                                               Quaternion.Euler(new Vector3( 0.0f, 180.0f, 0.0f ) ) );

			// The copied model is already in place at the start of the panel animation, before its
			// own scale tween runs.
			ITweenContentParentShow();
			
		}
		
		private void	OnITweenNewCharacter(){
			// Grows the copied model to 250 times unit scale over one second; the page's children
			// are not scaled with it.
			iTween.ScaleTo(newCharacterInitedGameObj, new Hashtable(){
				{"time",				1.0f},
				{"scale",				Vector3.one * 250.0f},
				{"includechildren",		false},
				{"easetype",			iTween.EaseType.easeOutBack},
			});
			
			// iTween's RotateBy counts in full turns, so 2.0 spins the model twice about its local
			// y axis.
			iTween.RotateBy(newCharacterInitedGameObj, new Hashtable(){
				{"time",				1.0f},
				{"y",					2.0},
				{"islocal",				true},
				{"easetype",			iTween.EaseType.easeOutBack},
			});
			
			//ここからテキスト類
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.6f );
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 3.0f , "OnITweenNewCharacterCompleteButtonFadeIn" );
		}

		
		/// <summary>
		/// On tap, missions are checked before routing away, so one unlocked by this character can
		/// register.
		/// </summary>
		private void	OnITweenNewCharacterCompleteButtonFadeIn( Button button ){
			button.interactable							= true;
			button.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( button , button.gameObject , 1.5f , 0.0f , () =>
				                  {
					CustomEnd();

					//ミッションチェック
					MissionManager.Instance.CheckCompleteMission();
					
					// A gacha result goes back to the gacha screen's callback, and a mission
					// result restarts the mission screen.
					if( GameManager.Instance.PreEventType == GameEventType.GACHA ){
						GameManager.Instance.GachaUIController.OnCallBackCharacterDialog();
					}else if( GameManager.Instance.PreEventType == GameEventType.MISSION ){
						GameManager.Instance.StartEvent( GameEventType.MISSION );
					}
					


				} , true );
			});
		}
		#endregion NewCharacter

		#region Fever
		/// <summary>
		/// Child 0 is an image with three image children, which all fade together through
		/// ITweenFeverUpdate.
		/// </summary>
		private void	OnInitFever(){
			m_thumbnail1		= m_contentTransform.GetChild(0).GetComponent<Image>();
			m_thumbnail2		= m_contentTransform.GetChild(0).GetChild(0).GetComponent<Image>();
			m_thumbnail3		= m_contentTransform.GetChild(0).GetChild(1).GetComponent<Image>();
			m_thumbnail4		= m_contentTransform.GetChild(0).GetChild(2).GetComponent<Image>();
			m_text1				= m_contentTransform.GetChild(1).GetComponent<Text>();
			m_button1			= m_contentTransform.GetChild(2).GetComponent<Button>();
			
			m_thumbnail1.transform.localScale								= Vector3.one * 0.75f;
			m_thumbnail1.color				= Color.clear;
			m_thumbnail2.color				= Color.clear;
			m_thumbnail3.color				= Color.clear;
			m_thumbnail4.color				= Color.clear;
			m_text1.color		= Color.clear;
			
			m_text1.text		= "フィーバーがたまりました！\nタッチしてフィーバーモードに突入！";
			
			m_button1.transform.localScale				= Vector3.zero;
			m_button1.interactable						= false;
			m_button1.onClick.RemoveAllListeners();
			
			ITweenContentParentShow();
		}
		
		private void	OnITweenFever(){
			CommonITweenThumbnailScale( m_thumbnail1.gameObject 	, 0.0f);
			CommonITweenThumbnailMove( m_thumbnail1.gameObject 		, 0.0f);
			CommonITweenThumbnailColor( m_thumbnail1.gameObject , "ITweenFeverUpdate" 		, 0.0f );
			
			CommonITweenTextColor( m_text1.gameObject , "ITweenTextColorUpdate1" , 0.6f );
			CommonITweenButtonFadeIn( m_button1 , 0.5f , 3.0f , "OnITweenFeverCompleteButtonFadeIn" );
		}
		
		/// <summary>
		/// One alpha drives all four images, so the parent and its children always fade together.
		/// </summary>
		private void	ITweenFeverUpdate( float newValue ) 
		{
			feverUpdateColor			= new Color( 1.0f , 1.0f , 1.0f , newValue );
			m_thumbnail1.color					= feverUpdateColor;
			m_thumbnail2.color					= feverUpdateColor;
			m_thumbnail3.color					= feverUpdateColor;
			m_thumbnail4.color					= feverUpdateColor;
		}
		
		/// <summary>
		/// Closing this page returns to the home game.
		/// </summary>
		private void	OnITweenFeverCompleteButtonFadeIn( Button button ){
			button.interactable					= true;
			button.onClick.AddListener(() =>
			{
				SoundManager.Instance.PlayButtonEffect();
				OnAnimClickButton( button , button.gameObject , 1.5f , 0.0f , () =>
				                  {
					CustomEnd();

					GameManager.Instance.StartEvent( GameEventType.HOME_GAME );
				} , true );
			});
		}
		#endregion Fever



		#region Common
		/// <summary>
		/// Grows from the 0.75 scale that the OnInit methods set up to full size in 0.4 s; child
		/// images keep their own scale.
		/// </summary>
		private void	CommonITweenThumbnailScale( GameObject gameObj , float delay ){
			iTween.ScaleTo( gameObj , new Hashtable(){
				{"time",				0.4f},
				{"delay",				delay},
				{"scale",				Vector3.one},
				{"includechildren",		false},
				{"easetype",			iTween.EaseType.linear},
			});
		}
		
		/// <summary>
		/// A three-point path out to 40 units up and right and back to the start gives a short hop
		/// that ends where it began. Setting movetopath to false keeps iTween from adding a lead-in
		/// leg.
		/// </summary>
		private void	CommonITweenThumbnailMove( GameObject gameObj , float delay ){
			Vector3 centerPos			= gameObj.transform.localPosition;
			
			iTween.MoveTo(gameObj.gameObject, new Hashtable(){				
				{"path",				new Vector3[]{ centerPos , centerPos + Vector3.right * 40.0f + Vector3.up * 40.0f , centerPos}},
				{"movetopath",			false},
				{"time",				0.4f},
				{"delay",				delay},
				{"islocal",				true},
				{"easetype",			iTween.EaseType.linear},
			});
		}
		
		/// <summary>
		/// Sends values from 0 to 1 over 0.2 s to the callback named in updateStr on this
		/// component's game object, not on the tweened image.
		/// </summary>
		private void	CommonITweenThumbnailColor( GameObject gameObj , string updateStr , float delay ){
			iTween.ValueTo( gameObj, new Hashtable(){
				{"from",				0f},
				{"to",					1.0f},
				{"time",				0.2f},
				{"delay",				delay},
				{"onupdate",			updateStr},
				{"onupdatetarget",		gameObject},
				{"easetype",			iTween.EaseType.linear},
			});
		}
		
		private void	ITweenColor1Update( float newValue ) 
		{
			m_thumbnail1.color					= new Color( 1.0f , 1.0f , 1.0f , newValue );
		}
		
		private void	ITweenColor2Update( float newValue ) 
		{
			m_thumbnail2.color					= new Color( 1.0f , 1.0f , 1.0f , newValue );
		}
		
		private void	ITweenColor3Update( float newValue ) 
		{
			m_thumbnail3.color					= new Color( 1.0f , 1.0f , 1.0f , newValue );
		}
		
		
		/// <summary>
		/// Text fades take 0.8 s, four times the image fade; the callback name picks which label
		/// gets the alpha.
		/// </summary>
		private void	CommonITweenTextColor( GameObject gameObj , string updateStr , float delay ){
			iTween.ValueTo( gameObj, new Hashtable(){
				{"from",				0f},
				{"to",					1.0f},
				{"time",				0.8f},
				{"delay",				delay},
				{"onupdate",			updateStr},
				{"onupdatetarget",		gameObject},
				{"easetype",			iTween.EaseType.linear},
			});
		}
		
		private void	ITweenTextColorUpdate1( float newValue ) 
		{
			m_text1.color					= new Color( 1.0f , 1.0f , 1.0f , newValue );
		}
		
		private void	ITweenTextColorUpdate2( float newValue ) 
		{
			m_text2.color					= new Color( 1.0f , 1.0f , 1.0f , newValue );
		}
		
		private void	ITweenTextColorUpdate3( float newValue ) 
		{
			m_text3.color					= new Color( 1.0f , 1.0f , 1.0f , newValue );
		}

		/// <summary>
		/// Scales the button up from the zero scale set in OnInit. On completion, iTween calls the
		/// method named in callbackStr on this game object and passes the button as its argument.
		/// </summary>
		private void	CommonITweenButtonFadeIn( Button Lbutton , float time , float delay , string callbackStr ){
			iTween.ScaleTo( Lbutton.gameObject , new Hashtable(){
				{"time",				time},
				{"delay",				delay},
				{"scale",				Vector3.one},
				{"easetype",			iTween.EaseType.easeOutBack},
				{"oncomplete",			callbackStr},
				{"oncompletetarget",	gameObject},
				{"oncompleteparams",		Lbutton},
			});
		}

		#endregion Common
	}
}

/*
 * Runs a stage's scripted conversation: it loads that stage's talk data, places a 3D opponent and
 * a 3D target inside the UI, and shows the messages one at a time through the typewriter logic of
 * the base class. Awake prepares the data. OnCustomEnable plays the slide-in clip, and
 * OnAnimationCharacterSlideInComplete then shows the first message. NextTalk picks the message at
 * talkedCount. IsSwitchUI may fade to a different layout and let the fade callbacks call
 * SetDrowTextData; otherwise NextTalk calls it directly. OnClickNext either finishes the text
 * being typed or advances, and after the last message NextEvent starts player selection.
 */
using UnityEngine;
using UnityEngine.UI;
using Solleren.Event;

namespace Solleren
{
    /// <summary>
    /// トーク UIController.
    /// </summary>
    public class TalkUIController : DrowTextBase
    {
        #region
        /// <summary>
        /// Clip names passed to anim.Play and anim.Stop; each must match a clip on the Animation
        /// component.
        /// </summary>
        const string CHARACTER_JUMP = "Talk_CharacterJump";
        const string CHARACTER_SLIDE_IN = "Talk_CharacterSlideIn";
        const string CHARACTER_VISIBLE = "Talk_CharacterVisible";

        const string TRIANGLE = "Talk_Triangle";
        const string PROLOGUE_TRIANGLE = "Talk_PrologueTriangle";

        const string TARGET_SLIDE_IN = "Talk_TargetSlideIn";

        /// <summary>
        /// UI tags that are compared with each message's UITag.
        /// </summary>
        const string TARGET = "target";
        /// <summary>
        /// Static, so every instance shares it and it outlives any one of them; it holds the tag of
        /// the layout now shown, and IsSwitchUI compares against it to decide whether to switch.
        /// </summary>
        static string activeUIFlag = string.Empty;
        /// <summary>
        /// NOBODY selects the prologue layout with its own text and triangle; ALONE keeps the talk
        /// layout but shows the character image and hides the 3D models.
        /// </summary>
        const string NOBODY = "nobody";
        const string ALONE = "alone";
        #endregion

        #region
        [SerializeField]private Animation anim = null;//!< アニメーション.

        [SerializeField]private Image CharacterImageR = null;//!<右のキャラ画像.
        [SerializeField]private Transform TargetParent = null;//!<ターゲットのペアレント.
        [SerializeField]private Transform MotokareParent = null;//!<本カレのペアレント.
        [SerializeField]private Transform TalkUI = null;//!<トークテキストのゲームオブジェクト.
        [SerializeField]private Transform PrologueUI = null;//!<プロローグテキストのゲームオブジェクト.
        [SerializeField]private Transform TalkUITextTransform = null;//!<<!トークテキストのゲームオブジェクトのトランスフォーム.
        [SerializeField]private Transform PrologueUITextTransform = null;//!<<!プロローグテキストのゲームオブジェクトのトランスフォーム.
        [SerializeField]private Transform ModelParent = null;//!<<!モデルのペアレント.
        [SerializeField]private Text TalkUIText = null;//!<トークテキスト.
        [SerializeField]private Text PrologueUIText = null;//!<プロローグテキスト.
        [SerializeField]private Button NextButton = null;//!<NEXTボタン.
        [SerializeField]private Transform Triangle = null;//!<Triangle.
        [SerializeField]private Transform PrologueTriangle = null;//!<PrologueTriangle.
        #endregion

        #region
        /// <summary>
        /// These fields are static, so they keep their values across instances; mainCharaGameObject
        /// is built only while it is null, so later instances reuse it.
        /// </summary>
        private static TalkClass talkClass = null;//!<トーククラス.
        private static TalkMessageClass talkMessageClass = null;//!<トークのメッセージクラス.
        private static RectTransform textRectTrans = null;//!<トークテキストのゲームオブジェクトのRectTransform.
        private static int talkedCount = 0;//!<トークカウント.
        private static GameObject mainCharaGameObject = null;//!<主人公ゲームオブジェクト.
        private static GameObject targetGameObject = null;//!<ターゲットゲームオブジェクト.
        #endregion

        protected override  void OnDrowTextComplete()
        {
            // A red message in the prologue layout locks the button, and after 2 seconds NextEvent
            // starts player selection without showing any later message.
            if (activeUIFlag == NOBODY && talkMessageClass.FontColor.Equals(Color.red))
            {
                NextButton.interactable = false;
                GameManager.Instance.StartCoroutine(UtilityManager.Instance.CustomInvoke(
                    NextEvent, 2f));
            }
            else
            {
                // Any other finished message lets the player advance, and the triangle is shown
                // and animated as a cue.
                NextButton.interactable = true;
                SwitchTriangleEnable(true);
            }
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Awake this instance.
        /// </summary>
        private void Awake()
        {
            InitUIData();
        }

        ///////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {
            DrowTextUpdate();
        }

        public void OnCustomEnable()
        {
            // OnAnimationCharacterSlideInComplete is the method that shows the first message.
            anim.Play(CHARACTER_SLIDE_IN);
        }

        //!!アニメーションを使って入場するターゲット
        private void OnAnimationTargetSlideInStart()
        {
        }

        private void OnAnimationTargetSlideInComplete()
        {
            // Once the slide-in ends, the target is turned 180 degrees about Y and its Animator
            // switches to the "Stand" state.
            targetGameObject.transform.localRotation = Quaternion.Euler(Vector3.up * 180);
            targetGameObject.transform.GetComponent<Animator>().Play("Stand");
        }

        /////////////////////////////////////////////////////////////////////
        //! キャラクタースライドインアニメーション.
        private void OnAnimationCharacterSlideInStart()
        {
        }

        private void OnAnimationCharacterSlideInComplete()
        {
            StartTalk();
        }

        //!キャラクタージャンプアニメーション.
        private void OnAnimationCharacterJumpStart()
        {
        }

        private void OnAnimationCharacterJumpComplete()
        {
        }

        //!キャラクタービジブルアニメーション.
        private void OnAnimationCharacterVisibleStart()
        {
        }

        private void OnAnimationCharacterVisibleComplete()
        {
        }

        /////////////////////////////////////////////////////////////////////
        public void OnClickNext()
        {
            // A press while text is still typing shows the whole message at once; only a press
            // after that raises talkedCount and moves on.
            if (IsDrowTextUpdate)
            {
                OnAllDrowText();
            }
            else
            {
                ++talkedCount;
                NextTalk();
            }
        }

        /////////////////////////////////////////////////////////////////////
        private void StartTalk()
        {
            NextTalk();
        }

        private void InitUIData()
        {
            InitDrowTextBase();

            // The talk is looked up under "stage" plus the stage number, so stage 3 reads the key
            // "stage3".
            talkClass = new TalkClass(LoadData.StageTalkJson["stage" + GameStatusClass.StageNumber]);
            talkedCount = 0;
            // This must run before any message is shown, because it sets textRectTrans, which
            // SetDrowTextData writes to. The flag is cleared first, as the last talk may have
            // ended on the target tag.
            activeUIFlag = string.Empty;
            IsSwitchUI(TARGET);
            // The sprite is loaded now but stays fully transparent until the ALONE layout sets it
            // to white.
            CharacterImageR.sprite = LoadData.LoadCharacterSprite(talkClass.UserTag);
            CharacterImageR.color = Color.clear;
            InitTarget3DUI();

            // Input stays locked and the triangle hidden until the first message has been typed
            // out.
            NextButton.interactable = false;

            SwitchTriangleEnable(false);

            DrowText = TalkUIText;
        }

        private void InitTarget3DUI()
        {
            // The opponent model is created only on the first init and is placed under
            // MotokareParent.
            if (mainCharaGameObject == null)
            {
                mainCharaGameObject = CanvasManager.Instance.Instantiate3dOn2d(
                    GamePieceManager.Instance.Opponent, MotokareParent, 200f, Quaternion.Euler(new Vector3(0, 180, 0)));
            }
            if (targetGameObject != null)
            {
                Destroy(targetGameObject);
            }
            // The target is rebuilt on every init at z = -50, turned 90 degrees about Y and scaled
            // to 200 (2 × 100). Its collider and TargetController are switched off so it only
            // displays. SetParent with false keeps these values as local ones under TargetParent.
            targetGameObject = Instantiate(TargetManager.Instance.TargetGameObject, Vector3.zero + Vector3.forward * -50,
                Quaternion.Euler(0, 90, 0)) as GameObject;
            targetGameObject.GetComponent<CapsuleCollider>().enabled = false;
            targetGameObject.GetComponent<TargetController>().enabled = false;
            targetGameObject.transform.localScale = new Vector3(2f, 2f, 2f) * 100;
            targetGameObject.transform.SetParent(TargetParent, false);
        }

        void NextTalk()
        {
            // With ClearCount 0 the button is turned off here and turned back on by
            // OnDrowTextComplete; after a clear it stays on, so typing can be skipped.
            if (GameStatusClass.ClearCount == 0)
            {
                NextButton.interactable = false;
            }

            SwitchTriangleEnable(false);

            // While talkedCount is a valid index the message at that index is shown; with 5
            // messages, a talkedCount of 5 ends the talk through NextEvent.
            if (talkClass.MessageList.Count > talkedCount)
            {
                talkMessageClass = talkClass.MessageList[talkedCount];
                // When IsSwitchUI starts a fade it returns true, and the fade's complete callback
                // sets the text instead, so the text is set once.
                if (!IsSwitchUI(talkMessageClass.UITag))
                {
                    SetDrowTextData();
                }
            }
            else
            {
                NextEvent();
            }
        }

        private void NextEvent()
        {
            // The tutorial flag is set only once, but player selection starts every time.
            if (!OneTimeClass.IsEndedTutorialTalk)
            {
                OneTimeClass.IsEndedTutorialTalk = true;
            }
            GameManager.Instance.StartEvent(GameEventType.SELECT_PLAYER);
        }

        void ActionAnimationPlay()
        {
            string animationName = string.Empty;
            bool isPlay = true;
            // Each animation tag selects one clip; "None" and any unknown tag play nothing, yet
            // the text still starts.
            switch (talkMessageClass.AnimationTag)
            {
                case "SlideIn":
                    animationName = CHARACTER_SLIDE_IN;
                    break;
                case "Jump":
                    animationName = CHARACTER_JUMP;
                    break;
                case "Visible":
                    animationName = CHARACTER_VISIBLE;
                    break;
                case "None":
                default:
                    isPlay = false;
                    break;
            }

            if (isPlay)
            {
                anim.Play(animationName);
            }

            OnDrowTextStart(talkMessageClass.Message);
        }

        void CharacterSlideIn()
        {
            anim.Play(CHARACTER_SLIDE_IN);
        }

        void SwitchTriangleEnable(bool LEnabled)
        {
            // Before any message exists there is nothing to choose a triangle by. Because the
            // field is static, a later init may still see the last message of the previous talk,
            // and that message's UITag picks the triangle.
            if (talkMessageClass == null)
            {
                return;
            }
            // The prologue layout has its own triangle and clip; every other tag uses the talk
            // triangle.
            if (talkMessageClass.UITag == NOBODY)
            {
                PrologueTriangle.gameObject.SetActive(LEnabled);
                if (LEnabled)
                {
                    anim.Play(PROLOGUE_TRIANGLE);
                }
                else
                {
                    anim.Stop(PROLOGUE_TRIANGLE);
                }
            }
            else
            {
                Triangle.gameObject.SetActive(LEnabled);
                if (LEnabled)
                {
                    anim.Play(TRIANGLE);
                }
                else
                {
                    anim.Stop(TRIANGLE);
                }
            }
        }

        void SetDrowTextData()
        {
            // Each message's style is copied onto whichever Text is active now.
            DrowText.fontSize = talkMessageClass.FontSize;
            DrowText.lineSpacing = talkMessageClass.LineSpacing;
            DrowText.color = talkMessageClass.FontColor;
            DrowText.alignment = talkMessageClass.TextAnchor;
            textRectTrans.anchorMax = talkMessageClass.RectTransAnchors.AnchorMax;
            textRectTrans.anchorMin = talkMessageClass.RectTransAnchors.AnchorMin;
            // Zero offsets make the text rect fill exactly the area between the message's anchors.
            textRectTrans.offsetMin = new Vector2(0, 0);
            textRectTrans.offsetMax = new Vector2(0, 0);

            if (talkMessageClass.IsTargetIn)
            {
                // Putting the target clip on layer 1 lets it run alongside the character clip
                // started next, since Play by default stops only clips on the same layer.
                anim[TARGET_SLIDE_IN].layer = 1;
                anim.Play(TARGET_SLIDE_IN);
            }

            // Prologue messages start typing at once; other messages may play a character clip
            // first.
            if (talkMessageClass.UITag == NOBODY)
            {
                OnDrowTextStart(talkMessageClass.Message);
            }
            else
            {
                ActionAnimationPlay();
            }
        }

        bool IsSwitchUI(string LUITag)
        {
            // The layout changes only when the tag differs from the current one. A true result
            // means a fade is running and the caller must wait; for example, going from "target"
            // to "alone" fades and returns true, and a second "alone" message returns false.
            if (activeUIFlag != LUITag)
            {
                activeUIFlag = LUITag;

                if (LUITag == NOBODY)
                {
                    // The prologue switch stops the camera tween, plays TALK_2 and locks input,
                    // then fades: the layout is swapped while the screen is black, and the message
                    // is shown when the fade completes.
                    CameraManager.Instance.StopITweenOfCamera();
					SoundManager.Instance.PlayMusic(MusicType.TALK_2);
					NextButton.interactable = false;
                    SwitchTriangleEnable(false);
                    UtilityManager.Instance.StartFadeBlackGUIScreen(CanvasManager.FADE_SPEED, 1f, SetMiddleSwitchPrologueTalkUI, SetCompleteSwitchPrologueTalkUI);
                    return true;
                }
                else if (LUITag == TARGET || LUITag == ALONE)
                {
                    // TARGET and ALONE share the talk layout; TARGET switches at once and returns
                    // false.
                    TalkUI.gameObject.SetActive(true);
                    PrologueUI.gameObject.SetActive(false);
                    textRectTrans = TalkUITextTransform.GetComponent<RectTransform>();
                    DrowText = TalkUIText;

                    if (LUITag == ALONE)
                    {
                        CameraManager.Instance.StopITweenOfCamera();
						SoundManager.Instance.PlayMusic(MusicType.TALK_1);
						NextButton.interactable = false;
                        SwitchTriangleEnable(false);
                        UtilityManager.Instance.StartFadeBlackGUIScreen(CanvasManager.FADE_SPEED, 1f, SetMiddleSwitchAloneTalkUI, SetCompleteSwitchAloneTalkUI);
                        return true;
                    }
                }
            }

            // Any other tag is only recorded and changes no layout.
            activeUIFlag = LUITag;
            return false;
        }

        /// <summary>
        /// Runs while the screen is black: it swaps to the prologue layout with a 1 s wait at each
        /// line break and 0.08 s per character, and clears the text so the old message is not seen.
        /// </summary>
        public void SetMiddleSwitchPrologueTalkUI()
        {
            TalkUI.gameObject.SetActive(false);
            PrologueUI.gameObject.SetActive(true);
            textRectTrans = PrologueUITextTransform.GetComponent<RectTransform>();
            IsLineBreakWait = true;
            LineBreakWaitTime = 1.0f;
            IntervalForCharacterDisplay = 0.08f;
            DrowText = PrologueUIText;
            DrowText.text = string.Empty;
        }

        public void SetCompleteSwitchPrologueTalkUI()
        {
            SetDrowTextData();
            // After a stage has been cleared, the button is enabled at once so typing can be
            // skipped, as in NextTalk.
            if (GameStatusClass.ClearCount > 0)
            {
                NextButton.interactable = true;
            }
        }

        /// <summary>
        /// Makes the character image opaque, hides the 3D models and sets a 0.3 s line-break wait;
        /// the TARGET path does not set these typing values, so they stay in effect for later
        /// messages.
        /// </summary>
        public void SetMiddleSwitchAloneTalkUI()
        {
            DrowText.text = string.Empty;
            CharacterImageR.color = Color.white;
            ModelParent.gameObject.SetActive(false);
            IsLineBreakWait = true;
            LineBreakWaitTime = 0.3f;
            IntervalForCharacterDisplay = 0.08f;
        }

        public void SetCompleteSwitchAloneTalkUI()
        {
            SetDrowTextData();
            if (GameStatusClass.ClearCount > 0)
            {
                NextButton.interactable = true;
            }
        }
    }
}

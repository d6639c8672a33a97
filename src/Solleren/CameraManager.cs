/*
 * Moves a camera rig (this object) and the serialized MainCamera transform through iTween tweens
 * for each game scene: home-stage framing, shakes, vignette, gacha moves, looping fly-throughs and
 * a chained beat-opponent sequence. SetPosition runs in Awake and fills static poses and look-at
 * points from the current stage position and rotation type. The home-stage methods, Update and the
 * return callback all read those statics, so SetPosition must run before any of them. Moving to
 * the top view reserves a return: a coroutine counts seconds, and once enough have passed while
 * PunikonManager does not report IsDown, MoveDefTween flies the rig back and its completion
 * callback snaps it to the exact home pose. Several flows link their steps through iTween
 * oncomplete callbacks named by string, so renaming those methods breaks the chains without a
 * compile error.
 */
using System.Collections;
using UnityEngine;

namespace Solleren
{
    public class CameraManager : MonoBehaviour
    {
        /// <summary>
        /// Threshold in ticks of MoveDefChecker, which adds one per second while the event type is
        /// HOME_GAME, so the wait is about four seconds of home-game time.
        /// </summary>
        private const float MOVE_DEF_CHECK_TIME = 4f;
        /// <summary>
        /// Set on the first use of Instance; because it is static, every caller shares one rig.
        /// </summary>
        private static CameraManager _instance;
        [SerializeField]
        private Transform MainCamera;
        [SerializeField]
        private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration VignettingController;

        /// <summary>
        /// Home-stage poses and look-at points. They are static, written only by SetPosition, and
        /// read by the tweens, by Update and by the return callback.
        /// </summary>
        private static Vector3 HomeStagePosition;
        private static Vector3 HomeStageRotation;
        private static Vector3 HomeStageTopPosition;
        private static Vector3 MoveTopTweenLookPosition;
        private static Vector3 MoveDefTweenLookPosition;

        [SerializeField]
        private Vector3 TalkStagePosition;
        [SerializeField]
        private Vector3 TalkStageRotation;
        [SerializeField]
        private Vector3 GachaStagePosition;
        [SerializeField]
        private Vector3 GachaStageRotation;

        /// <summary>
        /// Offsets added to the stage position. SetPosition overwrites all three in Awake, so these
        /// initial values apply only until then.
        /// </summary>
        private static Vector3 defPosiPlus = new Vector3(-14.5f, 9f, -33f);
        private static Vector3 defRotaPlus = new Vector3(16.65f, 28.30f, 0f);
        private static Vector3 defPosiTopPlus = new Vector3(0f, 35f, -43.5f);

        /// <summary>
        /// Timer state for the delayed return, shared by ReservationMoveDefTween, MoveDefChecker
        /// and MoveDefTween; MoveDefTween resets all three when the return fires.
        /// </summary>
        private static bool isMoveDefCheckerRunning = false;
        private static float moveDefCheckElapsedTime = 0f;
        private static IEnumerator _moveDefCheckerRoutine;
        private static IEnumerator MoveDefCheckerRoutine
        {
            get
            {
                // Created lazily and then kept, so StartCoroutine in ReservationMoveDefTween and
                // StopCoroutine in MoveDefTween refer to the same enumerator. It is set back to
                // null after use because a finished iterator cannot be run again.
                _moveDefCheckerRoutine = _moveDefCheckerRoutine ??
                    (_moveDefCheckerRoutine = Instance.MoveDefChecker());
                return _moveDefCheckerRoutine;
            }
        }

        /// <summary>
        /// Static backing field for HomeGameLookUpdateTarget; while it is non-null, Update tracks
        /// this transform instead of reacting to the pad.
        /// </summary>
        private static Transform m_HomeGameLookUpdateTarget = null;

        /// <summary>
        /// Scratch values used only by InitHomeGameCameraTargetPosition; VectorVal scales the look
        /// offset to a tenth of the distance.
        /// </summary>
        private static float Xflag;
        private static float Zflag;
        private static float vectorX;
        private static float vectorZ;
        private static Vector3 targetPos;
        private static float VectorVal = 0.1f;

        public static CameraManager Instance
        {
            get
            {
                // Looked up by object name on first access. If no object named CameraManager
                // exists, Find returns null and GetComponent throws.
                _instance = _instance ?? (_instance = GameObject.Find("CameraManager").GetComponent<CameraManager>());
                return _instance;
            }
        }

        void Awake()
        {
            // Filling the statics here makes them ready before any Update reads them; they reflect
            // the stage as it is at this moment.
            SetPosition();
        }

        // Use this for initialization
        void Start()
        {
        }
        // Update is called once per frame
        void Update()
        {
            // Only the home game steers the camera every frame; in other event types the pose
            // comes from the explicit Init methods.
            if (GameManager.Instance.ActiveEventType == GameEventType.HOME_GAME)
            {

                //パンチコンの操作カメラの追従では、以下は実施しない
                if (this.HomeGameLookUpdateTarget != null)
                {
                    // Tracks a point six units ahead of the target along world forward. The time
                    // of 20 makes the turn lag behind the target, and axis "x" limits the rotation
                    // to that axis.
                    Hashtable ht = new Hashtable();
                    ht.Add("looktarget", this.HomeGameLookUpdateTarget.position + Vector3.forward * 6);
                    ht.Add("time", 20f);
                    ht.Add("axis", "x");
                    iTween.LookUpdate(this.MainCamera.gameObject, ht);
                }
                else if (PunikonManager.Instance.IsDown
                         && PlayerManager.Instance.ActivePlayerController.IsSetposition)
                {
                    Hashtable ht = new Hashtable();
                    // The offset follows the stage orientation: 1.5 units back on z for "x" stages
                    // and 1.5 units left on x otherwise, matching the axis swap in SetPosition. A
                    // new LookTo is issued on every frame the pad stays down.
                    Vector3 lookPosition = GameStatusClass.Stage.RotationType == "x"
                        ? CameraManager.MoveTopTweenLookPosition + Vector3.back * 1.5f
                        : CameraManager.MoveTopTweenLookPosition + Vector3.left * 1.5f;
                    ht.Add("looktarget",
                           lookPosition);
                    ht.Add("time", 2f);
                    iTween.LookTo(this.MainCamera.gameObject, ht);
                }
            }
        }

        /// <summary>
        /// An instance property over a static field. Setting null turns the camera back to the top
        /// look point, while setting a transform first stops any running tweens.
        /// </summary>
        public Transform HomeGameLookUpdateTarget
        {
            get { return CameraManager.m_HomeGameLookUpdateTarget; }
            set {
                CameraManager.m_HomeGameLookUpdateTarget = value;
                if (value == null)
                {
                    InitHomeGameCameraTopPosition();
                }
                else
                {
                    //iTweenアニメ中に実施すると、演出が破たんする為、停止する
                    StopITweenOfCamera(); 
                }
            }
        }

        /// <summary>
        /// Resets poses by event type. Player selection, target and home game zero the camera's
        /// local pose. The two talk types also place the rig at the serialized talk pose. GACHA and
        /// any unlisted types change nothing.
        /// </summary>
        public void InitCameraTest()
        {
            switch (GameManager.Instance.ActiveEventType)
            {
                case GameEventType.SELECT_PLAYER:
                case GameEventType.TARGET:
                case GameEventType.HOME_GAME:
                    this.MainCamera.localPosition = new Vector3(0f, 0f, 0f);
                    this.MainCamera.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                    break;
                case GameEventType.STAGE_TALK:
                case GameEventType.TUTORIAL_TALK:
                    this.transform.position = this.TalkStagePosition;
                    this.transform.rotation = Quaternion.Euler(this.TalkStageRotation);
                    this.MainCamera.localPosition = new Vector3(0f, 0f, 0f);
                    break;
                case GameEventType.GACHA:
                    break;
            }
        }

        /// <summary>
        /// Both branches use the same numbers with x and z swapped and the yaw raised by 90
        /// degrees. Example with the stage at (10,0,0) and type "x": HomeStagePosition =
        /// (-4.5,9,-33), HomeStageTopPosition = (10,40,-33.5) and MoveTopTweenLookPosition =
        /// (9.9,0,-8.2). Any type other than "x" takes the else branch.
        /// </summary>
        public void SetPosition()
        {

            if (GameStatusClass.Stage.RotationType == "x")
            {
                defPosiPlus = new Vector3(-14.5f, 9f, -33f);
                defRotaPlus = new Vector3(16.65f, 28.30f, 0f);
                defPosiTopPlus = new Vector3(0f, 40f, -33.5f);
                MoveTopTweenLookPosition = new Vector3(-0.1f, 0f, -8.2f) + GameStatusClass.Stage.Position;
                MoveDefTweenLookPosition = new Vector3(0f, 0f, -6.3f) + GameStatusClass.Stage.Position;
                HomeStagePosition = GameStatusClass.Stage.Position + defPosiPlus;
                HomeStageRotation = defRotaPlus;
                HomeStageTopPosition = GameStatusClass.Stage.Position + defPosiTopPlus;
            }
            else
            {
                // With the same stage at (10,0,0): HomeStagePosition = (-23,9,14.5) and
                // HomeStageTopPosition = (-23.5,40,0).
                defPosiPlus = new Vector3(-33f, 9f, 14.5f);
                defRotaPlus = new Vector3(16.65f, 118.3f, 0f);
                defPosiTopPlus = new Vector3(-33.5f, 40f, 0f);
                MoveTopTweenLookPosition = new Vector3(-8.2f, 0f, 0.1f) + GameStatusClass.Stage.Position;
                MoveDefTweenLookPosition = new Vector3(-6.3f, 0f, 0f) + GameStatusClass.Stage.Position;
                HomeStagePosition = GameStatusClass.Stage.Position + defPosiPlus;
                HomeStageRotation = defRotaPlus;
                HomeStageTopPosition = GameStatusClass.Stage.Position + defPosiTopPlus;
            }
        }

        /// <summary>
        /// カメラシェイク実施処理。
        /// </summary>
        /// <param name="LshakeTime">振動秒数</param>
        public void Shake(float LshakeTime = 0.2f, float LShakeIntensity = 2f)
        {
            // Shakes only the main camera, by LShakeIntensity on x and y, for LshakeTime seconds
            // with linear easing; the completion callback does nothing.
            Hashtable ht = new Hashtable();
            ht.Add("x", LShakeIntensity);
            ht.Add("y", LShakeIntensity);
            ht.Add("time", LshakeTime);
            ht.Add("oncomplete", "OnITweenCallbackShake");
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("easetype", iTween.EaseType.linear);
            iTween.ShakePosition(this.MainCamera.gameObject, ht);
        }

        private void OnITweenCallbackShake()
        {
        }

        public void SetVignetting(bool LIsSet, float LIntensity = 0f)
        {
            // Both values are written whatever LIsSet is, so disabling with the default argument
            // also resets the intensity to 0.
            this.VignettingController.intensity = LIntensity;
            this.VignettingController.enabled = LIsSet;
        }

        public void StopITweenOfCamera()
        {
            // Stops tweens on the rig object and, through the true flag, on its children. The look
            // tweens in Update act on MainCamera, so they stop here only if MainCamera sits under
            // the rig.
            iTween.Stop(this.gameObject, true);
        }

        #region 視点切り替え（タッチ箇所）


        // 選択画面へ移動する手前の位置
        public void MoveTopTween()
        {
            //視点切り替え位置を予約設定
            ReservationMoveDefTween();

            // The reservation made just above starts or restarts the return timer on every move to
            // the top view. The rig then moves to the top pose over one second while turning
            // toward the top look point, with no completion callback.
            Hashtable ht = new Hashtable();
            ht.Add("position", HomeStageTopPosition);
            ht.Add("looktarget", MoveTopTweenLookPosition);
            ht.Add("easetype", "linear");
            ht.Add("time", 1f);
            iTween.MoveTo(this.gameObject, ht);
        }


        // 父と娘の方への移動位置
        private void MoveDefTween()
        {
            // While the pad is held nothing happens at all. MoveDefChecker only calls this after
            // seeing the pad released, but InitHomeGameCameraPosition calls it directly.
            if (!PunikonManager.Instance.IsDown)
            {
                Hashtable ht = new Hashtable();
                ht.Add("position", HomeStagePosition);
                ht.Add("looktarget", MoveDefTweenLookPosition);
                ht.Add("easetype", "linear");
                // The completion callback snaps to the exact home pose, because looktarget leaves
                // the rig aimed at a point rather than at HomeStageRotation.
                ht.Add("oncomplete", "OnITweenCallbackMoveDef");
                ht.Add("oncompletetarget", this.gameObject);
                ht.Add("time", 1f);
                iTween.MoveTo(this.gameObject, ht);

                //予約タイマー終了
                this.StopCoroutine(CameraManager.MoveDefCheckerRoutine);
                // Nulling the enumerator lets the next reservation build a fresh one, and the flag
                // and counter are reset so that reservation starts counting from zero.
                CameraManager._moveDefCheckerRoutine = null;
                CameraManager.isMoveDefCheckerRunning = false;
                CameraManager.moveDefCheckElapsedTime = 0f;

                if (PlayerManager.Instance.ActivePlayerController != null)
                {
                    // Also sends the active player back to its default position, if there is one.
                    PlayerManager.Instance.ActivePlayerController.MoveToDefposition();
                    
                }
            }

        }

        /// <summary>
        /// iTween用のコールバック関数。カメラ位置パラメータセット（firebase）へ移動。
        /// </summary>
        void OnITweenCallbackMoveDef()
        {
            // Replaces whatever orientation the look-at tween produced and zeroes the camera's
            // local pose, undoing offsets left by Update's LookTo or by a shake.
            this.gameObject.transform.localPosition = HomeStagePosition;
            this.gameObject.transform.localRotation = Quaternion.Euler(HomeStageRotation);
            this.MainCamera.localPosition = Vector3.zero;
            this.MainCamera.localRotation = Quaternion.Euler(Vector3.zero);
        }

        /// <summary>
        /// カメラの視点戻りを予約する。
        /// </summary>
        public void ReservationMoveDefTween()
        {
            // The first reservation starts the checker; later ones only reset the counter, which
            // pushes the return back by the full wait. StartCoroutine runs the iterator up to its
            // first yield at once, so the flag is already true when this method returns.
            if (!isMoveDefCheckerRunning)
            {
                StartCoroutine(MoveDefCheckerRoutine);
            }
            else
            {
                moveDefCheckElapsedTime = 0;
            }
        }
        /// <summary>
        /// カメラ視点戻り予約用のタイマー
        /// </summary>
        private IEnumerator MoveDefChecker()
        {
            // Trace from a fresh reservation: passes that see counts of 0, 1, 2 and 3 add one each
            // second, and the fifth pass sees 4 and fires, about four seconds after the start. A
            // held pad keeps it looping, and outside HOME_GAME the counter does not advance.
            while (true)
            {
                if (GameManager.Instance.ActiveEventType == GameEventType.HOME_GAME)
                {
                    //予約したタイミングから一定時間経過したら、カメラを視点へ戻す
                    // While the pad is held the timer keeps counting; the release reserves again.
                    if (MOVE_DEF_CHECK_TIME <= moveDefCheckElapsedTime && !PunikonManager.Instance.IsDown)
                    {
                        // MoveDefTween stops this coroutine and clears its state; the break then
                        // ends the iterator.
                        MoveDefTween();
                        break;
                    }

                    moveDefCheckElapsedTime++;
                }

                isMoveDefCheckerRunning = true;
                yield return new WaitForSeconds(1f);
            }
            yield break;
        }

        #endregion


        #region 選択画面のカメラ移動関連

        /// <summary>
        /// 選択画面の、魔女下部へのカメラ移動処理
        /// </summary>
        private void InitHomeGameCameraTopPosition()
        {
            // Turns only the main camera back to the top look point over one second. It is also
            // invoked by name as the oncomplete of InitHomeGameCameraTargetPosition.
            iTween.LookTo(MainCamera.gameObject, CameraManager.MoveTopTweenLookPosition,  1f);
        }

        /// <summary>
        /// 選択画面のスクロール中に、カメラの視点を地形のタッチ箇所へ動かす
        /// </summary>
        public void InitHomeGameCameraTargetPosition(Vector3 pos)
        {
            // Each flag ends as +1 when pos lies beyond the look point on that axis, and -1
            // otherwise, including when they are equal.
            Xflag = 1;
            Zflag = 1;

            if (MoveTopTweenLookPosition.x >= pos.x)
            {
                Xflag *= -1;
            }

            if (MoveTopTweenLookPosition.z >= pos.z)
            {
                Zflag *= -1;
            }

            // Example with look x = 2 and pos x = 5: Xflag stays 1, vectorX = |2 - 5| = 3, and the
            // x offset is 3 * 1 * 0.1 = 0.3, so the camera aims a tenth of the way toward the
            // touch. The target keeps the look point's height.
            vectorX = Mathf.Abs(Mathf.Abs(MoveTopTweenLookPosition.x) - Mathf.Abs(pos.x)); 
            vectorZ = Mathf.Abs(Mathf.Abs(MoveTopTweenLookPosition.z) - Mathf.Abs(pos.z));

            targetPos = MoveTopTweenLookPosition + new Vector3(vectorX * Xflag * VectorVal, 0, vectorZ * Zflag * VectorVal);

            Hashtable ht = new Hashtable();
            ht.Add("looktarget", targetPos);
            // When the glance finishes, the named callback turns the camera back to the top look
            // point, so each touch produces a short look followed by a return.
            ht.Add("oncomplete", "InitHomeGameCameraTopPosition");
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("time", 1f);
            iTween.LookTo(MainCamera.gameObject, ht);
        }


        /// <summary>
        /// 選択画面のホームボタンが押された時に初期位置へ戻す処理
        /// </summary>
        public void InitHomeGameCameraPosition()
        {
            // Tweens are stopped first so a running one does not fight the return move. If the pad
            // is down, MoveDefTween does nothing and the rig stays wherever the tweens stopped it.
            StopITweenOfCamera();
            MoveDefTween();
        }

        #endregion

        #region ガチャ関連



        /// <summary>
        /// ガチャ演出の初期カメラ位置。
        /// </summary>
        public void InitGachaCameraPosition()
        {
            // A fixed world pose that does not depend on the stage position, tilted 6 degrees
            // about x. The camera's local pose is zeroed so that only the rig sets the view.
            this.transform.position = new Vector3(0f, 3.5f, -12f);
            this.transform.localRotation = Quaternion.Euler(Vector3.right * 6f);
            this.MainCamera.localPosition = Vector3.zero;
            this.MainCamera.localRotation = Quaternion.Euler(Vector3.zero);
        }

        /// <summary>
        /// 追撃演出の初期カメラ位置。
        /// </summary>
        public void InitBeatOpponentCameraPosition()
        {
            Debug.Log("InitBeatOpponentCameraPosition");
            // Places the rig five units behind the stage with no rotation. The camera gets a fixed
            // local offset but a world-space rotation, and the beat-opponent steps animate from
            // this pose.
            this.gameObject.transform.localPosition = GameStatusClass.Stage.Position + Vector3.back * 5;
            this.gameObject.transform.eulerAngles = Vector3.zero;
            this.MainCamera.localPosition = new Vector3(-8, 3, -1);
            this.MainCamera.eulerAngles = new Vector3(11.24794f, 82.78664f, 0);
        }


        /// <summary>
        /// 台座でクリア演出の初期カメラ位置。
        /// </summary>
        public void InitClearCameraPosition()
        {
            this.transform.localPosition = Vector3.zero;
            this.transform.eulerAngles = Vector3.zero;
            // Here the camera, not the rig, loops along this five-point path, taking 60 seconds
            // per lap, starting from 20 units up and turned 90 degrees.
            Vector3[] _path = new Vector3[]{
                new Vector3(0, 46.8f, 90.4f),
                new Vector3(155,60,45),
                new Vector3(-129.3f,65,-164.5f),
                new Vector3(50f,30,-100),
                new Vector3(0,20,0)
            };
            this.MainCamera.localPosition = Vector3.up * 20f;
            this.MainCamera.eulerAngles = Vector3.up * 90f;
            float _time = 60;

            Hashtable _move = new Hashtable();
            _move.Add("path", _path);
            _move.Add("easetype", iTween.EaseType.linear);
            _move.Add("looptype", iTween.LoopType.loop);
            _move.Add("time", _time);
            iTween.MoveTo(this.MainCamera.gameObject, _move);

            Hashtable _rot = new Hashtable();
            // iTween's RotateBy multiplies its amounts by 360, so y = 1 is one full turn per loop.
            // It stays in step with the path because both use the same time and loop type.
            _rot.Add("y", 1f);
            _rot.Add("easetype", iTween.EaseType.linear);
            _rot.Add("looptype", iTween.LoopType.loop);
            _rot.Add("time", _time);
            iTween.RotateBy(this.MainCamera.gameObject, _rot);

        }

        /// <summary>
        /// ステージトーク演出の初期カメラ位置。
        /// </summary>
        public void InitStageTalkCameraPosition()
        {
            this.StopITweenOfCamera();
            // The rig is placed at the path's last node, so each lap of the four-point loop ends
            // where it began. The rig itself moves, and it turns a full 360 degrees every 240
            // seconds.
            this.transform.localPosition = new Vector3(303.2f, 60.8f, 34.4f);
            Vector3[] _path = new Vector3[]{
                new Vector3(0f, 14.1f, -36.6f),
                new Vector3(326.2f,28.7f,-20.5f),
                new Vector3(107.3f,28.7f,-248.4f),
                new Vector3(303.2f, 60.8f, 34.4f)
            };
            this.transform.eulerAngles = Vector3.up * 180f;
            this.MainCamera.localPosition = Vector3.zero;
            this.MainCamera.localRotation = Quaternion.Euler(Vector3.zero);
            float _time = 240f;
            Hashtable _move = new Hashtable();
            _move.Add("path", _path);
            _move.Add("easetype", iTween.EaseType.linear);
            _move.Add("looptype", iTween.LoopType.loop);
            _move.Add("time", _time);
            iTween.MoveTo(this.gameObject, _move);

            Hashtable _rot = new Hashtable();
            _rot.Add("y", 1f);
            _rot.Add("easetype", iTween.EaseType.linear);
            _rot.Add("looptype", iTween.LoopType.loop);
            _rot.Add("time", _time);
            iTween.RotateBy(this.gameObject, _rot);
        }

        /// <summary>
        /// ステージトーク演出の初期カメラ位置。
        /// </summary>
        public void InitPrologueCameraPosition()
        {
            this.StopITweenOfCamera();
            // Same pattern as the stage-talk loop: the start pose equals the final path node, and
            // one lap with a full turn takes 240 seconds.
            this.transform.localPosition = new Vector3(0, 100f, 400f);
            Vector3[] _path = new Vector3[]{
                new Vector3(0f, 50f, -170f),
                new Vector3(172f,100,-104f),
                new Vector3(-131f,50,75),
                new Vector3(0f, 100f, 400f)
            };
            this.transform.eulerAngles = Vector3.up * 180f;
            this.MainCamera.localPosition = Vector3.zero;
            this.MainCamera.localRotation = Quaternion.Euler(Vector3.zero);
            float _time = 240f;
            Hashtable _move = new Hashtable();
            _move.Add("path", _path);
            _move.Add("easetype", iTween.EaseType.linear);
            _move.Add("looptype", iTween.LoopType.loop);
            _move.Add("time", _time);
            iTween.MoveTo(this.gameObject, _move);

            Hashtable _rot = new Hashtable();
            _rot.Add("y", 1f);
            _rot.Add("easetype", iTween.EaseType.linear);
            _rot.Add("looptype", iTween.LoopType.loop);
            _rot.Add("time", _time);
            iTween.RotateBy(this.gameObject, _rot);
        }
        #endregion

        #region 追撃カメラ
        /// <summary>
        /// First step of a chain linked by oncomplete names, running Step1, Step2, Step3, Step4 and
        /// then Step5. The camera moves in local coordinates for 3 seconds, easing in, while
        /// looking at a point 1.4 units above the target.
        /// </summary>
        public void OnITweenBeatOpponentStep1()
        {
            SoundManager.Instance.PlayEffect(EffectType.BEAT_1, true);
            Hashtable ht = new Hashtable();
            ht.Add("position", new Vector3(1, 4f, -15));
            ht.Add("looktarget", GameManager.Instance.BeatOpponentUIController.TmpTargetGameObject.transform.position + Vector3.up * 1.4f);
            ht.Add("islocal", true); //UIからきた座標軸で動く
            ht.Add("easetype", iTween.EaseType.easeInQuad);
            ht.Add("oncomplete", "OnITweenBeatOpponentStep2");
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("time", 3f);
            iTween.MoveTo(MainCamera.gameObject, ht);
        }
        public void OnITweenBeatOpponentStep2()
        {
            // Shows the player object and restarts its JumpKick state from time 0, then cuts the
            // camera to a new local pose.
            GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject.SetActive(true);
            GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject.transform.GetComponent<Animator>().Play("JumpKick", 0, 0.0f);
            MainCamera.localPosition = new Vector3(-3, 5, 0);
            MainCamera.eulerAngles = new Vector3(318.12f, 270.0004f, 0);
            Hashtable ht = new Hashtable();
            ht.Add("position", GameStatusClass.Stage.Position + new Vector3(-1f,0.5f,-5));
            ht.Add("easetype", iTween.EaseType.linear);
            ht.Add("time", 1f);
            iTween.MoveTo(GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject, ht);

            // The camera tween (0.9 s) ends before the player's 1 s move, so Step3 fires while the
            // player is still travelling.
            ht = new Hashtable();
            ht.Add("position", new Vector3(4f, 0, -1f));
            ht.Add("looktarget", GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject.transform.GetChild(0).GetChild(0));
            ht.Add("islocal", true); //UIからきた座標軸で動く
            ht.Add("easetype", iTween.EaseType.easeOutCirc);
            ht.Add("oncomplete", "OnITweenBeatOpponentStep3");
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("time", 0.9f);
            iTween.MoveTo(MainCamera.gameObject, ht);
        }
        public void OnITweenBeatOpponentStep3()
        {
            SoundManager.Instance.PlayEffect(EffectType.BEAT_2, true);
            // Slows all scaled time to 3 percent. iTween runs on scaled time by default, so the
            // 0.1-second move below lasts about 0.1 / 0.03 ≈ 3.3 real seconds. Only Step4 restores
            // the scale, so if the chain ends early the game stays slowed.
            Time.timeScale = 0.03f;

            GameManager.Instance.BeatOpponentUIController.TmpTargetGameObject.transform.GetComponent<Animator>().Play("JumpKickedDamage", 0, 0.0f);

            Hashtable ht = new Hashtable();
            ht.Add("position", new Vector3(0f, 4f, -20f));
            ht.Add("looktarget", GameManager.Instance.BeatOpponentUIController.TmpTargetGameObject.transform.position);
            ht.Add("islocal", true); //UIからきた座標軸で動く
            ht.Add("easetype", iTween.EaseType.easeOutCirc);
            ht.Add("oncomplete", "OnITweenBeatOpponentStep4");
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("time", 0.1f);
            iTween.MoveTo(MainCamera.gameObject, ht);
        }
        public void OnITweenBeatOpponentStep4()
        {
            SoundManager.Instance.PlayEffect(EffectType.BEAT_3, true);
            // Restores normal time, turns the player to face 180 degrees and holds the pose, then
            // eases the camera over 5.5 seconds toward the player's head bone.
            Time.timeScale = 1f;
            GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject.transform.eulerAngles = Vector3.up * 180f;
            GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject.transform.GetComponent<Animator>().Play("JumpKickedPose", 0, 0.0f);

            Transform target = GameManager.Instance.BeatOpponentUIController.TmpPlayerGameObject.transform.GetComponent<PlayerController>().HeadBone;
            Hashtable ht = new Hashtable();
            ht.Add("position", new Vector3(-7,3,-13));
            ht.Add("looktarget", target);
            ht.Add("islocal", true); //UIからきた座標軸で動く
            ht.Add("easetype", iTween.EaseType.easeOutExpo);
            ht.Add("oncomplete", "OnITweenBeatOpponentStep5");
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("time", 5.5f);
            iTween.MoveTo(MainCamera.gameObject, ht);
        }
        public void OnITweenBeatOpponentStep5()
        {
            // End of the chain; control passes to the UI controller.
            GameManager.Instance.BeatOpponentUIController.SetScreenButtonGraduallyShowSNS();
        }
        #endregion
        #region ガチャ演出に限り、見る先をoncompletetargetで指定するとカメラ位置狂いが起こる
        /// <summary>
        /// 大当たり時の追撃対象向き直し演出。
        /// </summary>
        public void StartGachaChaseTargetAnimation()
        {
            Hashtable ht = new Hashtable();
            // RotateBy multiplies by 360, so -20/90 gives -80 degrees about x, applied after a 0.2
            // s delay with an easeInBack curve.
            ht.Add("x", -20f / 90f);
            ht.Add("easetype", "easeInBack");
            ht.Add("time", 0.6f);
            ht.Add("delay", 0.2f);
            iTween.RotateBy(this.gameObject, ht);
        }

        /// <summary>
        /// 大当たり時の追撃対象・光の玉に向かってのアニメーション指定。
        /// </summary>
        public void StartGachaChaseLightBallAnimation(UtilityManager.OnMiddleCallback LOnCallBack)
        {
            // A MoveTo with looktarget but no position turns the rig toward the light-ball
            // particle system over 2.5 s. The oncompleteparams entry hands LOnCallBack to the
            // callback.
            Hashtable ht = new Hashtable();
            ht.Add("looktarget", UtilityManager.Instance.GetParticleSystem4Type(ParticleType.LIGHT_BALL).transform);
            ht.Add("easetype", "linear");
            ht.Add("oncomplete", "OnITweenCallbackGachaLookLight");
            ht.Add("oncompleteparams", LOnCallBack);
            ht.Add("oncompletetarget", this.gameObject);
            ht.Add("time", 2.5f);
            iTween.MoveTo(this.gameObject, ht);
        }

        /// <summary>
        /// 大当たり時の光の玉、注視後のコールバック関数。
        /// </summary>
        private void OnITweenCallbackGachaLookLight(UtilityManager.OnMiddleCallback LOnCallBack)
        {
            Hashtable ht = new Hashtable();
            // -2.5/90 times 360 gives a -10 degree turn about x over 1.5 s.
            ht.Add("x", -2.5f / 90f);
            ht.Add("easetype", "easeOutBack");
            ht.Add("time", 1.5f);
            iTween.RotateBy(this.gameObject, ht);

            // The callback runs immediately, not after the turn finishes, and a null LOnCallBack
            // throws here.
            LOnCallBack.Invoke();
        }
        #endregion
        }
}

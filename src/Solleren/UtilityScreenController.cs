/*
 * Draws a full-screen tinted overlay through OnGUI and animates it for fades and flashes. All
 * state is static, so every instance reads and writes the same texture, tint, alpha and visibility
 * flag. A fade runs as two chained coroutines on UtilityManager. DisplayDark raises the alpha,
 * calls the middle callback, waits, then starts DisplayClear, which lowers the alpha, hides the
 * overlay and calls the complete callback. DisplayFlash briefly overrides the shared state and
 * then restores it.
 */
using UnityEngine;
using System.Collections;

namespace Solleren
{
    public class UtilityScreenController : MonoBehaviour
    {
        /// <summary>
        /// A 1x1 texture is stretched over the screen; Start replaces it with a white pixel so that
        /// GUI.color alone decides its tint.
        /// </summary>
        private static Texture2D gui_Texture;

        private static bool _isGUIDisplayLight;

        private static int WHITE = 1;
        private static int BLACK = 0;
        /// <summary>
        /// Shared by all fades and flashes; a flash during a fade changes the fade's tint for its
        /// two frames.
        /// </summary>
        private static int color = 0;

        private static float WAIT_FOR_FADE_TIME = 0.5f;

        private static float fadeAlpha;

        void Awake()
        {
            gui_Texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
        }

        IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            Destroy(gui_Texture);
            gui_Texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
            gui_Texture.ReadPixels(new Rect(0, 0, 1, 1), 0, 0);
            gui_Texture.SetPixel(0, 0, Color.white);
            gui_Texture.Apply();
        }

        void OnGUI()
        {
            if (IsGUIDisplayLight)
            {
                // color is 0 or 1, giving a black or white tint multiplied over the white pixel,
                // and fadeAlpha sets how opaque the overlay is.
                GUI.color = new Color(color, color, color, fadeAlpha);
                GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), gui_Texture);
            }
        }

        public static bool IsGUIDisplayLight
        {
            set { _isGUIDisplayLight = value; }
            get { return _isGUIDisplayLight; }
        }

        // 画面表示クリア
        public void GUIDisplayDark(float interval, float maxAlpha, UtilityManager.OnMiddleCallback onMiddleCallback, UtilityManager.OnCompleteCallBack onCompleteCallback = null)
        {
            bool lisUI = false;
            color = BLACK;
            UtilityManager.Instance.StartCoroutine(DisplayDark(lisUI, interval, maxAlpha, onMiddleCallback, onCompleteCallback));
        }

        public void GUIDisplayWhite(float interval, float maxAlpha, UtilityManager.OnMiddleCallback onMiddleCallback, UtilityManager.OnCompleteCallBack onCompleteCallback = null)
        {
            bool lisUI = false;
            color = WHITE;
            UtilityManager.Instance.StartCoroutine(DisplayDark(lisUI, interval, maxAlpha, onMiddleCallback, onCompleteCallback));
        }


        // 一瞬白くフラッシュ（宣告的な演出）
        // Note:外から呼ぶさいはUtilityManager.Instance.GUIFlash();を使用
        public void GUIFlash()
        {
            UtilityManager.Instance.StartCoroutine(DisplayFlash());
        }

        public void ShakeCamera()
        {
        }

        /// <summary>
        /// Half-transparent white for two frames, together with a camera shake; a fade under way
        /// gets its overlay back afterwards.
        /// </summary>
        private IEnumerator DisplayFlash()
        {
            int Lcolor = color;
            float LfadeAlpha = fadeAlpha;
            bool LisGUIDisplayLight = IsGUIDisplayLight;
            color = WHITE;
            fadeAlpha = 0.5f;
            IsGUIDisplayLight = true;

            CameraManager.Instance.Shake(0.3f, 1.5f);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            color = Lcolor;
            fadeAlpha = LfadeAlpha;
            IsGUIDisplayLight = LisGUIDisplayLight;

        }

        private IEnumerator DisplayDark(bool LisUI, float interval, float maxAlpha, UtilityManager.OnMiddleCallback onMiddleCallback, UtilityManager.OnCompleteCallBack onCompleteCallback)
        {
            IsGUIDisplayLight = true;

            float time = 0;

            // Alpha climbs linearly, so interval 1 and maxAlpha 0.8 give 0.4 at half a second.
            // With interval 0 the loop runs once at alpha 0, and a negative interval skips it;
            // both cases then jump to maxAlpha.
            while (time <= interval)
            {
                if (interval > 0f)
                {
                    fadeAlpha = Mathf.Lerp(0.0f, maxAlpha, time / interval);
                }

                else
                {
                    fadeAlpha = Mathf.Lerp(0.0f, maxAlpha, time * interval);
                }

                time += Time.deltaTime;

                yield return 0;
            }

            // This forces the exact target, since the last loop step can stop short of it.
            fadeAlpha = maxAlpha;

            yield return new WaitForEndOfFrame();

            // Runs once the overlay has been drawn at maxAlpha for a frame. The screen then stays
            // covered for WAIT_FOR_FADE_TIME (0.5 s) before clearing starts.
            if (onMiddleCallback != null)
            {
                onMiddleCallback();
            }

            yield return new WaitForSeconds(WAIT_FOR_FADE_TIME);

            // DisplayClear reuses the same interval, so the fade-out takes as long as the fade-in.
            UtilityManager.Instance.StartCoroutine(DisplayClear(LisUI, interval, onCompleteCallback));
        }

        private IEnumerator DisplayClear(bool LisUI, float interval, UtilityManager.OnCompleteCallBack onCompleteCallback = null)
        {
            // Starts from whatever alpha is current, normally maxAlpha, and lerps it to 0 by the
            // same rules as DisplayDark.
            float LfadeAlpha = fadeAlpha;

            float time = 0;

            while (time <= interval)
            {
                if (interval > 0f)
                {
                    fadeAlpha = Mathf.Lerp(LfadeAlpha, 0.0f, time / interval);
                }
                else
                {
                    fadeAlpha = Mathf.Lerp(LfadeAlpha, 0.0f, time * interval);
                }

                time += Time.deltaTime;

                yield return 0;
            }

            fadeAlpha = 0f;

            yield return new WaitForEndOfFrame();

            // The overlay is hidden only after an extra frame at alpha 0, and the complete
            // callback runs after the overlay is off.
            IsGUIDisplayLight = false;

            if (onCompleteCallback != null)
            {
                onCompleteCallback();
            }
        }
    }
}

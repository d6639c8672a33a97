/*
 * Reveals a string in a UI Text one character at a time, optionally pausing at each line break,
 * for subclasses that drive it from their own frame updates. OnDrowTextStart loads the string and
 * resets the timers. DrowTextUpdate must then be called each frame to grow the shown prefix.
 * OnDrowTextComplete is called once the full text is shown, either when the reveal finishes or
 * through OnAllDrowText. The timing state is static, so all instances share one reveal in
 * progress.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using UnityEngine.UI;

namespace Solleren{
    public abstract class DrowTextBase : UIControllerBase
    {
        [SerializeField]
        protected Text DrowText;

        [SerializeField]
        protected bool IsLineBreakWait = true;
        [SerializeField]
        [Range(0.01f, 1.0f)]
        protected float LineBreakWaitTime = 1.0f;

        [SerializeField]
        [Range(0.001f, 0.3f)]
        protected float IntervalForCharacterDisplay = 0.05f;

        private static float timeUntilDisplay = 0;
        private static float timeSpaned = 0;
        private static int lastUpdateCharacter = -1;
        private static char[] currentTextCharArr = new char[0];

        private static bool _isDrowTextUpdate = false;
        private static bool isLineBreakWaiting = false;
        private static string drowTextString;

        private static int lineBreakWaitCount = 0;

        protected void InitDrowTextBase()
        {
            IsDrowTextUpdate = false;

             timeUntilDisplay = 0;
             timeSpaned = 0;

            DrowText.text = string.Empty;

            lineBreakWaitCount = 0;
        }

        protected bool IsDrowTextUpdate
        {
            get { return _isDrowTextUpdate; }
            private set { _isDrowTextUpdate = value; }
        }

        protected void OnDrowTextReStart()
        {
            IsDrowTextUpdate = false;
        }

        protected void OnDrowTextStop()
        {
            IsDrowTextUpdate = false;
        }

        /// <summary>
        /// Skips the rest of the reveal; a pause that has already started still clears
        /// isLineBreakWaiting when it ends.
        /// </summary>
        protected void OnAllDrowText()
        {
            DrowText.text = drowTextString;

            OnDrowTextStop();
            OnDrowTextComplete();
        }


        protected void OnDrowTextStart(string LText)
        {
            // A start while a reveal is running is ignored; call OnDrowTextStop first to begin
            // another text.
            if (IsDrowTextUpdate) return;

            drowTextString = LText;

            IsDrowTextUpdate = true;
            // Total reveal time is the length times the interval; for example, 20 characters at
            // 0.05 seconds take 1.0 second.
            timeUntilDisplay = drowTextString.Length * IntervalForCharacterDisplay;
            timeSpaned = 0;
            lastUpdateCharacter = -1;
            lineBreakWaitCount = 0;
            // The characters are copied into an array that DrowTextUpdate reads by index.
            currentTextCharArr = new char[drowTextString.Length];
            for (int i = 0; i < drowTextString.Length; i++)
            {
                currentTextCharArr[i] = drowTextString[i];
            }
        }

        protected void DrowTextUpdate()
        {
            if (!IsDrowTextUpdate || isLineBreakWaiting) return;

            int lineBreakCount = 0;

            //経過時間の加算
            timeSpaned += Time.deltaTime;
            //現時点で描画すべき文字数
            int displayCharacterCount = (int)(Mathf.Clamp01(timeSpaned / timeUntilDisplay) * drowTextString.Length);
            // The text is rebuilt only when the count changes; for example, 0.5 seconds into that
            // 1.0 second run, 10 characters are shown.
            if (displayCharacterCount != lastUpdateCharacter)
            {
                StringBuilder sb = new StringBuilder();
                if (currentTextCharArr.Length >= displayCharacterCount)
                {
                    for (int i = 0; i < displayCharacterCount; i++)
                    {
                        // Counts line breaks in the whole shown prefix, so the total includes
                        // breaks that have already been paused for.
                        if (IsLineBreakWait && currentTextCharArr[i].ToString().Equals("\n"))
                        {
                            lineBreakCount += 1;
                        }

                        sb.Append(currentTextCharArr[i]);
                    }
                }

                DrowText.text = sb.ToString();

                lastUpdateCharacter = displayCharacterCount;

                if (IsLineBreakWait)
                {
                    // lineBreakWaitCount holds the number of breaks already paused for, so each
                    // newly shown break starts at most one wait; the coroutine runs on
                    // GameManager.Instance.
                    if (lineBreakWaitCount < lineBreakCount)
                    {
                        lineBreakWaitCount += 1;
                        GameManager.Instance.StartCoroutine(WaitLineBreak());
                    }
                }
            }
            else if (drowTextString.Length == displayCharacterCount)
            {
                //１文字以上表示しているのに以前の文字数と同じ ＝ すべて描き終わったか、Textが空か
                IsDrowTextUpdate = false;

                lineBreakWaitCount = 0;

                OnDrowTextComplete();
            }
        }

        /// <summary>
        /// Halts the reveal for the set wait, then resumes; the text still counts as running, and
        /// time spent paused is not added to the elapsed time.
        /// </summary>
        private IEnumerator WaitLineBreak()
        {
            isLineBreakWaiting = true;
            yield return new WaitForSeconds(LineBreakWaitTime);
            isLineBreakWaiting = false;
        }

        protected abstract void OnDrowTextComplete();
    }
}

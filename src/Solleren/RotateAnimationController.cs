/*
 * Spins its object either per frame with transform.Rotate or, when UseITween is set, with a
 * looping iTween RotateAdd started on enable. Both paths run only when SelectGameEventType is NONE
 * or matches GameManager's active event. The per-frame path checks this every frame, while the
 * iTween path checks it only at the moment the object is enabled.
 */
using UnityEngine;
using System.Collections;

namespace Solleren
{
    public class RotateAnimationController : MonoBehaviour
    {
        public bool UseITween = false;

        public bool IsRandom = false;

        public int RotateX1 = 0;

        public int RotateY1 = 0;

        public int RotateZ1 = 0;

        public int RotateX2 = 0;

        public int RotateY2 = 0;

        public int RotateZ2 = 0;

        public int m_ITween_Time = 0;

        public GameEventType SelectGameEventType;

        private Vector3 rotateVector3;

        // Use this for initialization
        void Start()
        {
            if (!UseITween)
            {
                if (IsRandom)
                {
                    // The integer Random.Range excludes its upper bound, so RotateX1 0 and
                    // RotateX2 3 give 0, 1 or 2, and equal bounds give that value. The vector is
                    // chosen once, in Start.
                    rotateVector3 = new Vector3(Random.Range(RotateX1, RotateX2), Random.Range(RotateY1, RotateY2), Random.Range(RotateZ1, RotateZ2));
                }
                else
                {
                    rotateVector3 = new Vector3(RotateX1, RotateY1, RotateZ1);
                }
            }            
        }

        void OnEnable()
        {
            bool l_IsUpdate = false;
            if (UseITween)
            {
                // 起動初期はGameManagerのインスタンスが無いので、ゲームイベントがアサインされていなければ無条件に描画
                if (SelectGameEventType == GameEventType.NONE)
                {
                    l_IsUpdate = true;
                }
                else if (GameManager.Instance.ActiveEventType == SelectGameEventType)
                {
                    l_IsUpdate = true;
                }

                if (l_IsUpdate)
                {
                    // Rotates by (RotateX1, RotateY1, RotateZ1) in total over m_ITween_Time
                    // seconds, linearly, and repeats; IsRandom and the second set of values play
                    // no part in this mode.
                    Hashtable l_Hash = new Hashtable();
                    l_Hash.Add("x", RotateX1);
                    l_Hash.Add("y", RotateY1);
                    l_Hash.Add("z", RotateZ1);
                    l_Hash.Add("easetype", iTween.EaseType.linear);
                    l_Hash.Add("time", m_ITween_Time);
                    l_Hash.Add("looptype", iTween.LoopType.loop);

                    iTween.RotateAdd(this.gameObject, l_Hash);

                }
            }
        }

        void Update()
        {
            bool l_IsUpdate = false;
            if (!UseITween)
            {                
                // 起動初期はGameManagerのインスタンスが無いので、ゲームイベントがアサインされていなければ無条件に描画
                if (SelectGameEventType == GameEventType.NONE)
                {
                    l_IsUpdate = true;
                }
                else if (GameManager.Instance.ActiveEventType == SelectGameEventType)
                {
                    l_IsUpdate = true;
                }

                if (l_IsUpdate)
                {
                    // rotateVector3 is a per-second rate in degrees, so RotateY1 90 turns the
                    // object 45 degrees in half a second.
                    transform.Rotate(rotateVector3 * Time.deltaTime);
                }

            }
        }
    }
}

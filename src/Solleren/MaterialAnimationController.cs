/*
 * Scrolls a texture offset on an assigned material in fixed steps while its game event is active,
 * or always when no event is assigned. Update does the gating and hands off to OnTextureOffSet.
 * OnTextureOffSet keeps its own timer and running X/Y offsets in the tmp fields and writes them to
 * the material each time a step fires.
 */
using UnityEngine;
namespace Solleren
{
    public class MaterialAnimationController : MonoBehaviour
    {
        private enum MaterialAnimationEventType { TILING, OFFSET }

        [SerializeField]
        private float RotateTime = 0.1f;

        [SerializeField]
        private float AddOffSetX = 0f;

        [SerializeField]
        private float AddOffSetY = 0f;

        [SerializeField]
        private GameEventType SelectGameEventType;

        [SerializeField]
        private Material SelectMaterial;

        [SerializeField]
        private string SelectPropertyName;

        [SerializeField]
        private MaterialAnimationEventType SelectMaterialAnimationEventType;

        private float tmpRotateTime = 0f;
        private float tmpOffSetX = 0f;
        private float tmpOffSetY = 0f;

        // Update is called once per frame
        void Update()
        {

            // 起動初期はGameManagerのインスタンスが無いので、ゲームイベントがアサインされていなければ無条件に描画
            if (SelectGameEventType == GameEventType.NONE)
            {
                if (SelectMaterialAnimationEventType == MaterialAnimationEventType.OFFSET)
                {
                    OnTextureOffSet();
                }
                return;
            }

            if (GameManager.Instance.ActiveEventType == SelectGameEventType)
            {
                if (SelectMaterialAnimationEventType == MaterialAnimationEventType.OFFSET)
                {
                    OnTextureOffSet();
                }
            }
        }

        private void OnTextureOffSet()
        {
            tmpRotateTime += Time.deltaTime;

            // The timer is reset to zero on each step, so any overshoot is dropped. With
            // RotateTime 0.1 and 0.03 s frames, the timer reads 0.03, 0.06, 0.09, 0.12, and the
            // step fires on the fourth frame.
            if (tmpRotateTime > RotateTime)
            {
                // Once an offset reaches 1, the step subtracts 1 instead of adding, which keeps
                // the offset near the 0 to 1 range. With AddOffSetX 0.3 the sequence is 0.3, 0.6,
                // 0.9, 1.2, then 0.2.
                tmpOffSetX = tmpOffSetX >= 1f ? tmpOffSetX - 1f : tmpOffSetX + AddOffSetX;
                tmpOffSetY = tmpOffSetY >= 1f ? tmpOffSetY - 1f : tmpOffSetY + AddOffSetY;

                tmpRotateTime = 0f;
                // Y is negated when applied, so a positive AddOffSetY yields a negative V offset.
                SelectMaterial.SetTextureOffset(SelectPropertyName, new Vector2(tmpOffSetX, -tmpOffSetY));
            }
        }
    }
}

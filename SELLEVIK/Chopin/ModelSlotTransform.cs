/*
 * Sets this slot's local position and scale once in Awake from its serialized base values. When
 * the screen is taller (height/width) than 1.6, the slot is moved inward and down and shrunk.
 */
using UnityEngine;
using EnumDefine = SELLEVIK.Chopin.EnumDefine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラモデルスロットの一箇所
    /// カメラキャラプレビューなどに
    /// 調整済の座標をアサインする
    /// </summary>
    public class ModelSlotTransform : MonoBehaviour
    {
        [SerializeField] private Vector3 base_position = Vector3.zero;
        [SerializeField] private Vector3 base_scale = Vector3.zero;

        private static readonly float kBaseScreenRate = 1.6f;

        private void Awake()
        {
            float scry = Screen.height;
            float scrw = Screen.width;

            float baseScreenRate = kBaseScreenRate;
            float myScreenRate = scry / scrw;
            float cutRate = myScreenRate - baseScreenRate;
            // Screens at or below the 1.6 ratio keep the base values unchanged.
            if (cutRate < 0)
            {
                cutRate = 0;
            }

            // For example, 1080x2400 gives 2.222-1.6 = 0.622: a base x of 2 becomes 2-2*0.622/2 =
            // 1.378, y drops by 0.622, and each scale axis drops by about 0.207.
            float newX = base_position.x - (base_position.x * cutRate / 2.0f);
            float newY = base_position.y - cutRate;
            transform.localPosition = new Vector3(newX, newY, base_position.z);

            float sx = base_scale.x - cutRate / 3.0f;
            float sy = base_scale.y - cutRate / 3.0f;
            float sz = base_scale.z - cutRate / 3.0f;
            transform.localScale = new Vector3(sx, sy, sz);
        }
    }
}

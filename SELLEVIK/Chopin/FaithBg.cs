/*
 * Positions and toggles five UI markers (pos_1 to pos_5) so they sit where 3D slot transforms
 * appear on screen. Awake binds the markers. SetCharaSlotPosition projects each given slot through
 * a camera into the parent RectTransform's space and shows only the first N markers. The
 * SetActiveModelSlotShadow overloads just switch markers on or off, either by a flag array or by a
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using EnumDefine = SELLEVIK.Chopin.EnumDefine;

namespace SELLEVIK.Chopin
{
    public class FaithBg : MonoBehaviour
    {
        private class Components : ITransformToClassBinder
        {
            public RectTransform pos_1;
            public RectTransform pos_2;
            public RectTransform pos_3;
            public RectTransform pos_4;
            public RectTransform pos_5;
        }
        /// <summary>
        /// Set up in Awake and read by every public method, so none of them may be called before
        /// Awake has run.
        /// </summary>
        private Components componets_;

        private readonly int kModelSlotCount = 5;

        private void Awake()
        {
            componets_ = new Components();
            componets_.Bind(transform);
        }

        /// <summary>
        /// モデルスロット位置の取得
        /// Canvas内のImageの位置決め用
        /// シャドウ座標を調整する
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="slot_transform"></param>
        public void SetCharaSlotPosition(Camera camera, Transform[] slot_transform)
        {
            RectTransform[] pos = { componets_.pos_1, componets_.pos_2, componets_.pos_3, componets_.pos_4, componets_.pos_5 };
            // If there are more slot transforms than markers, every marker is left unchanged
            // rather than partly updated.
            if (slot_transform.Length > pos.Length)
            {
                return;
            }

            // All five markers are hidden first, so markers at or beyond slot_transform.Length
            // stay off.
            for (int i = 0; i < pos.Length; i++)
            {
                pos[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < slot_transform.Length; i++)
            {
                pos[i].gameObject.SetActive(true);

                // 3Dのオブジェクトの位置を、カメラの映像をはめ込んだ画面に表示して場合、どこに表示されるかを取得している。
                Vector3 modelPos = slot_transform[i].position;
                // Assigning to a Vector2 drops the depth (z) component of the viewport point.
                Vector2 modeCanvasPos = camera.WorldToViewportPoint(modelPos);

                //// Viewport空間はスケールやスクリーンサイズを考慮しない仮想的な空間(左下0,0右上1,1サイズのスクリーン)なので、
                //// UIを表示する空間で座標がどの位置にあるのかを求めている
                RectTransform myTransform = this.transform.parent.GetComponent<RectTransform>();
                // The 0..1 viewport point is scaled to the parent's size, then size times pivot is
                // subtracted so the result is measured from the parent's pivot. For example, size
                // 1080x1920, pivot (0.5,0.5) and viewport (0.25,0.5) give (270-540, 960-960) =
                // (-270, 0).
                modeCanvasPos.x *= myTransform.sizeDelta.x;
                modeCanvasPos.y *= myTransform.sizeDelta.y;
                modeCanvasPos.x -= myTransform.sizeDelta.x * myTransform.pivot.x;
                modeCanvasPos.y -= myTransform.sizeDelta.y * myTransform.pivot.y;

                pos[i].anchoredPosition = modeCanvasPos;
            }
        }


        public void SetActiveModelSlotShadow(bool[] active_arr)
        {
            RectTransform[] pos = { componets_.pos_1, componets_.pos_2, componets_.pos_3, componets_.pos_4, componets_.pos_5 };
            if (active_arr.Length > pos.Length)
            {
                return;
            }

            for (int i = 0; i < kModelSlotCount; i++)
            {
                // Slots past the end of the array are hidden, so a shorter array acts as if it
                // were padded with false.
                pos[i].gameObject.SetActive(i < active_arr.Length && active_arr[i]);
            }
        }

        public void SetActiveModelSlotShadow(int active_index)
        {
            // Counts above five are ignored, and a zero or negative count hides every marker.
            if (active_index > kModelSlotCount)
            {
                return;
            }

            bool[] active_arr = new bool[kModelSlotCount];
            // Turns on the first active_index slots; for example, 3 gives
            // {true,true,true,false,false}.
            for (int i=0; i < active_index; i++)
            {
                active_arr[i] = true;
            }

            SetActiveModelSlotShadow(active_arr);
        }
    }
}

/*
 * Keeps a head-up guide marker over a target's "UILocator" point on screen and holds a separate
 * arrow image, in a normal and a tutorial variant. SetUp supplies the target and UI camera, and
 * LateUpdate projects the locator through the main camera into the marker's parent rect each
 * frame. SetIsTutorial switches which pair of images is shown, and the SetEnable methods act only
 * on the pair chosen by the current flag.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK
{
    namespace Chopin
    {
        public class CpFieldGuidelineItem : ICpUIBase
        {
            // UnityのInspector上から取得
            [SerializeField] Image arrow;
            [SerializeField] Image head_up;
            [SerializeField] Image tuto_arrow;
            [SerializeField] Image tuto_head_up;
            /// <summary>
            /// Exposed through GuidelineRectTransform; this class never reads it itself.
            /// </summary>
            [SerializeField] RectTransform guideline_transform_;

            // ワールド座標だとcanvasにまで行かないので計算してやる必要がある
            private float position_margin_y_ = 50;  // この値自体は変数にしておく

            private Camera camera_3d_;
            private GameObject target_obj_;
            private Vector3 screen_pos_;
            private CpUICamera ui_camera_;

            private bool is_tutorial_;


            #region Property

            public Image Arrow
            {
                get { return arrow; }
            }

            public RectTransform GuidelineRectTransform
            {
                get { return guideline_transform_; }
            }

            #endregion


            /// <summary>
            /// Applies to whichever pair is_tutorial_ selects when Start runs: arrow shown, head-up
            /// hidden. Both arrows get the same (300, 0) anchored offset.
            /// </summary>
            void Start()
            {
                SetEnableArrow(true);
                SetEnableHeadUpArrow(false);
                arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(300, 0);
                tuto_arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(300, 0);
            }

            public void SetIsTutorial(bool flg)
            {
                is_tutorial_ = flg;
                // Unlike the SetEnable methods, this shows both images of the chosen pair and
                // hides both of the other.
                Change(is_tutorial_);
            }

            public void SetEnableArrow(bool flg)
            {
                if (is_tutorial_)
                {
                    tuto_arrow.gameObject.SetActive(flg);
                }
                else
                {
                    arrow.gameObject.SetActive(flg);
                }
            }


            public void SetEnableHeadUpArrow(bool flg)
            {
                if (is_tutorial_)
                {
                    tuto_head_up.gameObject.SetActive(flg);
                }
                else
                {
                    head_up.gameObject.SetActive(flg);
                }
            }

            void LateUpdate()
            {
                if (camera_3d_ != null && target_obj_ != null)
                {
                    Vector2 v2_temp = RectTransformUtility.WorldToScreenPoint(camera_3d_, target_obj_.transform.position);

                    Vector2 v2_wale_point = Vector2.zero;
                    // Both markers receive the point computed in head_up's parent space.
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(head_up.transform.parent.GetComponent<RectTransform>(), v2_temp, ui_camera_.UICamera, out v2_wale_point);

                    screen_pos_ = v2_wale_point;
                    screen_pos_.y += position_margin_y_;

                    head_up.transform.localPosition = screen_pos_;
                    tuto_head_up.transform.localPosition = screen_pos_;
                }
            }

            public void SetUp(GameObject target , CpUICamera camera)
            {
                ui_camera_ = camera;

                // A null target leaves the previous target unchanged. A target without "UILocator"
                // clears it, which stops LateUpdate from moving the markers.
                if (target != null)
                {
                    Transform ui_locator = target.transform.FindTransform("UILocator");
                    if (ui_locator != null)
                    {
                        target_obj_ = ui_locator.gameObject;
                    }
                    else
                    {
                        target_obj_ = null;
                    }
                }

                camera_3d_ = Camera.main;

            }

            private void Change(bool tutorial)
            {
                if (tutorial)
                {
                    arrow.gameObject.SetActive(false);
                    head_up.gameObject.SetActive(false);
                    tuto_arrow.gameObject.SetActive(true);
                    tuto_head_up.gameObject.SetActive(true);
                }
                else
                {
                    arrow.gameObject.SetActive(true);
                    head_up.gameObject.SetActive(true);
                    tuto_arrow.gameObject.SetActive(false);
                    tuto_head_up.gameObject.SetActive(false);
                }
            }
        }
    }
}

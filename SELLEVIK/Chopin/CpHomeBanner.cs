/*
 * Displays one home-screen banner. It holds a banner table row, shows a sprite, and raises
 * OnClickBannerEvent with that row when its Button is clicked. SetUp must run first, because it
 * caches the Image and Button and adds the tween component that Move and the tween callbacks use.
 * Move either snaps the banner along x or starts a cubic ease-out tween. While the tween runs,
 * OnTweenUpdate writes position and alpha, and OnTweenComplete passes the banner to a one-shot
 * completion callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpHomeBanner : MonoBehaviour, ICpGalsalorTweenListener
    {
        public event Action<BannerTable.BannerData> OnClickBannerEvent;

        public BannerTable.BannerData BannerData { get; private set; }

        CpGalsalorTween tween_;
        Action<CpHomeBanner> complete_callback_;
        /// <summary>
        /// Filled lazily by the RectTransform property and eagerly by SetUp; Move and OnTweenUpdate
        /// read the field directly, so they need SetUp to have run.
        /// </summary>
        RectTransform content_rect_transform = null;
        public RectTransform RectTransform
        {
            get
            {
                if (content_rect_transform == null)
                {
                    content_rect_transform = this.GetComponent<RectTransform>();
                }
                return content_rect_transform;
            }
        }

        Button btn_;
        Image image_;
        /// <summary>
        /// Target alpha of the current Move; a negative value leaves the image's alpha untouched.
        /// </summary>
        float to_alpha_;

        void OnDestroy()
        {
            if (btn_ != null)
            {
                btn_.onClick.RemoveAllListeners();
            }
        }

        public void SetUp()
        {
            // Each guard makes SetUp repeatable: the tween component is added and given this
            // banner as listener only once.
            if (tween_ == null)
            {
                tween_ = this.gameObject.AddComponent<CpGalsalorTween>();
                tween_.Listener = this;
            }

            if (content_rect_transform == null)
            {
                content_rect_transform = this.GetComponent<RectTransform>();
            }

            if (image_ == null)
            {
                image_ = this.GetComponent<Image>();
            }

            if (btn_ == null)
            {
                btn_ = this.GetComponent<Button>();
            }
            // Clearing before adding keeps repeated SetUp calls from registering OnClickBtn more
            // than once.
            btn_.onClick.RemoveAllListeners();
            btn_.onClick.AddListener(OnClickBtn);
        }

        void OnClickBtn()
        {
            if (OnClickBannerEvent != null)
            {
                OnClickBannerEvent(BannerData);
            }
        }

        public void SetBannerInfo(BannerTable.BannerData info)
        {
            BannerData = info;
        }

        public void SetBannerImage(Sprite image)
        {
            // Both branches make the image object active; a null sprite only clears what was
            // shown.
            if (image == null)
            {
                image_.sprite = null;
                image_.gameObject.SetActive(true);
            }
            else
            {
                image_.sprite = image;
                image_.gameObject.SetActive(true);
            }
        }

        public void Move(float to, float to_alpha, Action<CpHomeBanner> complete_callback = null, float time = 0.5f)
        {
            // The callback is cleared before Stop, so any completion reported while stopping finds
            // nothing to run and the replaced move's callback is dropped.
            complete_callback_ = null;
            tween_.Stop();

            complete_callback_ = complete_callback;
            to_alpha_ = to_alpha;

            // A time of zero or less snaps position and alpha at once and runs the callback before
            // Move returns.
            if (time > 0f)
            {
                var value = new CpGalsalorTweenValueTo();
                // Starting from the current x lets a Move issued mid-animation continue from where
                // the banner is now.
                value.From = content_rect_transform.anchoredPosition.x;
                value.To = to;

                tween_.Tween = value;
                tween_.DurationTime = time;
                tween_.Ease = new CpEaseCubicOut();
                tween_.Play();
            }
            else
            {
                var pos = content_rect_transform.anchoredPosition;
                pos.x = to;
                content_rect_transform.anchoredPosition = pos;

                var c = image_.color;
                if (to_alpha_ >= 0f)
                {
                    c.a = to_alpha_;
                    image_.color = c;
                }

                if (complete_callback_ != null)
                {
                    // Copying and clearing before the call lets the callback start another Move
                    // without its new callback being wiped.
                    var callback = complete_callback_;
                    complete_callback_ = null;
                    callback(this);
                }
            }
        }

        public void OnTweenComplete(CpGalsalorTween context)
        {
            if (complete_callback_ != null)
            {
                var callback = complete_callback_;
                complete_callback_ = null;
                callback(this);
            }
        }

        public void OnTweenPause(CpGalsalorTween context)
        {
        }

        public void OnTweenStart(CpGalsalorTween context)
        {
        }

        /// <summary>
        /// Position comes from the value tween that Move installs. Alpha treats value as a progress
        /// factor: it fades down from 1 when the target is 0, and otherwise rises from 0 toward the
        /// target. For example, a target of 0.8 at value 0.5 gives 0.4. The starting alpha is never
        /// read.
        /// </summary>
        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
            float v = (context.Tween as CpGalsalorTweenValueTo).Value;
            var pos = content_rect_transform.anchoredPosition;
            pos.x = v;
            content_rect_transform.anchoredPosition = pos;

            if (to_alpha_ >= 0f)
            {
                var c = image_.color;
                if (to_alpha_ == 0f)
                {
                    c.a = 1f * (1f - value);
                }
                else
                {
                    c.a = to_alpha_ * value;
                }
                
                image_.color = c;
            }
        }
    }
}

/*
 * Fades an Image used as a scroll bar: OnScrolled restores the image's starting alpha and sets a
 * short hold, after which Update lowers the alpha each frame until it reaches zero.
 */
namespace SELLEVIK.Chopin
{

    using UnityEngine;
    using UnityEngine.UI;


    /// <summary>
    /// my page request reponse  チャットピリのためのスクロールバー
    /// </summary>
    public class CpTableViewBar : MonoBehaviour
    {
        // アルファ速度
        private static readonly float kAlphaDownRate = 2.0f;

        // 遅延時間
        private static readonly float kAlphaFadeDelayTime = 0.0625f;


        /// <summary>
        /// 表示アルファを変動させる画像
        /// </summary>
        [SerializeField] protected Image target_image_ = null;


        /// <summary>
        /// 通常の表示アルファ値
        /// </summary>
        protected float default_alpha_ = 1.0f;
        /// <summary>
        /// Starts at 0 and is written to the image every frame, so the image stays hidden until the
        /// first OnScrolled.
        /// </summary>
        protected float alpha_ = 0.0f;
        protected float delay_timer_ = 0.0f;

        public void OnScrolled()
        {
            alpha_ = default_alpha_;
            delay_timer_ = kAlphaFadeDelayTime;
        }

        private void Start()
        {
            if (null != target_image_)
            {
                default_alpha_ = target_image_.color.a;
            }
        }
        private void Update()
        {
            if (this.delay_timer_ > 0)
            {
                this.delay_timer_ -= Time.deltaTime;
            }
            else
            {
                // At 2 per second, an alpha of 1 fades out in half a second after the 0.0625
                // second hold.
                this.alpha_ -= Time.deltaTime * kAlphaDownRate;
                if (this.alpha_ < 0)
                {
                    this.alpha_ = 0;
                }
            }

            if (null != target_image_)
            {
                Color c = target_image_.color;
                c.a = alpha_;
                target_image_.color = c;
            }
        }
    }
}

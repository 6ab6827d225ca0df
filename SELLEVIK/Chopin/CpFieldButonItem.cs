/*
 * Drives a field button's UI: its label, a countdown number, a guide arrow and whether it may be
 * shown. Show can only make the button visible while IsActive is true, so IsActive must be set
 * before Show. SetOnClickEvent registers a click handler. OnClick finds the scene's
 * CpFieldSceneFsm on first use and caches it, then plays the tap sound and calls the handler only
 * when one is set.
 */
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Graphic;
using System;

namespace SELLEVIK.Chopin
{
    public class CpFieldButonItem : ICpUIBase
    {
        [SerializeField]
        private Text qcb_btn_txt = null;
        [SerializeField]
        private Text qcb_count_down_tx_s_var = null;
        [SerializeField]
        private GameObject qcb_count_down_tx_s = null;
        [SerializeField]
        private GameObject headup_arrow = null;

        /// <summary>
        /// Gate for Show; while false, the button is hidden whatever flag is passed.
        /// </summary>
        private bool is_active_ = false;

        private CpFieldSceneFsm field_scene_;

        /// <summary>
        /// クリックイベント.
        /// </summary>
        private event System.Action OnClickEvent;

        /// <summary>
        /// Assigns rather than adds, so only the last handler set is kept, and null clears it so
        /// clicks play no sound.
        /// </summary>
        public System.Action SetOnClickEvent{
            set { OnClickEvent = value; }
        }

        /// <summary>
        /// 有効かどうか.
        /// </summary>
        public bool IsActive
        {
            get { return is_active_; }
            set { is_active_ = value; }
        }

        public void GuidLineIcon( bool flg )
        {
            headup_arrow.SetActive( flg );
        }

        /// <summary>
        /// 表示切替.
        /// </summary>
        /// <param name="flg">表示:true 非表示:false.</param>
        public void Show(bool flg)
        {
            if (is_active_)
            {
                gameObject.SetActive(flg);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// カウントダウン数値セット.
        /// </summary>
        /// <param name="count"></param>
        public void SetLimitCountDown( float count )
        {
            // toUInt() 関数とする
            int t_vel = (int)count;
            // The cast truncates toward zero, e.g. 3.7 shows "3" and -0.5 shows "0".
            qcb_count_down_tx_s_var.text = t_vel.ToString();
        }

		/// <summary>
        /// ボタン上の表示テキストをセットする
        /// </summary>
        /// <param name="label"></param>
		public void SetButtonText( string label )
		{
			qcb_btn_txt.text = label;
		}

        /// <summary>
        /// カウントダウン切替
        /// </summary>
        /// <param name="flg"></param>
        public void ShowCountDownText( bool flg )
        {
            // Only the number text's own active state is compared; its wrapper object is switched
            // together with it, so the two stay in step.
            if (qcb_count_down_tx_s_var.gameObject.activeSelf != flg){

                qcb_count_down_tx_s_var.gameObject.SetActive( flg );
                qcb_count_down_tx_s.gameObject.SetActive( flg );
            }
        }

        /// <summary>
        /// クイックキー押下.
        /// </summary>
        public void OnClick()
        {

            if (field_scene_ == null) {
                // Looked up by scene search only while the cached reference is null.
                field_scene_ = FindObjectOfType<CpFieldSceneFsm> ();
            }

            if (OnClickEvent != null)
            {
				field_scene_.PlaySE (CpSoundEnum.kTapSoundId);
                OnClickEvent();
            }
        }

    }
}

/*
 * Drives the friend-invitation panel. SetUp fills the title banner, the invite count, the daily
 * maximum and an optional notice, and binds the LINE and confirm buttons. Each OnClick method
 * raises a matching event, so the panel holds no invitation logic and the subscriber decides what
 * a click does. Open and Close only toggle the GameObject's active state, so SetUp can run again
 * before reopening and simply overwrites the earlier texts.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    public class CpFriendInvitation : CpApplicationUIBase
    {
        #region パブリック変数
        [SerializeField]
        [Tooltip("タイトルバナー")]
        private Image title_image_;

        [SerializeField]
        [Tooltip("LINEボタン")]
        private Button line_btn_;
        #endregion Unityエディタで設定

        #region プライベート変数
        [SerializeField]
        [Tooltip("招待人数確認ボタン")]
        private Button confirm_btn_;
        [SerializeField]
        [Tooltip("招待人数")]
        private Text inv_fri_no2_txt_var_;
        [SerializeField]
        [Tooltip("最大招待可能人数")]
        private Text inv_fri_no1_txt_var_;
        #endregion プライベート変数

        #region プロパティ
        //コピー
        public event Action OnClickCopyEvent;
        //メール
        public event Action OnClickMailEvent;

        public event Action OnClickLineEvent;
        //twitter
        public event Action OnClickTwitterEvent;
        //facebook
        public event Action OnClickFacebookEvent;

        public event Action OnClickConfirmEvent;

		[SerializeField]
		Text	notice_var;
		#endregion プロパティ

		#region アクセッサ
		public void SetUp(string invitation_code, int invite_count, int invite_max, string img_path, string notice = "")
        {
            // The sprites arrive through a callback and only the first is used. A null or empty
            // result leaves the banner's current sprite in place.
            LoadSprite(img_path, sps =>
            {
                if (sps != null && sps.Length > 0)
                {
                    title_image_.sprite = sps[0];
                }
            });
            inv_fri_no2_txt_var_.text = invite_count.ToString();
            inv_fri_no1_txt_var_ .text = invite_max.ToString();
			// Clearing all listeners before adding keeps repeated SetUp calls from stacking
			// handlers, so one click raises its event once. Only the LINE and confirm buttons are
			// wired here; the other OnClick methods are public and are not attached in this
			// method.
			line_btn_.onClick.RemoveAllListeners();
			line_btn_.onClick.AddListener(OnClickLineBtn);
			confirm_btn_.onClick.RemoveAllListeners();
			confirm_btn_.onClick.AddListener(OnClickConfirmBtn);

			// A non-empty notice gets a leading mark, so "Limited" becomes "※ Limited". A null or
			// empty notice clears the field.
			if (!string.IsNullOrEmpty(notice))
			{
				notice_var.text = "※ " + notice;
			}
			else
			{
				notice_var.text = string.Empty;
			}
		}
        #endregion アクセッサ

        #region implements CpApplicationUIBase

        private void Update()
        {
        }

        public override void Open()
        {
            gameObject.SetActive(true);

        }

        public override void Close()
        {
            gameObject.SetActive(false);
        }

		public void OnClickCopyBtn()
        {
            // The null check is needed because raising an event that has no subscribers would
            // throw. Every OnClick method here follows the same pattern.
            if (OnClickCopyEvent != null)
            {
                OnClickCopyEvent();
            }
        }
        public void OnClickMailBtn()
        {
            if (OnClickMailEvent != null)
            {
                OnClickMailEvent();
            }
        }
		public void OnClickLineBtn()
        {
            if (OnClickLineEvent != null)
            {
                OnClickLineEvent();
            }
        }
        public void OnClickTwitterBtn()
        {
            if (OnClickTwitterEvent != null)
            {
                OnClickTwitterEvent();
            }
        }
		public void OnClickFacebookBtn()
        {
            if (OnClickFacebookEvent != null)
            {
                OnClickFacebookEvent();
            }
        }
		public void OnClickConfirmBtn()
        {
            if (OnClickConfirmEvent != null)
            {
                OnClickConfirmEvent();
            }
        }
		#endregion CpApplicationUIBase
	}
}

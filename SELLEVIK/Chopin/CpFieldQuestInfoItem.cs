/*
 * Drives the quest information window: its title, body text, attribute image and its close and
 * retire buttons. SetUp binds the button handlers and sets their labels, and nothing responds to
 * the buttons until it has been called. Each handler plays a sound through the scene's
 * CpFieldSceneFsm, which is looked up lazily, and then raises its event, but only when that event
 * has a subscriber. The window also exposes the shared detail item and an info object for callers
 * to fill.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// クエスト情報表示クラス
    /// </summary>
    public class CpFieldQuestInfoItem : ICpUIBase
    {
        // DetailViewで使う項目をここに持っておく

        [SerializeField]
        [Tooltip("タイトル")]
        private Text qd3901_win_title_txt_var = null;

        [Tooltip("閉じるボタン")]
        [SerializeField]
        private Button qd3901_btn1 = null;

        [Tooltip("リタイア")]
        [SerializeField]
        private Button qd3901_btn2 = null;

        [SerializeField]
        [Tooltip("閉じる本文")]
        private Text qd3901_btn1_txt = null;

        [Tooltip("リタイア本文")]
        [SerializeField]
        private Text qd3901_btn2_txt = null;

        [SerializeField]
        [Tooltip("たろんぎ本文")]
        private Text qd3901_txt = null;

        [Tooltip("属性")]
        [SerializeField]
        private Image win_p2 = null;

        // 情報
        [SerializeField]
        private GameObject info_ = null;

        /// <summary>
        /// Not used by this class itself; callers store and read it through InfoItem.
        /// </summary>
        private CpQuestInfoItem info_item_ = null;

        // 使い回す項目
        [SerializeField]
        private CpFieldQuestInfoDetailItem item_ = null;

        private CpFieldSceneFsm field_scene_ = null;

        //-------------------------------- delegates

        public event Action OnClickCloseEvent;
        public event Action OnClickRetireEvent;

        public GameObject Info
        {
            get { return this.info_; }
        }

        public CpQuestInfoItem InfoItem
        {
            get { return this.info_item_; }
            set { this.info_item_ = value; }
        }

        public CpFieldQuestInfoDetailItem Item
        {
            get { return this.item_; }
            set { this.item_ = value; }
        }

        private void OnClickClose()
        {
            if (null == this.field_scene_)
            {
                this.field_scene_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
            }

            // With no subscriber neither the cancel sound nor the event happens, so the button
            // does nothing.
            if (null != this.OnClickCloseEvent)
            {
                this.field_scene_.PlaySE(CpSoundEnum.kCancelSoundId);
                this.OnClickCloseEvent();
            }
        }

        private void OnClickRetire()
        {
            if (null == this.field_scene_)
            {
                this.field_scene_ = GameObject.FindObjectOfType<CpFieldSceneFsm>();
            }

            // Same rule as close, but it plays the tap sound instead of the cancel sound.
            if (null != this.OnClickRetireEvent)
            {
                // SE
                this.field_scene_.PlaySE(CpSoundEnum.kTapSoundId);
                this.OnClickRetireEvent();
            }
        }

        private void OnDestroy()
        {
            // Clears whatever SetUp bound; a Button that was never wired in the Inspector would
            // throw here.
            this.qd3901_btn1.onClick.RemoveAllListeners();
            this.qd3901_btn2.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// タイトル情報更新
        /// </summary>
        /// <param name="title">タイトル情報</param>
        public void SetupTitle(string title)
        {
            qd3901_win_title_txt_var.text = title;
        }

        /// <summary>
        ///  本文・属性画像を指定した場合
        /// </summary>
        /// <param name="info">DungeonInfo情報</param>
        /// <param name="img">属性画像</param>
        /// <param name="close_btn_string">閉じると表示されているボタンの文言</param>
        /// <param name="retire_btn_string">リタイアと表示されているボタンの文言</param>
        public void SetUp(string info, Sprite img, string close_btn_string = "閉じる", string retire_btn_string = "クエストリタイア")
        {
            qd3901_txt.text = info;
            win_p2.sprite = img;

            // Sets only the body and image, then shares the button wiring with the other overload.
            SetUp(close_btn_string, retire_btn_string);
        }

        /// <summary>
        /// 本文・属性画像を指定しない場合
        /// </summary>
        /// <param name="close_btn_string">閉じると表示されているボタンの文言</param>
        /// <param name="retire_btn_string">リタイアと表示されているボタンの文言</param>
        public void SetUp(string close_btn_string = "閉じる", string retire_btn_string = "クエストリタイア")
        {
            // Removing first keeps each handler bound once even when SetUp is called repeatedly,
            // so a click never raises an event twice.
            this.qd3901_btn1.onClick.RemoveAllListeners();
            this.qd3901_btn2.onClick.RemoveAllListeners();

            this.qd3901_btn1.onClick.AddListener(OnClickClose);
            this.qd3901_btn2.onClick.AddListener(OnClickRetire);

            // Labels default to the same wording the buttons show when no strings are given.
            this.qd3901_btn1_txt.text = close_btn_string;
            this.qd3901_btn2_txt.text = retire_btn_string;
        }
    }
}

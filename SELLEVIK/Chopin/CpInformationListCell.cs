/*
 * Fills one row of a notice list from an InformationData record and reports taps on that row.
 * SetUp copies the category and title text, tints the category background from a hex color string,
 * and turns the open time into a local date string. It also shows either the unread or the read
 * background and rewires the row's Button to OnClick, which hands the stored record to the
 * callback given to SetUp. SetUp can be called again on the same row, and each call replaces the
 * record and the callback. OnDestroy detaches the click listener and drops every reference.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace SELLEVIK.Chopin
{
    public class CpInformationListCell : CpApplicationUIBase
    {
        [SerializeField]
        [Tooltip("カテゴリ用Textを指定")]
        private Text category_text_;

        [SerializeField]
        [Tooltip("お知らせタイトル用Textを指定")]
        private Text title_text_;

        [SerializeField]
        [Tooltip("お知らせ表示時間用Textを指定")]
        private Text time_text_;

        [SerializeField]
        [Tooltip("カテゴリ背景")]
        private Image category_text_bg_color_var;

        [SerializeField]
        [Tooltip("未読")]
        private GameObject not_readed_bg_;

        [SerializeField]
        [Tooltip("既読")]
        private GameObject readed_bg_;

        private Button ui_item_;

        private System.Action< InformationData > SelectedEvent;

        // お知らせデータ.
        private InformationData info_data_;
        public bool Readed { private set; get; }

        // お知らせセルのセットアップ
        public void SetUp(InformationData data, System.Action<InformationData> callback)
        {
            info_data_ = data;
            SelectedEvent = callback;

            // Only a value of exactly 1 counts as read, so 0 or any other value shows the row as
            // unread.
            Readed = info_data_.AlreadyRead == 1;
            category_text_.text = info_data_.CategoryTitle;
            title_text_.text = info_data_.Title;

            // カテゴリ背景色指定.
            string color_var = data.CategoryTitleColor;
            // The string is read as eight hex digits in RRGGBBAA order, and an empty or shorter
            // string leaves the background color as it was. For example "FF000080" gives r=1, g=0,
            // b=0 and a=128/255, about 0.5.
            if (!string.IsNullOrEmpty(color_var) && color_var.Length >= 8)
            {
                try
                {
                    float r = (int.Parse(color_var.Substring(0, 2), System.Globalization.NumberStyles.HexNumber)) / 255.0f;
                    float g = (int.Parse(color_var.Substring(2, 2), System.Globalization.NumberStyles.HexNumber)) / 255.0f;
                    float b = (int.Parse(color_var.Substring(4, 2), System.Globalization.NumberStyles.HexNumber)) / 255.0f;
                    float a = (int.Parse(color_var.Substring(6, 2), System.Globalization.NumberStyles.HexNumber)) / 255.0f;
                    category_text_bg_color_var.color = new Color(r, g, b, a);
                }
                catch (FormatException)
                {
                    // Any pair that is not hex falls back to opaque white.
                    category_text_bg_color_var.color = new Color(1f, 1f, 1f, 1f);
                }
            }

            // 時間表示、UNIX時間からローカル時刻へ変換.
            if (0 < info_data_.OpenDateTime)
            {
                // OpenDateTime is taken as seconds since the Unix epoch in UTC, and 0 or a
                // negative value shows no time. For example 86400 becomes 1970-01-02 00:00:00 UTC,
                // which is then shifted to the device's local time zone before formatting.
                DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                DateTime showDateTime = dt.AddSeconds(info_data_.OpenDateTime).ToLocalTime();
                time_text_.text = showDateTime.ToString("yyyy年M月d日 HH:mm:ss");
            }
            else
            {
                time_text_.text = string.Empty;
            }

            // 未読/既読
            not_readed_bg_.SetActive(!Readed);
            readed_bg_.SetActive(Readed);

            ui_item_ = GetComponent<Button> ();
            // Clearing the listeners first keeps repeated SetUp calls from stacking handlers, so
            // one tap raises the callback once.
            ui_item_.onClick.RemoveAllListeners ();
            ui_item_.onClick.AddListener (OnClick);
        }

        // Cell Click
        private void OnClick()
        {
            // If SetUp was given a null callback, a tap does nothing.
            if (null != SelectedEvent)
            {
                SelectedEvent.Invoke(info_data_);
            }
        }

        // Dispose
        protected override void OnDestroy()
        {
            base.OnDestroy ();

            info_data_ = null;

            // The listener is removed only when SetUp has run and found a Button on this object.
            if (null != ui_item_)
            {
                ui_item_.onClick.RemoveAllListeners ();
            }
            ui_item_ = null;
            category_text_ = null;
            title_text_ = null;
            time_text_ = null;
            category_text_bg_color_var = null;
            not_readed_bg_ = null;
            readed_bg_ = null;
        }
    }
}

/*
 * Lets the user enter a birth year and month in two input fields, which SetUp fills with starting
 * values. When editing ends in either field, the text is cut to a character limit and parsed; if
 * parsing fails, the last accepted value is used instead. The field is then rewritten with the
 * result, and OnEndEditEvent reports both current values. birth_year_ and birth_month_ are shared
 * by the two field handlers, so each report carries the other field's latest accepted value. OK
 * and Cancel only raise their events, so reading the values is left to the OnEndEditEvent
 * subscriber.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>生年月日入力用ダイアログ</summary>
    public class CpShopBirthRegisterInput : CpApplicationPopupUIBase
    {
        [Tooltip("OKボタン")]
        [SerializeField]
        private Button ok_btn_;

        [Tooltip("キャンセルボタン")]
        [SerializeField]
        private Button cancel_btn_;

        [Tooltip("年InputField")]
        [SerializeField]
        private InputField year_input_field_;

        [Tooltip("月InputField")]
        [SerializeField]
        private InputField month_input_field_;

        /// <summary>
        /// Holds the last accepted year, which is the fallback when the year field holds text that
        /// does not parse.
        /// </summary>
        private int birth_year_;

        private int birth_month_;

        [Header("文字数制限")]
        [Tooltip("年の文字数制限")]
        [SerializeField]
        private int year_character_limit_ = 4;

        [Tooltip("月の文字数制限")]
        [SerializeField]
        private int month_character_limit_ = 2;

        #region use action
        public event Action OnClickOkEvent;

        public event Action OnClickCancelEvent;

        public event Action<int, int> OnEndEditEvent;
        #endregion

        public void SetUp(int birth_year, int birth_month)
        {
            birth_year_ = birth_year;
            birth_month_ = birth_month;

            year_input_field_.text = birth_year_.ToString();
            month_input_field_.text = birth_month_.ToString();


            // Listeners are cleared before adding so that repeated SetUp calls do not register
            // duplicate handlers.
            ok_btn_.onClick.RemoveAllListeners();
            ok_btn_.onClick.AddListener(OnClickOkBtn);
            cancel_btn_.onClick.RemoveAllListeners();
            cancel_btn_.onClick.AddListener(OnClickCancelBtn);

            year_input_field_.onEndEdit.RemoveAllListeners();
            year_input_field_.onEndEdit.AddListener(OnEditEndYearInputField);
            month_input_field_.onEndEdit.RemoveAllListeners();
            month_input_field_.onEndEdit.AddListener(OnEditEndMonthInputField);
        }

        public void OnClickOkBtn()
        {
            if (OnClickOkEvent != null)
            {
                OnClickOkEvent();
            }
        }

        public void OnClickCancelBtn()
        {
            if (OnClickCancelEvent != null)
            {
                OnClickCancelEvent();
            }
        }

        private void OnEditEndYearInputField(string text)
        {
            // 編集終了時に数値以外が入力されていたためクラッシュ対策
            birth_year_ = GetParseYear(text);
            // Writing the parsed value back makes the field show the number actually kept: "19905"
            // becomes "1990", and "abc" reverts to the previous year.
            year_input_field_.text = birth_year_.ToString();
            if (OnEndEditEvent != null)
            {
                OnEndEditEvent(birth_year_, birth_month_);
            }
        }

        private void OnEditEndMonthInputField(string text)
        {
            // 編集終了時に数値以外が入力されていたためクラッシュ対策
            birth_month_ = GetParseMonth(text);
            month_input_field_.text = birth_month_.ToString();
            if (OnEndEditEvent != null)
            {
                OnEndEditEvent(birth_year_, birth_month_);
            }
        }

        /// <summary>
        /// 文字数切り落とし対応
        /// </summary>
        private string GetCharacterLimitText(string text, int character_limit)
        {
            // Null or empty input is returned unchanged, and the parsers then fall back to the
            // stored value.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            // 小数指定などで0以下の限界値が指定されていた場合は切り捨てない
            if (character_limit <= 0)
            {
                return text;
            }

            // 指定された文字数を超えている場合は切り落とし対応
            if (text.Length <= character_limit)
            {
                return text;
            }

            // 指定された文字列から切り落とし対応
            return text.Substring(0, character_limit);
        }

        private int GetParseYear(string year_text)
        {
            string parse_year_string = GetCharacterLimitText(year_text, year_character_limit_);
            int parse_year;
            // Trimmed text that is empty or fails int.TryParse yields the current birth_year_, so
            // bad input does not replace the stored year. For example, "19a0" keeps the stored
            // year, and "19905" is trimmed to "1990".
            return !string.IsNullOrEmpty(parse_year_string) && int.TryParse(parse_year_string, out parse_year) ? parse_year : birth_year_;
        }

        private int GetParseMonth(string month_text)
        {
            string parse_month_string = GetCharacterLimitText(month_text, month_character_limit_);
            int parse_month;
            // With the default limit of 2, "123" becomes "12" and parses to 12, while "1a" fails
            // to parse and keeps birth_month_.
            return !string.IsNullOrEmpty(parse_month_string) && int.TryParse(parse_month_string, out parse_month) ? parse_month : birth_month_;
        }
    }
}

/*
 * Two text helpers. CarryNumberToString moves a number's decimal point digits-1 places right by
 * rewriting the text of value.ToString(). GetTimeLeftString picks the largest nonzero unit of a
 * TimeSpan and fills it into the localized templates from TextTablePeer.
 */
using System;
using System.Text;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public static class StringUtil
    {
        public static string CarryNumberToString(double value, int digits)
        {
            string result = string.Empty;
            string placeholder = "0";
            string[] values = value.ToString().Split('.');
            // Example with digits 3: 1.5 splits into "1" and "5" and becomes "150", padded with
            // placeholder zeros. With digits 2, 1.567 becomes "15", so extra places are cut, not
            // rounded.
            if (values.Length > 1)
            {
                StringBuilder builder = new StringBuilder();
                string front = values[0];
                string rear = values[1];
                if (front == placeholder)
                {
                    //ビルドするUIの数字が小数点第一位のみの場合リアの先頭にプレイスホルダーを追加する
                    for (int i = 0; i < digits - 1; ++i)
                    {
                        builder.Append(i < rear.Length ? rear.Substring(i, 1) : placeholder);
                    }
                    // A zero integer part is dropped and int.Parse strips leading zeros, so 0.05
                    // with digits 3 builds "05" and returns "5". With digits 1 nothing is appended
                    // and "0" is returned.
                    result = builder.Length > 0 ? int.Parse(builder.ToString()).ToString() : placeholder;
                }
                else
                {
                    //ビルドするUIの数字が小数点第二位以上の場合
                    builder.Append(front);
                    for (int i = 0; i < digits - 1; ++i)
                    {
                        builder.Append(i < rear.Length ? rear.Substring(i, 1) : placeholder);
                    }
                    result = builder.ToString();
                }
            }
            else
            {
                // Text without a '.' is scaled arithmetically: 2 with digits 3 gives "200".
                result = (value * Math.Pow(10, digits - 1)).ToString();
            }

            return result;
        }

        /// <summary>
        /// 時間差分表示の文字列を出力する.
        /// </summary>
        public static string GetTimeLeftString(TimeSpan time_left, bool include_second = false)
        {
            string text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_TIME_LEFT);
            string post_fix = include_second ? string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_SECOND), 0) : string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_MINUTE), 0);
            // Only the largest nonzero unit is shown, so 1 day 5 hours prints just the day count.
            // Seconds appear only with include_second; otherwise 45 seconds, like a zero or
            // negative span, keeps the zero-minute default.
            if (time_left.Days > 0)
            {
                post_fix = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_DAY), time_left.Days);
            }
            else if (time_left.Hours > 0)
            {
                post_fix = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_HOUR), time_left.Hours);
            }
            else if (time_left.Minutes > 0)
            {
                post_fix = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_MINUTE), time_left.Minutes);
            }
            else if (time_left.Seconds > 0 && include_second)
            {
                post_fix = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_SECOND), time_left.Seconds);
            }

            return string.Format(text, post_fix);
        }
    }
}

/*
 * Holds two strings, a title text and a present text, behind read-write properties with no checks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpMissionMoguriData
    {
        // タイトル文言
        private string title_text_;
        public string TitleText
        {
            get { return title_text_; }
            set { title_text_ = value; }
        }

        // プレゼント文言
        private string present_text_;
        public string PresentText
        {
            get { return present_text_; }
            set { present_text_ = value; }
        }
    }
}

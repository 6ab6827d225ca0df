using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    class CpAdventureMonologueText : MonoBehaviour
    {
        private Animator animator_;
        private List<string> text_list_ = new List<string>();
        /// <summary>
        /// True only between a line's start animation completing and Next hiding it.
        /// </summary>
        private bool text_view_flg_ = false;
        private int view_text_index_ = 0;
        private Text text_field_;
        private System.Action finish_callback_ = null;

        private bool finish_flg_ = false;
        public bool IsFinish { get { return finish_flg_; } }

        void Awake()
        {
            animator_ = this.gameObject.GetComponent<Animator>();
            text_field_ = this.gameObject.GetComponent<Text>();
        }

        public void Play(System.Action finish_callback = null)
        {
            finish_flg_ = false;
            finish_callback_ = finish_callback;

            Show(0);
        }

        public bool Next()
        {
            // Returns true without advancing while a line is still appearing or already hiding, so
            // repeated taps count once.
            if (!text_view_flg_) return true;

            HideText();
            // The hidden line is the last when Count <= index + 1: with three lines and index 2, 3
            // <= 3, so finish_flg_ is set and false returned.
            if(text_list_.Count <= view_text_index_ + 1)
            {
                finish_flg_ = true;
                return false;
            }

            return true;
        }

        public void Show(int index)
        {
            view_text_index_ = index;
            // Indexes directly, so Play needs at least one line added first.
            string text = text_list_[index];

            text_field_.text = text;
            animator_.SetBool("start", true);
        }

        public void HideText()
        {
            text_view_flg_ = false;
            animator_.SetBool("end", true);
        }

        public void AddTextData(string text)
        {
            text_list_.Add(text);
        }

        // アニメーションコールバック
        public void TextStartAnimComplete()
        {
            text_view_flg_ = true;
        }

        // アニメーションコールバック
        public void TextEndAnimComplete()
        {
            // The next line is shown only here, after the end animation, never by Next itself.
            if(finish_flg_)
            {
                if(finish_callback_ != null)
                {
                    finish_callback_();
                }
            }
            else
            {
                Show(view_text_index_ + 1);
            }
        }
    }
}

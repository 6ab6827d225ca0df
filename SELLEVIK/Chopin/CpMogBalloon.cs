/*
 * Shows a speech balloon that cycles through a list of messages. Update runs a small state machine
 * keyed on Animator states named "Open" and "Close". OPENING becomes OPENED when "Open" reaches
 * its end; OPENED counts up to change_sec_ and then starts closing; CLOSING becomes CLOSED when
 * "Close" ends, and Next then shows the following message and reopens. SetUp resets the index and
 * snaps the balloon shut, and Open shows the first message.
 */
using UnityEngine;
using System;
using System.Collections.Generic;  
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpMogBalloon : CpApplicationUIBase
    {
        #region Unity(Inspector) SERIALIZED

        [Tooltip("TIPS_STRING")]
        [SerializeField] private Animator balloo_anim_var;

        [Tooltip("TIPS_STRING")]
        [SerializeField] private Text balloo_text_var;
        #endregion

        #region priave field
        private static String STATE_BAME_CLOSE = "Close";
        private static String STATE_BAME_OPEN = "Open";

        private enum STATE : int
        {
            CLOSED = 0,
            CLOSING = 1,
            OPENING = 2,
            OPENED = 3,
        }

        private List<string> messages_;

        private float change_sec_ = 1;
        private float current_time_;

        /// <summary>
        /// Starts at -1 so the first Next call shows message 0.
        /// </summary>
        private int current_msg_index_ = -1;
        private STATE current_state;
        #endregion

        #region Base Member Functions
        private void Update()
        {
            if (current_state == STATE.OPENING)
            {
                if (balloo_anim_var.GetCurrentAnimatorStateInfo(0).IsName(STATE_BAME_OPEN))
                {
                    if (balloo_anim_var.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        current_state = STATE.OPENED;
                        current_time_ = 0;
                    }
                }
            }
            else if (current_state == STATE.CLOSING)
            {
                if (balloo_anim_var.GetCurrentAnimatorStateInfo(0).IsName(STATE_BAME_CLOSE))
                {
                    if (balloo_anim_var.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        current_state = STATE.CLOSED;
                        Next();
                    }
                }
            }
            else if (current_state == STATE.OPENED )
            {
                // Rotation only runs with a positive interval and more than one message; a single
                // message stays open.
                if ( change_sec_ > 0 && messages_.Count > 1)
                {
                    current_time_ += Time.deltaTime;
                    if (current_time_ > change_sec_)
                    {
                        BalloonClose();
                    }
                }
            }

        }
        #endregion

        #region Public Memeber Function
        public void SetUp(List<string> messages, float change_sec = 1f)
        {
            messages_ = messages;
            change_sec_ = change_sec;
            current_msg_index_ = -1;
            // Jumps to the end of "Close" without playing it. Update does nothing in the CLOSED
            // state, so the balloon stays shut until Open.
            BalloonClosed();
        }

        public override void Open()
        {
            // Next sets the text, resizes the balloon and starts OPENING before the base open
            // runs.
            Next();
            base.Open();
        }
        #endregion

        #region Private Memeber Function

        private void BalloonClose()
        {
            current_state = STATE.CLOSING;
            balloo_anim_var.Play(STATE_BAME_CLOSE);
        }

        private void BalloonClosed()
        {
            current_state = STATE.CLOSED;
            balloo_anim_var.Play(STATE_BAME_CLOSE, 0, 1f);
        }

        private void BalloonOpen()
        {
            current_state = STATE.OPENING;
            balloo_anim_var.Play(STATE_BAME_OPEN);
        }

        private void BalloonOpened()
        {
            current_state = STATE.OPENED;
            balloo_anim_var.Play(STATE_BAME_OPEN, 0, 1f);
        }

        private void Next()
        {
            current_msg_index_ ++;
            // Wraps past the end: with 3 messages the index goes 0, 1, 2, 0.
            if (messages_.Count <= current_msg_index_)
            {
                current_msg_index_ = 0;
            }
            var msg = messages_[current_msg_index_];

            balloo_text_var.text = msg;
            var extra_space = 15;
            // Width is the scaled preferred text width plus 15, plus the text's x offset: 200 × 1
            // + 15 + 20 = 235.
            var next_width = ((balloo_text_var.preferredWidth * balloo_text_var.GetComponent<RectTransform>().localScale.x) + extra_space) + balloo_text_var.GetComponent<RectTransform>().anchoredPosition.x;

            var sizeDelta = balloo_anim_var.gameObject.GetComponent<RectTransform>().sizeDelta;
            sizeDelta.x = next_width;
            balloo_anim_var.gameObject.GetComponent<RectTransform>().sizeDelta = sizeDelta;

            BalloonOpen();
        }
        #endregion
    }
}

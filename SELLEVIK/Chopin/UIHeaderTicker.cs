/*
 * Scrolling header ticker that registers as a ticker listener and queues incoming messages. When
 * the scrolling text reports that it has finished, the ticker closes and moves on to the next
 * queued message. It drives an optional Animator with open and close triggers alongside the base
 * animations. It also extends pause and restart to freeze and resume the scrolling text.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	using System;
	using UI = UnityEngine.UI;

    /// <summary>ヘッダー　ティッカー</summary>
    public class UIHeaderTicker : UIHeaderTickerBase, ITickerListener
	{
        [SerializeField]
        private Animator animator_;

		//==============================================================================
		// unity method
		//==============================================================================
		void Awake()
		{
			StartUp();
		}

		/// <summary>Start</summary>
		public void StartUp()
		{
            Setup(this);

            // The serialized text must be a UITickerText, since its FinishAction is set here.
            var tick_text = txt_message_ as UITickerText;
            tick_text.FinishAction = ()=>
                {
                    Hide(()=>
                        {
                            SetNextMessage();
                        });
                };
            SetActive(false);
        }

        public override void OpenAnimation(Action callback)
        {
            base.OpenAnimation(callback);

            // The Animator is optional, and without one only the base animation runs.
            if (animator_ != null)
            {
                animator_.SetTrigger("open");
            }
        }

        /// <summary>閉じる</summary>
        public override void CloseAnimation(Action callback)
        {
            if (animator_ != null)
            {
                animator_.SetTrigger("close");
            }

            base.CloseAnimation(callback);
        }

		//==============================================================================
		// implements
		//==============================================================================
		/// <summary> システムメッセージのコールバックを受け取る </summary>
		public void OnReceivedMessage(string message)
		{
			AddTextMessage(message);
            SetNextMessage();
		}

        public override void Pause()
        {
            base.Pause();

            var tick_text = txt_message_ as UITickerText;
            tick_text.Pause();
        }

        public override void Restart()
        {
            base.Restart();

            var tick_text = txt_message_ as UITickerText;
            // Forcing the saved state to Activate makes the text resume scrolling on Restart, even
            // if it was not paused through Pause.
            tick_text.BeforeState = UITickerText.State.Activate;
            tick_text.Restart();
            if (open_state_ == State.Closed && MessageQueue.Count > 0)
            {
                SetNextMessage();
            }
        }
	}
}

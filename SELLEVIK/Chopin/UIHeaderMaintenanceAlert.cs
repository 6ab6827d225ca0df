/*
 * Shows maintenance alert messages in the header by scaling its content up from nothing, holding
 * it for a time read from the constant number table, then scaling it away and showing the next
 * queued message. Awake registers the object as a maintenance alert listener through the base
 * Setup, then finds or adds the tween and becomes its listener. OpenAnimation and CloseAnimation
 * each set up one tween and record which direction is running. OnTweenComplete uses that record to
 * choose between finishing a close and starting the AutoClose coroutine.
 */
using UnityEngine;
using System.Collections;

namespace SELLEVIK.Chopin
{
	using System;
	using Core;
	using UI = UnityEngine.UI;

    /// <summary>ヘッダー　ティッカー</summary>
    public class UIHeaderMaintenanceAlert : UIHeaderTickerBase, IMaintenanceAlertListener, ICpGalsalorTweenListener, ITickerListener
	{
		//==============================================================================
		/// <summary>アニメーションのタイプ</summary>
		private enum ANIMATION_TYPE
		{
			OPEN = 0,	// 開く
			CLOSE,		// 閉じる
		}

        /// <summary>アニメーション終了後の処理</summary>
		private System.Action complete_animation_;

        /// <summary>オープンアニメーション終了後の処理</summary>
        private System.Action complete_open_;

		/// <summary>閉じるアニメーション終了後の処理</summary>
		private System.Action complete_close_;

		/// <summary>アニメーションをするQuad</summary>
		private CpGalsalorTween content_tween_;
	
		/// <summary>contentのTransform</summary>
		private RectTransform content_transform_;
	
		/// <summary>アニメーションのタイプ</summary>
		private ANIMATION_TYPE animation_type_;

		// アニメーションの時間
		private readonly float ANIM_TIME_ = 0.25f;

		//==============================================================================
		// unity method
		//==============================================================================
		void Awake()
		{
			SetUpListener();

			// Searches inactive children as well, and adds a tween to this object only when none
			// is found.
			content_tween_ = gameObject.GetComponentInChildren<CpGalsalorTween>(true);
			if (content_tween_ == null)
			{
				content_tween_ = gameObject.AddComponent<CpGalsalorTween>();
			}

			content_tween_.Listener = this;
			if (content_transform_ == null)
			{
				content_transform_ = gameObject.GetComponent<RectTransform>();
			}
			// Starts at zero scale so the first open grows from nothing.
			gameObject.transform.localScale = new Vector3(0, 0, 1);
			Hide();
		}

		//==============================================================================
		// function
		//==============================================================================
		public void SetUpListener()
		{
			Setup((IMaintenanceAlertListener)this);
		}

		/// <summary>即時非表示</summary>
		public void Hide()
		{
			SetActive(false);
		}

		//==============================================================================
		// implements
		//==============================================================================
		/// <summary> システムメッセージのコールバック</summary>
		public void OnReceivedMessage(string message)
		{
			AddTextMessage(message);
            SetNextMessage();
		}

		/// <summary>開く</summary>
		override public void OpenAnimation(Action callback)
		{
			// Stores the caller's callback; OnTweenComplete runs it once when the tween ends and
			// then clears it.
			complete_animation_ = callback;
			animation_type_ = ANIMATION_TYPE.OPEN;
			SetActive(true);

			// Tweens a value from 0 to 1, and OnTweenUpdate applies it as the X and Y scale.
			CpGalsalorTweenValueTo t = new CpGalsalorTweenValueTo();
			t.From = 0f;
			t.To = 1f;

			content_tween_.Tween = t;
			// ANIM_TIME_ makes each open or close last 0.25 seconds.
			content_tween_.DurationTime = ANIM_TIME_;
			// The back-out ease lets the scale overshoot 1 briefly before settling.
			content_tween_.Ease = new CpEaseBackOut();
			Wait(0, () => content_tween_.Play());
		}

		/// <summary>閉じる</summary>
		override public void CloseAnimation(Action callback)
		{
			complete_animation_ = callback;
			animation_type_ = ANIMATION_TYPE.CLOSE;
			CpGalsalorTweenValueTo t = new CpGalsalorTweenValueTo();
			t.From = 1f;
			t.To = 0f;

			content_tween_.Tween = t;
			content_tween_.DurationTime = ANIM_TIME_;
			content_tween_.Ease = new CpEaseBackIn();
			Wait(0,()=>content_tween_.Play());
		}

		/// <summary>開いたときに実行する処理</summary>
		virtual public void CompleteOpenAnimation()
		{
			if (complete_open_ != null)
			{
				complete_open_ ();
				complete_open_ = null;
			}
		}

		/// <summary>閉じたときに実行する処理</summary>
		virtual public void CompleteCloseAnimation()
		{
			if (complete_close_ != null)
			{
				// The handler is cleared before it runs, so a handler that registers a new close
				// handler does not have it wiped.
				var hide_complete_action = complete_close_;
				complete_close_ = null;
				hide_complete_action ();
			}
		}

		/// <summary>開始処理</summary>
		public void OnTweenStart(CpGalsalorTween context)
		{
		}

		/// <summary>更新処理</summary>
		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
			// Uses the tween's own current value rather than the value argument. For example, 0.5
			// gives a scale of (0.5, 0.5, 1).
			float scale = (context.Tween as CpGalsalorTweenValueTo).Value;
			content_transform_.localScale = new Vector3(scale, scale, 1);
		}

		/// <summary>終了処理</summary>
		public void OnTweenComplete(CpGalsalorTween context)
		{
			// Closing deactivates before running completion handlers. Opening starts the timer
			// that later closes the alert.
			if (animation_type_ == ANIMATION_TYPE.CLOSE)
			{
				SetActive(false);
				CompleteCloseAnimation();
			}
			else if (animation_type_ == ANIMATION_TYPE.OPEN)
			{
				CompleteOpenAnimation();
				StartCoroutine("AutoClose");
			}

			if (complete_animation_ != null)
			{
				complete_animation_ ();
				complete_animation_ = null;
			}
		}

		/// <summary>停止処理</summary>
		public void OnTweenPause(CpGalsalorTween context)
		{
		}
	
		private IEnumerator AutoClose()
		{
			float leave_sec_ = ConstantNumberTablePeer.GetValue (ConstantNumberTablePeer.KEY.MAINTENANCE_ALERT_SEC);
			yield return new WaitForSeconds (leave_sec_);

			// This is the base Hide that plays CloseAnimation, and once closed the next queued
			// message is shown.
			Hide (() => {
				SetNextMessage ();
			});
		}
	}
}

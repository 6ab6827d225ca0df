/*
 * Scrolls a UI text strip sideways as a marquee, driven by a small state machine. UpdateChat or
 * SetText puts the same string into two Text components, and ApplyWidth lays them side by side,
 * storing the padded width in text_width_. A ReStart event from any state enters WaitState, which
 * stops the tween, puts the strip back at the x captured in Awake and, after three seconds, sends
 * Finished. Finished moves to InfinityLoopState, which scrolls the strip left by text_width_ each
 * cycle at 64 px per second. LoopStartState instead plays the tween and waits on the listener
 * callbacks, which move the strip and set is_complete_tween_.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI ;

using SELLEVIK.Chopin.Core ;

namespace SELLEVIK.Chopin
{

	/// <summary>
	/// マーキー状態マシン
	/// </summary>
	public class CpMarqueeFsm : CpStateMachineBehaviourBase, ICpGalsalorTweenListener
	{
		// 状態監視
		protected enum StateEvent
		{
			Finished = 0 ,
			Reset,
			ReStart,
		}

		protected class IdleState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			public override void Enter ()
			{
			}
		}

		/// <summary>
		/// ループ開始状態
		/// </summary>
		protected class LoopStartState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			private CpMarqueeFsm	marquee_fsm_	= null ;

			/// <summary>
			/// 入場
			/// </summary>
			public override void Enter()
			{
				marquee_fsm_	= Owner as CpMarqueeFsm ;

				// The work runs as a coroutine through the owner, so Enter returns at once while
				// the tween plays over many frames.
				marquee_fsm_.StartCoroutineCall(DelayEnter()) ;
			}

			/// <summary>
			/// 入場遅延処理
			/// </summary>
			/// <returns>The enter.</returns>
			protected IEnumerator DelayEnter()
			{
				CpGalsalorTweenValueTo tween = new CpGalsalorTweenValueTo();
				tween.From = marquee_fsm_.start_pos_x_;
				// One pass moves the strip left by its whole padded width, e.g. from 0 to -434
				// when text_width_ is 434.
				tween.To   = tween.From - marquee_fsm_.text_width_;
				marquee_fsm_.tween_.Tween    = tween;
				// This keeps the speed at 64 px per second: 434 / 64 is about 6.8 seconds.
				marquee_fsm_.tween_.DurationTime = marquee_fsm_.text_width_ / 64.0f;
				marquee_fsm_.tween_.Ease = new CpEaseLinear();

				// The flag is cleared before Play so that a completion left over from an earlier
				// tween cannot end the wait at once.
				marquee_fsm_.is_complete_tween_ = false;

				marquee_fsm_.tween_.Play();
				
				while( marquee_fsm_.is_complete_tween_ == false )
				{
					yield return new WaitForEndOfFrame() ;
				}
				Fsm.SendEvent((int)StateEvent.Finished);
			}

		}
		/// <summary>
		/// ループ終了状態
		/// </summary>
		protected class LoopEndState : LoopStartState
		{
		}

		protected class WaitState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			private CpMarqueeFsm	marquee_fsm_	= null ;

			/// <summary>
			/// 入場
			/// </summary>
			public override void Enter()
			{
				marquee_fsm_	= Owner as CpMarqueeFsm ;

				marquee_fsm_.StartCoroutineCall(DelayEnter()) ;
			}

			/// <summary>
			/// 入場遅延処理
			/// </summary>
			/// <returns>The enter.</returns>
			protected IEnumerator DelayEnter()
			{
				// Stopping the tween first keeps its OnTweenUpdate calls from moving the strip
				// after the reset below.
				marquee_fsm_.tween_.Stop();
				marquee_fsm_.self_transform_.anchoredPosition	= new Vector2(marquee_fsm_.start_pos_x_, 0);
				yield return new WaitForSeconds(3.0f);
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		protected class InfinityLoopState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			private	CpMarqueeFsm	marquee_fsm_ ;

			private	float			duration_ ;
			private	float			time_ ;

			private	float			from_ ;
			private	float			to_ ;
			
			/// <summary>
			/// 入場
			/// </summary>
			public override void	Enter()
			{
				marquee_fsm_	= Owner as CpMarqueeFsm ;

				// Each entry starts again from start_pos_x_ and reads text_width_ anew, so a
				// changed text takes effect on the next ReStart.
				time_ = 0.0f;
				from_ = marquee_fsm_.start_pos_x_;
				to_   = from_ - marquee_fsm_.text_width_;


				// 64px/sec
				duration_ = marquee_fsm_.text_width_ / 64.0f;
			}

			/// <summary>
			/// 更新
			/// </summary>
			public override void	Update()
			{
				time_ += Time.deltaTime;
				float ratio = time_ / duration_;
				// After a full width has been covered, time is wound back by one duration so the
				// scroll repeats; text_b_ then stands where text_a_ started.
				if( ratio > 1.0f )
				{
					ratio = ratio - ratio;
					time_ = time_ - duration_;
				}

				float pos = from_ + (to_ - from_) * ratio;
				marquee_fsm_.self_transform_.anchoredPosition	= new Vector2(pos, 0);
			}

		}

		private	RectTransform	self_transform_ ;

		[SerializeField]
		private	Text	text_a_	;
		[SerializeField]
		private	Text	text_b_	;

		/// <summary>
		/// The padded strip width, set by ApplyWidth; it sets both the scroll distance and the
		/// scroll duration.
		/// </summary>
		protected	float	text_width_ ;
		/// <summary>
		/// The resting x captured in Awake, where every scroll begins.
		/// </summary>
		protected	float	start_pos_x_ ;

		[SerializeField]
		protected	CpGalsalorTween	tween_ ;

		/// <summary>
		/// Shared between the tween callbacks, which set it, and the LoopStartState coroutine,
		/// which waits on it.
		/// </summary>
		protected bool	is_complete_tween_ ;
		

		[SerializeField]
		private float	width_ = 334f ; 

		public void UpdateChat( string user_name, string message_body )
		{
			// When both parts are empty the text is blanked but no ReStart is sent, so the current
			// state keeps running.
			if( string.IsNullOrEmpty( user_name ) &&  string.IsNullOrEmpty( message_body ) )
			{
				SetText( string.Empty ) ;
			}
			else
			{		
				// Line breaks are stripped so the message stays on one line, e.g. "A" and
				// "hi\r\nthere" give "A：hithere".
				string	text	= user_name + "：" + message_body.Replace("\r", string.Empty).Replace("\n", string.Empty );

				SetText( text ) ;

				state_machine_.SendEvent( (int)StateEvent.ReStart ) ;
			}
		}


		/// <summary>
		/// マーキーに表示する文章を変更する
		/// </summary>
		/// <param name="name">Name.</param>
		public void SetText( string name )
		{
			text_a_.text	= name;
			text_b_.text	= name;
			// Only text_a_ is measured, because both texts hold the same string.
			ApplyWidth( text_a_.preferredWidth );
		}

		/// <summary>
		/// テキストのサイズを変更する
		/// </summary>
		/// <param name="width">文章の幅.</param>
		public void ApplyWidth(float width)
		{
			// The padding width_ is added to the text width, e.g. a preferredWidth of 100 plus the
			// default 334 gives 434.
			width += width_;

			RectTransform textTransform_a_ = text_a_.GetComponent<RectTransform>() ;
			RectTransform textTransform_b_ = text_b_.GetComponent<RectTransform>() ;

			Vector2 size = textTransform_a_.sizeDelta;
			size.x = width;
			textTransform_a_.sizeDelta = size;
			textTransform_b_.sizeDelta = size;

			Vector2 pos = textTransform_a_.anchoredPosition;
			// text_a_ goes at half the width and text_b_ one full width further right (217 and 651
			// for 434), so the two copies sit back to back.
			pos.x = size.x * 0.5f;
			textTransform_a_.anchoredPosition = pos;
			pos.x += (size.x);
			textTransform_b_.anchoredPosition = pos;
			
			text_width_ = width;
		}

		/// <summary>
		/// 文章に加える余白の幅を設定する
		/// </summary>
		public void SetWidth(float width)
		{
			// The value is only stored and is used by the next SetText or ApplyWidth call.
			width_ = width;
		}
		

		public void OnTweenComplete( CpGalsalorTween context )
		{
			is_complete_tween_ = true;
		}

		public void OnTweenPause( CpGalsalorTween context )
		{
		}

		public void OnTweenStart( CpGalsalorTween context )
		{
			is_complete_tween_ = false;
		}

		public void OnTweenUpdate(float value, CpGalsalorTween context)
		{
			CpGalsalorTweenValueTo tween = context.Tween as CpGalsalorTweenValueTo ;
			if( null != self_transform_ && tween != null )
			{
				// Position follows the tween's From/To using the eased value, so this only applies
				// to CpGalsalorTweenValueTo tweens.
				float pos = tween.From + (tween.To - tween.From) * value;
				self_transform_.anchoredPosition = new Vector2(pos, 0);
			}
		}	

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			
			// Registers this component so that the tween's update and complete callbacks reach it.
			tween_.Listener	= this ;
			
			self_transform_			= gameObject.GetComponent<RectTransform>();
			// This x is read before any state moves the strip, so the position laid out in the
			// scene becomes the resting position.
			start_pos_x_			= self_transform_.anchoredPosition.x;
		}

		/// <summary>
		/// テーブルを初期化
		/// </summary>
		protected override void InitStateTable()
		{
			// Reset and ReStart can interrupt any state, while Finished leads only from WaitState
			// to the endless scroll.
			state_machine_.AddAnyTransition<IdleState>		((int)StateEvent.Reset );
			state_machine_.AddAnyTransition<WaitState>		((int)StateEvent.ReStart );
			state_machine_.AddTransition<WaitState, InfinityLoopState>	((int)StateEvent.Finished );
			state_machine_.SetStartState<IdleState>() ;
		}
	}
}

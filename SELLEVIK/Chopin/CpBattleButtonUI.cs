/*
 * Turns Unity pointer callbacks into button events for registered listeners through a state
 * machine. Pointer down moves Idle to Press, where listeners get OnPress once and OnPressing every
 * frame. With UseLongTap, holding past LongTapTime moves to LongTap, which fires OnLongTap. Up and
 * Click are pass-through states that notify and return to Idle. Disabling the component sends
 * OnRemove, so a held press ends with OnCancel.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
    public class CpBattleButtonUI : CpStateMachineBehaviour<CpBattleButtonUI>, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
    {
		public enum StateEvent
		{
			Idle,		// 待機
			OnPress,	// 押し始め
			OnUp,		// 離した
			OnClick,	// クリック
			OnLongTap,	// 長押し
			OnRemove,	// 削除
		}

		public interface IButtonUIEventListener
		{
			void OnPress(CpBattleButtonUI button);		// 押し始め
			void OnPressing(CpBattleButtonUI button);	// 押されている最中
			void OnLongTap(CpBattleButtonUI button);		// 長押し
			void OnUp(CpBattleButtonUI button);			// 離した
			void OnClick(CpBattleButtonUI button);		// クリック
			void OnCancel(CpBattleButtonUI button);		// キャンセル
		}

		[SerializeField]
		private bool use_long_tap_ = false;
		public bool UseLongTap { get { return use_long_tap_; } set { use_long_tap_ = value; } }

		[SerializeField]
		private bool finish_tap_by_longtap_ = false;
		/// <summary>
		/// When true, State_LongTap sends Idle from its Enter, which ends the tap. The table
		/// registers no OnUp or OnClick transition from Idle for the later release.
		/// </summary>
		public bool FinishTapByLongTap { get { return finish_tap_by_longtap_; } set { finish_tap_by_longtap_ = value; } }

		[SerializeField]
		private float long_tap_time_ = 1.0f;
		/// <summary>
		/// Read when entering State_Press, and only when UseLongTap is true. A negative value never
		/// fires the long tap, and zero fires it on the first Update.
		/// </summary>
		public float LongTapTime { get { return long_tap_time_; } set { long_tap_time_ = value; } }


		private List<IButtonUIEventListener> button_event_listener_ = new List<IButtonUIEventListener>();
		/// <summary>
		/// Registers a listener. Returns false and changes nothing for null or an already
		/// registered listener, so each listener is notified at most once per event.
		/// </summary>
		public bool AddListener(IButtonUIEventListener listener)
		{
			if (listener == null)
			{
				return false;
			}

			if (button_event_listener_.Contains(listener))
			{
				return false;
			}

			button_event_listener_.Add(listener);

			return true;
		}

		public void RemoveListener(IButtonUIEventListener listener)
		{
			button_event_listener_.Remove(listener);
		}

		#region IEvent送信

		/// <summary>
		/// Each notifier in this region walks the list by index and skips null slots, calling the
		/// matching interface method with this button.
		/// </summary>
		private void OnPress()
		{
			for (int i = 0; i < button_event_listener_.Count; ++i)
			{
				if (button_event_listener_[i] == null)
				{
					continue;
				}
				button_event_listener_[i].OnPress(this);
			}
		}

		private void OnPressing()
		{
			for (int i = 0; i < button_event_listener_.Count; ++i)
			{
				if (button_event_listener_[i] == null)
				{
					continue;
				}
				button_event_listener_[i].OnPressing(this);
			}
		}

		private void OnLongTap()
		{
			for (int i = 0; i < button_event_listener_.Count; ++i)
			{
				if (button_event_listener_[i] == null)
				{
					continue;
				}
				button_event_listener_[i].OnLongTap(this);
			}
		}

		private void OnUp()
		{
			for (int i = 0; i < button_event_listener_.Count; ++i)
			{
				if (button_event_listener_[i] == null)
				{
					continue;
				}
				button_event_listener_[i].OnUp(this);
			}
		}

		private void OnClick()
		{
			for (int i = 0; i < button_event_listener_.Count; ++i)
			{
				if (button_event_listener_[i] == null)
				{
					continue;
				}
				button_event_listener_[i].OnClick(this);
			}
		}

		private void OnCancel()
		{
			for (int i = 0; i < button_event_listener_.Count; ++i)
			{
				if (button_event_listener_[i] == null)
				{
					continue;
				}
				button_event_listener_[i].OnCancel(this);
			}
		}

		#endregion

		#region ステートマシン

		protected override void InitStateTable()
		{
			// This any-state Idle transition lets Up, Click and LongTap return to Idle from their
			// Enter methods. Up and Click register no transitions of their own.
			state_machine_.AddAnyTransition<State_Idle>((int)StateEvent.Idle);	// 強制的に待機
			state_machine_.AddTransition<State_Idle, State_Press>((int)StateEvent.OnPress);	// 押し始め
			state_machine_.AddTransition<State_Press, State_LongTap>((int)StateEvent.OnLongTap);	// 長押し
			state_machine_.AddTransition<State_Press, State_Idle>((int)StateEvent.OnRemove);	// 削除
			state_machine_.AddTransition<State_Press, State_Up>((int)StateEvent.OnUp);	// 離れた
			state_machine_.AddTransition<State_Press, State_Click>((int)StateEvent.OnClick);	// クリックされた
			state_machine_.AddTransition<State_LongTap, State_Idle>((int)StateEvent.OnRemove);	// 削除
			state_machine_.AddTransition<State_LongTap, State_Up>((int)StateEvent.OnUp);	// 離れた
			state_machine_.AddTransition<State_LongTap, State_Click>((int)StateEvent.OnClick);	// クリックされた

			state_machine_.SetStartState<State_Idle>();
		}

		protected override void OnDestroy()
		{
			button_event_listener_.Clear();
			base.OnDestroy();
		}

		private void OnDisable()
		{
			// Listeners of a held press or long tap get OnCancel when the component is disabled.
			// From Idle, no OnRemove transition is registered.
			state_machine_.SendEvent((int)StateEvent.OnRemove);
		}

		#region 待機
		protected class State_Idle : StateBase
		{
		}
		#endregion
		#region 押し始め
		protected class State_Press : StateBase
		{
			/// <summary>
			/// Seconds left until the long tap. A value of -1 means no countdown runs, because
			/// UseLongTap was false.
			/// </summary>
			private float long_tap_ = -1.0f;
			private bool canceled_ = false;

			public override void Enter()
			{
				canceled_ = false;
				long_tap_ = -1.0f;
				if (Owner.UseLongTap)
				{
					long_tap_ = Owner.LongTapTime;
				}
				Owner.OnPress();
			}
			public override void Update()
			{
				Owner.OnPressing();
				if (long_tap_ < 0.0f)
				{
					return;
				}
				// Example: with LongTapTime 0.5 and frames of 0.2 s, the timer goes 0.3, then 0.1,
				// then -0.1, so the third Update sends OnLongTap. OnPressing is still called every
				// frame before the countdown.
				long_tap_ -= Time.deltaTime;

				if (long_tap_ < 0.0f)
				{
					Owner.state_machine_.SendEvent((int)StateEvent.OnLongTap);
				}
			}
			public override bool Event(int event_id)
			{
				// Once OnRemove is handled, later events are swallowed here and never reach
				// base.Event until Enter runs again. The table then moves OnRemove to Idle.
				if (canceled_)
				{
					return true;
				}

				if (event_id == (int)StateEvent.OnRemove)
				{
					Owner.OnCancel();
					canceled_ = true;
				}
				return base.Event(event_id);
			}
		}
		#endregion
		#region 長押し
		protected class State_LongTap : StateBase
		{
			private bool canceled_ = false;

			public override void Enter()
			{
				canceled_ = false;
				Owner.OnLongTap();
				if (Owner.FinishTapByLongTap)
				{
					Owner.state_machine_.SendEvent((int)StateEvent.Idle);
				}
			}
			public override void Update()
			{
				Owner.OnPressing();
			}
			public override bool Event(int event_id)
			{
				if (canceled_)
				{
					return true;
				}

				if (event_id == (int)StateEvent.OnRemove)
				{
					Owner.OnCancel();
					canceled_ = true;
				}

				return base.Event(event_id);
			}
		}
		#endregion
		#region 離れた
		protected class State_Up : StateBase
		{
			public override void Enter()
			{
				Owner.OnUp();
				// Returning to Idle right after notifying makes Up a pass-through state;
				// State_Click works the same way.
				Owner.state_machine_.SendEvent((int)StateEvent.Idle);
			}
		}
		#endregion
		#region クリック
		protected class State_Click : StateBase
		{
			public override void Enter()
			{
				Owner.OnClick();
				Owner.state_machine_.SendEvent((int)StateEvent.Idle);
			}
		}
		#endregion

		#endregion

		public void OnPointerDown(PointerEventData event_data)
		{
			// Pointer callbacks only forward event ids. Whether anything happens depends on the
			// transition registered from the current state.
			state_machine_.SendEvent((int)StateEvent.OnPress);
		}

		public void OnPointerUp(PointerEventData event_data)
		{
			state_machine_.SendEvent((int)StateEvent.OnUp);
		}

		public void OnPointerExit(PointerEventData event_data)
		{
		}

		public void OnPointerClick(PointerEventData event_data)
		{
			state_machine_.SendEvent((int)StateEvent.OnClick);
		}
    }
}

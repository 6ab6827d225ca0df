/*
 * Runs a state machine over a context object, where each state is a CpStateBase subclass
 * registered once by type. AddState creates the state and writes the machine into its private
 * state_machine_ field by reflection, so the state can reach Owner and Fsm. SetNextState only
 * queues a target, and the switch happens in Update. Update enters the first queued state, or else
 * updates the current one, then exits and enters states until no further target is queued.
 */
using System.Collections.Generic;
using System.Reflection;
using System;


namespace SELLEVIK.Chopin.Core
{
	  //=====================================//
	 //                                     //
	//                                     //
	//           簡易ステートマシン        //
	//                                     //
	//                                     //
	 //=====================================//

	//! 簡易ステートマシン
	public class CpSimpleStateMachine<Context_t> where Context_t : class
	{
		//* 定数：フィールド名称 *//
		//=================================================
		//! ステートマシンフィールド名称
		private const string
		kStateMachineFieldName = "state_machine_";
		//=================================================


		//* 定数：サイズ *//
		//=================================================
		//! ステートリスト初期容量
		private const int
		kStateListSize = 8;
		//=================================================


		//* 静的メンバ *//
		//=================================================
		//! ステートマシンフィールド
		private static FieldInfo
		state_machine_field_;
		//=================================================


		//* メンバ：キャッシュ *//
		//=================================================
		//! コンテクスト
		private Context_t
		context_;

		//! ステートリスト
		private StateList
		state_list_;

		//! 現在ステート
		private CpStateBase
		current_state_;

		//! 遷移先のステート
		private CpStateBase
		next_state_;

		//! 状態遷移パラメータ
		private object
		transition_parameter_;
		//=================================================


		//* 静的コンストラクタ *//
		static CpSimpleStateMachine()
		{
			//* フィールド取得フラグ
			const BindingFlags kFieldFlags = BindingFlags.NonPublic |
											 BindingFlags.Instance;

			// Looks up the private field on the nested base class once per closed generic type;
			// AddState writes through it, so renaming that field breaks registration.
			state_machine_field_ = typeof(CpStateBase).GetField(kStateMachineFieldName, kFieldFlags);
		}


		//* コンストラクタ *//
		public CpSimpleStateMachine(Context_t context)
		{
			context_ = context;

			//*
			//* 初期化
			//*
			state_list_ = new StateList(kStateListSize);

			//*
			//* ステートクリア
			//*
			current_state_ = null;
			next_state_ = null;
		}


		//* プロパティ：現在のステート *//
		public CpStateBase CurrentState
		{
			get { return current_state_; }
		}


		//* プロパティ：現在のステートの型 *//
		public Type CurrentStateType
		{
			// Throws until the first Update has entered a state, because current_state_ is null
			// before then.
			get { return current_state_.GetType(); }
		}


		//* プロパティ：状態遷移パラメータ *//
		public object TransitionParameter
		{
			get { return transition_parameter_; }
		}


		//* 破棄 *//
		public void Destroy()
		{
			//*
			//* カレントステートがなければ、処理をしない
			//*
			if (current_state_ == null)
			{
				// With no entered state nothing is exited, and the registered states and queued
				// target are kept.
				return;
			}

			//*
			//* ステートを抜ける
			//*
			current_state_.Exit();

			//*
			//* ステートクリア
			//*
			current_state_ = null;
			next_state_ = null;
			state_list_.Clear();
		}


		//* ステート登録 *//
		public void AddState<State_t>() where State_t : CpStateBase, new()
		{
			//*
			//* 指定した型のステートをチェック
			//*
			for (var i = 0; i < state_list_.Count; ++i)
			{
				//*
				//* すでに存在するステートだったら、処理をしない
				//*
				if (state_list_[i] is State_t)
				{
					// Each type is registered at most once; a second AddState of the same type is
					// ignored.
					return;
				}
			}


			//*
			//* ステート生成しリストに追加
			//*
			var state = new State_t();

			//*
			//* ステートマシンを登録
			//*
			state_machine_field_.SetValue(state, this);
			state_list_.Add(state);
		}


		//* 遷移先ステートの設定 *//
		public void SetNextState<State_t>() where State_t : CpStateBase
		{
			SetNextState<State_t>(null);
		}


		//* 遷移先ステートの設定 *//
		public void SetNextState<State_t>(object param) where State_t : CpStateBase
		{
			CpStateBase state = null;
			for (var i = 0; i < state_list_.Count; ++i)
			{
				// The is test also matches subclasses, so the first registered state assignable to
				// State_t wins.
				if (state_list_[i] is State_t == false)
				{
					continue;
				}

				state = state_list_[i];
				break;
			}

			//*
			//* 指定した型が見つかっていなかったら、処理をしない
			//*
			if (state == null)
			{
				// Unregistered types are ignored silently, leaving any earlier queued target and
				// parameter unchanged.
				return;
			}

			//*
			//* 遷移ステート設定
			//*
			next_state_ = state;

			//*
			//* パラメータ設定
			//*
			transition_parameter_ = param;
		}


		//* 更新 *//
		public void Update()
		{
			//*
			//* ステート無い場合は、処理をしない
			//*
			if (current_state_ == null && next_state_ == null)
			{
				return;
			}

			//*
			//* ステート更新
			//*
			if (current_state_ == null)
			{
				current_state_ = next_state_;
				next_state_ = null;
				// Enter may itself call SetNextState; if it does, the transition below runs in the
				// same Update without calling Update on the state just entered.
				current_state_.Enter();

				//*
				//* 遷移先の設定がなければ、処理をしない
				//*
				if (next_state_ == null)
				{
					return;
				}
			}

			// A queued target skips the current state's Update; otherwise Update runs first, and
			// any target it queues is applied at once.
			if (next_state_ != null)
			{
				//*
				//* 状態遷移をします
				//*
				DoTransition();
			}
			else
			{
				//* 状態更新
				current_state_.Update();

				//*
				//* 状態遷移をします
				//*
				DoTransition();
			}
		}


		//* ステート遷移 *//
		private void DoTransition()
		{
			// Loops because an Enter may queue another target, and each pass exits the old state
			// before entering the new one. For example, with A current, B queued and B.Enter
			// queuing C, the calls are Exit A, Enter B, Exit B, Enter C.
			while (next_state_ != null)
			{
				//*
				//* 前ステートから脱出
				//*
				current_state_.Exit();


				//*
				//* ステートの切り替え
				//*
				current_state_ = next_state_;
				next_state_ = null;


				//*
				//* ステートに入る
				//*
				current_state_.Enter();
			}
		}


		//! ステートベースクラス
		public class CpStateBase : ICpState
		{
			//! ステートマシン
			[Obfuscation(Exclude = true)]
			private CpSimpleStateMachine<Context_t>
			state_machine_;


			//* プロパティ：オーナー *//
			public Context_t Owner
			{
				// Reads the context straight from the machine that AddState injected, so a state
				// created with new outside AddState throws here.
				get { return state_machine_.context_; }
			}


			//* プロパティ：ステートマシン *//
			public CpSimpleStateMachine<Context_t> Fsm
			{
				get { return state_machine_; }
			}

			//* ステート開始 *//
			public virtual void Enter()
			{
			}

			//* ステート更新 *//
			public virtual void Update()
			{
			}

			//* ステート終了 *//
			public virtual void Exit()
			{
			}
		}


		//! ステートリストクラス
		private class StateList : List<CpStateBase>
		{
			//! コンストラクタ
			public StateList(int capacity) :
				base(capacity)
			{	//==Do Nothing==//
			}
		}
	}
}

/*
 * Event-driven state machine over a context object, with a transition table for each state. States
 * are created once per type on first mention and get the machine written into a private field by
 * reflection. A hidden AnyState, registered in the constructor, holds transitions valid from every
 * state. SendEvent offers the event to the current state first, then to that state's table, then
 * to AnyState's table, and only queues the target. Update performs the Exit and Enter switch.
 */
using System.Collections.Generic;
using System.Reflection;
using System;


namespace SELLEVIK.Chopin.Core
{
	  //======================//
	 //                      //
	//                      //
	//       有限状態機械   //
	//                      //
	//                      //
	 //======================//

	//! 有限状態機械
	public class CpStateMachine<Context_t> where Context_t : class
	{
		//* 定数：フィールド名称 *//
		//=================================================
		//! ステートマシンフィールド名称
		private const string
		kStateMachineFieldName = "state_machine_";
		//=================================================


		//* 定数：サイズ *//
		//=================================================
		//! 初期化時のステートリスト容量
		private const int
		kInitStateListSize = 32;

		//! 初期化時の遷移表の容量
		private const int
		kInitTransitionTableSize = 16;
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
		static CpStateMachine()
		{
			//* フィールド取得フラグ
			const BindingFlags kFieldFlags = BindingFlags.NonPublic |
											 BindingFlags.Instance;

			//*
			//* 情報キャッシュ
			//*
			state_machine_field_ = typeof(CpStateBase).GetField(kStateMachineFieldName, kFieldFlags);
		}


		//* コンストラクタ *//
		public CpStateMachine(Context_t context)
		{
			context_ = context;

			//*
			//* 初期化
			//*
			state_list_ = new StateList(kInitStateListSize);

			//*
			//* 初期ステートとしてAny状態を登録しておく
			//*
			GetOrCreateState<AnyState>();
		}


		//* プロパティ：現在のステート *//
		public CpStateBase CurrentState
		{
			get { return current_state_; }
		}


		//* プロパティ：現在のステートの型 *//
		public Type CurrentStateType
		{
			// Throws until the first Update has entered a state.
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
				// Before the first Update nothing is exited, and the tables and the queued start
				// state are kept.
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
			// Also drops AnyState and every transition, so the tables must be rebuilt before
			// reuse.
			state_list_.Clear();
		}


		//* 開始ステートの設定 *//
		public void SetStartState<State_t>() where State_t : CpStateBase, new()
		{
			//*
			//* まだ起動前（カレントステートと遷移先ステートが設定されていない状態を確認）
			//*
			if (current_state_ != null)
			{
				//* 起動後に変更しようとしたので、おかしいだよ
				return;
			}

			//*
			//* 開始ステートの設定
			//*
			next_state_ = GetOrCreateState<State_t>();
		}


		//* 遷移表に項目を追加 *//
		public void AddTransition<SrcState_t, DestState_t>(int event_id) where SrcState_t : CpStateBase, new()
																		  where DestState_t : CpStateBase, new()
		{
			//* 遷移元ステートを持っていなかったら、作成
			var src_state = GetOrCreateState<SrcState_t>();

			//* 遷移先ステートを持っていなかったら、作成
			var dest_state = GetOrCreateState<DestState_t>();

			//* まだステートを持っていなかったら、登録する
			if (current_state_ == null && next_state_ == null)
			{
				// The source of the first transition becomes the start state unless one is already
				// queued; SetStartState called later still replaces it, because it only checks
				// current_state_.
				next_state_ = src_state;
			}

			//*
			//* 遷移ステートリストに指定したステートがあるかチェック
			//*
			for (var i = 0; i < state_list_.Count; ++i)
			{
				// Compares by instance; GetOrCreateState above guarantees the source has an entry,
				// so this loop always finds one.
				if (state_list_[i].State != src_state)
				{
					continue;
				}


				//*
				//* すでに登録済みのイベントが無いかチェック
				//*
				var item = state_list_[i].TransitionList;
				for (var j = 0; j < item.Count; ++j)
				{
					if (item[j].EventId != event_id)
					{
						continue;
					}

					//* 新しい遷移先に変更して、処理終了
					item[j].NextState = dest_state;
					return;
				}

				//*
				//* 遷移情報登録
				//*
				var data = new TransitionInfo();
				data.EventId = event_id;
				data.NextState = dest_state;
				item.Add(data);

				//*
				//* 紐付け終わったので処理終了
				//*
				return;
			}
		}


		//* Any項目を追加 *//
		public void AddAnyTransition<DestState_t>(int event_id) where DestState_t : CpStateBase, new()
		{
			AddTransition<AnyState, DestState_t>(event_id);
		}


		//* イベント発行 *//
		public void SendEvent(int event_id)
		{
			SendEvent(event_id, null);
		}


		//* イベント発行 *//
		public void SendEvent(int event_id, object param)
		{
			//* カレントステートがなければ、処理をしない
			if (current_state_ == null)
			{
				return;
			}

			//*
			//* ステートに対応しているか確認
			//*
			if (current_state_.Event(event_id))
			{
				// A true result from the state's Event override consumes the event, so no table
				// lookup happens and nothing is queued.
				return;
			}

			//* Any遷移表
			var any_table = null as TransitionList;

			//*
			//* ステートから遷移先を検索
			//*
			for (var i = 0; i < state_list_.Count; ++i)
			{
				//* Anyステートならば、遷移先を記憶
				if (state_list_[i].State is AnyState)
				{
					// AnyState is registered first in the constructor, so its table is normally
					// captured before the current state's entry is reached.
					any_table = state_list_[i].TransitionList;
				}


				if (state_list_[i].State != current_state_)
				{
					continue;
				}

				//*
				//* 現在のステートから遷移先を取得
				//*
				var item = state_list_[i].TransitionList;

				//* イベント検索
				for (var j = 0; j < item.Count; ++j)
				{
					if (item[j].EventId != event_id)
					{
						continue;
					}

					//*
					//* 次のステートを記憶
					//*
					next_state_ = item[j].NextState;

					//*
					//* パラメータ設定
					//*
					transition_parameter_ = param;

					// A match in the current state's table wins over an AnyState entry with the
					// same id.
					return;
				}
			}

			//* 通常ステートで対応できるイベントがなかったので、Any遷移テーブルを検索
			for (var i = 0; i < any_table.Count; ++i)
			{
				// Reached when the current state has no entry for the id. For example, with A,1→B
				// and Any,2→C, event 2 from A queues C while event 1 queues B; an id with no match
				// leaves the queued target unchanged.
				if (any_table[i].EventId != event_id)
				{
					continue;
				}

				//* 次のステートを記憶
				next_state_ = any_table[i].NextState;

				//*
				//* パラメータ設定
				//*
				transition_parameter_ = param;

				return;
			}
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
				// An Enter that queues a target, for instance by calling SendEvent, has that
				// target applied in the same Update without the entered state being updated.
				current_state_.Enter();

				//*
				//* 遷移先の設定がなければ、処理をしない
				//*
				if (next_state_ == null)
				{
					return;
				}
			}

			// A queued target skips the current state's Update for this call.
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
			// Repeats while Enter queues further targets, exiting each state before entering the
			// next.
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


		//* ステート取得 or 生成 *//
		private CpStateBase GetOrCreateState<State_t>() where State_t : CpStateBase, new()
		{
			//*
			//* 指定した型のステートをチェック
			//*
			for (var i = 0; i < state_list_.Count; ++i)
			{
				//*
				//* すでに存在するステートだったら、返す
				//*
				if (state_list_[i].State is State_t)
				{
					// The is test matches subclasses, so asking for a base type after a derived
					// one was created returns the derived instance.
					return state_list_[i].State;
				}
			}


			//*
			//* ステート生成しリストに追加
			//*
			var item = new StateContainer();

			//* ステートを生成
			item.State = new State_t();

			//* 遷移表を生成
			item.TransitionList = new TransitionList(kInitTransitionTableSize);

			//* ステートマシンを登録
			state_machine_field_.SetValue(item.State, this);

			//* ステートリストに追加
			state_list_.Add(item);

			return item.State;
		}


		//! ステートベースクラス
		public class CpStateBase : ICpState
		{
			//! ステートマシン
			[Obfuscation(Exclude = true)]
			private CpStateMachine<Context_t>
			state_machine_;


			//* プロパティ：オーナー *//
			public Context_t Owner
			{
				// Valid only on states created by the machine, because GetOrCreateState sets this
				// field by reflection.
				get { return state_machine_.context_; }
			}


			//* プロパティ：ステートマシン *//
			public CpStateMachine<Context_t> Fsm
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


			//* イベントをチェック *//
			public virtual bool Event(int event_id)
			{
				//* 対応するイベントがあった場合のみ true
				return false;
			}
		}


		//! 任意の項目を示す特殊クラス
		private class AnyState : CpStateBase
		{
		}


		//! 遷移情報クラス
		private class TransitionInfo
		{
			//! イベント識別ID
			public int EventId;

			//! 遷移先ステート
			public CpStateBase NextState;
		}


		//! 遷移情報リストクラス
		private class TransitionList : List<TransitionInfo>
		{
			//! コンストラクタ
			public TransitionList(int capacity) :
				base(capacity)
			{	//==Do Nothing==//
			}
		}


		//! ステートコンテナークラス
		private class StateContainer
		{
			//! ステートインスタンス
			public CpStateBase State;

			//! 遷移テーブル
			public TransitionList TransitionList;
		}


		//! ステートリストクラス
		private class StateList : List<StateContainer>
		{
			//! コンストラクタ
			public StateList(int capacity) :
				base(capacity)
			{	//==Do Nothing==//
			}
		}
	}
}

/*
 * Unity component base that owns a CpSimpleStateMachine with the subclass itself as the context.
 * Awake builds the machine, lets the subclass register states in InitStateTable, then runs one
 * machine Update so an initial target queued there is entered at once. Update each frame and
 * OnDestroy forward to the machine.
 */
using UnityEngine;


namespace SELLEVIK.Chopin.Core
{
	//! シンプルステートマシン
	public abstract class CpSimpleStateMachineBehaviour<Context_t> : MonoBehaviour
									where Context_t : CpSimpleStateMachineBehaviour<Context_t>
	{
		//* メンバ：キャッシュ *//
		//=================================================
		//! ステートマシン
		protected StateMachine state_machine_;
		//=================================================


		//* ステートテーブルを初期かする *//
		protected abstract void InitStateTable();


		//* Awake *//
		protected virtual void Awake()
		{
			//*
			//* 初期化
			//*
			state_machine_ = new StateMachine((Context_t)this);

			//*
			//* 初期ステート設定
			//*
			InitStateTable();
			// InitStateTable must add states before calling SetNextState, since SetNextState
			// ignores unregistered types.
			state_machine_.Update();
		}


		//* OnDestroy *//
		protected virtual void OnDestroy()
		{
			//*
			//* ステートマシン破棄
			//*
			state_machine_.Destroy();
		}


		//* Update *//
		protected virtual void Update()
		{
			state_machine_.Update();
		}


		//* ステート登録 *//
		protected void AddState<State_t>() where State_t : StateBase, new()
		{
			state_machine_.AddState<State_t>();
		}


		//* 遷移先ステートの設定 *//
		protected void SetNextState<State_t>() where State_t : StateBase
		{
			state_machine_.SetNextState<State_t>();
		}


		//* ステートマシンクラス *//
		protected class StateMachine : CpSimpleStateMachine<Context_t>
		{
			//* コンストラクタ *//
			public StateMachine(Context_t ctx) : base(ctx)
			{
			}
		}


		//* ステートクラス *//
		protected class StateBase : CpSimpleStateMachine<Context_t>.CpStateBase
		{
		}
	}
}

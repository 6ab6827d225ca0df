/*
 * Unity component base that owns a CpStateMachine with the subclass itself as the context and
 * exposes its setup calls to subclasses. Awake creates the machine, runs InitStateTable so the
 * subclass can declare the start state and transitions, then calls Update once so the start state
 * is entered before the first frame. Update and OnDestroy forward to the machine each frame and on
 * teardown.
 */
using UnityEngine;


namespace SELLEVIK.Chopin.Core
{
	  //==========================//
	 //                          //
	//                          //
	//         MonoBehaviour    //
	//                          //
	//                          //
	 //==========================//

	//! 関数を提供するマネージャクラスのベースクラス
	public abstract class CpStateMachineBehaviour<Context_t> : MonoBehaviour
									where Context_t : CpStateMachineBehaviour<Context_t>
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
			// Without a SetStartState call, the source of the first AddTransition is the state
			// entered here.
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


		//* 開始ステートの設定 *//
		protected void SetStartState<State_t>() where State_t : StateBase, new()
		{
			state_machine_.SetStartState<State_t>();
		}


		//* 遷移表に項目を追加 *//
		protected void AddTransition<SrcState_t, DestState_t>(int event_id) where SrcState_t : StateBase, new()
																			where DestState_t : StateBase, new()
		{
			state_machine_.AddTransition<SrcState_t, DestState_t>(event_id);
		}


		//* 遷移表にAny項目を追加 *//
		protected void AddAnyTransition<DestState_t>(int event_id) where DestState_t : StateBase, new()
		{
			// Transitions added here fire from every state whose own table has no entry for the
			// id.
			state_machine_.AddAnyTransition<DestState_t>(event_id);
		}


		//* ステートマシンクラス *//
		protected class StateMachine : CpStateMachine<Context_t>
		{
			//* コンストラクタ *//
			public StateMachine(Context_t ctx) : base(ctx)
			{
			}
		}


		//* ステートクラス *//
		public class StateBase : CpStateMachine<Context_t>.CpStateBase
		{
		}
	}
}

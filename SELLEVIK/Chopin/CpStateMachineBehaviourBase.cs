using System.Collections;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Cp state machine behaviour base.
	/// </summary>
	public class CpStateMachineBehaviourBase : Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>
	{
		/// <summary>
		/// The game main.
		/// </summary>
		protected CpGameMain game_main_;

		/// <summary>
		/// 状態確認用
		/// </summary>
		protected string state_name_ = string.Empty;

		/// <summary>
		/// Init the state table.
		/// </summary>
		protected override void InitStateTable()
		{

		}

		/// <summary>
		/// 初期化完了チェック
		/// </summary>
		/// <returns><c>true</c>, if environment was setuped, <c>false</c> otherwise.</returns>
		protected virtual bool SetupEnvironment()
		{
			return true;
		}

		/// <summary>
		/// Starts the coroutine call.
		/// </summary>
		/// <param name="routine">Routine.</param>
		protected virtual void StartCoroutineCall(IEnumerator routine)
		{
			StartCoroutine(routine);
		}

		/// <summary>
		/// Stops the coroutine call.
		/// </summary>
		/// <param name="routine">Routine.</param>
		protected virtual void StopCoroutineCall(IEnumerator routine)
		{
			StopCoroutine(routine);
		}

		/// <summary>
		/// Invokes the call.
		/// </summary>
		/// <param name="func">Func.</param>
		/// <param name="delay_time">Delay time.</param>
		protected virtual void InvokeCall(System.Action func, float delay_time = 0.0f)
		{
			StartCoroutine(InvokeRoutine(func, delay_time));
		}

		/// <summary>
		/// Invokes the routine.
		/// </summary>
		/// <returns>The routine.</returns>
		/// <param name="func">Func.</param>
		/// <param name="delay_time">Delay time.</param>
		private IEnumerator InvokeRoutine(System.Action func, float delay_time)
		{
			// A delay of zero still waits until the next frame before func runs, because
			// WaitForSeconds always yields at least once.
			yield return new WaitForSeconds(delay_time);
			func();
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
			// Coroutines are stopped before the base teardown so that no pending InvokeCall or
			// state routine runs against the fields cleared below.
			StopAllCoroutines();
			base.OnDestroy();
			state_name_ = null;
			state_machine_ = null;
			game_main_ = null;
		}

		/// <summary>
		/// Gets the game main.
		/// </summary>
		/// <returns>The game main.</returns>
		public virtual CpGameMain GetGameMain()
		{
			if (null == game_main_) {
				// The lookup result is cached, so FindObjectOfType runs again only while no
				// CpGameMain has been found or the cached one was destroyed.
				game_main_ = GameObject.FindObjectOfType<CpGameMain>();
			}
			return game_main_;
		}

		/// <summary>
		/// 現在のステートのフルパス名を保持.
		/// 
		/// </summary>
		/// <param name="is_log_dump">Is log dump.</param>
		public void DumpNowState(bool is_log_dump = false)
		{
			// Concatenating with string.Empty turns the current state type into its text form and
			// yields an empty name when it is null.
			state_name_ = string.Empty + this.state_machine_.CurrentStateType;
		    if (is_log_dump)
		    {

		    }
		}
	}
}

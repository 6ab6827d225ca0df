/*
 * Runs queued path searches one at a time through the Pathfinder singleton and hands each result
 * to that request's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// パスを求める
/// </summary>
public static class CpPathfinder {

	private struct PathfinderData
	{
		public Vector3 now_;
		public Vector3 next_;
		public Action<List<Vector3>> callback;
	}
	/// <summary>
	/// The request in flight, whose callback is read when the search reports back.
	/// </summary>
	private static PathfinderData now_searc_data_;
	private static Queue<PathfinderData> action_queue_ = null; 
	private static bool exec_ = false;

	/// <summary>
	/// キューに探索できるパスを追加
	/// </summary>
	/// <param name="now_">Now.</param>
	/// <param name="next_">Next.</param>
	/// <param name="callback">Callback.</param>
	public static void AddQueueSearchPath(Vector3 now_, Vector3 next_, Action<List<Vector3>> callback){
		// The queue is created lazily on the first request.
		if (action_queue_ == null) {
			action_queue_ = new Queue<PathfinderData> (64);		
		}
		PathfinderData data = new PathfinderData();
		data.now_ = now_;
		data.next_ = next_;
		data.callback = callback; 

		action_queue_.Enqueue(data);
	}

	/// <summary>
	/// たくさんのパスを探索
	/// </summary>
	public static void ExecSearchPath(){
		if (action_queue_ == null) {
			return;
		}
		// Only one search runs at a time. The next queued request starts on the first call after
		// CallbackStartPath clears the flag, so this must be called repeatedly.
		if (exec_) {
			return;
		}
		if (action_queue_.Count > 0) {
			exec_ = true;
			now_searc_data_ = action_queue_.Dequeue ();
			Pathfinder.Instance.FindPath (now_searc_data_.now_, now_searc_data_.next_, CallbackStartPath);
		}
	}

	/// <summary>
	/// パス探索のコールバック
	/// </summary>
	/// <param name="p">P.</param>
	private static void CallbackStartPath(List<Vector3> p){
		now_searc_data_.callback.Invoke (p);
		// The flag is cleared after the callback, so an ExecSearchPath call made inside the
		// callback returns early.
		exec_ = false;
	}
}

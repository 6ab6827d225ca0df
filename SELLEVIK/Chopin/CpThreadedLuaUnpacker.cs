/*
 * Decrypts or loads a Lua pack on a background thread and registers the resulting loader with
 * CpLuaFileUtility. Initialize starts the thread, which sleeps interval_milliseconds_ between
 * checks of the worker state. StartUnpack sets that state to Start so the thread runs DoUnpack,
 * while the MonitorState coroutine checks each frame for Complete, resets the worker and calls the
 * completion callback on the main thread. The two threads share only the worker state and request
 * fields. Initialize must run before StartUnpack, and Terminate sets WorkEnd so the thread leaves
 * its loop by itself.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;
using System.Threading;

namespace SELLEVIK.Chopin
{
	public class CpThreadedLuaUnpacker : MonoBehaviour
	{
		[SerializeField, Tooltip("Unpack処理の時間間隔")]
		private int interval_milliseconds_ = 20;

		private System.Action complete_callback_ = null;
		private UnpackWorker worker_ = null;
		private Thread thread_ = null;

		public int IntervalMilliseconds
		{
			get { return interval_milliseconds_; }
			set { interval_milliseconds_ = value; }
		}

		void OnDestroy()
		{
			Terminate();
		}

		public void Initialize()
		{
			worker_ = new UnpackWorker(interval_milliseconds_);
			thread_ = new Thread(worker_.DoWork);
			thread_.Name = "Lua Unpacker Thread";
			// As a background thread it does not keep the process alive at exit.
			thread_.IsBackground = true;
			thread_.Priority = System.Threading.ThreadPriority.BelowNormal;
			thread_.Start();
		}

		public void Terminate()
		{
			if (DoMonitorState != null)
			{
				StopCoroutine(DoMonitorState);
				DoMonitorState = null;
			}

			if (worker_ != null)
			{
				worker_.EndWork();
                worker_ = null;
            }

			// 最後の復号が終わったとしても、仕様上、こちらのスレッドを止めてしまっているかもしれない
			// ので、 worker_内で終わるのを待っている。
			if (thread_ != null)
			{
                // The reference is dropped without waiting. The thread exits after its current
                // sleep once it sees WorkEnd.
                thread_ = null;
			}
		}

		public void StartUnpack(string folder_path, string file_name, System.Action complete_callback)
		{
			complete_callback_ = complete_callback;
			DoMonitorState = StartCoroutine(MonitorState());

			// 復号情報をセットして、Unpack開始
			// ※渋滞はないと考え、ここではフレーム毎の呼び出しをしない
			worker_.Start(folder_path, file_name);
		}

        Coroutine	DoMonitorState = null;

        System.Collections.IEnumerator MonitorState()
		{
			while (true)
			{
				// Checked once per frame until the worker reports Complete.
				var state = worker_.WorkState;

				if (state != UnpackWorker.CpWorkState.Complete)
				{
					yield return new WaitForEndOfFrame();
					continue;
				}
				else
				{
					// Setting the state back to None keeps DoWork from running the same unpack
					// again before the callback.
					worker_.Reset();
					break;
				}
			}

			complete_callback_();
		}

		private class UnpackWorker
		{
			public enum CpWorkState
			{
				None,
				Start,
				Unpacking,
				Complete,
				WorkEnd,
			}

			CpWorkState work_state_ = CpWorkState.None;
			int interval_milliseconds_ = 0;

            string folder_path_ = string.Empty;
            string file_path_ = string.Empty;
            string data_path_ = string.Empty;
            bool is_local_load = false;

			public UnpackWorker(int interval_milliseconds)
			{
				interval_milliseconds_ = interval_milliseconds;
			}

			public CpWorkState WorkState { get { return work_state_; } }
			public int IntervalMilliseconds { get { return interval_milliseconds_; } }
            public bool IsLocalLoad { get { return is_local_load; } set { is_local_load = value; } }

            public void DoWork()
			{
				while (true)
				{
					// In None, Unpacking and Complete the loop only sleeps; Start runs the unpack
					// on this thread.
					if (work_state_ == CpWorkState.Start)
					{
						DoUnpack();
					}
					else if (work_state_ == CpWorkState.WorkEnd)
					{
						work_state_ = CpWorkState.None;
						break;
					}

					DoSleep(interval_milliseconds_);
				}
			}

			public void EndWork()
			{
				work_state_ = CpWorkState.WorkEnd;
			}

			/// <summary>
			/// data_path is read only for local loads, and StartUnpack passes none, so from there
			/// it stays empty.
			/// </summary>
			public void Start(string folder_path, string file_name, string data_path = "")
			{
                folder_path_ = folder_path;
                file_path_ = file_name;
                data_path_ = data_path;
                work_state_ = CpWorkState.Start;
            }

			public void Reset()
			{
				work_state_ = CpWorkState.None;
			}

			void DoUnpack()
			{
                work_state_ = CpWorkState.Unpacking;

                if (!is_local_load)
                {
                    var decryptor = new CpAesDecryptor(folder_path_, file_path_);
                    if (!decryptor.Exists)
                    {
                    }
                    var data = decryptor.Read();
                    var loader = new CpLuaPackLoader(data);
                    CpLuaFileUtility.AddLoader(loader);
                }
                else
                {                    
                    // Local(Assets配下?)から読み込む                    
                    CpLuaFileUtility.AddLoader(new CpDefaultLuaFileLoader(data_path_));
                }

                // If Terminate set WorkEnd during the unpack, that state is kept so DoWork exits
                // instead of reporting completion.
                if (work_state_ != CpWorkState.WorkEnd)
				{
					work_state_ = CpWorkState.Complete; // 終了状態にステータスを変えるのは復号が終わったか、Terminateで抜けた時のみ
				}
			}

			static void DoSleep(int time_out)
			{
				// A zero or negative interval skips the sleep, so the loop polls without pause.
				if (time_out <= 0) return;
				System.Threading.Thread.Sleep(time_out);
			}
		}
	}
}

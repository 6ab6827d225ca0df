/*
 * Decrypts one master data file on a background thread and hands the bytes to the main thread as
 * an AssetBundle. Initialize fixes the folder and file and starts a thread that polls a shared
 * state field once per interval, and StartUnpack sets that state to Start and runs a coroutine
 * that checks it each frame. When the state reaches Complete, the coroutine resets it and passes
 * the decrypted bytes on, and a second coroutine loads them asynchronously before calling the
 * stored callback. Initialize must run before StartUnpack, because StartUnpack uses the worker
 * that Initialize creates.
 */
using UnityEngine;
using SELLEVIK.Chopin.Script;
using System.Threading;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Same thread and poll scheme as the Lua unpacker, but the decrypted bytes are turned into an
	/// AssetBundle on the main thread.
	/// </summary>
	public class CpThreadedMasterDataUnpacker : MonoBehaviour
	{
		[SerializeField, Tooltip("Unpack処理の時間間隔")]
		private int interval_milliseconds_ = 20;

		private System.Action<AssetBundle> complete_callback_ = null;
		private UnpackWorker worker_ = null;
		private Thread thread_ = null;

		/// <summary>
		/// The interval is copied into the worker during Initialize, so setting it later does not
		/// change how long the running thread sleeps.
		/// </summary>
		public int IntervalMilliseconds
		{
			get { return interval_milliseconds_; }
			set { interval_milliseconds_ = value; }
		}

		void OnDestroy()
		{
			Terminate();
		}

		public void Initialize(string folder_path, string file_path)
		{
			worker_ = new UnpackWorker(interval_milliseconds_, folder_path, file_path);
			thread_ = new Thread(worker_.DoWork);
			thread_.Name = "MasterData Unpacker Thread";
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
                // The thread holds its own reference to the worker through the DoWork delegate, so
                // dropping this field does not stop it from seeing WorkEnd and leaving its loop.
                worker_ = null;
            }

			// 最後の復号が終わったとしても、仕様上、こちらのスレッドを止めてしまっているかもしれない
			// ので、 worker_内で終わるのを待っている。
			if (thread_ != null)
			{
                thread_ = null;
			}
		}

		public void StartUnpack(System.Action<AssetBundle> complete_callback)
		{
			complete_callback_ = complete_callback;
			// Bundle creation is passed on to the main thread because AssetBundle loading must
			// happen there.
			DoMonitorState = StartCoroutine(MonitorState(OnComplete_Unpack));

			// 復号情報をセットして、Unpack開始
			// ※渋滞はないと考え、ここではフレーム毎の呼び出しをしない
			worker_.Start();
		}

		void OnComplete_Unpack(byte[] asset_data)
		{
			StartCoroutine(CreateAssetBundleCoroutine(asset_data));
		}

		System.Collections.IEnumerator CreateAssetBundleCoroutine(byte[] asset_data)
		{
			AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(asset_data);
			yield return request;

			if (complete_callback_ != null)
			{
				// The callback gets whatever request.assetBundle holds once the async load has
				// finished; it is skipped when no callback was stored.
				complete_callback_(request.assetBundle);
			}
		}

        Coroutine	DoMonitorState = null;

        System.Collections.IEnumerator MonitorState(System.Action<byte[]> camplete_callback)
		{
			while (true)
			{
				var state = worker_.WorkState;

				if (state != UnpackWorker.CpWorkState.Complete)
				{
					// Start and Unpacking both count as not done here, so the coroutine keeps
					// waiting until the worker thread writes Complete.
					yield return new WaitForEndOfFrame();
					continue;
				}
				else
				{
					// Reset runs before AssetData is read; the bytes are kept, so the callback
					// still gets them.
					worker_.Reset();
					break;
				}
			}

			// The bytes are read from the worker after the loop, so they are whatever the most
			// recent DoUnpack stored.
			camplete_callback(worker_.AssetData);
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

			byte[] asset_data_;

			string folder_path_ = string.Empty;
			string file_path_ = string.Empty;

			public UnpackWorker(int interval_milliseconds, string folder_path, string file_path)
			{
				interval_milliseconds_ = interval_milliseconds;
				folder_path_ = folder_path;
				file_path_ = file_path;
			}

			public CpWorkState WorkState { get { return work_state_; } }
			public int IntervalMilliseconds { get { return interval_milliseconds_; } }
			public byte[] AssetData { get { return asset_data_; } }

			public void DoWork()
			{
				while (true)
				{
					if (work_state_ == CpWorkState.Start)
					{
						DoUnpack();
					}
					else if (work_state_ == CpWorkState.WorkEnd)
					{
						// The state returns to None before the loop ends, and once the loop ends
						// the thread finishes.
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

			public void Start()
			{
				work_state_ = CpWorkState.Start;
			}

			public void Reset()
			{
				work_state_ = CpWorkState.None;
			}

			void DoUnpack()
			{
				work_state_ = CpWorkState.Unpacking;

				var decryptor = new CpAesDecryptor(folder_path_, file_path_);
				if (!decryptor.Exists)
				{
				}
				// The whole decrypted file stays in the worker's memory until the next unpack
				// replaces it.
				asset_data_ = decryptor.Read();

				// A WorkEnd set by Terminate during decryption is kept so the thread loop exits.
				if (work_state_ != CpWorkState.WorkEnd)
				{
					work_state_ = CpWorkState.Complete; // 終了状態にステータスを変えるのは復号が終わったか、Terminateで抜けた時のみ
				}
			}

			static void DoSleep(int time_out)
			{
				if (time_out <= 0) return;
				System.Threading.Thread.Sleep(time_out);
			}
		}
	}
}

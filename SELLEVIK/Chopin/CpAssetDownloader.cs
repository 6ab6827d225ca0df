/*
 * Keeps downloaded asset files under the app's persistent storage in step with a server asset
 * list. A state machine compares stored hashes with server hashes, queues new or changed entries,
 * and hands them one at a time to pooled worker objects. Load resets the counters and sends the
 * hash-check event. HashCheckState builds the request queue, then DownloadCheckState and ExecState
 * alternate until the queue is empty and no worker is running. Workers report back through the
 * progress, error and hash-save handlers that ExecState attaches, and WorkerProgress wrappers
 * forward one chosen worker's progress to OnBindProgress. ResumeLoad restarts only from
 * ErrorState.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using Debug = UnityEngine.Debug;
using AssetDataList = System.Collections.Generic.List<SELLEVIK.Chopin.AssetData>;
using System.Diagnostics;

#pragma warning disable 414
#pragma warning disable 219

namespace SELLEVIK.Chopin
{
    public class CpAssetDownloader : CpStateMachineBehaviour<CpAssetDownloader>
    {
        /// <summary>
        /// Appended to HashListSaveName to form the stored hash list file name, so "assets" is read
        /// and written as "assets.bin".
        /// </summary>
        public static readonly string kAssetDataFileExtension = ".bin";
        /// <summary>
        /// Caches the last progress value and load state reported by one worker. While this wrapper
        /// is the one chosen for display, it forwards each report to OnUpdateProgress. When the
        /// worker raises OnSetRequestQueueProgress, the listener is dropped and OnFinishWorker runs
        /// so that another wrapper can be chosen.
        /// </summary>
        public class WorkerProgress
        {
            AssetDownloaderWorker worker_;
            public Action<double, CpGameDataLoadBase.LOAD_STATE> OnUpdateProgress = null;
            public Action OnFinishWorker = null;
            double progress_ = 0.0d;
            CpGameDataLoadBase.LOAD_STATE progress_type_ = CpGameDataLoadBase.LOAD_STATE.DOWNLOADING;
            /// <summary>
            /// Subscribes to the worker's events here, so Clear or CheckDestruct must run before
            /// the worker is destroyed to detach these handlers again.
            /// </summary>
            public WorkerProgress(AssetDownloaderWorker work)
            {
                worker_ = work;
                worker_.OnCalcCurrentProgress += UpdateProgress;
                worker_.OnSetRequestQueueProgress += FinishWorker;
            }
            public double Progress
            {
                get { return progress_; }
            }
            public CpGameDataLoadBase.LOAD_STATE Type
            {
                get { return progress_type_; }
            }
            public void SetUpdateProgressCallBack(Action<double, CpGameDataLoadBase.LOAD_STATE> func, Action fwfunc)
            {
                OnUpdateProgress = func;
                OnFinishWorker = fwfunc;
                // Pushes the cached values at once, so a newly bound listener shows the worker's
                // current state without waiting for its next report.
                UpdateProgress(progress_, progress_type_);
            }
            void UpdateProgress(double progress, CpGameDataLoadBase.LOAD_STATE load_state)
            {
                progress_ = progress;
                progress_type_ = load_state;
                if (OnUpdateProgress != null)
                    OnUpdateProgress(progress, load_state);
            }
            /// <summary>
            /// Detaches and returns true only when work is the wrapped worker; GetHaveFreeDownloder
            /// uses it as a RemoveAll predicate, so the matching wrapper is cleaned up and removed
            /// in one pass.
            /// </summary>
            public bool CheckDestruct(AssetDownloaderWorker work)
            {
                bool ret = (worker_ == work);
                if (ret)
                    Clear();
                return ret;
            }
            /// <summary>
            /// Unsubscribes both handlers and drops the update listener; with the worker detached,
            /// OnFinishWorker can no longer be reached through this wrapper.
            /// </summary>
            public void Clear()
            {
                if (worker_ != null)
                {
                    worker_.OnCalcCurrentProgress -= UpdateProgress;
                    worker_.OnSetRequestQueueProgress -= FinishWorker;
                }
                worker_ = null;
                OnUpdateProgress = null;
            }
            /// <summary>
            /// SelectViewWorker treats a wrapper with a listener as the display already being bound
            /// and makes no change.
            /// </summary>
            public bool HasCallback(){ return OnUpdateProgress != null; }
            /// <summary>
            /// Clearing OnUpdateProgress before calling OnFinishWorker makes HasCallback false, so
            /// SelectViewWorker, when bound as the finish callback, can move the display to another
            /// wrapper.
            /// </summary>
            double FinishWorker()
            {
                OnUpdateProgress = null;
                if (OnFinishWorker != null)
                    OnFinishWorker();
                return 0.0d;
            }
            /// <summary>
            /// A wrapper with no worker counts as not running, which keeps it out of
            /// SelectViewWorker's running candidates.
            /// </summary>
            public bool IsRunning()
            {
				if (worker_ == null)
					return false;
                return worker_.IsRunning;
            }
        }
        public delegate void ProgressEventHandler(object sender, int count, int max);
        public delegate void CompleteEventHandler(object sender, RESULT_TYPE result);
        public enum RESULT_TYPE
        {
            /// <summary>
            /// NONE is the starting value of result_type_ until OnError stores a worker-reported
            /// result.
            /// </summary>
            NONE = -1,
            SUCCESS = 0,
            ERROR = 1,
            CAPACITY_SHORTAGE_ERROR = 2,
        }
        /// <summary>
        /// Snapshot of the queue length, taken when HashCheckState exits and returned by
        /// GetRequestStartCount.
        /// </summary>
        private int request_queue_count_ = 0;
        private GameObject go_worker_ = null;
        private double   process_progress_rate_ = 0.0;
        private int      worker_cnt_ = 0;
        private int      progress_process_max_ = 2;
        private RESULT_TYPE result_type_ = RESULT_TYPE.NONE;
        private Queue<SaveHashInfoData> save_hash_data_queue_ = null;
        /// <summary>
        /// Passed to each worker's DownloadAndUnCompress call in ExecState.
        /// </summary>
        private float            retry_margin_time_seconds_ = 1.0f;     
        private int              retry_count_max_           = 4;
				
        private string server_url_ = string.Empty;
        private string file_save_directory_path_ = string.Empty;
        private string hash_list_save_name_      = string.Empty;
        private CpResourceManager resource_manager_ = null;
        private bool is_asset_bundle_            = false;
		private List<AssetData> asset_data_list_ = null;

        private bool        is_loading_                   = false;
        private double      request_queue_progress_rate_  = 0.0;
        private int         current_progress_count_       = 0;
        private int         request_queue_max_            = 0;
        /// <summary>
        /// Entries waiting for a worker. HashCheckState and OnError fill it, and ExecState takes
        /// one entry each time it is entered with a free worker.
        /// </summary>
        private Queue<AssetData> request_queue_           = new Queue<AssetData>(); 
        /// <summary>
        /// Workers owned by this downloader: components found on this object in Awake and workers
        /// created from the loaded prefab. OnDestroy destroys the game object of each one.
        /// </summary>
        private List<AssetDownloaderWorker> asset_downloader_worker_list_ = new List<AssetDownloaderWorker>();
        /// <summary>
        /// Holds one wrapper for each worker created by GetHaveFreeDownloder; workers picked up in
        /// Awake get no wrapper.
        /// </summary>
        public List<WorkerProgress> all_worker_ = new List<WorkerProgress>();

        public int GetRequestStartCount() { return request_queue_count_; }
        public event ProgressEventHandler OnProgress;
        public event CompleteEventHandler OnComplete;
        /// <summary>
        /// Receives the progress of the single worker that SelectViewWorker has bound for display.
        /// </summary>
        public event Action<double, CpGameDataLoadBase.LOAD_STATE> OnBindProgress;

        // Properties.
        public int WorkerMaxCnt
        {
            // Pool limit for GetHaveFreeDownloder; at the default of 0, no new worker is
            // generated.
            get { return worker_cnt_; }
            set { worker_cnt_ = value; }
        }
        public RESULT_TYPE ResultType
        {
            get { return result_type_; }
            set { result_type_ = value; }
        }
        public float RetryMarginTimeSeconds
        {
            get { return retry_margin_time_seconds_; }
            set { retry_margin_time_seconds_ = value; }
        }
        public int RetryCountMax
        {
            get { return retry_count_max_; }
        }
        public string ServerUrl
        {
            get { return server_url_; }
            set { server_url_ = value; }
        }
        public string FileSaveDirectoryPath
        {
            get { return file_save_directory_path_; }
            // The setter always roots the path in Application.persistentDataPath: null or empty
            // gives that directory itself, and "cache" gives persistentDataPath + "/cache".
            // Workers copy the value when created or in Setup.
            set { file_save_directory_path_ = string.IsNullOrEmpty(value) ? Application.persistentDataPath : Application.persistentDataPath + "/" + value; }
        }
        public string HashListSaveName
        {
            get { return hash_list_save_name_; }
            set { hash_list_save_name_ = value; }
        }
        public bool IsAssetBundle
        {
            get { return is_asset_bundle_; }
            set { is_asset_bundle_ = value; }
        }
        public AssetDataList AssetDataList
		{
			get { return asset_data_list_; }
			set { asset_data_list_ = value; }
		}
        /// <summary>
        /// Copy of the stored hash list made in HashCheckState; entries whose server counterpart is
        /// gone are removed from it and the result is written back.
        /// </summary>
        public AssetDataList LocalAssetDataList {
            get;
            set;
        }
        public bool IsLoading
        {
            get { return is_loading_; }
            // Load sets this. DownloadCheckState clears it when the queue is empty and no worker
            // is running, which is its only route to Complete.
            set { is_loading_ = value; }
        }
        public int CurrentProgressCount
        {
            get { return current_progress_count_; }
        }
        public int RequestQueueMax
        {
            get { return request_queue_max_; }
        }

        /// <summary>
        /// Total number of requests used by CalcCurrentProgress; HashCheckState sets it to the
        /// queue length it built.
        /// </summary>
        public void SetRequestMax(int request_queue_max)
        {
            request_queue_max_ = request_queue_max;
        }
        /// <summary>
        /// Returns an idle worker, or null when every worker is busy and the pool is full. If the
        /// list has grown past WorkerMaxCnt, idle workers and their wrappers are destroyed first. A
        /// new worker is created only when none is idle and the count is below the limit. For
        /// example, with a limit of 3 and two busy workers, a third is created; with three busy
        /// workers, the result is null.
        /// </summary>
        public AssetDownloaderWorker GetHaveFreeDownloder()
        {
            if (asset_downloader_worker_list_.Count > WorkerMaxCnt)
            {
                // FindAll returns a separate list, so removing items from
                // asset_downloader_worker_list_ inside this loop does not break the enumeration.
                foreach (AssetDownloaderWorker worker_del in asset_downloader_worker_list_.FindAll((worker) => { return worker.IsRunning == false; }))
                {
                    asset_downloader_worker_list_.Remove(worker_del);
                    all_worker_.RemoveAll((x) => x.CheckDestruct(worker_del));
                    Destroy(worker_del.gameObject);
                }
            }
            AssetDownloaderWorker ret = asset_downloader_worker_list_.Find((worker) => { return worker.IsRunning == false; });
            if (ret == null && asset_downloader_worker_list_.Count < WorkerMaxCnt)
            {
                ret = GenerateDownloaderWorker();
                asset_downloader_worker_list_.Add(ret);
                all_worker_.Add(new WorkerProgress(ret));
            }
            // Binds the display listener when no wrapper has one, for example right after a
            // wrapper was added or removed.
            SelectViewWorker();
            return ret;
        }
        public int CountRunninngWorker() 
        {
            // DownloadCheckState needs this count to be zero before it reports completion.
            return asset_downloader_worker_list_.Count((worker) => { return worker.IsRunning; });
        }

        protected override void Awake()
        {
			// Creates the save queue, sets the default directory, takes in any worker components
			// already attached, finds the resource manager and loads the worker prefab, all before
			// base.Awake runs.
			save_hash_data_queue_ = new Queue<SaveHashInfoData>();
            file_save_directory_path_ = Application.persistentDataPath;
            asset_downloader_worker_list_.AddRange(this.gameObject.GetComponents<AssetDownloaderWorker>());
            resource_manager_ = UnityEngine.Object.FindObjectOfType<CpResourceManager>();
            go_worker_ = Resources.Load("System/AssetDownloadWorker") as GameObject;
            base.Awake();
        }
        AssetDownloaderWorker GenerateDownloaderWorker()
        {
            // The new worker gets the directory, hash list name and asset bundle flag current at
            // this moment; Setup later refreshes only the directory and name.
            GameObject change_go    = Instantiate(go_worker_);
            AssetDownloaderWorker worker = change_go.GetComponent<AssetDownloaderWorker>();
            worker.OwnerDownloader = this;
            worker.FileSaveDirectoryPath = this.FileSaveDirectoryPath;
            worker.HashListSaveName = this.HashListSaveName;
			worker.Decompresser.Initialize(resource_manager_, FileSaveDirectoryPath, IsAssetBundle);
            return worker;
        }
        /// <summary>
        /// Copies the current directory and hash list name into every pooled worker, so it must run
        /// again after either property changes.
        /// </summary>
        public void Setup()
        {
            // ワーカーさんに情報を渡しておく.
            foreach(AssetDownloaderWorker worker in asset_downloader_worker_list_)
            {
                worker.FileSaveDirectoryPath = FileSaveDirectoryPath;
                worker.HashListSaveName      = HashListSaveName;
            }
        }
        protected override void OnDestroy()
        {
            // If requests remain, deletes the file named after the last url segment of the head
            // entry; a url of "data/a.bin" gives FileSaveDirectoryPath + "/a.bin".
            if (this.request_queue_ != null)
            {
                if (request_queue_.Count > 0)
				{
					var fileNameFromURL = request_queue_.Peek().url;
					// LastIndexOf returns -1 when the url has no slash, so adding 1 gives 0 and
					// the whole url becomes the file name.
					var path = string.Format( "{0}/{1}", FileSaveDirectoryPath, fileNameFromURL.Substring(fileNameFromURL.LastIndexOf("/") + 1) );
					if ( !string.IsNullOrEmpty( path ) )
					{
                        if (File.Exists(path))
                            File.Delete(path);
					}
				}
			}
				
            // 生成されたDLワーカーの削除(やりそこねると落ちる.).
            foreach(AssetDownloaderWorker worker in asset_downloader_worker_list_)
            {
                Destroy(worker.gameObject);
            }
            asset_downloader_worker_list_.Clear();
            // Detaches every wrapper from its worker's events before the list is emptied.
            foreach (WorkerProgress wp in all_worker_)
            {
                wp.Clear();
            }
            all_worker_.Clear();
            base.OnDestroy();
        }

        #region [State Machine]
        /// <summary>
        /// Idle goes to HashCheck, and HashCheck goes to DownloadCheck or Complete. DownloadCheck
        /// and Exec alternate, and both can go to Error. Error returns to DownloadCheck. No
        /// transition out of CompleteState is registered in this table.
        /// </summary>
        protected override void InitStateTable()
        {
            this.AddTransition<IdleState,          HashCheckState>((int)StateEvent.HashCheck);
            this.AddTransition<DownloadCheckState, ExecState>((int)StateEvent.DownloadStart);
            this.AddTransition<DownloadCheckState, CompleteState>((int)StateEvent.Complete);
            this.AddTransition<DownloadCheckState, ErrorState>((int)StateEvent.Error);
            this.AddTransition<HashCheckState,     DownloadCheckState>((int)StateEvent.DownloadCheck);
            this.AddTransition<HashCheckState,     CompleteState>((int)StateEvent.Complete);
            this.AddTransition<ExecState,          DownloadCheckState>((int)StateEvent.DownloadCheck);
            this.AddTransition<ExecState,          ErrorState>((int)StateEvent.Error);
            this.AddTransition<ErrorState, DownloadCheckState>((int)StateEvent.DownloadCheck);
            this.SetStartState<IdleState>();
        }
        /// <summary>
        /// Values are sent as ints through SendEvent; Idle and DownloadComplete have no transition
        /// registered in InitStateTable.
        /// </summary>
        enum StateEvent : int
        {
            Idle,
            HashCheck,
            DownloadCheck,
            DownloadStart,
            DownloadComplete,
            Error,
            Complete,
        }
        protected class DownloadStateBase : CpStateMachineBehaviour<CpAssetDownloader>.StateBase
        {
            private Stopwatch sw_ = null;
            public override void Enter()
            {
            }
            public override void Exit() 
            {
            }
        }
        protected class IdleState : DownloadStateBase
        {
            public override void Enter()
            {
                base.Enter();
            }
        }
        protected class HashCheckState : DownloadStateBase
        {
            /// <summary>
            /// Builds the download queue by comparing the server list with the stored hash list,
            /// and deletes files for entries the server no longer lists.
            /// </summary>
            public override void Enter()
            {
                base.Enter();
                var root_machine = this.Owner;
                var server_asset_data_list = root_machine.AssetDataList;
                // Null means no hash list is stored; in that case every server entry is queued in
                // the else branch below.
                var local_asset_data_list = CpChopinGameUtility.LoadHashData(root_machine.FileSaveDirectoryPath, root_machine.HashListSaveName + kAssetDataFileExtension);
                // A separate copy is kept so that removing deleted entries later does not change
                // the list being iterated here.
                Owner.LocalAssetDataList = (local_asset_data_list != null) ? new List<AssetData>(local_asset_data_list) : new List<AssetData>();

                List<AssetData> deleting_asset_data_list = new List<AssetData>();
                if (local_asset_data_list != null)
                {
                    var temp_cache_list = new List<AssetData>();
                    foreach (var local_asset_data in local_asset_data_list)
                    {
                        var server_asset_data = GetAssetData(server_asset_data_list, local_asset_data.url);
                        if (server_asset_data == null)
                        {
                            // ローカルにあるのにサーバにない場合は、ディスクの容量を消費しているデータなので解放する.
                            if (local_asset_data.file_names == null)
                                local_asset_data.file_names = new List<string>();

                            // Deletes every file recorded for an entry that the server no longer
                            // has; a missing file_names list is replaced by an empty one first, so
                            // the loop simply does nothing.
                            local_asset_data.file_names.ForEach(file_name => File.Delete(Path.Combine(root_machine.FileSaveDirectoryPath, file_name)));
                            deleting_asset_data_list.Add(local_asset_data);
                        }
                        else
                        {
                            temp_cache_list.Add(local_asset_data);
                        }
                    }
                    // From here on, only local entries that still exist on the server are matched
                    // against server entries.
                    local_asset_data_list = temp_cache_list;
                    foreach (var server_asset_data in server_asset_data_list)
                    {
                        var local_asset_data = GetAssetData(local_asset_data_list, server_asset_data.url);

                        // ローカル生成情報と突き合わせを行う.
                        if (local_asset_data == null)
                        {
                            // ローカルに存在しない場合はダウンロードする.
                            root_machine.EnqueueRequest(server_asset_data);
                        }
                        else
                        {
                            Debug.LogWarningFormat("[ AssetBundle ハッシュ比較 ] ファイルURL : {0} ==================================\nサーバーのハッシュ : {1}\nローカルのハッシュ : {2}", server_asset_data.url, server_asset_data.hash, local_asset_data.hash);
                            // A differing hash queues the server entry for download again; equal
                            // hashes mean the local copy is kept.
                            if (server_asset_data.hash != local_asset_data.hash)
                            {
                                root_machine.EnqueueRequest(server_asset_data);
                            }
                        }
                    }
                }
                else
                {
                    // 通信元のハッシュ情報をよみこむ.
                    foreach (var server_asset_data in server_asset_data_list)
                    {
                        root_machine.EnqueueRequest(server_asset_data);
                    }
                }

                // The stored list is rewritten only when at least one entry was removed.
                if (deleting_asset_data_list.Count > 0)
                {
                    deleting_asset_data_list.ForEach(asset_data => Owner.LocalAssetDataList.Remove(asset_data));
                    Owner.SaveHashData(Owner.FileSaveDirectoryPath, Owner.HashListSaveName + kAssetDataFileExtension, Owner.LocalAssetDataList);
                }
                // With requests queued, it records the total, reports 0 of that total and moves to
                // checking. With nothing queued, it goes straight to Complete.
                if (root_machine.GetRequestCount() > 0)
                {
                    int request_count = root_machine.GetRequestCount();
                    root_machine.SetRequestMax(request_count);
                    if(Owner.OnProgress != null)
                    {
                        Owner.OnProgress(this, 0, request_count);
                    }
                    Fsm.SendEvent((int)StateEvent.DownloadCheck);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Complete);
                }
            }
            private AssetData GetAssetData(List<AssetData> asset_data_list, string asset_url)
            {
                // Matches on url only and returns the first match, or null.
                return asset_data_list.Find(data => (data.url == asset_url));
            }
            public override void Exit()
            {
                // Stores the queue length once the comparison has finished filling it.
                Owner.request_queue_count_ = Owner.GetRequestCount();
            }
        }
		
        /// <summary>
        /// ダウンロード状態を監視
        /// </summary>
        protected class DownloadCheckState : DownloadStateBase
        {
            CpAssetDownloader root_machine_;

            /// <summary>
            /// Caches the owner for the Update checks below.
            /// </summary>
            public override void Enter()
            {
                base.Enter();
                root_machine_ = Owner;
            }
            /// <summary>
            /// Each update with requests left moves to ExecState, which assigns at most one request
            /// and comes straight back. With no requests left, it waits until every worker has
            /// stopped and then completes.
            /// </summary>
            public override void Update()
            {
                if (root_machine_.GetRequestCount() > 0)
                {
                    Fsm.SendEvent((int)StateEvent.DownloadStart);
                }
                else if (root_machine_.IsLoading && (root_machine_.CountRunninngWorker() == 0))
                {
                    root_machine_.IsLoading = false;
                    Fsm.SendEvent((int)StateEvent.Complete);
                }
            }
        }
        protected class ExecState : DownloadStateBase
        {
            CpAssetDownloader root_machine_;
            public override void Enter()
            {
                base.Enter();
                root_machine_ = Owner;
                // ワーカーの確保を行う.
                AssetDownloaderWorker worker = root_machine_.GetHaveFreeDownloder();
                // With no free worker, the request stays queued and the machine goes back to
                // DownloadCheckState to try again on a later update.
                if (worker == null)
                {
                    Fsm.SendEvent((int)StateEvent.DownloadCheck);
                    return;
                }

                // ダウンロードキューから一つ取り出してダウンロードを開始する.                
                AssetData asset_data = root_machine_.DequeueRequest();
                // ServerUrl and the entry url are joined directly, so "base/" plus "x.bin" with
                // hash "abc" gives "base/x.bin?h=abc".
                string url = string.Format("{0}{1}?h={2}", root_machine_.ServerUrl, asset_data.url, asset_data.hash);

                worker.DownloadAndUnCompress(asset_data, url, root_machine_.retry_margin_time_seconds_);

                // Removing each handler before adding it keeps it attached only once, even when
                // the same worker is reused for many requests.
                worker.OnCalcCurrentProgress -= root_machine_.CalcCurrentProgress;
                worker.OnSetRequestQueueProgress -= root_machine_.SetRequestQueueProgress;
                worker.OnError -= root_machine_.OnError;
                worker.OnSaveHashData -= root_machine_.SaveHashData;

                worker.OnCalcCurrentProgress += root_machine_.CalcCurrentProgress;
                worker.OnSetRequestQueueProgress += root_machine_.SetRequestQueueProgress;
                worker.OnError += root_machine_.OnError;
                worker.OnSaveHashData += root_machine_.SaveHashData;

                Fsm.SendEvent((int)StateEvent.DownloadCheck);
            }
            public override void Exit()
            {
                base.Exit();
            }
        }
        /// <summary>
        /// Reports the result that OnError stored to the OnComplete listeners, then stays in this
        /// state until ResumeLoad sends DownloadCheck.
        /// </summary>
        protected class ErrorState : StateBase
        {
            public override void Enter()
            {
                CpAssetDownloader owner = this.Owner;
                owner.DispatchCompleteEvent(owner.ResultType);
            }
        }
        protected class CompleteState : DownloadStateBase
        {
            /// <summary>
            /// Reports SUCCESS to the OnComplete listeners.
            /// </summary>
            public override void Enter()
            {
                base.Enter();
                CpAssetDownloader owner = this.Owner;
                owner.DispatchCompleteEvent(RESULT_TYPE.SUCCESS);
            }
        }
        #endregion

        /// <summary>
        /// Puts the failed entry back at the end of the queue so a later ResumeLoad retries it, and
        /// moves the machine to ErrorState.
        /// </summary>
        private void OnError(RESULT_TYPE result_type, AssetData asset_data)
        {
            result_type_ = result_type;
            this.EnqueueRequest(asset_data);
            state_machine_.SendEvent((int)StateEvent.Error);
        }
        /// <summary>
        /// Passing null keeps the list already set through AssetDataList. The counters are reset
        /// before the hash-check event starts a new pass.
        /// </summary>
        public void Load(AssetDataList asset_data_list = null)
        {
            if (asset_data_list != null)
            {
                this.asset_data_list_ = asset_data_list;
            }

            current_progress_count_ = 0;
            request_queue_progress_rate_ = 0.0;
            process_progress_rate_ = 0.0;
            IsLoading = true;
            state_machine_.SendEvent((int)StateEvent.HashCheck);
        }
        /// <summary>
        /// Sends DownloadCheck only while in ErrorState, which is also the only state with a
        /// DownloadCheck transition out of error.
        /// </summary>
        public void ResumeLoad()
        {
            // Error以外では再開できないようにする.
            if (!(state_machine_.CurrentState is ErrorState)) return;
            state_machine_.SendEvent((int)StateEvent.DownloadCheck);
        }
        public void DispatchProgressEvent()
        {
            // Recomputes current_progress_count_ before reporting it against request_queue_max_.
            CalcCurrentProgress(0.0, CpGameDataLoadBase.LOAD_STATE.NONE);
            if (OnProgress != null)
            {
                OnProgress(this, current_progress_count_, request_queue_max_);
            }
        }
        public void DispatchCompleteEvent(RESULT_TYPE result)
        {
            if (OnComplete != null)
            {
                OnComplete(this, result);
            }
        }
        public void StartCoroutineCall(IEnumerator routine)
        {
            StartCoroutine(routine);
        }

        public int  GetRequestCount()
        {
            return request_queue_.Count;
        }
        public string GetRequestURL(bool dequeue_flg = false)
        {
            if(request_queue_ == null) { return string.Empty; }
            if(request_queue_.Count <= 0) { return string.Empty; }

            AssetData asset_data = null;
            if (dequeue_flg == true)
            {
                asset_data = request_queue_.Dequeue();
            }
            else
            {
                asset_data = request_queue_.Peek();
            }

            return string.Format("{0}?h={1}", asset_data.url, asset_data.hash);;
        }
        public void EnqueueRequest(AssetData asset_data)
        {
            request_queue_.Enqueue(asset_data);
        }
        public AssetData DequeueRequest()
        {
            return request_queue_.Dequeue();
        }

        #region[イベント関連]
        /// <summary>
        /// Ignores both parameters. Finished count = total − (queued + running); with a total of
        /// 10, 4 queued and 2 running, it gives 4. Re-queued failures count as unfinished again.
        /// </summary>
        public void CalcCurrentProgress(double progress, CpGameDataLoadBase.LOAD_STATE load_state)
        {
            int worker_in_process_count = 0;
            foreach(AssetDownloaderWorker worker in asset_downloader_worker_list_)
            {
                if (worker.IsRunning)
                {
                    ++worker_in_process_count;
                }
            }

            current_progress_count_ = request_queue_max_ - (this.GetRequestCount() + worker_in_process_count);
        }
        /// <summary>
        /// Workers raise this through OnSetRequestQueueProgress; it reports progress and returns
        /// request_queue_progress_rate_, which Load resets to 0.0.
        /// </summary>
        public double SetRequestQueueProgress()
        {
            DispatchProgressEvent();
            return request_queue_progress_rate_;
        }
        public void UpdateBindWorkerProgress(double progress, CpGameDataLoadBase.LOAD_STATE load_state)
        {
            if (OnBindProgress != null)
            {
                OnBindProgress(progress, load_state);
            }
        }
        /// <summary>
        /// Serializes the list and overwrites directory_path/file_name. If an IOException occurs,
        /// result stays false and the partly written file is deleted after the stream is closed.
        /// Other exception types are not caught here.
        /// </summary>
        public bool SaveHashData(string directory_path, string file_name, AssetDataList asset_data_list)
        {
            bool result = false;
            string path = string.Format("{0}/{1}", directory_path, file_name);
			try
			{
	            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
	            {
	                byte[] bytes = CpRabbitPack.Serialize(asset_data_list);
	                fs.Write(bytes, 0, bytes.Length);
	                result = true;
	            }
			}
			catch (IOException e)
			{
				if (CpChopinGameUtility.IsDiskFullException(e))
				{
					result = false;
				}
			}
			if (!result)
			{
				File.Delete(path);
			}
            return result;
        }
        #endregion

        /// <summary>
        /// Returns at once if any wrapper already has a listener. Otherwise it picks the running
        /// DOWNLOADING wrapper with the highest progress, then the first running wrapper, then the
        /// first wrapper of all. For example, running downloads at 0.2 and 0.7 give the 0.7 one.
        /// The chosen wrapper also gets this method as its finish callback, so the choice is
        /// repeated when that worker finishes.
        /// </summary>
        void SelectViewWorker() 
        {
            WorkerProgress viewWorker = null;
            WorkerProgress runWorker = null;
            WorkerProgress firstWorker = null;
            foreach (WorkerProgress wp in all_worker_)
            {
                if (wp.HasCallback())
                    return;
                if (firstWorker == null)
                    firstWorker = wp;
                if (!wp.IsRunning())
                    continue;
                if (runWorker == null)
                    runWorker = wp;
                if (wp.Type != CpGameDataLoadBase.LOAD_STATE.DOWNLOADING)
                    continue;
                if (viewWorker == null)
                {
                    viewWorker = wp;
                    continue;
                }
                if (viewWorker.Progress < wp.Progress)
                    viewWorker = wp;
            }
            if (viewWorker == null)
                viewWorker = runWorker;
            if (viewWorker == null)
                viewWorker = firstWorker;
            if (viewWorker != null)
                viewWorker.SetUpdateProgressCallBack(UpdateBindWorkerProgress, SelectViewWorker);
        }

		/// <summary>
		/// Holds the arguments of one pending hash list write for ExecuteSaveHashData.
		/// </summary>
		class SaveHashInfoData
		{
			public SaveHashInfoData(string directory_path, string file_name, AssetDataList asset_data_list)
			{
				DirectoryPath = directory_path;
				FileName = file_name;
				AssetDataList = asset_data_list;
			}
			
			public string DirectoryPath { get; }
			public string FileName { get; }
			public AssetDataList AssetDataList { get; }
		}
		
		/// <summary>
		/// Contains no yield, so it is not an iterator block. It writes the oldest queued save
		/// during the call itself, using the same write-then-delete-on-failure steps as
		/// SaveHashData, and returns null on both paths.
		/// </summary>
		System.Collections.IEnumerator ExecuteSaveHashData()
		{
			if (save_hash_data_queue_.Count == 0)
			{
				return null;
			}

			var save_hash_info = save_hash_data_queue_.Dequeue();
			string path = string.Format("{0}/{1}", save_hash_info.DirectoryPath, save_hash_info.FileName);
            bool result = false;
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    byte[] bytes = CpRabbitPack.Serialize(save_hash_info.AssetDataList);
                    fs.Write(bytes, 0, bytes.Length);
                    result = true;
                }
            }
            catch (IOException e)
            {
                if (CpChopinGameUtility.IsDiskFullException(e))
                {
                    result = false;
                }
            }
            if (!result)
            {
                File.Delete(path);
            }
			return null;
        }
	}
}

/*
 * Keeps CpAssetDownloader components on this GameObject and starts them one by one: Load adds a
 * downloader and starts the one at load_complete_count_, and each success raises that count and
 * starts the next through NextDownload. An error stops the chain until ResumeLoad restarts the
 * same downloader. Progress from the running downloader is divided by the list length and added to
 * the share saved from finished ones. Initialize sets the server URL and clears earlier
 * downloaders and listeners, so listeners must be added after it.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;
using System.Diagnostics;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Runs CpAssetDownloader instances one after another, in the order they were added. It
    /// combines their progress and reports the overall result to listeners.
    /// </summary>
    public class CpAssetDownloadManager : CpStateMachineBehaviour<CpAssetDownloadManager>
    {
		/// <summary>
		/// Has the same values as CpAssetDownloader.RESULT_TYPE except NONE, and
		/// Downloader_OnComplete maps each downloader result onto it with separate comparisons.
		/// </summary>
		public enum RESULT_TYPE
        {
            SUCCESS = 0,
            ERROR = 1,
            CAPACITY_SHORTAGE_ERROR = 2,
        }
        /// <summary>
        /// Holds current_progress_rate_ as it was when the last downloader succeeded, so later
        /// progress is added on top of it.
        /// </summary>
        private double complete_progress_rate_ = 0.0;
        private double current_progress_rate_ = 0.0;
        /// <summary>
        /// Counts finished downloaders and is also the list index of the running one, which works
        /// because finished entries stay in the list.
        /// </summary>
        private int load_complete_count_         = 0;
        private bool is_complete_all_ = false;
        private string server_url_      = string.Empty;
        /// <summary>
        /// Starts at ERROR, so ResumeLoad returns a downloader until a success has been recorded.
        /// </summary>
        private RESULT_TYPE download_result_ = RESULT_TYPE.ERROR;
        private List<CpAssetDownloader> downloader_list_      = new List<CpAssetDownloader>();
        private List<ICpAssetDownloadManagerListener> listener_list_ = new List<ICpAssetDownloadManagerListener>();
        public double ProgressRate
        {
            get { return current_progress_rate_; }
        }
        public bool IsCompleteAll
        {
            get { return is_complete_all_; }
        }
		public bool IsDownloading
		{
			// Stays true after an error and while finished entries remain listed. The list is
			// emptied only after the last success, by CancelLoad or by Initialize.
			get { return (downloader_list_ != null) && (downloader_list_.Count > 0); }
		}

        private Stopwatch sw_ = null;

        #region [State Machine]
        /// <summary>
        /// No states are registered, so downloader events alone move the manager forward.
        /// </summary>
        protected override void InitStateTable()
        {
        }
        #endregion
        
        //=== Method ===================================================
        public void Initialize(string server_url)
        {
            server_url_              = server_url;
            complete_progress_rate_  = 0.0;
            current_progress_rate_   = 0.0;
            load_complete_count_     = 0;
            is_complete_all_         = false;   
            download_result_         = RESULT_TYPE.ERROR;

            // Destroys only the components, because each downloader was added to this GameObject.
            if (downloader_list_.Count > 0)
            {
                foreach (CpAssetDownloader downloader in downloader_list_)
                {
                    Destroy(downloader);
                }
                downloader_list_.Clear();
            }
            if (listener_list_.Count > 0)
            {
                // Listeners are dropped too, so AddListener calls made before Initialize are lost.
                listener_list_.Clear();
            }
        }
		/// <summary>
		/// Every call adds a downloader and calls NextDownload, which loads the downloader at the
		/// load_complete_count_ index. If one is already running, that first downloader receives
		/// Load again rather than the new one.
		/// </summary>
		public CpAssetDownloader Load(List<AssetData> asset_data_list, string file_save_directory_path = "", string hash_list_save_name = "", bool is_asset_bundle = false)
        {
            is_complete_all_ = false;
            // Each call adds a new component to this same GameObject, so downloaders share its
            // lifetime.
            CpAssetDownloader asset_downloader = gameObject.AddComponent<CpAssetDownloader>();
            asset_downloader.IsAssetBundle                 = is_asset_bundle;
            asset_downloader.ServerUrl                     = this.server_url_;
            asset_downloader.AssetDataList                 = asset_data_list;
			asset_downloader.FileSaveDirectoryPath         = file_save_directory_path;
            asset_downloader.HashListSaveName              = hash_list_save_name;
            // These handlers are removed again on success and in CancelLoad.
            asset_downloader.OnProgress   += Downloader_OnProgress;
            asset_downloader.OnComplete   += Downloader_OnComplete;
            // Takes the global setting; ChangeDownloaderWorkerCnt applies only to downloaders
            // already in the list.
            asset_downloader.WorkerMaxCnt = GenericClientSettings.DownloadWorkerMaxCnt;
            asset_downloader.Setup();
            downloader_list_.Add(asset_downloader);
            this.NextDownload();
            return asset_downloader;
        }
        public void ChangeDownloaderWorkerCnt(int cnt) 
        {
            foreach (CpAssetDownloader downloader in downloader_list_)
            {
                downloader.WorkerMaxCnt = cnt;
            }
        }
        /// <summary>
        /// Resumes the downloader at the current index, the one that reported an error. Returns
        /// null once a downloader has succeeded, even if a later one failed.
        /// </summary>
        public CpAssetDownloader ResumeLoad()
        {
            if (download_result_ == RESULT_TYPE.SUCCESS)
            {
                return null;
            }
            // Only a success raises load_complete_count_, so after an error it still indexes the
            // downloader that failed.
            CpAssetDownloader asset_downloader = downloader_list_[load_complete_count_];
            asset_downloader.ResumeLoad();
            return asset_downloader;
        }
        public void CancelLoad()
        {
            // Handlers are removed before each Destroy so that events raised during teardown no
            // longer reach this manager. Listeners, download_result_ and is_complete_all_ are left
            // as they were.
            for (int i = 0, imax = downloader_list_.Count; i < imax; ++i)
            {
                CpAssetDownloader asset_downloader = downloader_list_[i];
                asset_downloader.OnProgress -= Downloader_OnProgress;
                asset_downloader.OnComplete -= Downloader_OnComplete;
                Destroy(asset_downloader);
            }
            downloader_list_.Clear();
            load_complete_count_    = 0;
            current_progress_rate_  = 0.0;
            complete_progress_rate_ = 0.0;            
        }
        //======== Private ============================================
        private void NextDownload()
        {
            // Expects load_complete_count_ to be a valid index, which Load and the success path
            // ensure by adding or advancing first.
            downloader_list_[load_complete_count_].Load();
        }
        
        //=== Event ===================================================
        public void AddListener(ICpAssetDownloadManagerListener listener)
        {
            // Ignoring duplicates means each listener is notified once per event.
            if (listener_list_.Contains(listener)) return;
            listener_list_.Add(listener);
        }
        public void RemoveListener(ICpAssetDownloadManagerListener listener)
        {
            listener_list_.Remove(listener);
        }

        /// <summary>
        /// Adds the current downloader's share on top of the share already completed. With 2
        /// downloaders and a progress of 4, the result is complete_progress_rate_ + 2.
        /// </summary>
        private double CalcCurrentProgress(double progress)
        {
            // Only the count is used and max is ignored, so the rate is measured in items, not as
            // a fraction of one.
            current_progress_rate_ = (progress / downloader_list_.Count) + complete_progress_rate_;
            return current_progress_rate_;
        }
        private double SetCompleteProgress()
        {
            complete_progress_rate_ = current_progress_rate_;
            return complete_progress_rate_;
        }

        private void Downloader_OnProgress(object sender, int count, int max)
        {
            CalcCurrentProgress(count);
            // Iterates over a snapshot, so a listener may add or remove listeners inside its
            // callback.
            var listeners = listener_list_.ToArray();
            for (int i = 0, imax = listeners.Length; i < imax; ++i)
            {
                listeners[i].OnProgressAll(current_progress_rate_);
            }
        }
        /// <summary>
        /// On success, the finished downloader is destroyed but stays in the list, so its index
        /// count and the list length still line up. After the last one, state is reset and
        /// listeners are notified. Errors notify listeners and keep the downloader for ResumeLoad.
        /// </summary>
        private void Downloader_OnComplete(object sender, CpAssetDownloader.RESULT_TYPE result)
        {
            // The sender is the downloader itself, because DispatchCompleteEvent passes this.
            CpAssetDownloader asset_downloader = (CpAssetDownloader)sender;

            // ダウンロード完了通知.
            if (result == CpAssetDownloader.RESULT_TYPE.SUCCESS)
            {                               
                download_result_ = RESULT_TYPE.SUCCESS;
                // 完了カウントアップ.
                ++load_complete_count_;
                // Saves the progress reached so far before the next downloader starts reporting
                // from zero.
                SetCompleteProgress();
                // The sender is destroyed only if it is in the list; the reference stays, which
                // keeps the count and the list length aligned.
                foreach (CpAssetDownloader downloader in downloader_list_)
                {
                    if (downloader == asset_downloader)
                    {                    
                        asset_downloader.OnProgress -= Downloader_OnProgress;
                        asset_downloader.OnComplete -= Downloader_OnComplete;
                        Destroy(asset_downloader);
                        break;
                    }
                }
                // クラスカウントと完了カウントが等しい場合は最後のダウンローダー.
                if (load_complete_count_ == downloader_list_.Count)
                {
                    // State is reset before listeners run, so OnCompleteAll sees a rate of 0 and
                    // an empty list.
                    load_complete_count_    = 0;
                    current_progress_rate_  = 0.0;
                    complete_progress_rate_ = 0.0;
                    this.downloader_list_.Clear();
                    var listeners = listener_list_.ToArray();
                    for (int i = 0, imax = listeners.Length; i < imax; ++i)
                    {
                        listeners[i].OnCompleteAll(download_result_);
                    }
                    // Set only after all listeners have returned.
                    is_complete_all_ = true;
                }
                // クラスカウントが等しくない場合は次のダウンローダー開始.
                else
                {
                    // load_complete_count_ now points to the next entry, so this starts the
                    // following downloader.
                    NextDownload();
                }
            }
            else if (result == CpAssetDownloader.RESULT_TYPE.ERROR)
            {
                // The downloader stays listed and subscribed, so ResumeLoad followed by its
                // success continues the chain from here.
                download_result_ = RESULT_TYPE.ERROR;
                var listeners = listener_list_.ToArray();
                for (int i = 0, imax = listeners.Length; i < imax; ++i)
                {
                    listeners[i].OnCompleteAll(download_result_);
                }
            }
            else if (result == CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR)
            {
                // Handled like ERROR but reported with its own value, so listeners can tell a
                // storage shortage apart.
                download_result_ = RESULT_TYPE.CAPACITY_SHORTAGE_ERROR;
                var listeners = listener_list_.ToArray();
                for (int i = 0, imax = listeners.Length; i < imax; ++i)
                {
                    listeners[i].OnCompleteAll(download_result_);
                }
            }
        }
        public string GetMoviePath(string file_name)
        {
            // Joins the parts with no check for slashes: server_url_ "S" and file "a.mp4" give
            // "S/movie/a.mp4".
            return string.Format("{0}/movie/{1}", server_url_, file_name);
        }
	}
}

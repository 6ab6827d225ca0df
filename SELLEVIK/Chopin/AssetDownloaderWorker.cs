/*
 * Downloads one asset archive at a time, passes it on for extraction, then records the result in
 * the owner's local asset list. DownloadAndUnCompress starts the RequestDownload coroutine, which
 * calls CpWebDownloader and checks each frame until OnWebDownloadComplete or OnWebDownloadError
 * sets is_finished_ and result_type_; failed attempts are retried after a fixed wait. A successful
 * download goes to CpThreadedDecompresser, and OnComplete_Decompress updates
 * OwnerDownloader.LocalAssetDataList and saves it through OnSaveHashData. is_runnning_ blocks
 * overlapping requests until a download failure or the decompression result clears it.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class AssetDownloaderWorker : MonoBehaviour, ICpWebDownloaderListener
	{
		[SerializeField]
		private CpWebDownloader downloader_ = null;

		[SerializeField]
		private CpThreadedDecompresser decompresser_ = null;

		/// <summary>
		/// Receives download progress tagged DOWNLOADING and decompression progress tagged
		/// DEPLOYING.
		/// </summary>
		public Action<double, CpGameDataLoadBase.LOAD_STATE> OnCalcCurrentProgress;
		public Func<double> OnSetRequestQueueProgress;
		/// <summary>
		/// Called for a rejected busy call, a failed download, a failed decompression or a failed
		/// hash list save, with the asset of that request.
		/// </summary>
		public Action<CpAssetDownloader.RESULT_TYPE, AssetData> OnError;
		// file_path, file_name, asset_data
		public Func<string, string, List<AssetData>, bool> OnSaveHashData;

		// members
		private readonly WaitForEndOfFrame frame_wait_ = new WaitForEndOfFrame();
		private WaitForSeconds time_wait_;
		private Stopwatch timer_ = null;
		/// <summary>
		/// Set by the listener callbacks to end the per-frame wait in RequestDownload, and cleared
		/// before each attempt.
		/// </summary>
		private bool is_finished_ = false;
		private bool is_runnning_ = false;
		private AssetData current_asset_data_;
		private int retry_count_ = 0;
		private IEnumerator request_download_coroutine_;
		private CpAssetDownloader.RESULT_TYPE result_type_ = CpAssetDownloader.RESULT_TYPE.NONE;
		private string current_download_url_ = string.Empty;
		private string current_save_path_ = string.Empty;
		/// <summary>
		/// Counts retries after the first attempt, so the default of 1 allows two downloads in
		/// total.
		/// </summary>
		private int retry_max_ = 1;
		private string file_save_directory_path_ = string.Empty;
		private string hash_list_save_name_ = string.Empty;

		public CpWebDownloader Downloader { get { return downloader_; } }

		public CpThreadedDecompresser Decompresser { get { return decompresser_; } }

		public bool IsRunning { get { return is_runnning_; } }

		public int RetryCountMax { set { retry_max_ = value; } }

		public string FileSaveDirectoryPath { set { file_save_directory_path_ = value; } }

		public string HashListSaveName { get { return hash_list_save_name_; } set { hash_list_save_name_ = value; } }

		public CpAssetDownloader OwnerDownloader { get; set; }

		void Awake()
		{
			result_type_ = CpAssetDownloader.RESULT_TYPE.NONE;
			is_runnning_ = false;
		}

		void OnDestory()
		{
			if (decompresser_ != null)
			{
			}
		}

		public void DownloadAndUnCompress(AssetData asset_data, string download_url, float wait_for_secounds)
		{
			// A request made while busy is reported as ERROR for the new asset and dropped, and
			// the running one continues.
			if (is_runnning_)
			{
				if (OnError != null) OnError(CpAssetDownloader.RESULT_TYPE.ERROR, asset_data);
				return;
			}

			is_runnning_ = true;
			current_asset_data_ = asset_data;
			current_download_url_ = download_url;
			time_wait_ = new WaitForSeconds(wait_for_secounds);
			retry_count_ = 0;
			is_finished_ = false;
			result_type_ = CpAssetDownloader.RESULT_TYPE.NONE;
			// The per-request fields are reset above before the coroutine starts, because the
			// retry loop and the callbacks read them.
			request_download_coroutine_ = RequestDownload(current_download_url_, OnProgress_Download, OnComplete_Download);
			StartCoroutine(request_download_coroutine_);
		}

		IEnumerator RequestDownload(string url, Action<double>progress_callback, Action<CpAssetDownloader.RESULT_TYPE, string>complete_callback)
		{
			yield return frame_wait_;

			// The file name is the last segment of the URL path; Uri.LocalPath has no query
			// string, so a URL whose path ends in data.zip saves as data.zip in the temporary
			// cache.
			current_save_path_ = System.IO.Path.Combine(Application.temporaryCachePath, System.IO.Path.GetFileName(new Uri(url).LocalPath));

			// OnSaveHashData later writes the hash list into this directory.
			if (!System.IO.Directory.Exists(file_save_directory_path_))
			{
				System.IO.Directory.CreateDirectory(file_save_directory_path_);
			}

			while (true)
			{
				is_finished_ = false;
				// A false return means the request could not start, which counts as an error with
				// no retry.
				if (!downloader_.Download(url, current_save_path_, null, this))
				{
					result_type_ = CpAssetDownloader.RESULT_TYPE.ERROR;
					break;
				}

				while (!is_finished_)
				{
					yield return frame_wait_;
					if (progress_callback != null) progress_callback(downloader_.Progress);
				}

				// Only ERROR is retried. With retry_max_ 1, the first failure sees retry_count_ 0,
				// waits and raises it to 1; the second failure sees 1 >= 1 and stops.
				if (result_type_ == CpAssetDownloader.RESULT_TYPE.ERROR)
				{
					if (retry_count_ >= retry_max_) break;

					yield return time_wait_;
					retry_count_++;
				}
				else
				{
					break;
				}
			}

			if (complete_callback != null) complete_callback(result_type_, current_save_path_);
		}

		void DeleteFile(string file_path)
		{
			if (!string.IsNullOrEmpty(file_path) &&
				System.IO.File.Exists(file_path))
			{
				System.IO.File.Delete(file_path);
			}
		}

		void OnProgress_Download(double progress)
		{
			if (OnCalcCurrentProgress != null) OnCalcCurrentProgress(progress, CpGameDataLoadBase.LOAD_STATE.DOWNLOADING);
		}

		void OnComplete_Download(CpAssetDownloader.RESULT_TYPE result, string file_path)
		{
			if (result == CpAssetDownloader.RESULT_TYPE.SUCCESS)
			{
				// is_runnning_ stays true here and OnComplete_Decompress clears it.
				decompresser_.StartDecompress(
					file_path,
					OnProgress_Decompress,
					OnComplete_Decompress);
			}
			else
			{
				is_runnning_ = false;
				if (OnError != null)
				{
					OnError(result, current_asset_data_);
				}
			}
		}

		private void OnProgress_Decompress(double progress)
		{
			if (OnCalcCurrentProgress != null)
				OnCalcCurrentProgress(progress, CpGameDataLoadBase.LOAD_STATE.DEPLOYING);
		}

		private void OnComplete_Decompress(List<string> file_path_list, CpThreadedDecompresser.CpErrorType error_type, string error_message)
		{
			if (file_path_list != null)
			{
				// The file_names list is rebuilt from the extracted paths with their directories
				// removed.
				var server_asset_data = GetServerAssetDataFromUrl(current_download_url_);
				server_asset_data.file_names = new List<string>();
				file_path_list.ForEach((string file_path) =>
				{
					server_asset_data.file_names.Add(System.IO.Path.GetFileName(file_path));
				});

				// Removing any entry with the same url first keeps one entry per url before the
				// whole list is saved.
				var local_asset_data = OwnerDownloader.LocalAssetDataList.Find((AssetData data) => { return data.url == server_asset_data.url; });
				if (local_asset_data != null) OwnerDownloader.LocalAssetDataList.Remove(local_asset_data);
				OwnerDownloader.LocalAssetDataList.Add(server_asset_data);

				// Saved as hash_list_save_name_ plus kAssetDataFileExtension, and a false return
				// is reported as a capacity shortage.
				bool result = OnSaveHashData(file_save_directory_path_, (hash_list_save_name_ + CpAssetDownloader.kAssetDataFileExtension), OwnerDownloader.LocalAssetDataList);
				if (!result)
				{
					result_type_ = CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR;
					if (OnError != null)
					{
						OnError(result_type_, current_asset_data_);
					}
				}
				else if (OnSetRequestQueueProgress != null)
				{
					OnSetRequestQueueProgress();
				}
			}
			else
			{
				// Any other error type leaves result_type_ as the download stage set it.
				switch(error_type)
				{
				case CpThreadedDecompresser.CpErrorType.Error:
					result_type_ = CpAssetDownloader.RESULT_TYPE.ERROR;
					break;
				case CpThreadedDecompresser.CpErrorType.DiskFull:
					result_type_ = CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR;
					break;
				}

				if (OnError != null)
				{
					OnError(result_type_, current_asset_data_);
				}
			}
			is_runnning_ = false;
		}

		public void OnWebDownloadComplete(string file_path, object user_data)
		{
			is_finished_ = true;
			result_type_ = CpAssetDownloader.RESULT_TYPE.SUCCESS;
		}

		public void OnWebDownloadError(System.Exception error_exception, object user_data)
		{
			// A disk-full exception maps to CAPACITY_SHORTAGE_ERROR, and any other exception or a
			// null one maps to ERROR; the partial file is then removed.
			is_finished_ = true;
			if (error_exception != null)
			{
				if (CpChopinGameUtility.IsDiskFullException(error_exception))
				{
					result_type_ = CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR;
				}
				else
				{
					result_type_ = CpAssetDownloader.RESULT_TYPE.ERROR;
				}
			}
			else
			{
				result_type_ = CpAssetDownloader.RESULT_TYPE.ERROR;
			}

			DeleteFile(current_save_path_);
		}

		AssetData GetServerAssetDataFromUrl(string url)
		{
			return OwnerDownloader.AssetDataList.Find((AssetData asset_data) => {
				// This is a substring match, so an asset url found anywhere in the download URL
				// matches. The first match in list order is returned, or null if none matches.
				return (url.IndexOf(asset_data.url) != -1);
			});
		}
	}
}

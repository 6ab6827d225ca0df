using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Net;
using System.ComponentModel;

namespace SELLEVIK.Chopin.Network.evveria
{
	/// <summary>
	/// Webダウンローダー
	/// </summary>
	[AddComponentMenu("Chopin/ネットワーク/Webダウンローダ")]
	public class CpWebDownloader : MonoBehaviour
	{
		//---------------------------------------------------------------
		// Properties
		//---------------------------------------------------------------
		/// <summary>
		/// タイムアウト時間, ms
		/// </summary>
		public int TimeOut
		{ 
			get { 
				return time_out_; 
			}
			set {
				time_out_ = value;
			}
		}
		/// <summary>
		/// プログレス
		/// </summary>
		public double Progress
		{ 
			get { 
				return progress_; 
			}
		}
		/// <summary>
		/// ダウンロード完了
		/// </summary>
		public bool IsDone
		{ 
			get { 
				return download_done_; 
			}
		}
		/// <summary>
		/// エラーテキスト
		/// </summary>
		public string ErrorText
		{ 
			get { 
				return error_text_; 
			}
		}
		/// <summary>
		/// ダウンロードデータ
		/// </summary>
		public byte[] DownloadData
		{ 
			get { 
				return download_data_; 
			}
		}
		
		//---------------------------------------------------------------
		// MonoBehaviours
		//---------------------------------------------------------------
		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// One client serves both directions, so a single transfer can be in flight at a time;
			// Upload refuses while it is busy.
			web_client_ = new WebClient();
			web_client_.DownloadProgressChanged += OnDownloadProgress;
			web_client_.DownloadFileCompleted += OnDownloadCompleted;
			web_client_.DownloadDataCompleted += OnDownloadDataCompleted;
			web_client_.UploadProgressChanged += OnUploadProgress;
			web_client_.UploadDataCompleted += OnUploadDataCompleted;
			// The component stays disabled until a transfer starts, so Update (timeout and
			// completion polling) runs only while something is pending.
			enabled = false;
		}
		/// <summary>
		/// 破棄
		/// </summary>
		void OnDestroy()
		{	
			web_client_.DownloadProgressChanged -= OnDownloadProgress;
			web_client_.DownloadFileCompleted -= OnDownloadCompleted;
			web_client_.DownloadDataCompleted -= OnDownloadDataCompleted;
			web_client_.UploadProgressChanged -= OnUploadProgress;
			web_client_.UploadDataCompleted -= OnUploadDataCompleted;
			
			// ダウンロード中の場合は中断する
			// 途中までの場合はゴミファイルが残る可能性があるので目に見えないところで消す
			if ( web_client_.IsBusy )
			{
				// CancelAsync only requests cancellation; a partial file at save_file_path_ is
				// removed right after so no truncated file survives.
				web_client_.CancelAsync();
				
				if ( File.Exists( save_file_path_ ) )
				{
					File.Delete( save_file_path_ );
				}
			}
			
			web_client_.Dispose();
			// Cleared after Dispose; any later call on this component would hit a null client.
			web_client_ = null;
		}
		/// <summary>
		/// 更新
		/// </summary>
		void Update()
		{
			// タイムアウト処理
			if ( (Environment.TickCount - last_progress_change_time_) >= time_out_ )
			{
				// Environment.TickCount counts milliseconds; the difference gives elapsed time
				// since the last progress change. Polling stops so the error is reported once.
				web_client_.CancelAsync();
				listener_.OnWebDownloadError( "WebDownloader Time out.", user_data_ );
				enabled = false;
				return;
			}
			
			if ( download_done_ )
			{
				if ( error_text_ == null )
				{
					// A null error_text_ means the completion callback saw neither an error nor a
					// cancellation.
					listener_.OnWebDownloadComplete( save_file_path_, user_data_ );
				}
				else
				{ 
					listener_.OnWebDownloadError( error_text_, user_data_ );
				}
					
				// Disabling stops polling, so the listener is notified once per transfer.
				enabled = false;
				return;
			}

			// The client can go idle before its completion callback sets download_done_, so
			// polling stops on idleness only once that flag is set.
			if ( web_client_.IsBusy == false && download_done_ )
			{
				enabled = false;
				return;
			}
		}

		//---------------------------------------------------------------
		// Downloader method
		//---------------------------------------------------------------
		/// <summary>
		/// ダウンロードを開始する
		/// </summary>
		/// <param name="url">URL</param>
		/// <param name="file_path">ファイルパス（nullの場合はファイルに保存しない）</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <param name="listener">リスナー</param>
		public bool Download( string url, string file_path, object user_data, ICpWebDownloaderListener listener )
		{
			// 引数チェック
			if ( string.IsNullOrEmpty( url ) || listener == null )
			{
				throw new ArgumentException (); 
			}

			// Downloads go through a UnityEngine.WWW coroutine, not web_client_, so TimeOut,
			// Progress and IsDone are not updated for them and true is returned before the fetch
			// finishes.
			StartCoroutine( DownloadCoroutine( url, file_path, user_data, listener ) );
			
			return true;
		}
		private IEnumerator DownloadCoroutine( string url, string file_path, object user_data, ICpWebDownloaderListener listener )
		{
			WWW www = new WWW (url);
			
			yield return www;
			
			if ( www.error != null )
			{
				listener.OnWebDownloadError(www.error, user_data);

				// On error the listener gets only the error; DownloadData keeps whatever the
				// previous transfer left.
				yield break;
			}
			
			download_data_ = www.bytes;
			
			// A null or empty path keeps the data in memory only; the listener then receives that
			// same path.
			if ( !string.IsNullOrEmpty( file_path ) )
			{
				File.WriteAllBytes( file_path, www.bytes );
			}
			
			listener.OnWebDownloadComplete(file_path, user_data);			
		}
		/// <summary>
		/// 送信
		/// </summary>
		/// <param name="url">URL</param>
		/// <param name="data">送信データ</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <param name="listener">リスナー</param>
		public bool Upload( string url, byte[] data, object user_data, ICpWebDownloaderListener listener )
		{	
			// 引数チェック
			if ( string.IsNullOrEmpty( url ) || data == null || listener == null )
			{
				throw new ArgumentException (); 
			}
			
			// アップロード中の場合は拒否する
			if (web_client_.IsBusy)
			{
				return false;
			}
			
			// A null save path marks the transfer as in-memory, so OnDownloadProgress accumulates
			// byte counts instead of replacing them.
			InitializeWebParameter( null, user_data, listener );
			web_client_.UploadDataAsync(new Uri(url), data);
			// Enabling starts Update polling; last_progress_change_time_ is reset here, so the
			// first timeout check measures from the start of this transfer.
			last_progress_change_time_ = Environment.TickCount;
			enabled = true;
			
			return true;
		}

		//---------------------------------------------------------------
		// Privates
		//---------------------------------------------------------------
		/// <summary>
		/// Web関係の変数を初期化する
		/// </summary>
		private void InitializeWebParameter
		( 
			string file_path,
			object user_data,
			ICpWebDownloaderListener listener
		)
		{
			save_file_path_ = file_path;
			user_data_ = user_data;
			listener_ = listener;
			progress_ = 0.0;
			download_done_ = false;
			error_text_ = null;
			// Everything a previous transfer reported is cleared so the listener never sees stale
			// results.
			download_data_ = null;
		}
		/// <summary>
		/// ダウンロードプログレスのコールバック
		/// </summary>
		private void OnDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
		{
			// ダウンロードサイズを記録
			if ( save_file_path_ == null )
			{
				// With no file path the received counts are summed, so progress_ can exceed 1.0 if
				// the client reports cumulative totals.
				total_download_size_ += e.BytesReceived;
			}
			else
			{
				total_download_size_ = e.BytesReceived;
			}
			
			// プログレスを更新
			if ( e.TotalBytesToReceive > 0 )
			{
				// An unknown total (zero or negative) leaves progress at its last value rather
				// than dividing by it.
				progress_ = (double)total_download_size_ / e.TotalBytesToReceive;
			}
			
			// タイムアウト用のカウントを更新
			last_progress_change_time_ = Environment.TickCount;
		}
		/// <summary>
		/// ダウンロード完了術のコールバック
		/// </summary>
		private void OnDownloadCompleted(object sender, AsyncCompletedEventArgs e)
		{	
			// ダウンロード完了
			download_done_ = true;
			// Cleared first so a clean completion reports success even if an earlier transfer
			// failed.
			error_text_ = null;
			
			if ( e.Error != null )
			{
				// エラーが起こった時の処理
				error_text_ = e.Error.Message;
				return;
			}
			else if ( e.Cancelled )
			{
				// キャンセルされた時の処理
				error_text_ = "Cancelled";
				return;
			}
		}
		/// <summary>
		/// ダウンロード完了(データ)
		/// </summary>
		private void OnDownloadDataCompleted (object sender, DownloadDataCompletedEventArgs e)
		{
			// ダウンロード完了
			download_done_ = true;
			error_text_ = null;
			
			// データを記録
			download_data_ = e.Result;
			
			if ( e.Error != null )
			{
				// エラーが起こった時の処理
				error_text_ = e.Error.Message;
				return;
			}
			else if ( e.Cancelled )
			{
				// キャンセルされた時の処理
				error_text_ = "Cancelled";
				return;
			}
		}
		/// <summary>
		/// アップロードプログレスのコールバック
		/// </summary>
		private void OnUploadProgress(object sender, UploadProgressChangedEventArgs e)
		{
			// プログレスを更新(100%スケールで送られてくるので、0-1.0スケールに直す)
			progress_ = (double)e.ProgressPercentage / 100;
			
			// タイムアウト用のカウントを更新
			last_progress_change_time_ = Environment.TickCount;
		}
		/// <summary>
		/// アップロード完了術のコールバック
		/// </summary>
		private void OnUploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
		{	
			// ダウンロード完了
			download_done_ = true;
			error_text_ = null;
			
			// データを記録
			download_data_ = ( e.Error == null && !e.Cancelled ) ? e.Result : null;
			
			if ( e.Error != null )
			{
				// エラーが起こった時の処理
				error_text_ = e.Error.Message;
				return;
			}
			else if ( e.Cancelled )
			{
				// キャンセルされた時の処理
				error_text_ = "Cancelled";
				return;
			}
		}
		
		//---------------------------------------------------------------
		// Inspector fields
		//---------------------------------------------------------------
		/// <summary>
		/// 接続タイムアウト, ms
		/// </summary>
		[SerializeField]
		int time_out_ = 5000;
		
		//---------------------------------------------------------------
		// Fields
		//---------------------------------------------------------------
		/// <summary>
		/// リスナー
		/// </summary>
		ICpWebDownloaderListener listener_;
		/// <summary>
		/// Web通信クライント
		/// </summary>
		WebClient web_client_;
		/// <summary>
		/// ファイルのセーブパス
		/// </summary>
		string save_file_path_ = string.Empty;
		/// <summary>
		/// プログレス, 0.0 ~ 1.0
		/// </summary>
		double progress_;
		/// <summary>
		/// 最後にプログレスが変更された時間
		/// </summary>
		int last_progress_change_time_;
		/// <summary>
		/// ダウンロード終了フラグ
		/// </summary>
		bool download_done_;
		/// <summary>
		/// エラーテキスト
		/// </summary>
		string error_text_;
		/// <summary>
		/// ユーザーデータ
		/// </summary>
		object user_data_;
		/// <summary>
		/// ダウンロードデータ
		/// </summary>
		byte[] download_data_;
		/// <summary>
		/// 現時点でダウンロードされたデータ量
		/// </summary>
		long total_download_size_;
	}
}

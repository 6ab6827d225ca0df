/*
 * Runs one WebClient download or upload at a time and reports its outcome to an
 * ICpWebDownloaderListener from Update. Download and Upload reset the shared fields, start the
 * async call, restart the stopwatch and enable the component. The WebClient event handlers write
 * progress, the done flag, any error and the data into fields, and Update reads them, calls the
 * listener once and disables itself. A stall timeout measures time since the last progress event,
 * and because Awake disables the component, Update runs only while an operation is watched.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Diagnostics ;

namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// ウェブのダウンロードに失敗したことを表す例外です。
	/// </summary>
	public class CpWebDownloadFailedException : Exception
	{
		public CpWebDownloadFailedException() : base() { }
		public CpWebDownloadFailedException(string message) : base(message) { }
		public CpWebDownloadFailedException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>
	/// ウェブのダウンロードを管理するコンポーネントです。
	/// </summary>
	[AddComponentMenu("Chopin/ネットワーク/Webダウンローダ")]
	public class CpWebDownloader : MonoBehaviour 
	{	
		/// <summary>
		/// ウェブクライアント
		/// </summary>
		private WebClient web_client_;

		/// <summary>
		/// 進捗度
		/// </summary>
		private double progress_;

		/// <summary>
		/// 最後に進捗度が上がった時間
		/// </summary>
		private long last_progress_change_time_ ;

		/// <summary>
		/// タイムアウト時間（ミリ秒）
		/// </summary>
		[SerializeField]
		private int time_out_ = 5000;

		/// <summary>
		/// リスナー
		/// </summary>
		private ICpWebDownloaderListener listener_ ;

		/// <summary>
		/// ダウンロードが終了したか
		/// </summary>
		private bool download_done_;

		/// <summary>
		/// エラー例外
		/// </summary>
		private Exception error_exception_ ;

		/// <summary>
		/// ユーザーデータ
		/// </summary>
		private object user_data_ ;

		/// <summary>
		/// セーブするファイルパス
		/// </summary>
		private string save_file_path_ = string.Empty ;

		/// <summary>
		/// ダウンロードしたデータ
		/// </summary>
		private byte[] download_data_ ;

		/// <summary>
		/// ダウンロードした総サイズ
		/// </summary>
		private long total_download_size_ ;

		/// <summary>
		/// タイマー
		/// </summary>
		private Stopwatch stopwatch_ ;
		
		/// <summary>
		/// タイムアウトするまでの時間
		/// </summary>
		public int TimeOut{ get{ return time_out_ ; } set{ time_out_ = value ; } }

		/// <summary>
		/// 進捗度
		/// </summary>
		public double Progress{ get{ return progress_ ; } }

		/// <summary>
		/// ダウンロードが終了したかどうか
		/// </summary>
		public bool IsDone{ get{ return download_done_ ; } }

		/// <summary>
		/// ビジー状態かどうか
		/// </summary>
		public bool IsBusy
		{
			get
			{
				// コンポーネントが無い場合はfalseを返す
				if ( web_client_ == null )
				{
					return false ;
				}
				
				return web_client_.IsBusy;
			}
		}

		/// <summary>
		/// エラー例外
		/// </summary>
		public Exception ErrorException
		{ 
			get{ return error_exception_ ; } 
		}

		/// <summary>
		/// ダウンロードしたデータ
		/// </summary>
		public byte[] DownloadData{ get{ return download_data_ ; } }

		void Awake() 
		{
			// ウェブクライアントコンポーネント
			web_client_ = new WebClient() ;
			// Download picks which completion event fires: DownloadFileCompleted with a file path,
			// DownloadDataCompleted without one.
			web_client_.DownloadProgressChanged += new DownloadProgressChangedEventHandler( OnDownloadProgress );
			web_client_.DownloadFileCompleted += new AsyncCompletedEventHandler( OnDownloadCompleted );
			web_client_.DownloadDataCompleted += new DownloadDataCompletedEventHandler( OnDownloadDataCompleted ) ;
			web_client_.UploadProgressChanged += new UploadProgressChangedEventHandler( OnUploadProgress ) ;
			web_client_.UploadDataCompleted += new UploadDataCompletedEventHandler( OnUploadDataCompleted ) ;

			// タイマー
			stopwatch_ = new Stopwatch() ;

			// まずは無効にしておく
			enabled = false ;
		}
		
		void OnDestroy()
		{
			// ウェブクライアントコンポーネント
			web_client_.DownloadProgressChanged -= OnDownloadProgress ;
			web_client_.DownloadFileCompleted -= OnDownloadCompleted ;
			web_client_.DownloadDataCompleted -= OnDownloadDataCompleted ;
			web_client_.UploadProgressChanged -= OnUploadProgress ;
			web_client_.UploadDataCompleted -= OnUploadDataCompleted ;

			// ダウンロード中ならキャンセルして、途中まで作られたファイルも削除する。
			if ( web_client_.IsBusy )
			{
				// Handlers are already detached, so the cancellation's completion event no longer
				// reaches this component's fields.
				web_client_.CancelAsync() ;
				// Data downloads have a null save path, for which File.Exists returns false, so
				// nothing is deleted.
				if( File.Exists( save_file_path_ ) )
				{
					File.Delete( save_file_path_ ) ;
				}
			}

			// コンポーネント破棄
			web_client_.Dispose() ;
			// With the client gone, IsBusy reports false.
			web_client_ = null ;
		}

		void Update()
		{
			// ダウンロードのタイムアウト
			if( ( stopwatch_.ElapsedMilliseconds - last_progress_change_time_ ) >= time_out_ )
			{
				web_client_.CancelAsync() ;
				
				// The component is disabled right after, so the completion event that CancelAsync
				// triggers is never reported a second time.
				listener_.OnWebDownloadError( new CpWebDownloadFailedException( "WebDownloader Time out." ), user_data_ ) ;
				enabled = false ;
				return ;
			}

			// ダウンロードが終了したかどうかで処理が分かれる
			if ( download_done_ )
			{
				// 例外があるか、進捗度が 1 に満たない場合は失敗として通知する
				if( error_exception_ != null || progress_ < 1.0 )
				{
					// error_exception_ can be null here when only progress_ is below 1; for
					// uploads progress_ is set only by OnUploadProgress.
					listener_.OnWebDownloadError( error_exception_, user_data_ ) ;
				}
				else
				{
					// For data downloads and uploads the path is null and the bytes are read from
					// DownloadData.
					listener_.OnWebDownloadComplete( save_file_path_, user_data_ ) ;
				}
				
				enabled = false ;
				return ;
			}
			
			// ビジーでなければタイマーを止める
			if ( web_client_.IsBusy == false )
			{
				// Stopping freezes ElapsedMilliseconds, so the timeout cannot fire while waiting
				// for the done flag.
				stopwatch_.Stop() ;
				return ;
			}
		}
		
		/// <summary>
		///  URLからファイルを非同期でダウンロードします。
		/// </summary>
		/// <param name="url">ダウンロードするファイル</param>
		/// <param name="file_path">保存先</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <returns>ダウンロードを開始できたかどうか。呼ぶタイミングの関係ですぐにダウンロードを開始できなかった場合は false。</returns>
		public bool Download( string url, string file_path, object user_data, ICpWebDownloaderListener listener ) 
		{
			// 引数チェック
			if ( string.IsNullOrEmpty( url ) || listener == null )
			{
				throw new ArgumentException();
			}
			
			// 既にダウンロード中だったら失敗させます。
			if ( web_client_.IsBusy )
			{
				// A busy client is not queued; the caller must retry later.
				return false;
			}
			
			// State is reset before the async call starts, so handler writes from this operation
			// land on fresh fields.
			InitializeWebParameter( file_path, user_data, listener );
			
			// 非同期でダウンロード開始
			if( file_path == null )
			{
				// A null file_path keeps the result in memory; it ends up in DownloadData.
				web_client_.DownloadDataAsync( new Uri( url ) ) ;
			}
			else
			{
				web_client_.DownloadFileAsync ( new Uri( url ), file_path ) ;
			}
			
			// ダウンロード監視を開始
			stopwatch_.Reset () ;
			// Reset then Start puts the clock at zero, matching last_progress_change_time_ reset
			// to 0.
			stopwatch_.Start () ;
			enabled = true;

			return true;
		}
		
		/// <summary>
		///  URLからデータを非同期で送信します。
		/// </summary>
		/// <param name="url">送信する送信先URL</param>
		/// <param name="data">送信するデータ</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <returns>送信を開始できたかどうか。呼ぶタイミングの関係ですぐに送信できなかった場合は false。</returns>
		public bool Upload( string url, byte[] data, object user_data, ICpWebDownloaderListener listener ) 
		{
			// 引数チェック
			if ( string.IsNullOrEmpty( url ) || data == null || listener == null )
			{
				throw new ArgumentException() ;
			}
			
			// 既にダウンロード中だったら失敗させます。
			if ( web_client_.IsBusy )
			{
				return false;
			}
			
			InitializeWebParameter( null, user_data, listener );
			
			// 非同期でダウンロード開始
			web_client_.UploadDataAsync( new Uri( url ), data ) ;
			
			// ダウンロード監視を開始
			stopwatch_.Reset () ;
			stopwatch_.Start () ;
			enabled = true;
			
			return true;
		}
		
		/// <summary>
		/// パラメータの初期化を行います。
		/// </summary>
		/// <param name="file_path">ダウンロードファイルパス</param>
		/// <param name="user_data">ユーザーデータ</param>
		/// <param name="listener">リスナー</param>
		private void InitializeWebParameter( string file_path, object user_data, ICpWebDownloaderListener listener )
		{
			save_file_path_ = file_path ;
			user_data_ = user_data ;
			listener_ = listener ;
			
			progress_ = 0.0 ;
			last_progress_change_time_ = 0 ;
			download_done_ = false;
			error_exception_ = null;
			download_data_ = null ;
			total_download_size_ = 0 ;
		}
		
		/// <summary>
		/// 進捗度
		/// </summary>
		private void OnDownloadProgress( object sender, DownloadProgressChangedEventArgs e )
		{
			// For in-memory downloads BytesReceived is added on each event, so events reporting
			// 100 and then 250 give 350; for file downloads the latest value is kept.
			if( save_file_path_ == null )
			{
				total_download_size_ += e.BytesReceived ;
			}
			else
			{
				total_download_size_ = e.BytesReceived ;
			}
			
			if ( e.TotalBytesToReceive > 0L )
			{
				// Progress is updated only when the server reports a total size; without one it
				// stays 0 until the transfer completes.
				progress_ = ( double )( total_download_size_ ) / e.TotalBytesToReceive;
			}
			
			// Each progress event pushes the timeout deadline forward.
			last_progress_change_time_ = stopwatch_.ElapsedMilliseconds ;
		}

		/// <summary>
		/// ダウンロードが終了した
		/// </summary>
		private void OnDownloadCompleted( object sender, AsyncCompletedEventArgs e ) 
		{
			// Progress is forced to 1 even on error or cancel; error_exception_ alone then decides
			// failure in Update.
			progress_ = 1.0 ;
			download_done_ = true;
			error_exception_ = null;
			
			// 例外発生
			if ( e.Error != null )
			{
				error_exception_ = e.Error;
				return;
			}
			
			// ダウンロードキャンセル
			if ( e.Cancelled )
			{
				// A cancellation, including the one a timeout starts, becomes an error exception
				// here.
				error_exception_ = new CpWebDownloadFailedException( "Cancelled" );
				return;
			}
		}

		/// <summary>
		/// ダウンロードが終了した
		/// </summary>
		private void OnDownloadDataCompleted( object sender, DownloadDataCompletedEventArgs e ) 
		{
			progress_ = 1.0 ;
			download_done_ = true;
			error_exception_ = null;
			
			// 例外発生
			if ( e.Error != null )
			{
				error_exception_ = e.Error;
				return;
			}
			
			// ダウンロードキャンセル
			if ( e.Cancelled )
			{
				error_exception_ = new CpWebDownloadFailedException( "Cancelled" );
				return;
			}

			// Data is stored only after a successful, uncancelled transfer.
			download_data_ = e.Result ;
		}
		
		/// <summary>
		/// 進捗度
		/// </summary>
		private void OnUploadProgress( object sender, UploadProgressChangedEventArgs e )
		{
			// ProgressPercentage 50 gives 0.5.
			progress_ = ( double )( e.ProgressPercentage ) / 100 ;
			
			last_progress_change_time_ = stopwatch_.ElapsedMilliseconds ;
		}
		
		/// <summary>
		/// ダウンロードが終了した
		/// </summary>
		private void OnUploadDataCompleted( object sender, UploadDataCompletedEventArgs e ) 
		{
			// Unlike the download handlers, progress_ is left unchanged here.
			download_done_ = true;
			error_exception_ = null;
			
			// 例外発生
			if ( e.Error != null )
			{
				error_exception_ = e.Error;
				return;
			}
			
			// ダウンロードキャンセル
			if ( e.Cancelled )
			{
				error_exception_ = new CpWebDownloadFailedException( "Cancelled" );
				return;
			}

			download_data_ = e.Result ;
		}
	}
}

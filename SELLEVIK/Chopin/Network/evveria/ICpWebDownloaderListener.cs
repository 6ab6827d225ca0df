using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin.Network.evveria {
	/// <summary>
	/// Both callbacks hand back the caller's user_data, so one listener can tell several downloads
	/// apart.
	/// </summary>
	public interface ICpWebDownloaderListener  {
		/// <summary>
		/// データのダウンロードが成功した時に呼ばれる
		/// </summary>
		/// <param name="file_path">ダウンロードしたファイルのパス</param>
		/// <param name="user_data">呼び出し元情報</param>
		void OnWebDownloadComplete(string file_path, object user_data);


		/// <summary>
		/// データのダウンロードでエラーが出力された時に呼ばれる
		/// </summary>
		/// <param name="error_text">エラーの詳細</param>
		/// <param name="user_data">コール元情報</param>
		void OnWebDownloadError(string error_text, object user_data);
		
	}

}

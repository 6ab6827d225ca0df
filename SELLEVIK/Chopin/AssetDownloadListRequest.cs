/*
 * Defines the download-list request body: an OS type field and three lists of AssetDownloadInfo
 * (asset, lua, master), each starting empty rather than null. The type identifies itself with
 * command ID 172, readable both statically and through the RequestBase override.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief アセットDL ダウンロードリストAPI
	 * @details
	 * <pre>
	 * 概要：ダウンロードリストを作成しJSONで返却する。
	 * 制限：なし
	 * 仕様：リクエストで対象ファイルパスを受けとり返却JSONをパースして最新情報をDLする。
	 *  [request]
	 *  :{"assets_group_1":[{"file_path":"Win_id_name_100.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":1},{"file_path":"Win_id_name_101.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":2}]}
	 *  [response]
	 *  :{"assets_group_1":[{"file_path":"Win_id_name_100.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":1},{"file_path":"Win_id_name_101.dat","hash":"ba0372045b321737d3dd02d79e0623aec30f7bbded9da55203736381f4bc4828","version":1,"download_order":2}]}
	 * 
	 * </pre>
	 */
	public class AssetDownloadListRequest : RequestBase
    {
		//! パラメータ：OS種別
		public int os_type;
		//! パラメータ：バイナリデータのDL対象ファイル群
		public List<AssetDownloadInfo> asset = new List<AssetDownloadInfo>();
		//! パラメータ：Luaの更新対象ファイル群
		public List<AssetDownloadInfo> lua = new List<AssetDownloadInfo>();
		//! パラメータ：バイナリデータのDL対象ファイル群
		public List<AssetDownloadInfo> master = new List<AssetDownloadInfo>();



		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public static int CommandID
		{
			// Static, so callers can read the command ID without building a request instance.
			get { return 172; }
		}

		/**
         * @brief リクエストID取得
		 * @return リクエストID
	     */
		public override int GetCommandID()
		{
			// Delegating to the static property keeps the ID in one place, so editing 172 changes
			// both paths together.
			return CommandID;
		}
    }
}

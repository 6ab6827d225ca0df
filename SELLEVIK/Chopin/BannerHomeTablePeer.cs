/*
 * Reads home banner rows from the shared master data, either by id for the current platform or all
 * at once.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class BannerHomeTablePeer
	{
		public enum INDICATION_TYPE
		{
			TIME = 0,
			EVENT_WORLD_ENEMY_TABLE = 1,
			DESCENT_TABLE = 2,
		}
		public enum ACTION_TYPE
		{
			SCENE = 0,
			INFO = 1,
			ENEMY_PICKUP = 2,
		}
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static BannerHomeTable GetTable()
		{
			return MasterDataPeer.GetMasterData().BannerHomeTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static BannerHomeTable.BannerHomeData GetByPk(int id)
		{
			int platform = (int)CpChopinGameUtility.GetPlatForm();
			// A row matches when its OsType equals this device's platform or the common value, so
			// shared banners show on every platform.
			var data = GetTable().GetAllData.Where(n => n.BannerHomeId == id && n.DeleteFlg == 0 && (n.OsType == platform || n.OsType == (int)CpOSType.Common));
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}
		
		/// <summary>
		/// 表示用のリストを返却
		/// </summary>
		/// <returns></returns>
		public static BannerHomeTable.BannerHomeData[] GetRecords()
		{
			// No deleted or platform filter is applied here, unlike GetByPk; the result is a new
			// array.
			return MasterDataPeer.GetMasterData().BannerHomeTable.GetAllData.ToArray();
		}
	}

}

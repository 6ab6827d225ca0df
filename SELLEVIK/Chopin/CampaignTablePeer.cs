/*
 * Reads campaign rows from the shared master data, either one live row by id or every row not
 * flagged deleted.
 */
using System.Linq;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{

	public class CampaignTablePeer
	{
		/// <summary>
		/// テーブルを１件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static CampaignTable GetTable()
		{
			return MasterDataPeer.GetMasterData().CampaignTable;
		}

		/// <summary>
		/// テーブルからPKを指定して１件取得する
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>データテーブル情報</returns>
		public static CampaignTable.CampaignData GetByPk(int id)
		{
			var data = GetTable().GetAllData.Where(n => n.CampaignId == id && n.DeleteFlg == 0);
			// Null when no live row has this id.
			if(!data.Any()){
				return null;
			}
			
			return data.First ();
		}
		
		/// <summary>
		/// テーブルからを全件取得する
		/// </summary>
		/// <returns>データテーブル情報</returns>
		public static IEnumerable<CampaignTable.CampaignData> GetAll()
		{
			// Where is deferred, so the filter runs again each time the result is enumerated.
			return GetTable().GetAllData.Where(n => n.DeleteFlg == 0);
		}

	}
}

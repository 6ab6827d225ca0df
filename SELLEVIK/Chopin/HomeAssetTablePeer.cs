/*
 * Reads home asset rows from the cached master data and copes with a missing table: GetByPk then
 * returns null and GetRecords returns an empty list. Only rows with DeleteFlg 0 are considered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ホームアセットテーブルピア.
	/// </summary>
	public class HomeAssetTablePeer
	{
		/// <summary>
		/// ホームアセットテーブルを取得する.
		/// </summary>
		/// <returns>The table.</returns>
		public static HomeAssetTable GetTable()
		{
            return MasterDataPeer.GetMasterData().HomeAssetTable;
		}
		/// <summary>
		/// IDからホームアセット情報を取得する.
		/// </summary>
		/// <returns>The by pk.</returns>
		/// <param name="id">Identifier.</param>
		public static HomeAssetTable.HomeAssetData GetByPk( int id )
		{
            if ( GetTable() == null )
            {
                return null;
            }
			var data = from n in GetTable().GetAllData where
				n.HomeAssetId == id &&
				n.DeleteFlg == 0
				select n;

			// Returns null when no live row has the id; otherwise returns the first one in table
			// order.
			if ( !data.Any() )
			{
				return null;
			}
			return data.First();
		}
		/// <summary>
		/// 時間から適応中のホームアセット情報を返す.
		/// </summary>
		/// <param name="now_datetime">Now datetime.</param>
		public static List< HomeAssetTable.HomeAssetData > GetRecords( long now_datetime )
		{
            if ( GetTable() == null )
            {
                return new List<HomeAssetTable.HomeAssetData>();
            }
			// The time window is half-open. With OpenTime 100 and CloseTime 200, a now of 100 or
			// 199 matches but 200 does not.
			var data = from n in GetTable().GetAllData where
				n.DeleteFlg == 0 &&
				n.OpenTime <= now_datetime && now_datetime < n.CloseTime
				select n;
			return data.ToList();
		}
	}
}

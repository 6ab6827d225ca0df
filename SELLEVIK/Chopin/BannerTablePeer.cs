/*
 * Reads banner rows, falling back to a new empty table when the master data has none. It finds a
 * banner by id only if the banner's OS type is the current platform or the common type.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public static class BannerTablePeer
	{
		/// <summary>
		/// 参照系(BannerTablePeer.GetTable().AllData) 周知リスト情報を取得
		/// </summary>
		public static BannerTable GetTable () {
			return MasterDataPeer.GetMasterData().BannerTable ?? new BannerTable();
		}
		/// <summary>
		/// 主キー指定:バナーIDに合わせて情報を取得する
		/// </summary>
		public static BannerTable.BannerData GetByPk (int banner_id){
			int platform = (int)CpChopinGameUtility.GetPlatForm();
			// A banner with the right id but made for another OS is treated as missing, and a new
			// empty row comes back.
			return GetTable().AllData.Find(data => data.BannerId == banner_id &&
			                               (data.OsType == platform || data.OsType == (int)CpOSType.Common)) ?? new BannerTable.BannerData();
		}

		public static List<BannerTable.BannerData> GetRecords ()
		{
			return BannerTablePeer.GetTable().AllData;
		}
	}
}

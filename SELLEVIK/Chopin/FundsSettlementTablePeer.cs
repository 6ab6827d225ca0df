/*
 * Looks up funds settlement rows in the cached master data. Only rows that are not deleted and
 * that apply to all devices or to the running platform are kept. GetPlatForm turns Unity's runtime
 * platform into the game's platform enum. Each row's DeviceType is compared with that value, so
 * the enum numbers must match the DeviceType numbers in the table. Both lookups return the first
 * matching row in table order and throw when nothing matches.
 */
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 資金決済テーブルピア.
	/// </summary>
	public class FundsSettlementTablePeer
	{
		/// <summary>
		/// プラットフォーム判別.
		/// </summary>
		/// <returns>The plat form.</returns>
		public static EnumDefine.PLAT_FORM GetPlatForm()
		{
			if( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				return EnumDefine.PLAT_FORM.IOS;
			}
			if( Application.platform == RuntimePlatform.Android )
			{
				return EnumDefine.PLAT_FORM.ANDROID;
			}
            // Only the Windows and macOS editors count as EDITOR; every other platform falls
            // through to OTHER.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                return EnumDefine.PLAT_FORM.EDITOR;
            }
            return EnumDefine.PLAT_FORM.OTHER;
		}
		/// <summary>
		/// 資金決済テーブルを取得する.
		/// </summary>
		/// <returns>The table.</returns>
		public static FundsSettlementTable GetTable()
		{
			return MasterDataPeer.GetMasterData().FundsSettlementTable;
		}
		/// <summary>
		/// 資金決済IDに対応する資金決済情報の取得.
		/// </summary>
		/// <returns>The by pk.</returns>
		/// <param name="id">Identifier.</param>
		public static FundsSettlementTable.FundsSettlementData GetByPk( int id )
		{
			// DeviceType 0 marks a row shared by all devices. If a shared row and a platform row
			// both carry the id, the one that comes first in the table wins.
			var data = GetTable().GetAllData.Where (
				n =>
				n.FundsSettlementId == id &&
				n.DeleteFlg == 0 &&
				( n.DeviceType == 0 || n.DeviceType == (int)GetPlatForm() ) );
			// First throws InvalidOperationException when no row passes the filter.
			return data.First();
		}
		/// <summary>
		/// 実機プラットフォームの資金決済情報の取得.
		/// </summary>
		/// <returns>The by device.</returns>
		public static FundsSettlementTable.FundsSettlementData GetByDevice()
		{
			var data = GetTable().GetAllData.Where (
				n =>
				n.DeleteFlg == 0 &&
				( n.DeviceType == 0 || n.DeviceType == (int)GetPlatForm() ) );
			return data.First();
		}
	}
}

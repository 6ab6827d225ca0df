/*
 * Reads GM policy rows from the cached master data. Only rows that are not deleted and whose
 * DeviceType is CpOSType.Common or the platform from GetPlatForm are kept. GetByPk and GetByDevice
 * return the first such row in table order and throw when none matches. GetBodyByDevite joins the
 * details of all such rows into one text.
 */
using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ＧＭ方針テーブルピア.
	/// </summary>
	public class GmpolicyTablePeer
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
            // Only the Windows and macOS editors map to EDITOR; every other platform becomes
            // OTHER.
            if (Application.platform == RuntimePlatform.WindowsEditor ||
                Application.platform == RuntimePlatform.OSXEditor)
            {
                return EnumDefine.PLAT_FORM.EDITOR;
            }
            return EnumDefine.PLAT_FORM.OTHER;
		}
		/// <summary>
		/// ＧＭ方針テーブルを取得する.
		/// </summary>
		/// <returns>The table.</returns>
		public static GmpolicyTable GetTable()
		{
			return MasterDataPeer.GetMasterData().GmpolicyTable;
		}
		/// <summary>
		/// ＧＭ方針IDに対応するＧＭ方針情報の取得.
		/// </summary>
		/// <returns>The by pk.</returns>
		/// <param name="id">Identifier.</param>
		public static GmpolicyTable.GmpolicyData GetByPk( int id )
		{
			// The platform is compared as an int, so a platform-specific row matches only when its
			// DeviceType equals the EnumDefine.PLAT_FORM number.
			var data = GetTable().GetAllData.Where (
				n =>
				n.GmpolicyId == id &&
				n.DeleteFlg == 0 &&
				( n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm() ) );
			return data.First();
		}
		/// <summary>
		/// 実機プラットフォームのＧＭ方針情報の取得.
		/// </summary>
		/// <returns>The by device.</returns>
		public static GmpolicyTable.GmpolicyData GetByDevice()
		{
			var data = GetTable().GetAllData.Where (
				n =>
				n.DeleteFlg == 0 &&
				( n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm() ) );
			return data.First();
		}
		/// <summary>
		/// デバイスに応じた内容を改行しながら取得
		/// </summary>
		/// <returns>The body by devite.</returns>
		public static string GetBodyByDevite()
		{
			// Rows are sorted by ascending GmpolicyId, so the order of the text does not depend on
			// the order of the table.
			var list = GetTable().GetAllData.Where (
				n =>
				n.DeleteFlg == 0 &&
				( n.DeviceType == (int)CpOSType.Common || n.DeviceType == (int)GetPlatForm() ) ).OrderBy(n => n.GmpolicyId);
			string result = string.Empty;
			// A newline follows each detail. Two rows "A" and "B" give "A\nB\n", with a trailing
			// break, and no rows give an empty string.
			foreach (GmpolicyTable.GmpolicyData data in list) {
				result += data.GmpolicyDetail + "\n";
			}
			return result;
		}
	}
}

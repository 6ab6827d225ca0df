/*
 * Looks up SNS share message rows from the loaded master data, keeping only rows that are not
 * deleted and whose OS type is either common or matches the running platform. GetPlatForm decides
 * that platform, and both lookups call it to filter rows from GetTable.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// SnsShareMessageTablePeerクラス.<BR />
	/// SnsShareMessage操作クラス.
	/// </summary>
	public class SnsShareMessageTablePeer
	{
		#region Constructor
		/// <summary>
		/// コンストラクタ.<BR />
		/// SnsShareMessageTablePeerクラスのインスタンスを初期化します.
		/// </summary>
		public SnsShareMessageTablePeer()
		{
		}
		#endregion
		#region Public method
		/// <summary>
		/// プラットフォーム取得処理.
		/// </summary>
		public static EnumDefine.PLAT_FORM GetPlatForm()
		{
			// Only an iPhone player maps to IOS. Android and every other runtime, including the
			// editor, fall through to ANDROID.
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) 
			{
				return EnumDefine.PLAT_FORM.IOS;
			}
			else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android) 
			{
				return EnumDefine.PLAT_FORM.ANDROID;
			}
			else
			{
				return EnumDefine.PLAT_FORM.ANDROID;
			}
		}
		/// <summary>
		/// 全件取得処理.<BR />
		/// SnsShareMessageTableクラスを返却します.
		/// </summary>
		/// <returns>SnsShareMessageTable</returns>
		public static SnsShareMessageTable GetTable()
		{
			return MasterDataPeer.GetMasterData().SnsShareMessageTable;
		}
		/// <summary>
		/// 主キー指定取得処理.<BR />
		/// SnsShareMessageクラスを返却します.
		/// </summary>
		/// <param name="id">SNS共有メッセージID</param>
		/// <returns>SnsShareMessageクラス</returns>
		public static SnsShareMessageTable.SnsShareMessageData GetByPk(int id)
		{
			// GetPlatForm is called again for each row the query checks. A row with OS type Common
			// and a row for the current platform can both pass the filter.
			var targetData = from n in GetTable().GetAllData
							 where n.SnsShareMessageId == id && n.DeleteFlg == 0 && (n.OsType == (int)CpOSType.Common || n.OsType == (int)GetPlatForm())
				select n;
			// Returns the first match in list order. First throws InvalidOperationException when
			// no row passes the filter.
			return targetData.First();
		}
		#region UserManager用
		/// <summary>
		/// SNSタイプ指定取得処理.<BR />
		/// SnsShareMessageクラスを返却します.
		/// </summary>
		/// <param name="sns_type">SNSタイプ</param>
		/// <returns>SnsShareMessageクラス</returns>
		public static SnsShareMessageTable.SnsShareMessageData GetBySnsType(EnumDefine.SnsType sns_type)
		{
			var targetData = from n in GetTable().GetAllData
			                 where n.DeleteFlg == 0 && (n.OsType == (int)CpOSType.Common || n.OsType == (int)GetPlatForm()) && n.SnsType == (int)sns_type
				select n;
			// Same rule as GetByPk: the first matching row is returned, and the call throws if
			// there is none.
			return targetData.First();
		}
		#endregion
		#endregion
	}
}

/*
 * Looks up scout message rows in the master data, keeping only rows with DeleteFlg 0 and an OsType
 * that is either Common or the current platform.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace SELLEVIK.Chopin{
	public class ScoutMessageTablePeer {

		/// <summary>
		/// First throws InvalidOperationException when no row has this id after filtering.
		/// </summary>
		public static ScoutMessageTable.ScoutMessageData GetByPk(int id)
		{
            ScoutMessageTable masterTable = MasterDataPeer.GetMasterData().ScoutMessageTable;
			IEnumerable<ScoutMessageTable.ScoutMessageData> query = from n in masterTable.GetAllData where n.ScoutMessageId == id && n.DeleteFlg == 0 && ( n.OsType == (int)CpOSType.Common || n.OsType == (int)CpChopinGameUtility.GetPlatForm() ) select n;
			return query.First();
		}

		/// <summary>
		/// FirstOrDefault returns null when no row matches; the scout scene's SNS handlers then use
		/// empty text.
		/// </summary>
		public static ScoutMessageTable.ScoutMessageData GetBySnsType( EnumDefine.SnsType sns_type )
		{
            ScoutMessageTable masterTable = MasterDataPeer.GetMasterData().ScoutMessageTable;
			IEnumerable<ScoutMessageTable.ScoutMessageData> query = from n in masterTable.GetAllData where n.DeleteFlg == 0 && ( n.OsType == (int)CpOSType.Common || n.OsType == (int)CpChopinGameUtility.GetPlatForm() ) && n.ScoutType == (int)sns_type select n;
			return query.FirstOrDefault();
		}
		
		
	}
}

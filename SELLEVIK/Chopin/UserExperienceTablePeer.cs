/*
 * Reads user experience master rows. It can look a row up by ID or by level, and it can turn an
 * experience total into a level by walking the rows in list order.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// UserExperienceTablePeerクラス.<BR />
	/// UserExperience操作クラス.
	/// </summary>
	public class UserExperienceTablePeer
	{
		#region Constructor
		/// <summary>
		/// コンストラクタ.<BR />
		/// UserExperienceTablePeerクラスのインスタンスを初期化します.
		/// </summary>
		public UserExperienceTablePeer()
		{
		}
		#endregion
		#region Public method
		/// <summary>
		/// 全件取得処理.<BR />
		/// UserExperienceTableクラスを返却します.
		/// </summary>
		/// <returns>UserExperienceTable</returns>
		public static UserExperienceTable GetTable()
		{
			return MasterDataPeer.GetMasterData().UserExperienceTable;
		}
		/// <summary>
		/// 主キー指定取得処理.<BR />
		/// UserExperienceクラスを返却します.
		/// </summary>
		/// <param name="id">ユーザ経験値ID</param>
		/// <returns>UserExperienceクラス</returns>
		public static UserExperienceTable.UserExperienceData GetByPk(int id)
		{
			var targetData = from n in GetTable().GetAllData
				where n.UserExperienceId == id && n.DeleteFlg == 0
				select n;
			// First throws InvalidOperationException when no row has this ID with DeleteFlg 0.
			return targetData.First();
		}
		/// <summary>
		/// 指定レベル取得
		/// </summary>
		/// <param name="level">指定レベル</param>
		/// <returns>レコード</returns>
		public static UserExperienceTable.UserExperienceData GetByLevel(int level)
		{
			// Reads from CpUserExperienceTableAccessor.UserExpTable, not from GetTable.
			var recordList = CpUserExperienceTableAccessor.UserExpTable.GetAllData;
			// Indexing [0] throws ArgumentOutOfRangeException when no row matches, and takes the
			// first in list order when several do.
			return recordList.FindAll(x => x.Level == level && x.DeleteFlg == 0)[0];
		}

		/// <summary>
		/// Returns the Level of the last row, in list order, whose ExperienceNum is at most exp.
		/// The scan stops at the first row that needs more, so it relies on thresholds rising with
		/// the list. With rows (1,0), (2,100), (3,250) and exp 180, ret becomes 2 and the loop
		/// breaks at 250. If exp is below the first threshold, or the list is empty, the result is
		/// 1.
		/// </summary>
		public static int CalcLevelByExp(int exp)
		{
			int ret = 1; // 算出レベルの結果
			var recordList = CpUserExperienceTableAccessor.UserExpTable.GetAllData;
			for (int cnt = 0; cnt < recordList.Count; cnt++)
			{
				// Only rows with DeleteFlg exactly 1 are skipped.
				if (recordList[cnt].DeleteFlg == 1)
				{
					continue; // 除外
				}
				if (exp < recordList[cnt].ExperienceNum)
				{
					break; // 累積ポイントが未達
				}
				ret = recordList[cnt].Level;
			}
			return ret;
		}
		#endregion
	}
}

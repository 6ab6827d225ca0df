/*
 * Reads login bonus detail rows by id, or by parent LoginBonusId ordered by TotalLoginDays,
 * skipping rows with a nonzero DeleteFlg.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;
	using SELLEVIK.Chopin;

public class LoginBonusDetailTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static LoginBonusDetailTable GetTable()
	{
		return MasterDataPeer.GetMasterData().LoginBonusDetailTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static LoginBonusDetailTable.LoginBonusDetailData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.LoginBonusDetailId == id && n.DeleteFlg == 0);

		// Throws InvalidOperationException when no live row has this id.
		return result.First();
	}
	public static LoginBonusDetailTable.LoginBonusDetailData[] GetByLoinBonusId(int lbid,int over_total_day = 0)
	{
		// Keeps rows with TotalLoginDays >= over_total_day, sorted ascending; e.g. days 1, 3 and 7
		// with over_total_day 3 yield the rows for 3 and 7, and the default 0 keeps all
		// nonnegative days.
		var result = GetTable().GetAllData
			.Where(n => n.LoginBonusId == lbid && n.DeleteFlg == 0 && n.TotalLoginDays >= over_total_day).OrderBy(n => n.TotalLoginDays);

		return result.ToArray();
	}

}
}

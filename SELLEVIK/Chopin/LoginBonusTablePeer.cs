/*
 * Reads the login bonus master table, either by id or as the live bonus whose open window contains
 * a given time.
 */
namespace SELLEVIK.Chopin
{
	using System.Linq;
	using SELLEVIK.Chopin;

public class LoginBonusTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static LoginBonusTable GetTable()
	{
		return MasterDataPeer.GetMasterData().LoginBonusTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static LoginBonusTable.LoginBonusData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.LoginBonusId == id && n.DeleteFlg == 0);

		// Throws InvalidOperationException when no live row has this id.
		return result.First();
	}
	public static LoginBonusTable.LoginBonusData GetEffectiveRecord(long now_datetime)
	{
		// The window is OpenDateTime <= now < CloseDateTime; returns null when none is open, and
		// the first in table order when several overlap.
		var results = GetTable().GetAllData
			.Where(n => n.DeleteFlg == 0 && n.OpenDateTime <= now_datetime && now_datetime < n.CloseDateTime);

		return results.FirstOrDefault();
	}
}
}

/*
 * Lookups over the job winning condition master table, by id or by a job and an inclusive range of
 * condition levels.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class JobWinningConditionTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static JobWinningConditionTable GetTable()
	{
		return MasterDataPeer.GetMasterData().JobWinningConditionTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static JobWinningConditionTable.JobWinningConditionData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.JobWinningConditionId == id && n.DeleteFlg == 0);

		// Returns null when no live row has this id.
		return result.FirstOrDefault();
	}
	public static IEnumerable<JobWinningConditionTable.JobWinningConditionData> GetByBetweenLevel(int job_id,int begin_level,int end_level)
	{
		// Both bounds are inclusive: begin 5 and end 10 match ConditionLevel 5 through 10, and a
		// begin above the end matches nothing. The result is lazy and unsorted.
		var result = GetTable().GetAllData
			.Where(n => n.ConditionJobId == job_id && n.ConditionLevel >= begin_level && n.ConditionLevel <= end_level);

		return result;
	}
}
}

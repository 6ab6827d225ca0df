/*
 * Lookups over the job equipment master table, which maps jobs to equipment kind-job codes,
 * skipping rows with a nonzero DeleteFlg.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class JobEquipmentTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static JobEquipmentTable GetTable()
	{
		return MasterDataPeer.GetMasterData().JobEquipmentTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static JobEquipmentTable.JobEquipmentData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.JobEquipmentId == id && n.DeleteFlg == 0);
		// Returns null when no live row has this id.
		if(!result.Any()) return null;
		return result.First();
	}
	public static JobEquipmentTable.JobEquipmentData[] GetByEquipmentKindJob(int equipment_kind_job)
	{
		// Returns an empty array when no live row uses this equipment_kind_job.
		var result = GetTable().GetAllData
			.Where(n => n.EquipmentKindJob == equipment_kind_job && n.DeleteFlg == 0);
		return result.ToArray();
	}
	public static IEnumerable<JobEquipmentTable.JobEquipmentData> GetByJobId(int job_id)
	{
		// The result is lazy and ordered by EquipmentKindJob ascending; the filter and sort rerun
		// on every enumeration.
		var result = GetTable().GetAllData
			.Where(n => n.JobId == job_id  && n.DeleteFlg == 0).OrderBy(n => n.EquipmentKindJob);

		return result;
	}
}
}

/*
 * Static lookups over the equipment-kind master table, which each method reads fresh from
 * MasterDataPeer.GetMasterData() through GetTable. Every query skips rows whose DeleteFlg is
 * nonzero. Each then filters on the id, the kind, or the kind-job code checked against a list the
 * caller passes. The list queries return lazy sequences, so they run only when enumerated, and
 * they re-check the passed list on each enumeration.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class EquipmentKindTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static EquipmentKindTable GetTable()
	{
		return MasterDataPeer.GetMasterData().EquipmentKindTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static EquipmentKindTable.EquipmentKindData GetByPk(int id)
	{
		// Returns null rather than throwing when no live row has this id; if several rows match,
		// the first in table order wins.
		var result = GetTable().GetAllData
			.Where(n => n.EquipmentKindId == id && n.DeleteFlg == 0);

		return result.FirstOrDefault();
	}
	public static IEnumerable<EquipmentKindTable.EquipmentKindData> GetByEquipmentKind(EnumDefine.EQUIPMENT_KIND kind )
	{
		// The enum is cast to int to compare with the stored EquipmentKind column; no sort is
		// applied, so results keep table order.
		var result = GetTable().GetAllData
			.Where(n=>n.EquipmentKind == (int)kind && n.DeleteFlg == 0);

		return result;
	}

	//--------------------------------------------------------------------------------
	// 指定したkindに該当するアイテム(装備品でのみ利用)を、指定したkind_jobで絞りこんで取得する。
	//--------------------------------------------------------------------------------
	public static IEnumerable<EquipmentKindTable.EquipmentKindData> GetByKindAndKindJob(EnumDefine.EQUIPMENT_KIND kind,List<EnumDefine.EQUIPMENT_KIND_JOB> match_kind_job )
	{
		// A row passes only if its EquipmentKindJob, cast to the enum, is in match_kind_job; an
		// empty list yields no rows.
		var result = GetTable().GetAllData
			.Where(n=>n.EquipmentKind == (int)kind && n.DeleteFlg == 0 && match_kind_job.Contains((EnumDefine.EQUIPMENT_KIND_JOB)n.EquipmentKindJob) == true);

		return result;
	}
	public static IEnumerable<EquipmentKindTable.EquipmentKindData> GetByKindJob(List<EnumDefine.EQUIPMENT_KIND_JOB> match_kind_job )
	{
		// Same kind-job test as GetByKindAndKindJob but across every kind.
		var result = GetTable().GetAllData
			.Where(n=>n.DeleteFlg == 0 && match_kind_job.Contains((EnumDefine.EQUIPMENT_KIND_JOB)n.EquipmentKindJob) == true);

		return result;
	}
	//--------------------------------------------------------------------------------
	// 指定したkindに該当するアイテム(装備品でのみ利用)を、指定したkind_job以外で絞りこんで取得する。
	//--------------------------------------------------------------------------------
	public static IEnumerable<EquipmentKindTable.EquipmentKindData> GetByKindAndIgnoreKindJob(EnumDefine.EQUIPMENT_KIND kind,List<EnumDefine.EQUIPMENT_KIND_JOB> ignore_kind_job )
	{
		// Inverse of GetByKindAndKindJob: with an empty ignore_kind_job every live row of the kind
		// is returned, and listing one job code keeps all rows of the kind whose code differs.
		var result = GetTable().GetAllData
			.Where(n=>n.EquipmentKind == (int)kind && n.DeleteFlg == 0 && ignore_kind_job.Contains((EnumDefine.EQUIPMENT_KIND_JOB)n.EquipmentKindJob) == false);

		return result;
	}
}
}

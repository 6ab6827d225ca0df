/*
 * Lookups over the event world enemy master table, always excluding rows with a nonzero DeleteFlg.
 * Time-window checks treat OpenDateTime as inclusive and CloseDateTime as exclusive, comparing raw
 * long values that the caller supplies.
 */
namespace SELLEVIK.Chopin
{
	using System.Collections.Generic;
	using System.Linq;
	using SELLEVIK.Chopin;

public class EventWorldEnemyTablePeer
{
	//--------------------------------------------------------------------------------
	// テーブルを取得
	//--------------------------------------------------------------------------------
	public static EventWorldEnemyTable GetTable()
	{
		return MasterDataPeer.GetMasterData().EventWorldEnemyTable;
	}

	//--------------------------------------------------------------------------------
	// 主キーでレコードを取得
	//--------------------------------------------------------------------------------
					public static EventWorldEnemyTable.EventWorldEnemyData GetByPk(int id)
	{
		var result = GetTable().GetAllData
			.Where(n => n.EventWorldEnemyId == id && n.DeleteFlg == 0);

		return result.FirstOrDefault();
	}
	public static List<EventWorldEnemyTable.EventWorldEnemyData> GetByEventType(EnumDefine.EVENTWORLD_ENEMY_EVENT_TYPE event_type,long now_datetime )
	{
		// A row is active when OpenDateTime <= now < CloseDateTime; e.g. open 100 and close 200
		// match now 100 through 199 but not 200. The result is materialized into a list.
		var result = GetTable().GetAllData
			.Where(n=>n.DeleteFlg == 0 && n.EventType == (int)event_type && n.OpenDateTime <= now_datetime && now_datetime < n.CloseDateTime);

		return result.ToList();
	}
	public static long GetMinOpenDatetime(int parent_id)
	{
		// Sorting ascending and taking the first gives the earliest OpenDateTime among live rows
		// with this id; 0 is returned when none exist.
		var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && n.EventWorldEnemyId == parent_id).OrderBy(n => n.OpenDateTime);
		if(result.Any())
		{
			return result.First().OpenDateTime;
		}
		return 0;
	}
	public static long GetMaxCloseDatetime(int parent_id)
	{
		// Mirror of GetMinOpenDatetime: the descending sort yields the latest CloseDateTime, or 0
		// when no live row matches.
		var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0 && n.EventWorldEnemyId == parent_id).OrderByDescending(n => n.CloseDateTime);
		if(result.Any())
		{
			return result.First().CloseDateTime;
		}
		return 0;
	}
}
}

using System.Collections.Generic;
using System.Linq;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 融合イベントテーブルピア.
	/// </summary>
	public class FusionEventTablePeer
	{
		/// <summary>
		/// 融合イベントテーブルを取得する.
		/// </summary>
		/// <returns>The table.</returns>
		public static FusionEventTable GetTable()
		{
			return MasterDataPeer.GetMasterData().FusionEventTable;
		}
		/// <summary>
		/// IDから融合イベント情報を取得する.
		/// </summary>
		/// <returns>The by pk.</returns>
		/// <param name="id">Identifier.</param>
		public static FusionEventTable.FusionEventData GetByPk( int id )
		{
			var data = from n in GetTable().GetAllData where
				n.FusionEventId == id &&
				n.DeleteFlg == 0
				select n;
			// First throws when the id is missing or its row is flagged deleted.
			return data.First();
		}
		/// <summary>
		/// イベントの種類から融合イベント情報を取得する.
		/// </summary>
		/// <returns>The by event type.</returns>
		/// <param name="event_type">Event type.</param>
		/// <param name="now_datetime">Now datetime.</param>
		public static List< FusionEventTable.FusionEventData > GetByEventType(
			EnumDefine.FUSION_EVENT_TYPE event_type,
			long now_datetime )
		{
			var data = from n in GetTable().GetAllData where
				n.DeleteFlg == 0 &&
				n.EventType == (int)event_type &&
				n.OpenDateTime <= now_datetime && now_datetime < n.CloseDateTime
				select n;
			// Returns an empty list, never null, when no event of this type is open at that time.
			return data.ToList();
		}
	}
}

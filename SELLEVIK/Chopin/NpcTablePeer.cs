using System.Linq;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// NPCテーブルピア.
	/// </summary>
	public class NpcTablePeer
	{
		/// <summary>
		/// NPCテーブルを取得する
		/// </summary>
		/// <returns>The table.</returns>
		public static NpcTable GetTable()
		{
			return MasterDataPeer.GetMasterData().NpcTable;
		}
		/// <summary>
		/// IDからNPC情報を取得する
		/// </summary>
		/// <returns>The by pk.</returns>
		/// <param name="id">Identifier.</param>
		public static NpcTable.NpcData GetByPk( int id )
		{
			var data = from n in GetTable().GetAllData where
				n.NpcId == id &&
				n.DeleteFlg == 0
				select n;
			// Null when the id is missing or deleted.
			if ( !data.Any() )
			{
				return null;
			}
			return data.First();
		}
		/// <summary>
		/// 適応中のNPC情報を返す
		/// </summary>
		/// <returns>The records.</returns>
		public static NpcTable.NpcData[] GetRecords()
		{
			var data = from n in GetTable().GetAllData where
				n.DeleteFlg == 0
				select n;
			// Every row whose DeleteFlg is 0, in table order.
			return data.ToArray();
		}
	}
}

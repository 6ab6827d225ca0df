/*
 * Looks up AdvMotionTable rows, skipping any row whose DeleteFlg is not 0. GetByPk returns null
 * when no live row has the id. GetRecords copies every live row into a new array in table order.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class AdvMotionTablePeer
	{
		/// <summary>
		/// （参照系）AdvMotionTableの全データ取得
		/// </summary>
		public static AdvMotionTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AdvMotionTable;
		}
		/// <summary>
		/// （参照系）AdvMotionTableの指定レコード取得
		/// </summary>
		public static AdvMotionTable.AdvMotionData GetByPk(int id)
		{
			// A row with a matching id but a nonzero DeleteFlg counts as absent.
			var result = GetTable().GetAllData.Where(n => n.AdvMotionId == id && n.DeleteFlg == 0);
			if (!result.Any()) { return null; }
			else{ return result.First(); }
		}

		public static AdvMotionTable.AdvMotionData[] GetRecords()
		{
			var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0);
			return result.ToArray();
		}
	}
}

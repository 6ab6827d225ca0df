/*
 * Looks up AdvImageTable rows, ignoring any row whose DeleteFlg is not 0. GetByPk returns null
 * when no live row has the id. GetRecords returns all live rows as a new array in table order.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class AdvImageTablePeer
	{
		/// <summary>
		/// （参照系）AdvImageTableの全データ取得
		/// </summary>
		public static AdvImageTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AdvImageTable;
		}
		/// <summary>
		/// （参照系）AdvImageTableの指定レコード取得
		/// </summary>
		public static AdvImageTable.AdvImageData GetByPk(int id)
		{
			// A row with a matching id but a nonzero DeleteFlg is treated as missing.
			var result = GetTable().GetAllData.Where(n => n.AdvImageId == id && n.DeleteFlg == 0);
			if (!result.Any()) { return null; }
			else{ return result.First(); }
		}

		public static AdvImageTable.AdvImageData[] GetRecords()
		{
			var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0);
			return result.ToArray();
		}
	}
}

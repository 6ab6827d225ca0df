/*
 * Looks up AdvEffectTable rows, skipping any row whose DeleteFlg is not 0. GetByPk returns null
 * when no live row has the id. GetRecords copies every live row into a new array in table order.
 */
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class AdvEffectTablePeer
	{
		/// <summary>
		/// （参照系）AdvEffectTableの全データ取得
		/// </summary>
		public static AdvEffectTable GetTable()
		{
			return MasterDataPeer.GetMasterData().AdvEffectTable;
		}
		/// <summary>
		/// （参照系）AdvEffectTableの指定レコード取得
		/// </summary>
		public static AdvEffectTable.AdvEffectData GetByPk(int id)
		{
			// A row with a matching id but a nonzero DeleteFlg counts as absent.
			var result = GetTable().GetAllData.Where(n => n.AdvEffectId == id && n.DeleteFlg == 0);
			if (!result.Any()) { return null; }
			else{ return result.First(); }
		}

		public static AdvEffectTable.AdvEffectData[] GetRecords()
		{
			var result = GetTable().GetAllData.Where(n => n.DeleteFlg == 0);
			return result.ToArray();
		}
	}
}

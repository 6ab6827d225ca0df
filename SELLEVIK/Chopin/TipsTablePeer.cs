/*
 * Reads tip rows from the master data, skipping any row whose DeleteFlg is not zero.
 */
namespace SELLEVIK.Chopin 
{
	using System.Linq;

	public class TipsTablePeer
	{
		public static TipsTable GetTable()
		{
			return MasterDataPeer.GetMasterData().TipsTable;
		}

		/// <summary>
		/// Returns the first non-deleted row whose TipsId matches, or null when none does.
		/// </summary>
		public static TipsTable.TipsData GetByPk(int id)
		{
			var list = GetTable().GetAllData.Where(n => n.TipsId == id 
								 																	&&
								 																	n.DeleteFlg == 0);
			if (!list.Any())
			{
				return null;
			}
				
			return list.First();
		}

		/// <summary>
		/// Keeps the table's order, minus deleted rows.
		/// </summary>
		public static TipsTable.TipsData[] GetRecords()
		{
			var list = GetTable().GetAllData.Where(n => n.DeleteFlg == 0);
			return list.ToArray();
		}
	}
}

/*
 * Looks up tutorial popup rows in the master data, by id with a default row when absent, or by
 * search key.
 */
namespace SELLEVIK.Chopin 
{
	using System.Collections.Generic;

	public static class TutorialPopupTablePeer
	{
		public static TutorialPopupTable GetTable()
		{
			return MasterDataPeer.GetMasterData().TutorialPopupTable;
		}
 
		public static TutorialPopupTable.TutorialPopupData GetByPk(int id)
		{
			return GetTable().GetAllData.Find(data => data.TutorialPopupId == id)  
				?? new TutorialPopupTable.TutorialPopupData();
		}
 
		public static List<TutorialPopupTable.TutorialPopupData> GetBySearchKey(string serch_key)
		{
			var instances = GetTable().GetAllData.FindAll(obj => obj.SearchKey == serch_key);
			// Sorts the matches ascending by TutorialPopupValue, so values 3, 1, 2 come back as 1,
			// 2, 3; FindAll returns a new list, so the table's own order is untouched.
			instances.Sort((x, y) => x.TutorialPopupValue - y.TutorialPopupValue);

			return instances;
		}
	}
}

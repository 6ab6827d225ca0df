/*
 * Finds a faith type row by id, returning a new default row when the id is missing.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithTypeTablePeer
    {
        public static FaithTypeTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithTypeTable;
        }

        public static FaithTypeTable.FaithTypeData GetData(int faith_type_id)
        {
            // First match in list order; the ?? fallback means callers never get null here.
            return GetTable().GetAllData.Find((FaithTypeTable.FaithTypeData data) => {
                return data.FaithTypeId == faith_type_id;
            }) ?? new FaithTypeTable.FaithTypeData();
        }
    }
}

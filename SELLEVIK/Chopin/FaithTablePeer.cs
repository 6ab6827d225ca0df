/*
 * Finds a faith row by its id, or a new default row when none exists.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithTablePeer
    {
        public static FaithTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithTable;
        }

        public static FaithTable.FaithData GetData(int faith_id)
        {
            // Returns the first matching row; an unknown id gives a newly constructed one.
            return GetTable().GetAllData.Find((FaithTable.FaithData data) => {
                return data.FaithId == faith_id;
            }) ?? new FaithTable.FaithData();
        }
    }
}

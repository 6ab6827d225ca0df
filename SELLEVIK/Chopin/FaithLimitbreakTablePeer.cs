/*
 * Finds a faith limit-break row by its id. When no row has that id, a new default row is returned.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithLimitbreakTablePeer
    {
        public static FaithLimitbreakTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithLimitbreakTable;
        }

        public static FaithLimitbreakTable.FaithLimitbreakData GetData(int faith_limitbreak_id)
        {
            // Returns the first row with this id; an unknown id gives a newly constructed row.
            return GetTable().GetAllData.Find((FaithLimitbreakTable.FaithLimitbreakData data) => {
                return data.FaithLimitbreakId == faith_limitbreak_id;
            }) ?? new FaithLimitbreakTable.FaithLimitbreakData();
        }
    }
}

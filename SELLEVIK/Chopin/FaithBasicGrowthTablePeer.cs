/*
 * Finds the basic faith growth row for a job id, or a new default row when none exists.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithBasicGrowthTablePeer
    {
        public static FaithBasicGrowthTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithBasicGrowthTable;
        }

        public static FaithBasicGrowthTable.FaithBasicGrowthData GetDataByJobId(int job_id)
        {
            // Takes the first row in list order whose JobId matches; a miss falls to the ??
            // default.
            return GetTable().GetAllData.Find((FaithBasicGrowthTable.FaithBasicGrowthData data) => {
                return data.JobId == job_id;
            }) ?? new FaithBasicGrowthTable.FaithBasicGrowthData();
        }
    }
}

/*
 * Finds the faith correction factor row for a faith type, or returns a new default row when no row
 * has that type.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithCorrectionFactorTablePeer
    {
        public static FaithCorrectionFactorTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithCorrectionFactorTable;
        }

        public static FaithCorrectionFactorTable.FaithCorrectionFactorData GetDataByFaithType(int faith_type)
        {
            // Returns the first row with a matching FaithType; a missing type yields a fresh
            // default object.
            return GetTable().GetAllData.Find((FaithCorrectionFactorTable.FaithCorrectionFactorData data) => {
                return data.FaithType == faith_type;
            }) ?? new FaithCorrectionFactorTable.FaithCorrectionFactorData();
        }
    }
}

/*
 * Finds a faith model row by id, falling back to a new default row on a miss.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithModelTablePeer
    {
        public static FaithModelTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithModelTable;
        }

        public static FaithModelTable.FaithModelData GetData(int faith_model_id)
        {
            // Takes the first matching row in list order; otherwise returns a fresh default
            // object.
            return GetTable().GetAllData.Find((FaithModelTable.FaithModelData data) => {
                return data.FaithModelId == faith_model_id;
            }) ?? new FaithModelTable.FaithModelData();
        }
    }
}

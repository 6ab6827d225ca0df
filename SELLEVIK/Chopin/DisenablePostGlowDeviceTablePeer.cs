/*
 * Looks up post-glow device rows from the master data by id or by model name. When there is no
 * match, it returns a newly constructed data object instead of null.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class DisenablePostGlowDeviceTablePeer
    {
        public static DisenablePostGlowDeviceTable GetTable()
        {
            return MasterDataPeer.GetMasterData().DisenablePostGlowDeviceTable;
        }

        public static DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData GetDataByPrimarykey(int id)
        {
            // List.Find returns the first row in list order with this id. The ?? fallback means
            // callers never receive null for a missing id.
            return GetTable().GetAllData.Find((DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData data) =>
            {
                return data.DisenablePostGlowDeviceId == id;
            }) ?? new DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData();
        }

        public static DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData GetDataByModelName(string model_name)
        {
            // Model names are compared with string equality, so the match is exact and
            // case-sensitive; a miss gives a fresh default object.
            return GetTable().GetAllData.Find(data => data.ModelName == model_name) ?? new DisenablePostGlowDeviceTable.DisenablePostGlowDeviceData();
        }
    }
}

/*
 * Finds a faith role row by id, returning a new default row when none matches.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithRoleTablePeer
    {
        public static FaithRoleTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithRoleTable;
        }

        public static FaithRoleTable.FaithRoleData GetData(int faith_role_id)
        {
            // First row with this FaithRoleId in list order; a miss returns a fresh default
            // object.
            return GetTable().GetAllData.Find((FaithRoleTable.FaithRoleData data) => {
                return data.FaithRoleId == faith_role_id;
            }) ?? new FaithRoleTable.FaithRoleData();
        }
    }
}

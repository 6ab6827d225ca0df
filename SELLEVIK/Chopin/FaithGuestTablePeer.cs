/*
 * Finds a faith guest row by its id, returning a new default row when the id is absent.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public static class FaithGuestTablePeer
    {
        public static FaithGuestTable GetTable()
        {
            return MasterDataPeer.GetMasterData().FaithGuestTable;
        }

        public static FaithGuestTable.FaithGuestData GetData(int faith_guest_id)
        {
            // First matching row in list order; a miss goes to the ?? fallback.
            return GetTable().GetAllData.Find((FaithGuestTable.FaithGuestData data) => {
                return data.FaithGuestId == faith_guest_id;
            }) ?? new FaithGuestTable.FaithGuestData();
        }
    }
}

/*
 * Looks up event point rows by primary key and returns a new default row on a miss.
 */
namespace SELLEVIK.Chopin
{
    public static class EventPointTablePeer {
        public static EventPointTable GetTable()
        {
            // No fallback here: this returns whatever the master data holds for the table.
            return MasterDataPeer.GetMasterData().EventPointTable;
        }
        public static EventPointTable.EventPointData GetByPk(int primary_key)
        {
            return GetTable().GetAllData.Find(x => x.EventPointId == primary_key) ?? new EventPointTable.EventPointData();
        }
    }
}

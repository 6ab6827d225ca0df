/*
 * Looks up event flag rows by id or by search key. When the master data has no table, an empty
 * ScriptableObject table is created, and unknown keys return a new default row.
 */
namespace SELLEVIK.Chopin {
    /// <summary>
    /// イベントフラグテーブルペア
    /// </summary>
    public static class EventFlagTablePeer
    {
        public static EventFlagTable GetTable()
        {
            return MasterDataPeer.GetMasterData().EventFlagTable ?? UnityEngine.ScriptableObject.CreateInstance<EventFlagTable> ();
        }
        
        public static EventFlagTable.EventFlagData GetData(int event_flag_id)
        {
            // Returns the first row with this id in list order.
            return GetTable().GetAllData.Find (data => data.EventFlagId == event_flag_id)
                ?? new EventFlagTable.EventFlagData ();
        }
        
        public static EventFlagTable.EventFlagData GetBySearchKey(string search_key)
        {
            // Search keys use exact string equality; a miss returns a fresh default row.
            return GetTable().GetAllData.Find(data => data.SearchKey == search_key)
                ?? new EventFlagTable.EventFlagData ();
        }
    }
}

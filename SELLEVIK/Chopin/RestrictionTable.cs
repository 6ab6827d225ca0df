/*
 * Converts RestrictionMasterData entries into RestrictionData rows held in AllData, one row per
 * entry and in source order. Passing null for the list gives an empty table.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class RestrictionTable
    {
        public class RestrictionData
        {
            public RestrictionData()
            {
                FunctionKey = string.Empty;
                AplVersion = string.Empty;
            }

            public RestrictionData(RestrictionMasterData data)
            {
                // A null entry is not skipped; it still becomes a row with RestrictionId and
                // OsType 0, Active false, and FunctionKey and AplVersion null, because this
                // constructor does not run the one that sets them to string.Empty.
                if (data == null)
                {
                    return;
                }
                RestrictionId   = data.restriction_id;
                FunctionKey     = data.function_key;
                OsType          = data.os_type;
                AplVersion      = data.apl_version;
                // Only a value of exactly 1 counts as active; any other value, such as 0 or 2,
                // gives false.
                Active          = data.active == 1;
            }

            public int RestrictionId    { get; private set; }
            public string FunctionKey   { get; private set; }
            public int OsType           { get; private set; }
            public string AplVersion    { get; private set; }
            public bool Active          { get; private set; }
        }

        public List<RestrictionData> AllData    { get; private set; }

        public RestrictionTable()
        {
            AllData = new List<RestrictionData>();
        }

        public RestrictionTable(List<RestrictionMasterData> data_list)
            : this()
        {
            if (data_list == null)
            {
                return;
            }

            AllData.Clear();
            data_list.ForEach(data => AllData.Add(new RestrictionData(data)));
        }
    }
}

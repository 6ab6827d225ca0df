/*
 * Converts level and experience from each other per experience type, using a cache that Initialize
 * fills from the experience table. Initialize must run before any lookup; until it does, every
 * type yields an empty list and default rows. Rows are kept in table order within each type, and
 * the experience scan depends on that order.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
	public static class ExperienceTablePeer
    {
		/// <summary>
		/// A null table leaves the existing cache as it is. Otherwise the cache is rebuilt from
		/// scratch.
		/// </summary>
		public static void Initialize(ExperienceTable table)
        {
            if(table == null)
            {
                return;
            }

            experience_table_cache_.Clear ();
			table.GetAllData.ForEach (data => {
                var exp_type = (EnumDefine.EXPERIENCE_TYPE)data.ExperienceType;
				// On a type's first row, GetDatas returns a new empty list. That same list object
				// is stored in the cache, so later Adds for the type go into the cached list.
				var datas = GetDatas (exp_type);
                if (datas.Count <= 0)
                {
                    experience_table_cache_.Add (exp_type, datas);
                }
                datas.Add (data);
            });
            // Empties the source table after copying, so the data lives only in the cache from
            // here on. Calling Initialize again with the same table would leave the cache empty.
            table.GetAllData.Clear ();
            table = null;
		}

        public static List<ExperienceTable.ExperienceData> GetDatas(EnumDefine.EXPERIENCE_TYPE exp_type)
        {
            List<ExperienceTable.ExperienceData> data_list;
            if (experience_table_cache_.TryGetValue (exp_type, out data_list))
            {
                return data_list;
            }
            // A type with no cached rows gets a new empty list each call; adding to it does not
            // change the cache.
            return new List<ExperienceTable.ExperienceData> ();
        }

        public static ExperienceTable.ExperienceData GetDataByLevel(EnumDefine.EXPERIENCE_TYPE exp_type, int level)
        {
            // An unknown level returns a new default ExperienceData.
            return GetDatas(exp_type).Find (data => data.Level == level)
                ?? new ExperienceTable.ExperienceData ();
        }

		public static ExperienceTable.ExperienceData GetDataByExp(EnumDefine.EXPERIENCE_TYPE exp_type, long exp)
        {
            var data = new ExperienceTable.ExperienceData ();
			var datas = GetDatas (exp_type);
            // Keeps the last row whose ExperienceNum is at most exp, and stops at the first
            // threshold above it. For example, thresholds 0, 100 and 250 for levels 1, 2 and 3
            // with exp 120 give level 2. Exp below the first threshold leaves the default row.
            for (int i = 0; i < datas.Count; ++i)
            {
                var temp_data = datas [i];
                if (exp < temp_data.ExperienceNum)
                {
                    break;
                }
                data = temp_data;
			}
			return data;
		}

        public static int CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE exp_type, long exp, int max_level)
        {
            var data = GetDataByExp (exp_type, exp);
            // Clamps to max_level. For example, a computed level 3 with max_level 2 returns 2.
            return data.Level > max_level ? max_level : data.Level;
        }

        public static int CalcLevelByExp(EnumDefine.EXPERIENCE_TYPE exp_type, long exp)
        {
			var data = GetDataByExp (exp_type, exp);
			return data.Level;
		}

        public static int CalcExpByLevel(EnumDefine.EXPERIENCE_TYPE exp_type, int level)
        {
            // For a level with no row, this is the ExperienceNum of a freshly constructed data
            // object.
            return GetDataByLevel(exp_type, level).ExperienceNum;
        }

        /// <summary>
        /// Maps each experience type to its rows. It is filled only by Initialize.
        /// </summary>
        private static readonly Dictionary<EnumDefine.EXPERIENCE_TYPE, List<ExperienceTable.ExperienceData>> experience_table_cache_ = new Dictionary<EnumDefine.EXPERIENCE_TYPE, List<ExperienceTable.ExperienceData>> ();
	}
}

/*
 * Answers equipment-install queries over the master table by install group and job id. GetTable
 * substitutes a new empty ScriptableObject table when the master data has none, so every query
 * here sees a list instead of a null table.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
    public static class EquipmentInstallTablePeer
    {
        public static EquipmentInstallTable GetTable()
        {
            return (MasterDataPeer.GetMasterData().EquipmentInstallTable ?? UnityEngine.ScriptableObject.CreateInstance<EquipmentInstallTable>());
        }

        public static List<EquipmentInstallTable.EquipmentInstallData> GetDatasByInstallGroup(int equipment_install_group)
        {
            // FindAll builds a new list of every row in the group, in table order; it is empty
            // when the group is unknown.
            return GetTable().GetAllData.FindAll(e => (e.EquipmentInstallGroup == equipment_install_group));
        }

        public static List<int> GetJobIdsByInstallGroup(int equipment_install_group)
        {
            List<int> job_ids = new List<int>();
            // Job ids are collected in table order and duplicates are kept, so two rows with job 5
            // put 5 in the list twice.
            GetTable().GetAllData.ForEach((data) => {
                if (data.EquipmentInstallGroup == equipment_install_group)
                {
                    job_ids.Add(data.JobId);
                }
            });
            return job_ids;
        }

        public static List<EquipmentInstallTable.EquipmentInstallData> GetByJobId(int job_id, int sub_job_id = 0)
        {
            // Because sub_job_id defaults to 0, this branch runs unless both arguments are
            // negative. For example, job_id -1 with the default still filters for JobId -1 or 0.
            if(job_id >= 0 || sub_job_id >= 0)
            {
                return GetTable().GetAllData.FindAll(e => ((e.JobId == job_id) || (e.JobId == sub_job_id)));
            }

            // With both ids negative, the table's own list is returned unfiltered rather than a
            // FindAll result.
            return GetTable().GetAllData;
        }
        
        public static List<EquipmentInstallTable.EquipmentInstallData> GetByIgnoreJobId(int job_id, int sub_job_id = 0)
        {
            // Keeps rows whose JobId equals neither argument; with the default sub_job_id, rows
            // with JobId 0 are also dropped.
            return GetTable().GetAllData.FindAll(e => ((e.JobId != job_id) && (e.JobId != sub_job_id)));
        }

        public static EquipmentInstallTable.EquipmentInstallData GetByJobIdToHight(int job_id)
        {
            var datas = GetTable().GetAllData.FindAll(e => (e.JobId == job_id));
            if (datas.Count <= 0)
            {
                return new EquipmentInstallTable.EquipmentInstallData();
            }
            // Sorts the filtered list by descending EquipmentInstallGroup. For example, groups 1,
            // 3 and 2 become 3, 2, 1, so the row with group 3 is returned.
            datas.Sort((a, b) => {
                return b.EquipmentInstallGroup - a.EquipmentInstallGroup;
            });

            return datas[0];
        }

        public static bool Check(int job_id, int equipment_install_group)
        {
            // True when at least one row pairs this job with this install group.
            var datas = GetTable().GetAllData.FindAll(e => (e.JobId == job_id && e.EquipmentInstallGroup == equipment_install_group));
            return datas.Count > 0;
        }
    }
}

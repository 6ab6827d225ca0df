/*
 * Filters and sorts lists of equipment entries. It holds which attributes, weapon and protector
 * equip states and material kinds are allowed, plus one sort key and an order. GetFilteredList
 * turns those choices and up to two job ids into an allowed kind-job set for each equipment kind,
 * then lazily filters the input. ExecSortAndFilter materializes that result and copies the sort
 * key and order into static fields, because the static Compare reads only those. A Compare called
 * alone uses whatever the last ExecSortAndFilter call stored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Each of the four filter lists works as a set: the Add methods skip values already present.
    /// An empty list lets nothing of that category through the filter.
    /// </summary>
    public class CpSortAndFilterInfo 
    {
        /// <summary>
        /// Static copies of the sort settings that Compare reads. They are shared by every instance
        /// and are overwritten on each non-empty ExecSortAndFilter call.
        /// </summary>
        [System.NonSerialized]
        public static SORT_TYPE CurrentSort1 = SORT_TYPE.NON;
        [System.NonSerialized]
        public static ORDER_TYPE CurrentOderType = ORDER_TYPE.ASC;

        private SORT_TYPE sort_type_1;
        /// <summary>
        /// New instances start descending. Clear does not reset this, so it keeps whatever order
        /// was last set.
        /// </summary>
        private ORDER_TYPE order_type = ORDER_TYPE.DESC;

        private List<EnumDefine.ATTRIBUTE> attribute_filters;
        private List<EQUIP_FILTER_TYPE> weapon_filters;
        private List<EQUIP_FILTER_TYPE> protector_filters;
        private List<EnumDefine.EQUIPMENT_KIND_JOB> material_filters;

        /// <summary>
        /// The lists must exist before Clear, since Clear fills them through the Add methods.
        /// </summary>
        public CpSortAndFilterInfo()
        {
            attribute_filters = new List<EnumDefine.ATTRIBUTE>();
            weapon_filters = new List<EQUIP_FILTER_TYPE>();
            protector_filters = new List<EQUIP_FILTER_TYPE>();
            material_filters = new List<EnumDefine.EQUIPMENT_KIND_JOB>();
            // After this, every filter value is selected and the sort key is NEW.
            Clear();
        }

        /// <summary>
        /// Builds a fresh instance, then overwrites its defaults with this one's sort settings.
        /// </summary>
        public CpSortAndFilterInfo Clone()
        {
            var equipment_list = new CpSortAndFilterInfo();

            equipment_list.SortType = this.SortType;
            equipment_list.OrderType = this.OrderType;
            // Copies each list into a new list, so adding or removing filters on the clone leaves
            // this instance untouched.
            equipment_list.AttributeFilters = new List<EnumDefine.ATTRIBUTE>(this.AttributeFilters);
            equipment_list.WeaponFilters = new List<EQUIP_FILTER_TYPE>(this.WeaponFilters);
            equipment_list.ProtectorFilters = new List<EQUIP_FILTER_TYPE>(this.ProtectorFilters);
            equipment_list.MaterialFilters = new List<EnumDefine.EQUIPMENT_KIND_JOB>(this.MaterialFilters);

            return equipment_list;
        }

        /// <summary>
        /// Resets the sort key and re-adds every filter value. It does not empty the lists first,
        /// but no duplicates appear because each Add checks Contains.
        /// </summary>
        public void Clear()
        {
            SortType = SORT_TYPE.NEW;

            AddAllAttributeFilter();
            AddAllWeaponFilter();
            AddAllProtectorFilter();
            AddAllMaterialFilter();
        }

        // ソート1対象
        public SORT_TYPE SortType
        {
            get { return sort_type_1; }
			set { sort_type_1 = value; }
        }

        // ソート順指定
        public ORDER_TYPE OrderType
        {
            get { return order_type; }
            set { order_type = value; }
        }

        public List<EnumDefine.ATTRIBUTE> AttributeFilters
        {
            get { return attribute_filters; }
			set { attribute_filters = value; }
        }

        public List<EQUIP_FILTER_TYPE> WeaponFilters
        {
            get { return weapon_filters; }
			set { weapon_filters = value; }
        }

        public List<EQUIP_FILTER_TYPE> ProtectorFilters
        {
            get { return protector_filters; }
			set { protector_filters = value; }
        }

        public List<EnumDefine.EQUIPMENT_KIND_JOB> MaterialFilters
        {
            get { return material_filters; }
			set { material_filters = value; }
        }



        public void AddAllAttributeFilter()
        {
            AddAttributeFilter(EnumDefine.ATTRIBUTE.NON);
            AddAttributeFilter(EnumDefine.ATTRIBUTE.FIRE);
            AddAttributeFilter(EnumDefine.ATTRIBUTE.ICE);
            AddAttributeFilter(EnumDefine.ATTRIBUTE.WIND);
            AddAttributeFilter(EnumDefine.ATTRIBUTE.THUNDER);
            AddAttributeFilter(EnumDefine.ATTRIBUTE.DARK);
            AddAttributeFilter(EnumDefine.ATTRIBUTE.SHINE);
        }

        public void RemoveAllAttributeFilter()
        {
			attribute_filters.Clear();
        }

		/// <summary>
		/// Adding a value that is already present does nothing. Removing an absent one is also a
		/// no-op.
		/// </summary>
		public void AddAttributeFilter(EnumDefine.ATTRIBUTE type)
        {
			if (!attribute_filters.Contains(type))
            {
				attribute_filters.Add(type);
            }
        }

		public void RemoveAttributeFilter(EnumDefine.ATTRIBUTE type)
        {
			if (attribute_filters.Contains(type))
            {
				attribute_filters.Remove(type);
			}
		}

        /// <summary>
        /// Selecting both equip states lets every weapon kind through, whether the jobs can equip
        /// it or not.
        /// </summary>
        public void AddAllWeaponFilter()
        {
            AddWeaponFilter(EQUIP_FILTER_TYPE.CANNOT_EQUIP);
            AddWeaponFilter(EQUIP_FILTER_TYPE.CAN_EQUIP);
        }

        public void RemoveAllWeaponFilter()
        {
            WeaponFilters.Clear();
        }

        public void AddWeaponFilter(EQUIP_FILTER_TYPE type)
        {
			if (!weapon_filters.Contains(type))
            {
				weapon_filters.Add(type);
            }
        }

        public void RemoveWeaponFilter(EQUIP_FILTER_TYPE type)
        {
			if (weapon_filters.Contains(type))
            {
				weapon_filters.Remove(type);
            }
        }

        public void AddAllProtectorFilter()
        {
            AddProtectorFilter(EQUIP_FILTER_TYPE.CANNOT_EQUIP);
            AddProtectorFilter(EQUIP_FILTER_TYPE.CAN_EQUIP);
        }

        public void RemoveAllProtectorFilter(EnumDefine.EQUIPMENT_KIND_POS pos)
        {
            ProtectorFilters.Clear();
        }

        public void AddProtectorFilter(EQUIP_FILTER_TYPE type)
        {
			if (!protector_filters.Contains(type))
            {
				protector_filters.Add(type);
            }
        }

        public void RemoveProtectorFilter(EQUIP_FILTER_TYPE type)
        {
			if (protector_filters.Contains(type))
            {
				protector_filters.Remove(type);
            }
        }

        public void AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB type)
        {
			if (!material_filters.Contains(type))
            {
				material_filters.Add(type);
            }
        }

        public void RemoveMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB type)
        {
			if (material_filters.Contains(type))
            {
				material_filters.Remove(type);
            }
        }

        /// <summary>
        /// Material filters list kind-job values directly. They are not derived from jobs like the
        /// weapon and protector filters.
        /// </summary>
        public void AddAllMaterialFilter()
        {
            AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_PLUS);
            AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_SKILLUP);
			AddMaterialFilter(EnumDefine.EQUIPMENT_KIND_JOB.ITEM_STRENGTHEN);
        }

        public void RemoveAllMaterialFilter()
        {
            material_filters.Clear();
        }

        /// <summary>
        /// Returns a new list, filtered and then sorted. The job ids are forwarded unchanged, and
        /// -1 means no job.
        /// </summary>
        public List<CpEquipmentStatusInfo> ExecSortAndFilter(List<CpEquipmentStatusInfo> equipment_status_info_list, int main_job_id = -1, int sub_job_id = -1)
        {
           
            var list = GetFilteredList(equipment_status_info_list, main_job_id, sub_job_id);
            
            // On an empty result, this returns before the static sort settings are touched, so
            // they keep their previous values.
            if (!list.Any()) return list.ToList(); 

            // Must happen before Sort, because Compare is static and reads only these fields.
            CurrentSort1 = SortType;
            CurrentOderType = OrderType;

            var sorted_list = list.ToList();
            sorted_list.Sort(Compare);

			return sorted_list;
        }

        /// <summary>
        /// The result is a deferred LINQ query. The predicate reads AttributeFilters and the built
        /// dictionary only when enumerated, so filter changes made before enumeration are still
        /// seen.
        /// </summary>
        public IEnumerable<CpEquipmentStatusInfo> GetFilteredList(List<CpEquipmentStatusInfo> equipment_status_info_list, int main_job_id = -1, int sub_job_id = -1)
        {
            //武器、防具の装備可能判定リストの生成
            var all_job_list = new List<EnumDefine.EQUIPMENT_KIND_JOB>();



            // Only positive ids contribute. With main_job_id 3 and sub_job_id 0 or -1, only job
            // 3's equipment kinds enter all_job_list. Both ids set give the union without
            // duplicates.
            if (main_job_id > 0)
            {
                var job_eq_list = JobEquipmentTablePeer.GetByJobId(main_job_id);
                foreach (var data in job_eq_list)
                {
                    if (!all_job_list.Contains((EnumDefine.EQUIPMENT_KIND_JOB)data.EquipmentKindJob))
                    {
                        all_job_list.Add((EnumDefine.EQUIPMENT_KIND_JOB)data.EquipmentKindJob);
                    }
                }
            }

            if (sub_job_id > 0)
            {
                var job_eq_list = JobEquipmentTablePeer.GetByJobId(sub_job_id);
                foreach (var data in job_eq_list)
                {
                    if (!all_job_list.Contains((EnumDefine.EQUIPMENT_KIND_JOB)data.EquipmentKindJob))
                    {
                        all_job_list.Add((EnumDefine.EQUIPMENT_KIND_JOB)data.EquipmentKindJob);
                    }
                }
            }

            //装備対象装備リストの生成   処理が長いので
            BeginStopWatch();

            var true_list = new List<EnumDefine.EQUIPMENT_KIND_JOB>();
            var dict = new Dictionary<EnumDefine.EQUIPMENT_KIND, List<EnumDefine.EQUIPMENT_KIND_JOB>>();

            List<EquipmentKindTable.EquipmentKindData> l = null;

            true_list = new List<EnumDefine.EQUIPMENT_KIND_JOB>();
            // With no weapon filters selected, the weapon entry stays empty and no weapon passes
            // the kind check. Only weapons kept by the SelectedIndex rule survive.
            if (WeaponFilters.Any())
            {
                l = new List<EquipmentKindTable.EquipmentKindData>();
                foreach (var filter in WeaponFilters)
                {
                    // CAN_EQUIP gathers weapon kind-jobs tied to the jobs' list, and CANNOT_EQUIP
                    // gathers those queried as ignoring it. With both selected, the two results
                    // are concatenated, and repeats only cost extra Contains work.
                    if (filter == EQUIP_FILTER_TYPE.CAN_EQUIP)
                    {
                        l.AddRange(EquipmentKindTablePeer.GetByKindAndKindJob(EnumDefine.EQUIPMENT_KIND.WEAPON, all_job_list));
                    }
                    else if (filter == EQUIP_FILTER_TYPE.CANNOT_EQUIP)
                    {   
                        l.AddRange(EquipmentKindTablePeer.GetByKindAndIgnoreKindJob(EnumDefine.EQUIPMENT_KIND.WEAPON, all_job_list));
                    }
                }
                
                foreach (var data in l) { true_list.Add((EnumDefine.EQUIPMENT_KIND_JOB)data.EquipmentKindJob); }
                
            }
            // Each kind gets its own fresh list, because true_list is replaced before every use
            // rather than cleared.
            dict.Add(EnumDefine.EQUIPMENT_KIND.WEAPON, true_list);

            true_list = new List<EnumDefine.EQUIPMENT_KIND_JOB>();
            if (ProtectorFilters.Any())
            {
                l = new List<EquipmentKindTable.EquipmentKindData>();
                foreach (var filter in ProtectorFilters)
                {
                    if (filter == EQUIP_FILTER_TYPE.CAN_EQUIP)
                    {
                        l.AddRange(EquipmentKindTablePeer.GetByKindAndKindJob(EnumDefine.EQUIPMENT_KIND.PROTECTOR, all_job_list));
                    }
                    else if (filter == EQUIP_FILTER_TYPE.CANNOT_EQUIP)
                    {
                        l.AddRange(EquipmentKindTablePeer.GetByKindAndIgnoreKindJob(EnumDefine.EQUIPMENT_KIND.PROTECTOR, all_job_list));
                    }
                }
               
                foreach (var data in l) { true_list.Add((EnumDefine.EQUIPMENT_KIND_JOB)data.EquipmentKindJob); }

            }
            dict.Add(EnumDefine.EQUIPMENT_KIND.PROTECTOR, true_list);

            // Items take the selected material kind-jobs as-is, with no job lookup.
            true_list = new List<EnumDefine.EQUIPMENT_KIND_JOB>();
            foreach (var filter in MaterialFilters)
            {
                true_list.Add(filter);
            }
            dict.Add(EnumDefine.EQUIPMENT_KIND.ITEM, true_list);

            EndStopWatch("LINQ WHERE CREATE ");

			BeginStopWatch();

			// An entry passes if it is not deleted, its attribute is selected, and its kind-job is
			// in the allowed set for its own kind. Kinds other than WEAPON, PROTECTOR and ITEM
			// never pass this check.
			var list = equipment_status_info_list.Where(x => {
				if (AttributeFilters.Contains(x.Attribute) && !x.Deleted)
				{
					// Indexing is safe for these three keys because each was added above.
					if (x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.WEAPON && dict[EnumDefine.EQUIPMENT_KIND.WEAPON].Contains(x.EquipmentKindJob)) return true;
					if (x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.PROTECTOR && dict[EnumDefine.EQUIPMENT_KIND.PROTECTOR].Contains(x.EquipmentKindJob)) return true;
					if (x.EquipmentKind == EnumDefine.EQUIPMENT_KIND.ITEM && dict[EnumDefine.EQUIPMENT_KIND.ITEM].Contains(x.EquipmentKindJob)) return true;
				}

				//属性と装備対象判定をクリアしないものは、装備されているものだけ残す
				return !(x.SelectedIndex < 0);
			});

            return list;
        }


        /// <summary>
        /// Orders first by SortType1Value using the static order. Ties are broken ascending by
        /// EquipmentType and then EquipmentPrefabId, whatever the order. Example: values 5 and 8
        /// give -1 under ASC and 1 under DESC. Equal values with types 2 and 1 give 1 either way.
        /// </summary>
        public static int Compare(CpEquipmentStatusInfo x, CpEquipmentStatusInfo y)
        { 
            // Writes the current sort key onto both entries before reading their values. Sorting
            // therefore changes each compared entry's SortType1.
            x.SortType1 = CurrentSort1;
            y.SortType1 = CurrentSort1;
            if (x.SortType1Value < y.SortType1Value)
            {
                return CurrentOderType == ORDER_TYPE.ASC ? -1 : 1;
            }
            else if (x.SortType1Value > y.SortType1Value)
            {
                return CurrentOderType == ORDER_TYPE.ASC ? 1 : -1;
            }

            // The secondary keys ignore CurrentOderType, so equal primary values always list lower
            // types first.
            if (x.EquipmentData.EquipmentType < y.EquipmentData.EquipmentType)
            {
                return -1;
            }
            else if (x.EquipmentData.EquipmentType > y.EquipmentData.EquipmentType)
            {
                return 1;
            }

            if (x.EquipmentData.EquipmentPrefabId < y.EquipmentData.EquipmentPrefabId)
            {
                return -1;
            }
            else if (x.EquipmentData.EquipmentPrefabId > y.EquipmentData.EquipmentPrefabId)
            {
                return 1;
            }

            // Entries equal on all three keys compare as 0. List.Sort is not stable, so their
            // relative order may change.
            return 0;
        }

        /// <summary>
        /// Builds a tab-separated table: a header row, then one row per entry in the same column
        /// order. Entries whose EquipmentData is null are skipped, since the Name column reads from
        /// it.
        /// </summary>
        private void DebugStatusList(IEnumerable<CpEquipmentStatusInfo> list)
        {
            string log = string.Empty;
            log += "EquipmentId\t";
            log += "Name\t";
            log += "Attribute\t";
            log += "Pos\t";
            log += "JOB\t";
            log += "Level\t";
            log += "CRI\t";
            log += "INT\t";
            log += "HIT\t";
			log += "New\t";
			log += "RARITY\t";
			log += "STR\t";
			log += "MND\t";
			log += "DODGE\t";
            log += "HP\t";
			log += "Vit\t";
			log += "AGI\t";

            log += "E_CHAR_INDEX\t\n";

            foreach (var data in list)
            {
                if (data.EquipmentData == null) { continue; }

                log += data.EquipmentId + "\t";
                log += data.EquipmentData.Name + "\t";
                log += data.Attribute + "\t";
                log += data.EquipmentKindPos + "\t";
                log += data.EquipmentKindJob + "\t";
                log += data.Level + "\t";
                log += data.Cri + "\t";
                log += data.Int + "\t";
                log += data.Hit + "\t";
				log += data.GetTimestamp + "\t";
				log += data.RarityId + "\t";
				log += data.Str + "\t";
				log += data.Mnd + "\t";
				log += data.Dodge + "\t";
                log += data.Hp + "\t";
				log += data.Vit + "\t";
				log += data.Agi + "\t";
				

                log += data.EquipmentCharaIndex + "\t\n";		
			}
        }

        private void BeginStopWatch()
        {
        }

        private void EndStopWatch(string log_prefix = "")
        {
        }

        /// <summary>
        /// Keys Compare can order by through each entry's SortType1. Clear selects NEW.
        /// </summary>
        public enum SORT_TYPE
        {
            NON,
            LEVEL,
            CRI,
            INT,
            HIT,
            NEW,
            RARITY,
            STR,
            MND,
            DODGE,
            TYPE,
            HP,
			VIT,
			AGI,
            SKILL,
            FIRE,
            WIND,
            THUNDER,
            ICE,
            LIGHT,
            DARK,
        }

        public enum ORDER_TYPE
        {
            ASC,
            DESC
        }

        /// <summary>
        /// Weapon and protector filters select by whether the chosen jobs can equip a kind.
        /// Selecting both admits every kind of that category.
        /// </summary>
        public enum EQUIP_FILTER_TYPE
        {
            CAN_EQUIP,
            CANNOT_EQUIP
        }

    }
}

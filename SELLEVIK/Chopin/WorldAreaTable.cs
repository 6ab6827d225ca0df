/*
 * Master table of world areas, with one WorldAreaData row per area: its world, category, event,
 * open and close times, prefabs and display settings. Rows come either from serialized master data
 * appended by AddData, or from the server's opened area list. That list arrives through the
 * constructor taking OpenedWorldAreaData or through ImportData, which convert each entry. AllData
 * and GetAllData both return the same live list.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public partial class WorldAreaTable : CpMasterTable {
		/// <summary>
		/// Columns carry CpSerializeField ordinals from 0 to 26 in declaration order; the
		/// properties below return them, some cast to EnumDefine types.
		/// </summary>
		[Serializable]
		public class WorldAreaData {
			[CpSerializeField(0, "0")]
			public int world_area_id_ = 0;
			[CpSerializeField(1, "1")]
			public int world_id_ = 0;
			[CpSerializeField(2, "2")]
			public int area_id_ = 0;
			[CpSerializeField(3, "3")]
			public int category_type_ = 0;
			[CpSerializeField(4, "4")]
			public string area_name_ = string.Empty;
			[CpSerializeField(5, "5")]
			public int progres_id_ = 0;
			[CpSerializeField(6, "6")]
			public int event_holding_ = 0;
			[CpSerializeField(7, "7")]
			public int descent_id_ = 0;
			[CpSerializeField(8, "8")]
			public int attribute_ = 0;
			[CpSerializeField(9, "9")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(10, "10")]
			public string banner_prefab_name_ = string.Empty;
			[CpSerializeField(11, "11")]
			public int locator_ = 0;
			[CpSerializeField(12, "12")]
			public long open_time_ = 0;
			[CpSerializeField(13, "13")]
			public long close_time_ = 0;
			[CpSerializeField(14, "14")]
			public long create_time_ = 0;
			[CpSerializeField(15, "15")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(16, "16")]
			public long update_time_ = 0;
			[CpSerializeField(17, "17")]
			public int delete_flg_ = 0;
			[CpSerializeField(18, "18")]
			public int event_type_ = 0;
			[CpSerializeField(19, "19")]
			public int day_of_week_ = 0;
			[CpSerializeField(20, "20")]
			public int sort_weight_ = 0;
			[CpSerializeField(21, "21")]
			public int view_type_ = 0;
			[CpSerializeField(22, "22")]
			public bool recruit_flg_ = false;
			[CpSerializeField(23, "23")]
			public string recruit_banner_prefab_name_ = string.Empty;
			[CpSerializeField(24, "24")]
			public long open_date_time_ = 0;
			[CpSerializeField(25, "25")]
			public long close_date_time_ = 0;
			[CpSerializeField(26, "26")]
			public int nether_beast_type_id_ = 0;

			public int WorldAreaId { get { return world_area_id_; } }
			public int WorldId { get { return world_id_; } }
			public int AreaId { get { return area_id_; } }
			/// <summary>
			/// The cast does not check the value, so a number that matches no enum member passes
			/// through unchanged.
			/// </summary>
			public EnumDefine.QUEST_AREA_CATEGORY_TYPE CategoryType { get { return (EnumDefine.QUEST_AREA_CATEGORY_TYPE)category_type_; } }
			public string AreaName { get { return area_name_; } }
			public int ProgresId { get { return progres_id_; } }
			public int EventHolding { get { return event_holding_; } }
			public int DescentId { get { return descent_id_; } }
			public int Attribute { get { return attribute_; } }
			public string PrefabName { get { return prefab_name_; } }
			public string BannerPrefabName { get { return banner_prefab_name_; } }
			public int Locator { get { return locator_; } }
			public long OpenTime { get { return open_time_; } }
			public long CloseTime { get { return close_time_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			public EnumDefine.QUEST_EVENT_TYPE EventType { get { return (EnumDefine.QUEST_EVENT_TYPE)event_type_; } }
			public int DayOfWeek { get { return day_of_week_; } }
			public int SortWeight { get { return sort_weight_; } }
			public EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE ViewType { get { return (EnumDefine.QUEST_AREA_DUNGEON_SELECTABLE_TYPE)view_type_; } }
			public bool RecruitFlg { get { return recruit_flg_; } }
			public string RecruitBannerPrefabName { get { return recruit_banner_prefab_name_; } }
			public long OpenDateTime { get { return open_date_time_; } }
			public long CloseDateTime { get { return close_date_time_; } }
			public int NetherBeastTypeId { get { return nether_beast_type_id_; } }
			/// <summary>
			/// Returns the same field as ProgresId.
			/// </summary>
			public int ProgressId { get { return progres_id_; } }
			/// <summary>
			/// Not serialized with the row. Only the OpenedWorldAreaData constructor fills it;
			/// otherwise it keeps the default-constructed BannerData.
			/// </summary>
			[NonSerialized]
			public BannerTable.BannerData BannerData = new BannerTable.BannerData();
			public WorldAreaData() { }
			/// <summary>
			/// Copies the opened area's fields. Descent id, event holding, open and close time,
			/// create and update data, delete flag and nether beast type id are not copied and keep
			/// their defaults.
			/// </summary>
			public WorldAreaData(OpenedWorldAreaData data) {
				world_area_id_ = data.world_area_id; world_id_ = data.world_id; area_id_ = data.area_id;
				category_type_ = data.category_type; event_type_ = data.event_type;
				area_name_ = data.area_name; progres_id_ = data.progress_id; day_of_week_ = data.day_of_week; attribute_ = data.attribute;
				sort_weight_ = data.sort_weight; view_type_ = data.view_type; prefab_name_ = data.prefab_name; banner_prefab_name_ = data.banner_prefab_name;
				// recruit_flg arrives as a number and only 1 counts as true, so 2 would read as
				// false.
				recruit_flg_ = data.recruit_flg == 1; recruit_banner_prefab_name_ = data.recruit_banner_prefab_name; locator_ = data.locator;
				open_date_time_ = data.open_date_time; close_date_time_ = data.close_date_time; BannerData = new BannerTable.BannerData(data.banner);
			}
		}

		/// <summary>
		/// Chains to the parameterless constructor first so that data_list exists before ImportData
		/// adds to it; otherwise the add would run on a null list.
		/// </summary>
		public WorldAreaTable(List<OpenedWorldAreaData> data_list) : this() {
			ImportData(data_list);
		}
		/// <summary>
		/// A null list adds nothing. Otherwise every entry is appended after any existing rows, and
		/// duplicate ids are not removed.
		/// </summary>
		public void ImportData(List<OpenedWorldAreaData> list) {
			if (list != null) list.ForEach(data => data_list.Add(new WorldAreaData(data)));
		}
		/// <summary>
		/// Same list as GetAllData, so an edit through either one changes the table.
		/// </summary>
		public List<WorldAreaData> AllData {
			get { return data_list; }
		}
		[SerializeField]
		protected List<WorldAreaData> data_list;

		public WorldAreaTable() : base() {
			data_list = new List<WorldAreaData>();
		}

		public virtual string GetMasterTableName() {
			return "world_area_m";
		}

		public List<WorldAreaData> GetAllData {
			get { return data_list; }
		}

		public void AddData(WorldAreaData item) {
			data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of the world_m master table as WorldData objects in one list. Rows are added with
 * AddData and read back through GetAllData, which returns that same list. Each row has fifteen
 * fields tagged 0 to 14 with CpSerializeField.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class WorldTable : CpMasterTable {
		[Serializable]
		public class WorldData {
			[CpSerializeField(0, "0")]
			public int world_id_ = 0;
			[CpSerializeField(1, "1")]
			public string world_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public int event_holding_ = 0;
			[CpSerializeField(3, "3")]
			public int event_id_ = 0;
			[CpSerializeField(4, "4")]
			public int locator_ = 0;
			[CpSerializeField(5, "5")]
			public int area_locator_ = 0;
			[CpSerializeField(6, "6")]
			public string icon_image_name_ = string.Empty;
			[CpSerializeField(7, "7")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(8, "8")]
			public string locator_prefab_name_ = string.Empty;
			/// <summary>
			/// open_time_ and close_time_ are stored as plain long values, and nothing in this
			/// class compares them with a clock.
			/// </summary>
			[CpSerializeField(9, "9")]
			public long open_time_ = 0;
			[CpSerializeField(10, "10")]
			public long close_time_ = 0;
			[CpSerializeField(11, "11")]
			public long create_time_ = 0;
			[CpSerializeField(12, "12")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(13, "13")]
			public long update_time_ = 0;
			/// <summary>
			/// A bool here, while the other tables keep delete_flg_ as an int.
			/// </summary>
			[CpSerializeField(14, "14")]
			public bool delete_flg_ = false;

			public int WorldId { get { return world_id_; } }
			public string WorldName { get { return world_name_; } }
			public int EventHolding { get { return event_holding_; } }
			public int EventId { get { return event_id_; } }
			public int Locator { get { return locator_; } }
			public int AreaLocator { get { return area_locator_; } }
			public string IconImageName { get { return icon_image_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public string LocatorPrefabName { get { return locator_prefab_name_; } }
			public long OpenTime { get { return open_time_; } }
			public long CloseTime { get { return close_time_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public bool DeleteFlg { get { return delete_flg_; } }
		}

		/// <summary>
		/// SerializeField lets Unity serialize this protected list with the table.
		/// </summary>
		[SerializeField]
		protected List<WorldData> data_list;

		public WorldTable() : base() {
			data_list = new List<WorldData>();
		}

		public virtual string GetMasterTableName() {
			return "world_m";
		}

		/// <summary>
		/// Returns the stored list, not a copy.
		/// </summary>
		public List<WorldData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Appends in call order with no duplicate or null check.
		/// </summary>
		public void AddData(WorldData item) {
			data_list.Add(item);
		}
	}
}

/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * MapAssetData whose public fields carry CpSerializeField attributes numbered 0 through 12 in
 * declaration order. Rows go in through AddData, which appends to the list the constructor
 * creates, and come out through GetAllData, which returns that same list. GetMasterTableName gives
 * the fixed table name "map_asset_m". The class is partial, so more members may be declared under
 * the same name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public partial class MapAssetTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<MapAssetData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MapAssetTable() {
			// The list is created empty so that AddData and GetAllData work at once. A freshly
			// constructed table returns an empty list, not null.
			data_list = new List<MapAssetData>();
		}

        /// <summary>
        /// Declared virtual, so a subclass can return a different name; here it is a constant
        /// literal.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "map_asset_m";
        }
		
		public List<MapAssetData> GetAllData {
			// Returns the live list, not a copy, so a caller that adds, removes or sorts entries
			// changes the table itself.
			get { return data_list; }
		}

        public void AddData(MapAssetData item) {
            // Appends to the end with no check for null or for a repeated map_asset_id_, so call
            // order becomes row order and duplicates are kept.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside the serialized data_list.
		/// </summary>
		[System.Serializable]
		public class MapAssetData {
			public MapAssetData() {}

			/// <summary>
			/// Each attribute pairs an index with the same number as a string; the indices run 0,
			/// 1, 2 … without gaps, following field order.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int map_asset_id_ = 0;
			[CpSerializeField(1, "1")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public int skydome_id_ = 0;
			[CpSerializeField(4, "4")]
			public string locator_prefab_name_ = string.Empty;
			/// <summary>
			/// Each ambient channel is a separate int that defaults to 0 when no value is set.
			/// </summary>
			[CpSerializeField(5, "5")]
			public int ambient_r_ = 0;
			[CpSerializeField(6, "6")]
			public int ambient_g_ = 0;
			[CpSerializeField(7, "7")]
			public int ambient_b_ = 0;
			[CpSerializeField(8, "8")]
			public long create_time_ = 0;
			[CpSerializeField(9, "9")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(10, "10")]
			public long update_time_ = 0;
			[CpSerializeField(11, "11")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(12, "12")]
			public int delete_flg_ = 0;

			/// <summary>
			/// These properties only return their backing fields, but the public fields themselves
			/// stay writable.
			/// </summary>
			public int MapAssetId { get { return map_asset_id_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public int SkydomeId { get { return skydome_id_; } }
			public string LocatorPrefabName { get { return locator_prefab_name_; } }
			public int AmbientR { get { return ambient_r_; } }
			public int AmbientG { get { return ambient_g_; } }
			public int AmbientB { get { return ambient_b_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

	}
}

/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelFieldTribeData with twelve fields tagged by CpSerializeField indices 0 through 11. AddData
 * appends to the list made by the constructor, GetAllData returns that list, and
 * GetMasterTableName gives "model_field_tribe_m". The row has the same fields as ModelTribeData,
 * but asset_bundle_version_ is at index 3 here and delete_flg_ is last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelFieldTribeTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelFieldTribeData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelFieldTribeTable() {
			// Created empty, so a new table returns an empty list rather than null.
			data_list = new List<ModelFieldTribeData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_field_tribe_m";
        }
		
		public List<ModelFieldTribeData> GetAllData {
			// Returns the live list, not a copy, so callers share the table's storage.
			get { return data_list; }
		}

        public void AddData(ModelFieldTribeData item) {
            // No check for null or for a repeated model_tribe_id_; duplicates stay in insertion
            // order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelFieldTribeData {
			public ModelFieldTribeData() {}

			[CpSerializeField(0, "0")]
			public int model_tribe_id_ = 0;
			[CpSerializeField(1, "1")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string prefab_name_ = string.Empty;
			/// <summary>
			/// Placed at index 3 here, while ModelTribeData puts asset_bundle_version_ at index 7.
			/// </summary>
			[CpSerializeField(3, "3")]
			public int asset_bundle_version_ = 0;
			[CpSerializeField(4, "4")]
			public int tribe_id_ = 0;
			[CpSerializeField(5, "5")]
			public int gender_ = 0;
			[CpSerializeField(6, "6")]
			public int detail_type_ = 0;
			[CpSerializeField(7, "7")]
			public long create_time_ = 0;
			[CpSerializeField(8, "8")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(9, "9")]
			public long update_time_ = 0;
			[CpSerializeField(10, "10")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(11, "11")]
			public int delete_flg_ = 0;

			/// <summary>
			/// The properties only return their fields; nothing is computed or checked.
			/// </summary>
			public int ModelTribeId { get { return model_tribe_id_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public int AssetBundleVersion { get { return asset_bundle_version_; } }
			public int TribeId { get { return tribe_id_; } }
			public int Gender { get { return gender_; } }
			public int DetailType { get { return detail_type_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

	}
}

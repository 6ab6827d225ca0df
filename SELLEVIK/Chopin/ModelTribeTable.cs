/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelTribeData with twelve fields tagged by CpSerializeField indices 0 through 11 in field
 * order. AddData appends to the list the constructor makes, GetAllData returns that list, and
 * GetMasterTableName gives "model_tribe_m". delete_flg_ sits at index 6, ahead of the asset bundle
 * version and the create and update fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelTribeTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelTribeData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelTribeTable() {
			// Created empty, so GetAllData on a new table yields an empty list, not null.
			data_list = new List<ModelTribeData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different table name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_tribe_m";
        }
		
		public List<ModelTribeData> GetAllData {
			// Returns the live list; changes made by callers reach the table.
			get { return data_list; }
		}

        public void AddData(ModelTribeData item) {
            // No check for null or for a repeated model_tribe_id_; duplicates stay in insertion
            // order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelTribeData {
			public ModelTribeData() {}

			[CpSerializeField(0, "0")]
			public int model_tribe_id_ = 0;
			[CpSerializeField(1, "1")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public int tribe_id_ = 0;
			[CpSerializeField(4, "4")]
			public int gender_ = 0;
			[CpSerializeField(5, "5")]
			public int detail_type_ = 0;
			[CpSerializeField(6, "6")]
			public int delete_flg_ = 0;
			/// <summary>
			/// These fields have no initializer and so start at 0, or string.Empty where one is
			/// given.
			/// </summary>
			[CpSerializeField(7, "7")]
			public int asset_bundle_version_;
			[CpSerializeField(8, "8")]
			public long create_time_;
			[CpSerializeField(9, "9")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(10, "10")]
			public long update_time_;
			[CpSerializeField(11, "11")]
			public string update_user_id_ = string.Empty;

			/// <summary>
			/// Read-only properties that only return their fields.
			/// </summary>
			public int ModelTribeId { get { return model_tribe_id_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public int TribeId { get { return tribe_id_; } }
			public int Gender { get { return gender_; } }
			public int DetailType { get { return detail_type_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			public int AssetBundleVersion { get { return asset_bundle_version_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
		}

	}
}

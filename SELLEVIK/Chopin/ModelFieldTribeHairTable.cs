/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelFieldTribeHairData with thirteen fields tagged by CpSerializeField indices 0 through 12 in
 * field order. AddData appends to the list made by the constructor, GetAllData returns that same
 * list, and GetMasterTableName gives "model_field_tribe_hair_m". The row has the same fields as
 * ModelTribeHairData, but asset_bundle_version_ sits at index 4 here and delete_flg_ comes last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelFieldTribeHairTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelFieldTribeHairData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelFieldTribeHairTable() {
			// Created empty, so GetAllData on a new table gives an empty list, not null.
			data_list = new List<ModelFieldTribeHairData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different table name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_field_tribe_hair_m";
        }
		
		public List<ModelFieldTribeHairData> GetAllData {
			// Returns the live list; changes made through it change the table.
			get { return data_list; }
		}

        public void AddData(ModelFieldTribeHairData item) {
            // Appends with no check for null or for a repeated model_tribe_hair_id_.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelFieldTribeHairData {
			public ModelFieldTribeHairData() {}

			[CpSerializeField(0, "0")]
			public int model_tribe_hair_id_ = 0;
			[CpSerializeField(1, "1")]
			public int set_id_ = 0;
			[CpSerializeField(2, "2")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string prefab_name_ = string.Empty;
			/// <summary>
			/// The field order here differs from ModelTribeHairData, so index numbers for the same
			/// field name are not shared between the two tables.
			/// </summary>
			[CpSerializeField(4, "4")]
			public int asset_bundle_version_ = 0;
			[CpSerializeField(5, "5")]
			public int tribe_id_ = 0;
			[CpSerializeField(6, "6")]
			public int gender_ = 0;
			[CpSerializeField(7, "7")]
			public int detail_type_ = 0;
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
			/// Read-only properties over the public fields; strings default to string.Empty and
			/// numbers to 0.
			/// </summary>
			public int ModelTribeHairId { get { return model_tribe_hair_id_; } }
			public int SetId { get { return set_id_; } }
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

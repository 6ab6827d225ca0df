/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelTribeHairData with thirteen fields tagged by CpSerializeField indices 0 through 12. AddData
 * appends to the list the constructor makes, GetAllData returns that list, and GetMasterTableName
 * gives "model_tribe_hair_m". Here delete_flg_ comes at index 7, before the asset bundle version
 * and the create and update fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelTribeHairTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelTribeHairData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelTribeHairTable() {
			// Created empty, so a new table returns an empty list rather than null.
			data_list = new List<ModelTribeHairData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_tribe_hair_m";
        }
		
		public List<ModelTribeHairData> GetAllData {
			// Returns the live list, not a copy.
			get { return data_list; }
		}

        public void AddData(ModelTribeHairData item) {
            // Appends with no check for null or for a repeated model_tribe_hair_id_; call order is
            // row order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelTribeHairData {
			public ModelTribeHairData() {}

			[CpSerializeField(0, "0")]
			public int model_tribe_hair_id_ = 0;
			[CpSerializeField(1, "1")]
			public int set_id_ = 0;
			[CpSerializeField(2, "2")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(4, "4")]
			public int tribe_id_ = 0;
			[CpSerializeField(5, "5")]
			public int gender_ = 0;
			[CpSerializeField(6, "6")]
			public int detail_type_ = 0;
			[CpSerializeField(7, "7")]
			public int delete_flg_ = 0;
			/// <summary>
			/// asset_bundle_version_, create_time_ and update_time_ have no initializer and start
			/// at 0.
			/// </summary>
			[CpSerializeField(8, "8")]
			public int asset_bundle_version_;
			[CpSerializeField(9, "9")]
			public long create_time_;
			[CpSerializeField(10, "10")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(11, "11")]
			public long update_time_;
			[CpSerializeField(12, "12")]
			public string update_user_id_ = string.Empty;

			public int ModelTribeHairId { get { return model_tribe_hair_id_; } }
			public int SetId { get { return set_id_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public int TribeId { get { return tribe_id_; } }
			public int Gender { get { return gender_; } }
			public int DetailType { get { return detail_type_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			/// <summary>
			/// The property order follows the field order, so AssetBundleVersion comes after
			/// DeleteFlg.
			/// </summary>
			public int AssetBundleVersion { get { return asset_bundle_version_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
		}

	}
}

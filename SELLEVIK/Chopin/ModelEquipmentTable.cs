/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelEquipmentData with seventeen fields tagged by CpSerializeField indices 0 through 16 in
 * field order. Besides the main prefab, each row carries two more prefab names, each paired with
 * an attach type. AddData appends to the list the constructor creates, GetAllData returns that
 * list, and GetMasterTableName gives "model_equipment_m". One property, TargetPoint, is a second
 * name for the attach point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelEquipmentTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelEquipmentData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelEquipmentTable() {
			// Created empty, so GetAllData on a new table gives an empty list, not null.
			data_list = new List<ModelEquipmentData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different table name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_equipment_m";
        }
		
		public List<ModelEquipmentData> GetAllData {
			// Returns the live list; callers that add, remove or reorder entries change the table.
			get { return data_list; }
		}

        public void AddData(ModelEquipmentData item) {
            // Appends with no check for null or for a repeated model_equipment_id_, so call order
            // is row order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelEquipmentData {
			public ModelEquipmentData() {}

			[CpSerializeField(0, "0")]
			public int model_equipment_id_ = 0;
			[CpSerializeField(1, "1")]
			public int equipment_prefab_id_ = 0;
			[CpSerializeField(2, "2")]
			public int target_tribe_ = 0;
			[CpSerializeField(3, "3")]
			public int target_gender_ = 0;
			[CpSerializeField(4, "4")]
			public int attach_point_ = 0;
			[CpSerializeField(5, "5")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(6, "6")]
			public string prefab_name_ = string.Empty;
			/// <summary>
			/// Each prefab name is paired with an int type in the field that follows it; both
			/// default to empty or 0 when absent.
			/// </summary>
			[CpSerializeField(7, "7")]
			public string lod_prefab_name_ = string.Empty;
			[CpSerializeField(8, "8")]
			public int lod_attach_type_ = 0;
			[CpSerializeField(9, "9")]
			public string ex_lod_prefab_name_ = string.Empty;
			[CpSerializeField(10, "10")]
			public int ex_lod_attach_type_ = 0;
			[CpSerializeField(11, "11")]
			public int asset_bundle_version_ = 0;
			[CpSerializeField(12, "12")]
			public int delete_flg_ = 0;
			/// <summary>
			/// create_time_ and update_time_ have no initializer and so start at 0, the same as the
			/// explicitly initialized fields.
			/// </summary>
			[CpSerializeField(13, "13")]
			public long create_time_;
			[CpSerializeField(14, "14")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(15, "15")]
			public long update_time_;
			[CpSerializeField(16, "16")]
			public string update_user_id_ = string.Empty;

			public int ModelEquipmentId { get { return model_equipment_id_; } }
			public int EquipmentPrefabId { get { return equipment_prefab_id_; } }
			public int TargetTribe { get { return target_tribe_; } }
			public int TargetGender { get { return target_gender_; } }
			public int AttachPoint { get { return attach_point_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public string LodPrefabName { get { return lod_prefab_name_; } }
			public int LodAttachType { get { return lod_attach_type_; } }
			public string ExLodPrefabName { get { return ex_lod_prefab_name_; } }
			public int ExLodAttachType { get { return ex_lod_attach_type_; } }
			public int AssetBundleVersion { get { return asset_bundle_version_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			/// <summary>
			/// TargetPoint reads attach_point_, so it always equals AttachPoint.
			/// </summary>
			public int TargetPoint { get { return attach_point_; } }
		}

	}
}

/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelEnemyData whose nine fields carry CpSerializeField indices 0 through 8. AddData appends to
 * the list made by the constructor, GetAllData returns that same list, and GetMasterTableName
 * gives "model_enemy_m".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelEnemyTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelEnemyData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelEnemyTable() {
			// Created empty, so a new table returns an empty list rather than null.
			data_list = new List<ModelEnemyData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_enemy_m";
        }
		
		public List<ModelEnemyData> GetAllData {
			// Returns the live list, not a copy, so changes made by callers reach the table.
			get { return data_list; }
		}

        public void AddData(ModelEnemyData item) {
            // Appends with no check for null or for a repeated model_id_; duplicates stay in
            // insertion order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelEnemyData {
			public ModelEnemyData() {}

			/// <summary>
			/// The key field here is named model_id_, not after the table name; indices follow
			/// field order from 0.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int model_id_ = 0;
			[CpSerializeField(1, "1")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string model_enemy_thumb_path_ = string.Empty;
			[CpSerializeField(4, "4")]
			public long create_time_ = 0;
			[CpSerializeField(5, "5")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(6, "6")]
			public long update_time_ = 0;
			[CpSerializeField(7, "7")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(8, "8")]
			public int delete_flg_ = 0;

			/// <summary>
			/// Each property only returns its field; string fields default to string.Empty and
			/// numbers to 0.
			/// </summary>
			public int ModelId { get { return model_id_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public string ModelEnemyThumbPath { get { return model_enemy_thumb_path_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

	}
}

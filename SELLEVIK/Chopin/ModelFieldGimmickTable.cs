/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelFieldGimmickData with five fields tagged by CpSerializeField indices 0 through 4. AddData
 * appends, GetAllData returns the same list, and GetMasterTableName gives "model_field_gimmick_m".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelFieldGimmickTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelFieldGimmickData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelFieldGimmickTable() {
			// Created empty, so a new table returns an empty list rather than null.
			data_list = new List<ModelFieldGimmickData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_field_gimmick_m";
        }
		
		public List<ModelFieldGimmickData> GetAllData {
			// Returns the live list, not a copy.
			get { return data_list; }
		}

        public void AddData(ModelFieldGimmickData item) {
            // No check for null or for a repeated id; rows keep their insertion order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelFieldGimmickData {
			public ModelFieldGimmickData() {}

			[CpSerializeField(0, "0")]
			public int model_field_gimmick_id_ = 0;
			/// <summary>
			/// Rows here carry no create or update fields, only ids, asset names and the delete
			/// flag.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int model_id_ = 0;
			[CpSerializeField(2, "2")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(4, "4")]
			public int delete_flg_ = 0;

			public int ModelFieldGimmickId { get { return model_field_gimmick_id_; } }
			public int ModelId { get { return model_id_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

	}
}

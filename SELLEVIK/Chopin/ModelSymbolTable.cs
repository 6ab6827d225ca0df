/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * ModelSymbolData with ten fields tagged by CpSerializeField indices 0 through 9 in field order.
 * AddData appends to the list made by the constructor, GetAllData returns that same list, and
 * GetMasterTableName gives "model_symbol_m".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class ModelSymbolTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<ModelSymbolData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ModelSymbolTable() {
			// Created empty, so GetAllData on a new table gives an empty list, not null.
			data_list = new List<ModelSymbolData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different table name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "model_symbol_m";
        }
		
		public List<ModelSymbolData> GetAllData {
			// Returns the live list; callers that modify it modify the table.
			get { return data_list; }
		}

        public void AddData(ModelSymbolData item) {
            // Appends with no check for null or for a repeated model_id_.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class ModelSymbolData {
			public ModelSymbolData() {}

			[CpSerializeField(0, "0")]
			public int model_id_ = 0;
			[CpSerializeField(1, "1")]
			public string model_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(3, "3")]
			public string prefab_name_ = string.Empty;
			[CpSerializeField(4, "4")]
			public string animation_controler_name_ = string.Empty;
			[CpSerializeField(5, "5")]
			public long create_time_ = 0;
			[CpSerializeField(6, "6")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(7, "7")]
			public long update_time_ = 0;
			[CpSerializeField(8, "8")]
			public string update_user_id_ = string.Empty;
			/// <summary>
			/// In this table delete_flg_ is a bool defaulting to false, whereas the sibling tables
			/// use an int defaulting to 0.
			/// </summary>
			[CpSerializeField(9, "9")]
			public bool delete_flg_ = false;

			public int ModelId { get { return model_id_; } }
			public string ModelName { get { return model_name_; } }
			public string AssetBundleName { get { return asset_bundle_name_; } }
			public string PrefabName { get { return prefab_name_; } }
			public string AnimationControlerName { get { return animation_controler_name_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			/// <summary>
			/// DeleteFlg is typed bool to match its field.
			/// </summary>
			public bool DeleteFlg { get { return delete_flg_; } }
		}

	}
}

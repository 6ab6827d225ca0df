/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * MaterialData whose public fields carry CpSerializeField attributes numbered 0 through 11 in
 * declaration order. AddData appends rows to the list the constructor creates, GetAllData returns
 * that same list, and GetMasterTableName gives the fixed name "material_m". Several properties on
 * the row are second names that read the same field as another property.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public partial class MaterialTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<MaterialData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MaterialTable() {
			// Starts empty, so a new table returns an empty list from GetAllData rather than null.
			data_list = new List<MaterialData>();
		}

        /// <summary>
        /// Virtual, so a subclass can supply another table name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "material_m";
        }
		
		public List<MaterialData> GetAllData {
			// Returns the live list, not a copy; changes made by callers show up in the table.
			get { return data_list; }
		}

        public void AddData(MaterialData item) {
            // Appends with no check for null or for a repeated material_id_, so duplicates are
            // kept in insertion order.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class MaterialData {
			public MaterialData() {}

			[CpSerializeField(0, "0")]
			public int material_id_ = 0;
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string description_ = string.Empty;
			[CpSerializeField(3, "3")]
			public int element_id_ = 0;
			[CpSerializeField(4, "4")]
			public int rarity_id_ = 0;
			[CpSerializeField(5, "5")]
			public int sort_weight_ = 0;
			[CpSerializeField(6, "6")]
			public string thumb_path_ = string.Empty;
			[CpSerializeField(7, "7")]
			public int delete_flg_ = 0;
			/// <summary>
			/// These last four fields have no initializer and so start at 0. Here both user id
			/// fields are int, while most sibling tables use string.
			/// </summary>
			[CpSerializeField(8, "8")]
			public long create_time_;
			[CpSerializeField(9, "9")]
			public int create_user_id_;
			[CpSerializeField(10, "10")]
			public long update_time_;
			[CpSerializeField(11, "11")]
			public int update_user_id_;

			public int MaterialId { get { return material_id_; } }
			public string Name { get { return name_; } }
			/// <summary>
			/// MaterialName and Name both read name_, as do MaterialDescription and Description
			/// with description_, so each pair always agrees.
			/// </summary>
			public string MaterialName { get { return name_; } }
			public string Description { get { return description_; } }
			public string MaterialDescription { get { return description_; } }
			public int ElementId { get { return element_id_; } }
			public int RarityId { get { return rarity_id_; } }
			public int SortWeight { get { return sort_weight_; } }
			public string ThumbPath { get { return thumb_path_; } }
			/// <summary>
			/// ThumbPass returns the same thumb_path_ as ThumbPath.
			/// </summary>
			public string ThumbPass { get { return thumb_path_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			/// <summary>
			/// ErementarKindId reads element_id_ and Rarity reads rarity_id_, so each matches
			/// ElementId or RarityId.
			/// </summary>
			public int ErementarKindId { get { return element_id_; } }
			public int Rarity { get { return rarity_id_; } }
		}

	}
}

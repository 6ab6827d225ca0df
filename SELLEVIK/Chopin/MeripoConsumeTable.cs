/*
 * Keeps the rows of one master table in memory as a list that Unity can serialize. Each row is a
 * MeripoConsumeData with eleven fields tagged by CpSerializeField indices 0 through 10 in field
 * order. AddData appends to the list made by the constructor, GetAllData returns that same list,
 * and GetMasterTableName gives "meripo_consume_m".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SELLEVIK.Chopin.Core;
namespace SELLEVIK.Chopin {
	/// <summary>
	/// マスターテーブルのテーブルデータを扱うクラス
	/// </summary>
    public class MeripoConsumeTable : CpMasterTable {

        /// <summary>
        /// データリスト
        /// </summary>
        [SerializeField]
        protected List<MeripoConsumeData> data_list;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MeripoConsumeTable() {
			// Created empty, so GetAllData on a new table yields an empty list, not null.
			data_list = new List<MeripoConsumeData>();
		}

        /// <summary>
        /// Virtual, so a subclass can return a different table name.
        /// </summary>
        public virtual string GetMasterTableName() {
            return "meripo_consume_m";
        }
		
		public List<MeripoConsumeData> GetAllData {
			// Returns the live list itself; callers that modify it modify the table.
			get { return data_list; }
		}

        public void AddData(MeripoConsumeData item) {
            // No check for null or for a repeated meripo_consume_id_; rows keep the order in which
            // they are added.
            data_list.Add(item);
        }

		/// <summary>
		/// Serializable so that Unity can store each row inside data_list.
		/// </summary>
		[System.Serializable]
		public class MeripoConsumeData {
			public MeripoConsumeData() {}

			/// <summary>
			/// The attribute's index and its string key carry the same number, running from 0
			/// without gaps.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int meripo_consume_id_ = 0;
			[CpSerializeField(1, "1")]
			public int meripo_consume_group_ = 0;
			[CpSerializeField(2, "2")]
			public int stage_ = 0;
			[CpSerializeField(3, "3")]
			public int meripo_number_ = 0;
			[CpSerializeField(4, "4")]
			public long create_time_ = 0;
			[CpSerializeField(5, "5")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(6, "6")]
			public long update_time_ = 0;
			[CpSerializeField(7, "7")]
			public string update_user_id_ = string.Empty;
			/// <summary>
			/// Unlike most sibling rows, this one also keeps a delete time and a delete user id
			/// alongside delete_flg_.
			/// </summary>
			[CpSerializeField(8, "8")]
			public long delete_time_ = 0;
			[CpSerializeField(9, "9")]
			public string delete_user_id_ = string.Empty;
			[CpSerializeField(10, "10")]
			public int delete_flg_ = 0;

			/// <summary>
			/// These properties are read-only views; the public fields can still be assigned
			/// directly.
			/// </summary>
			public int MeripoConsumeId { get { return meripo_consume_id_; } }
			public int MeripoConsumeGroup { get { return meripo_consume_group_; } }
			public int Stage { get { return stage_; } }
			public int MeripoNumber { get { return meripo_number_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			public long DeleteTime { get { return delete_time_; } }
			public string DeleteUserId { get { return delete_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

	}
}

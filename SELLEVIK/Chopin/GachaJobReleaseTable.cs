/*
 * Keeps the rows of one master table in memory as a list of job-release records, each linking a
 * job id to a quest id with audit columns. The constructor creates the empty list, AddData appends
 * to it, GetAllData returns that same list object, and GetMasterTableName gives the fixed table
 * name.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GachaJobReleaseTable : CpMasterTable
	{
		/// <summary>
		/// Created in the constructor; SerializeField lets Unity serialize this protected list.
		/// </summary>
		[SerializeField]
		protected List<GachaJobReleaseData> data_list;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public GachaJobReleaseTable() : base()
		{
			data_list = new List<GachaJobReleaseData>();
		}

		/// <summary>
		/// 全データ取得.
		/// </summary>
		/// <returns>The all data.</returns>
		public List<GachaJobReleaseData> GetAllData
		{
			// Returns the stored list, not a copy.
			get {
				return data_list;
			}
		}

		/// <summary>
		/// データ追加.
		/// </summary>
		/// <param name="item">Item.</param>
		public void AddData(GachaJobReleaseData item)
		{
			// Rows keep insertion order, and repeated ids are not rejected.
			data_list.Add(item);
		}

		/// <summary>
		/// マスターテーブル名取得.
		/// </summary>
		/// <returns>The master table name.</returns>
		public virtual string GetMasterTableName()
		{
			// A fixed literal returned on every call.
			return "gacha_job_release_m";
		}

		[CpLuaClassAttribute("GachaJobReleaseData")]
		[Serializable]
		public class GachaJobReleaseData
		{
			/// <summary>
			/// コンストラクタ.
			/// </summary>
			public GachaJobReleaseData() : base()
			{
			}

			public int GachaJobReleaseId
			{
				get {
					return gacha_job_release_id_;
				}
			}
			/// <summary>
			/// Indices run from 0 here to 7 on delete_flg_ with no gaps.
			/// </summary>
			[CpSerializeFieldAttribute(0, "0")]
			public int gacha_job_release_id_;

			public int JobId
			{
				get {
					return job_id_;
				}
			}
			/// <summary>
			/// A plain int with no lookup or check against other tables here.
			/// </summary>
			[CpSerializeFieldAttribute(1, "1")]
			public int job_id_;

			public int QuestId
			{
				get {
					return quest_id_;
				}
			}
			[CpSerializeFieldAttribute(2, "2")]
			public int quest_id_;

			public long CreateTime
			{
				get {
					return create_time_;
				}
			}
			[CpSerializeFieldAttribute(3, "3")]
			public long create_time_;

			public int CreateUserId
			{
				get {
					return create_user_id_;
				}
			}
			[CpSerializeFieldAttribute(4, "4")]
			public int create_user_id_;

			public long UpdateTime
			{
				get {
					return update_time_;
				}
			}
			[CpSerializeFieldAttribute(5, "5")]
			public long update_time_;

			public int UpdateUserId
			{
				get {
					return update_user_id_;
				}
			}
			[CpSerializeFieldAttribute(6, "6")]
			public int update_user_id_;

			public int DeleteFlg
			{
				get {
					return delete_flg_;
				}
			}
			/// <summary>
			/// This record has no delete time or delete user columns, only this flag.
			/// </summary>
			[CpSerializeFieldAttribute(7, "7")]
			public int delete_flg_;

		}
	}
}

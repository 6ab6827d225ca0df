/*
 * Stores the rows of one master table as an ordered list of records, each with nine numbered
 * fields and a read-only property for each field. The constructor starts the list empty, AddData
 * appends one record at a time, and GetAllData exposes that same list.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{


	public class UserEnhanceTable : CpMasterTable {
		/// <summary>
		/// The fields are public, so the getter-only properties do not stop direct writes, and a
		/// new record reads 0 everywhere until it is filled.
		/// </summary>
		[Serializable]
		public class UserEnhanceData {

			[CpSerializeField(0, "0")]
			public int			user_enhance_id_		= 0;
			[CpSerializeField(1, "1")]
			public int			level_					= 0;
			[CpSerializeField(2, "2")]
			public int			asset_category_id_		= 0;
			[CpSerializeField(3, "3")]
			public int			asset_num_				= 0;
			[CpSerializeField(4, "4")]
			public long			create_time_			= 0;
			[CpSerializeField(5, "5")]
			public int			create_user_id_			= 0;
			[CpSerializeField(6, "6")]
			public long			update_time_			= 0;
			[CpSerializeField(7, "7")]
			public int			update_user_id_			= 0;
			[CpSerializeField(8, "8")]
			public int			delete_flg_				= 0;

			public int UserEnhanceId { get { return user_enhance_id_; } }
			public int Level { get { return level_; } }
			public int AssetCategoryId { get { return asset_category_id_; } }
			public int AssetNum { get { return asset_num_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

		[SerializeField]
		protected List<UserEnhanceData> data_list;
		public UserEnhanceTable() : base() {
			data_list = new List<UserEnhanceData>();
		}

		public virtual string GetMasterTableName() {
			return "user_enhance_m";
		}

		public List<UserEnhanceData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// There is no check for null or for repeated ids, so the list keeps whatever order and
		/// repeats it is given.
		/// </summary>
		public void AddData( UserEnhanceData item ) {
			data_list.Add( item );
		}
	}
}

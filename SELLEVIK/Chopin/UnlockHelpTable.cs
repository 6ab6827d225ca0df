/*
 * Keeps the rows of one master table in memory as a list of plain records, whose ten fields carry
 * numbered serialization attributes and matching read-only properties. Rows go in through AddData
 * in call order and come out through GetAllData, which hands back the table's own list rather than
 * a copy. GetMasterTableName returns the fixed key that names this table.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{


	public class UnlockHelpTable : CpMasterTable {
		[Serializable]
		public class UnlockHelpData {

			/// <summary>
			/// Positions run from 0 through 9 without gaps, and each attribute repeats its position
			/// as a string.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int			unlock_help_id_		= 0;
			[CpSerializeField(1, "1")]
			public string		unlock_help_title_	= string.Empty;
			[CpSerializeField(2, "2")]
			public string		unlock_help_detail_	= string.Empty;
			[CpSerializeField(3, "3")]
			public int			device_type_		= 0;
			[CpSerializeField(4, "4")]
			public int			sort_weight_		= 0;
			[CpSerializeField(5, "5")]
			public long			create_time_		= 0;
			[CpSerializeField(6, "6")]
			public int			create_user_id_		= 0;
			[CpSerializeField(7, "7")]
			public long			update_time_		= 0;
			[CpSerializeField(8, "8")]
			public int			update_user_id_		= 0;
			[CpSerializeField(9, "9")]
			public int			delete_flg_			= 0;

			public int UnlockHelpId { get { return unlock_help_id_; } }
			public string UnlockHelpTitle { get { return unlock_help_title_; } }
			public string UnlockHelpDetail { get { return unlock_help_detail_; } }
			public int DeviceType { get { return device_type_; } }
			public int SortWeight { get { return sort_weight_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

		[SerializeField]
		protected List<UnlockHelpData> data_list;
		public UnlockHelpTable() : base() {
			data_list = new List<UnlockHelpData>();
		}

		public virtual string GetMasterTableName() {
			return "unlock_help_m";
		}

		/// <summary>
		/// Callers get the live list, so adding or removing rows through it changes the table
		/// itself.
		/// </summary>
		public List<UnlockHelpData> GetAllData {
			get { return data_list; }
		}

		public void AddData( UnlockHelpData item ) {
			data_list.Add( item );
		}
	}
}

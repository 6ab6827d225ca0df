/*
 * Stores recovery medicine master rows for the table "recovery_medicine_m". The constructor
 * creates an empty list, AddData appends rows in call order and GetAllData returns that same list,
 * so callers can read or change it. RecoveryMedicineData holds thirteen serializable fields,
 * indices 0 to 12, and exposes each one through a get-only property.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class RecoveryMedicineTable : CpMasterTable
	{
		[SerializeField]
		protected List<RecoveryMedicineData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public RecoveryMedicineTable()
		{
			data_list = new List<RecoveryMedicineData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "recovery_medicine_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<RecoveryMedicineData> GetAllData
		{
			get
			{
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(RecoveryMedicineData item)
		{
			// Neither a null item nor a repeated recovery_medicine_id_ is rejected.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class RecoveryMedicineData
		{
			[CpSerializeField(0, "0")]
			public int recovery_medicine_id_;
			/// <summary>
			/// All six string fields start as string.Empty, so a row that lacks them reads back ""
			/// instead of null.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string description_ = string.Empty;
			[CpSerializeField(3, "3")]
			public int nether_beast_type_id_;
			/// <summary>
			/// recovery_number_ and nether_beast_type_id_ are plain ints that are not range-checked
			/// here, so zero or negative values pass through unchanged.
			/// </summary>
			[CpSerializeField(4, "4")]
			public int recovery_number_;
			[CpSerializeField(5, "5")]
			public string thumb_path_ = string.Empty;
			[CpSerializeField(6, "6")]
			public long create_time_;
			/// <summary>
			/// Unlike NpcData, this row stores the create, update and delete user ids as strings,
			/// while the matching times stay long.
			/// </summary>
			[CpSerializeField(7, "7")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(8, "8")]
			public long update_time_;
			[CpSerializeField(9, "9")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(10, "10")]
			public long delete_time_;
			[CpSerializeField(11, "11")]
			public string delete_user_id_ = string.Empty;
			/// <summary>
			/// delete_flg_ is only stored, so rows marked deleted are still returned by GetAllData.
			/// </summary>
			[CpSerializeField(12, "12")]
			public int delete_flg_;

			public int RecoveryMedicineId
			{
				get
				{
					return recovery_medicine_id_;
				}
			}

			public string Name
			{
				get
				{
					return name_;
				}
			}

			public string Description
			{
				get
				{
					return description_;
				}
			}

			public int NetherBeastTypeId
			{
				get
				{
					return nether_beast_type_id_;
				}
			}

			public int RecoveryNumber
			{
				get
				{
					return recovery_number_;
				}
			}

			public string ThumbPath
			{
				get
				{
					return thumb_path_;
				}
			}

			public long CreateTime
			{
				get
				{
					return create_time_;
				}
			}

			public string CreateUserId
			{
				get
				{
					return create_user_id_;
				}
			}

			public long UpdateTime
			{
				get
				{
					return update_time_;
				}
			}

			public string UpdateUserId
			{
				get
				{
					return update_user_id_;
				}
			}

			public long DeleteTime
			{
				get
				{
					return delete_time_;
				}
			}

			public string DeleteUserId
			{
				get
				{
					return delete_user_id_;
				}
			}

			public int DeleteFlg
			{
				get
				{
					return delete_flg_;
				}
			}

		}
	}
}

/*
 * Stores status ailment group master rows as a Unity-serialized list inside a CpMasterTable
 * subclass. The constructor starts the list empty, AddData appends rows in call order, and
 * GetAllData hands out that same list, so changes made through it show up in the table. Each row
 * pairs numbered CpSerializeField fields with read-only properties, and IconPath and AilmentImage
 * both return icon_path_.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Holds one StatusAilmentGroupData row per status_ailment_group_m record; StatusAilmentData
	/// rows refer to it by status_ailment_group_id_.
	/// </summary>
	public class StatusAilmentGroupTable : CpMasterTable
	{
		/// <summary>
		/// SerializeField lets Unity serialize this list even though it is protected rather than
		/// public.
		/// </summary>
		[SerializeField]
		protected List<StatusAilmentGroupData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public StatusAilmentGroupTable()
		{
			// The list exists from construction, so AddData and GetAllData work on a fresh table
			// before any row is added.
			data_list = new List<StatusAilmentGroupData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			// The name is a fixed string, and because the method is virtual, a derived table can
			// return a different one.
			return "status_ailment_group_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<StatusAilmentGroupData> GetAllData
		{
			get
			{
				// Returns the live list rather than a copy.
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(StatusAilmentGroupData item)
		{
			// No check for a null item or a repeated group id.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class StatusAilmentGroupData
		{
			/// <summary>
			/// Indices run 0 to 12 in declaration order; keep them contiguous.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int status_ailment_group_id_;
			[CpSerializeField(1, "1")]
			public int target_type_;
			[CpSerializeField(2, "2")]
			public int target_action_type_;
			[CpSerializeField(3, "3")]
			public int system_effect_id_;
			[CpSerializeField(4, "4")]
			public int value_calculate_;
			[CpSerializeField(5, "5")]
			public int base_calculate_;
			[CpSerializeField(6, "6")]
			public int calculate_priority_;
			[CpSerializeField(7, "7")]
			public int type_;
			[CpSerializeField(8, "8")]
			public int icon_show_;
			[CpSerializeField(9, "9")]
			public string icon_path_ = string.Empty;
			[CpSerializeField(10, "10")]
			public int value_display_;
			/// <summary>
			/// Unlike most tables here, this row stores only the update user id and no create or
			/// update times.
			/// </summary>
			[CpSerializeField(11, "11")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(12, "12")]
			public int delete_flg_;
			/// <summary>
			/// Fields 13 to 20 follow delete_flg_ with the same numbering, and each integer index
			/// matches its string. A new field would take index 21 with the string "21".
			/// </summary>
			[CpSerializeField(13, "13")]
			public string status_ailment_name_ = string.Empty;
			[CpSerializeField(14, "14")]
			public string status_ailment_program_name_ = string.Empty;
			[CpSerializeField(15, "15")]
			public string discription_ = string.Empty;
			[CpSerializeField(16, "16")]
			public int status_ailment_kind_id_;
			[CpSerializeField(17, "17")]
			public int status_ailment_overlap_id_;
			[CpSerializeField(18, "18")]
			public long create_time_;
			[CpSerializeField(19, "19")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(20, "20")]
			public long update_time_;

			/// <summary>
			/// Each property only returns its backing field, so properties cannot change a row, but
			/// the public fields can still be written directly.
			/// </summary>
			public int StatusAilmentGroupId
			{
				get
				{
					return status_ailment_group_id_;
				}
			}

			public int TargetType
			{
				get
				{
					return target_type_;
				}
			}

			public int TargetActionType
			{
				get
				{
					return target_action_type_;
				}
			}

			public int SystemEffectId
			{
				get
				{
					return system_effect_id_;
				}
			}

			public int ValueCalculate
			{
				get
				{
					return value_calculate_;
				}
			}

			public int BaseCalculate
			{
				get
				{
					return base_calculate_;
				}
			}

			public int CalculatePriority
			{
				get
				{
					return calculate_priority_;
				}
			}

			public int Type
			{
				get
				{
					return type_;
				}
			}

			public int IconShow
			{
				get
				{
					return icon_show_;
				}
			}

			public string IconPath
			{
				get
				{
					return icon_path_;
				}
			}

			public int ValueDisplay
			{
				get
				{
					return value_display_;
				}
			}

			public string UpdateUserId
			{
				get
				{
					return update_user_id_;
				}
			}

			public int DeleteFlg
			{
				get
				{
					return delete_flg_;
				}
			}

			/// <summary>
			/// These one-line properties wrap fields 13 to 20 in the same read-only way as the
			/// longer ones above.
			/// </summary>
			public string StatusAilmentName { get { return status_ailment_name_; } }
			public string StatusAilmentProgramName { get { return status_ailment_program_name_; } }
			public string Discription { get { return discription_; } }
			public int StatusAilmentKindId { get { return status_ailment_kind_id_; } }
			public int StatusAilmentOverlapId { get { return status_ailment_overlap_id_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			/// <summary>
			/// AilmentImage and IconPath read the same field, so they always give the same string.
			/// </summary>
			public string AilmentImage { get { return icon_path_; } }
		}
	}
}

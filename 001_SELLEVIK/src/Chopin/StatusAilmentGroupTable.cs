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
		[SerializeField]
		protected List<StatusAilmentGroupData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public StatusAilmentGroupTable()
		{
			data_list = new List<StatusAilmentGroupData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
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

		}
	}
}

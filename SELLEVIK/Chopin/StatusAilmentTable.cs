/*
 * Holds the "status_ailment_m" master rows. The constructor makes an empty list, AddData appends
 * StatusAilmentData rows in call order, and GetAllData returns that same list. Each row has
 * twenty-three serializable fields, indices 0 to 22, exposed through get-only properties, some of
 * which read the same field under two names.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class StatusAilmentTable : CpMasterTable
	{
		[SerializeField]
		protected List<StatusAilmentData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public StatusAilmentTable()
		{
			data_list = new List<StatusAilmentData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "status_ailment_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<StatusAilmentData> GetAllData
		{
			get
			{
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(StatusAilmentData item)
		{
			// Appends with no check for a null item or for a repeated status_ailment_id_.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class StatusAilmentData
		{
			[CpSerializeField(0, "0")]
			public int status_ailment_id_;
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public int status_ailment_group_id_;
			[CpSerializeField(3, "3")]
			public string description_ = string.Empty;
			/// <summary>
			/// Value, time and count are each stored as a min, a max and a group id. Nothing here
			/// checks that the min is not above the max, so a row with value_min_ 5 and value_max_
			/// 2 is kept as given.
			/// </summary>
			[CpSerializeField(4, "4")]
			public double value_min_;
			[CpSerializeField(5, "5")]
			public double value_max_;
			[CpSerializeField(6, "6")]
			public int value_rise_group_;
			[CpSerializeField(7, "7")]
			public double time_min_;
			[CpSerializeField(8, "8")]
			public double time_max_;
			[CpSerializeField(9, "9")]
			public int time_rise_group_;
			/// <summary>
			/// count_min_ and count_max_ are ints, while the value and time bounds are doubles.
			/// </summary>
			[CpSerializeField(10, "10")]
			public int count_min_;
			[CpSerializeField(11, "11")]
			public int count_max_;
			[CpSerializeField(12, "12")]
			public int count_rise_group_;
			[CpSerializeField(13, "13")]
			public int overlap_calculate_;
			[CpSerializeField(14, "14")]
			public int extra_flg_;
			/// <summary>
			/// Unlike in the other tables, delete_flg_ sits at index 15 in the middle of the row;
			/// the indices still follow declaration order.
			/// </summary>
			[CpSerializeField(15, "15")]
			public int delete_flg_;
			/// <summary>
			/// status_ailment_count_ is a float, although count_min_ and count_max_ are ints.
			/// </summary>
			[CpSerializeField(16, "16")]
			public float status_ailment_count_;
			[CpSerializeField(17, "17")]
			public int status_ailment_time_;
			/// <summary>
			/// The string fields, lua_path_ailment_ included, start as string.Empty, so unset
			/// values read "" rather than null.
			/// </summary>
			[CpSerializeField(18, "18")]
			public string lua_path_ailment_ = string.Empty;
			[CpSerializeField(19, "19")]
			public long create_time_;
			[CpSerializeField(20, "20")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(21, "21")]
			public long update_time_;
			[CpSerializeField(22, "22")]
			public string update_user_id_ = string.Empty;

			public int StatusAilmentId
			{
				get
				{
					return status_ailment_id_;
				}
			}

			public string Name
			{
				get
				{
					return name_;
				}
			}

			public int StatusAilmentGroupId
			{
				get
				{
					return status_ailment_group_id_;
				}
			}

			public string Description
			{
				get
				{
					return description_;
				}
			}

			public double ValueMin
			{
				get
				{
					return value_min_;
				}
			}

			public double ValueMax
			{
				get
				{
					return value_max_;
				}
			}

			public int ValueRiseGroup
			{
				get
				{
					return value_rise_group_;
				}
			}

			public double TimeMin
			{
				get
				{
					return time_min_;
				}
			}

			public double TimeMax
			{
				get
				{
					return time_max_;
				}
			}

			public int TimeRiseGroup
			{
				get
				{
					return time_rise_group_;
				}
			}

			public int CountMin
			{
				get
				{
					return count_min_;
				}
			}

			public int CountMax
			{
				get
				{
					return count_max_;
				}
			}

			public int CountRiseGroup
			{
				get
				{
					return count_rise_group_;
				}
			}

			public int OverlapCalculate
			{
				get
				{
					return overlap_calculate_;
				}
			}

			public int ExtraFlg
			{
				get
				{
					return extra_flg_;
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
			/// The properties from here on use the one-line getter form and behave the same as the
			/// longer ones above.
			/// </summary>
			public float StatusAilmentCount { get { return status_ailment_count_; } }
			public int StatusAilmentTime { get { return status_ailment_time_; } }
			public string LuaPathAilment { get { return lua_path_ailment_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			/// <summary>
			/// StatusAilmentName returns the same name_ field as Name, and Discription returns the
			/// same description_ as Description, so either name of each pair reads identical data.
			/// </summary>
			public string StatusAilmentName { get { return name_; } }
			public string Discription { get { return description_; } }
		}
	}
}

/*
 * Keeps the raid detail master rows under the table name "raid_detail_m", in one list that AddData
 * appends to and GetAllData exposes by reference. Each RaidDetailData row is a serializable record
 * of thirteen fields indexed 0 to 12, with one read-only property per field.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class RaidDetailTable : CpMasterTable
	{
		[SerializeField]
		protected List<RaidDetailData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public RaidDetailTable()
		{
			data_list = new List<RaidDetailData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "raid_detail_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<RaidDetailData> GetAllData
		{
			get
			{
				// Callers get the stored list, not a copy.
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(RaidDetailData item)
		{
			// Appends without checking raid_detail_id_, so two rows with the same id both stay in
			// the list, in call order.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class RaidDetailData
		{
			[CpSerializeField(0, "0")]
			public int raid_detail_id_;
			[CpSerializeField(1, "1")]
			public int raid_id_;
			[CpSerializeField(2, "2")]
			public int arrival_world_dungeon_id_;
			[CpSerializeField(3, "3")]
			public int arrival_limit_cnt_;
			[CpSerializeField(4, "4")]
			public int arrival_limit_time_;
			/// <summary>
			/// arrival_probability_ is a float while arrival_max_probability_ is an int, and this
			/// class neither scales them nor compares one with the other.
			/// </summary>
			[CpSerializeField(5, "5")]
			public float arrival_probability_;
			[CpSerializeField(6, "6")]
			public int arrival_max_probability_;
			[CpSerializeField(7, "7")]
			public int world_area_id_;
			[CpSerializeField(8, "8")]
			public int world_dungeon_id_;
			/// <summary>
			/// The open and close times are plain longs, and nothing here checks that
			/// open_date_time_ is at or before close_date_time_.
			/// </summary>
			[CpSerializeField(9, "9")]
			public long open_date_time_;
			[CpSerializeField(10, "10")]
			public long close_date_time_;
			/// <summary>
			/// banner_name_ defaults to string.Empty, so an unset row gives "" rather than null.
			/// </summary>
			[CpSerializeField(11, "11")]
			public string banner_name_ = string.Empty;
			[CpSerializeField(12, "12")]
			public int delete_flg_;

			public int RaidDetailId
			{
				get
				{
					return raid_detail_id_;
				}
			}

			public int RaidId
			{
				get
				{
					return raid_id_;
				}
			}

			public int ArrivalWorldDungeonId
			{
				get
				{
					return arrival_world_dungeon_id_;
				}
			}

			public int ArrivalLimitCnt
			{
				get
				{
					return arrival_limit_cnt_;
				}
			}

			public int ArrivalLimitTime
			{
				get
				{
					return arrival_limit_time_;
				}
			}

			public float ArrivalProbability
			{
				get
				{
					return arrival_probability_;
				}
			}

			public int ArrivalMaxProbability
			{
				get
				{
					return arrival_max_probability_;
				}
			}

			public int WorldAreaId
			{
				get
				{
					return world_area_id_;
				}
			}

			public int WorldDungeonId
			{
				get
				{
					return world_dungeon_id_;
				}
			}

			public long OpenDateTime
			{
				get
				{
					return open_date_time_;
				}
			}

			public long CloseDateTime
			{
				get
				{
					return close_date_time_;
				}
			}

			public string BannerName
			{
				get
				{
					return banner_name_;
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

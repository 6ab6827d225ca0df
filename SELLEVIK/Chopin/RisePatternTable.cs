/*
 * Keeps the "rise_pattern_m" master rows in one list that AddData appends to and GetAllData
 * returns by reference. Each RisePatternData row has six serializable fields, indices 0 to 5, that
 * are read through get-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class RisePatternTable : CpMasterTable
	{
		[SerializeField]
		protected List<RisePatternData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public RisePatternTable()
		{
			data_list = new List<RisePatternData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "rise_pattern_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<RisePatternData> GetAllData
		{
			get
			{
				// Returns the stored list itself, so changes made through it change the table.
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(RisePatternData item)
		{
			// No check is made for a repeated rise_pattern_id_.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class RisePatternData
		{
			[CpSerializeField(0, "0")]
			public int rise_pattern_id_;
			[CpSerializeField(1, "1")]
			public int rise_group_;
			[CpSerializeField(2, "2")]
			public int point_level_;
			[CpSerializeField(3, "3")]
			public int easing_type_;
			/// <summary>
			/// param_rate_ is a double, the only floating-point field in the row, and nothing here
			/// limits its range.
			/// </summary>
			[CpSerializeField(4, "4")]
			public double param_rate_;
			[CpSerializeField(5, "5")]
			public int delete_flg_;

			public int RisePatternId
			{
				get
				{
					return rise_pattern_id_;
				}
			}

			public int RiseGroup
			{
				get
				{
					return rise_group_;
				}
			}

			public int PointLevel
			{
				get
				{
					return point_level_;
				}
			}

			public int EasingType
			{
				get
				{
					return easing_type_;
				}
			}

			public double ParamRate
			{
				get
				{
					return param_rate_;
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

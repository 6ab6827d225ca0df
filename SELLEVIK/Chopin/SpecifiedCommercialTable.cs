/*
 * Keeps the "specified_commercial_m" master rows in one list. AddData appends in call order, and
 * GetAllData returns the list itself, so callers see the stored rows and can change them. Each
 * SpecifiedCommercialData row has nine serializable fields, indices 0 to 8, that are read through
 * get-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class SpecifiedCommercialTable : CpMasterTable
	{
		[SerializeField]
		protected List<SpecifiedCommercialData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public SpecifiedCommercialTable()
		{
			data_list = new List<SpecifiedCommercialData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "specified_commercial_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<SpecifiedCommercialData> GetAllData
		{
			get
			{
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(SpecifiedCommercialData item)
		{
			// There is no check for a null item or for a repeated specified_commercial_id_.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class SpecifiedCommercialData
		{
			[CpSerializeField(0, "0")]
			public int specified_commercial_id_;
			/// <summary>
			/// The title and detail default to string.Empty, so an unset row returns "" rather than
			/// null.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string specified_commercial_title_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string specified_commercial_detail_ = string.Empty;
			/// <summary>
			/// device_type_ is a plain int, and no row is chosen or filtered by it in this class.
			/// </summary>
			[CpSerializeField(3, "3")]
			public int device_type_;
			[CpSerializeField(4, "4")]
			public long create_time_;
			/// <summary>
			/// User ids are ints here, and as in ScoutMessageData there is no delete time or delete
			/// user column.
			/// </summary>
			[CpSerializeField(5, "5")]
			public int create_user_id_;
			[CpSerializeField(6, "6")]
			public long update_time_;
			[CpSerializeField(7, "7")]
			public int update_user_id_;
			[CpSerializeField(8, "8")]
			public int delete_flg_;

			public int SpecifiedCommercialId
			{
				get
				{
					return specified_commercial_id_;
				}
			}

			public string SpecifiedCommercialTitle
			{
				get
				{
					return specified_commercial_title_;
				}
			}

			public string SpecifiedCommercialDetail
			{
				get
				{
					return specified_commercial_detail_;
				}
			}

			public int DeviceType
			{
				get
				{
					return device_type_;
				}
			}

			public long CreateTime
			{
				get
				{
					return create_time_;
				}
			}

			public int CreateUserId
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

			public int UpdateUserId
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

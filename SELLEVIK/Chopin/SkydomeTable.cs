/*
 * Stores the "skydome_m" master rows in a list that the constructor creates empty, AddData extends
 * and GetAllData returns by reference. Each SkydomeData row has nine serializable fields, indices
 * 0 to 8, that are read through get-only properties.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class SkydomeTable : CpMasterTable
	{
		[SerializeField]
		protected List<SkydomeData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public SkydomeTable()
		{
			data_list = new List<SkydomeData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "skydome_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<SkydomeData> GetAllData
		{
			get
			{
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(SkydomeData item)
		{
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class SkydomeData
		{
			/// <summary>
			/// The key column here is asset_id_ rather than an id named after the table, and
			/// nothing prevents two rows from sharing it.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int asset_id_;
			/// <summary>
			/// asset_bundle_name_ and prefab_name_ start as string.Empty, so a row without them
			/// returns "" and not null.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string asset_bundle_name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public string prefab_name_ = string.Empty;
			/// <summary>
			/// asset_bundle_version_ is stored as an int and is never compared or changed here.
			/// </summary>
			[CpSerializeField(3, "3")]
			public int asset_bundle_version_;
			[CpSerializeField(4, "4")]
			public long create_time_;
			/// <summary>
			/// User ids in this row are strings, and there is no delete time or delete user column.
			/// </summary>
			[CpSerializeField(5, "5")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(6, "6")]
			public long update_time_;
			[CpSerializeField(7, "7")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(8, "8")]
			public int delete_flg_;

			public int AssetId
			{
				get
				{
					return asset_id_;
				}
			}

			public string AssetBundleName
			{
				get
				{
					return asset_bundle_name_;
				}
			}

			public string PrefabName
			{
				get
				{
					return prefab_name_;
				}
			}

			public int AssetBundleVersion
			{
				get
				{
					return asset_bundle_version_;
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

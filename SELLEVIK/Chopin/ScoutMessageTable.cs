/*
 * Holds the "scout_message_m" master rows. The constructor makes an empty list, AddData appends
 * ScoutMessageData rows in call order, and GetAllData returns that list itself. Each row is a
 * serializable record of twelve fields, indices 0 to 11, with one read-only property per field.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class ScoutMessageTable : CpMasterTable
	{
		[SerializeField]
		protected List<ScoutMessageData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public ScoutMessageTable()
		{
			data_list = new List<ScoutMessageData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			return "scout_message_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<ScoutMessageData> GetAllData
		{
			get
			{
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(ScoutMessageData item)
		{
			// Both duplicate rows and null items are accepted.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class ScoutMessageData
		{
			[CpSerializeField(0, "0")]
			public int scout_message_id_;
			/// <summary>
			/// os_type_ and scout_type_ are plain ints, and no row is filtered by them here, so
			/// every row stays in the list whatever its values.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int os_type_;
			[CpSerializeField(2, "2")]
			public int scout_type_;
			/// <summary>
			/// The four string fields default to string.Empty, so an unset link_url_ or
			/// img_url_4_fb_ reads "" rather than null, and nothing here checks that a URL is well
			/// formed.
			/// </summary>
			[CpSerializeField(3, "3")]
			public string title_ = string.Empty;
			[CpSerializeField(4, "4")]
			public string description_ = string.Empty;
			[CpSerializeField(5, "5")]
			public string link_url_ = string.Empty;
			[CpSerializeField(6, "6")]
			public string img_url_4_fb_ = string.Empty;
			/// <summary>
			/// This row has create and update columns but no delete time or delete user id; it has
			/// only delete_flg_.
			/// </summary>
			[CpSerializeField(7, "7")]
			public long create_time_;
			[CpSerializeField(8, "8")]
			public int create_user_id_;
			[CpSerializeField(9, "9")]
			public long update_time_;
			[CpSerializeField(10, "10")]
			public int update_user_id_;
			[CpSerializeField(11, "11")]
			public int delete_flg_;

			public int ScoutMessageId
			{
				get
				{
					return scout_message_id_;
				}
			}

			public int OsType
			{
				get
				{
					return os_type_;
				}
			}

			public int ScoutType
			{
				get
				{
					return scout_type_;
				}
			}

			public string Title
			{
				get
				{
					return title_;
				}
			}

			public string Description
			{
				get
				{
					return description_;
				}
			}

			public string LinkUrl
			{
				get
				{
					return link_url_;
				}
			}

			public string ImgUrl4Fb
			{
				get
				{
					return img_url_4_fb_;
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

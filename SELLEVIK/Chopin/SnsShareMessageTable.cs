/*
 * Holds SNS share message master rows in a serializable list and exposes each field through a
 * read-only property. Rows are appended through AddData, and GetAllData hands out the list itself
 * rather than a copy, so changes callers make to it reach the table. Each row field carries a
 * numbered CpSerializeField attribute, and the row class is registered for Lua under its own name.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{

	public class SnsShareMessageTable : CpMasterTable
	{

		[SerializeField]
		protected List<SnsShareMessageData> data_list;

		public SnsShareMessageTable()
		{
			data_list = new List<SnsShareMessageData>();
		}

		public virtual string GetMasterTableName()
		{
			return "sns_share_message_m";
		}

		public List<SnsShareMessageData> GetAllData{ get{ return this.data_list; }
		}

		public void AddData(SnsShareMessageData item)
		{
			this.data_list.Add(item);
		}

		[System.Serializable]
		[CpLuaClass("SnsShareMessageData")]
		public class SnsShareMessageData
		{


			[CpSerializeField(0, "0")]
			public int sns_share_message_id_;


			[CpSerializeField(1, "1")]
			public int os_type_;


			[CpSerializeField(2, "2")]
			public int sns_type_;


			/// <summary>
			/// String fields start as empty strings, so a row with none assigned reads as empty,
			/// not null.
			/// </summary>
			[CpSerializeField(3, "3")]
			public string title_ = string.Empty;


			[CpSerializeField(4, "4")]
			public string description_ = string.Empty;


			[CpSerializeField(5, "5")]
			public string link_url_ = string.Empty;


			[CpSerializeField(6, "6")]
			public string img_url_4_fb_ = string.Empty;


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

			/// <summary>
			/// The properties only read the public fields; any write has to go to the underscore
			/// fields directly.
			/// </summary>
			public int SnsShareMessageId { get { return this.sns_share_message_id_; }
			}
			public int OsType { get { return this.os_type_; }
			}
			public int SnsType { get { return this.sns_type_; }
			}
			public string Title { get { return this.title_; }
			}
			public string Description { get { return this.description_; }
			}
			public string LinkUrl { get { return this.link_url_; }
			}
			public string ImgUrl4Fb { get { return this.img_url_4_fb_; }
			}
			public long CreateTime { get { return this.create_time_; }
			}
			public int CreateUserId { get { return this.create_user_id_; }
			}
			public long UpdateTime { get { return this.update_time_; }
			}
			public int UpdateUserId { get { return this.update_user_id_; }
			}
			public int DeleteFlg { get { return this.delete_flg_; }
			}
		}
	}

}

/*
 * Stores GachaTicketData rows: name, description, rarity and ticket type, open and close times, a
 * thumbnail path, a display order, and creation, update and deletion stamps with user ids. AddData
 * appends rows in call order and GetAllData returns that same list, so list order is insertion
 * order, not display_order_. Neither the open window nor the delete fields are checked here.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class GachaTicketTable : CpMasterTable
	{
		[System.Serializable]
		public class GachaTicketData
		{
			/// <summary>
			/// Tags run 0 through 15 in declaration order, with the number repeated as text; keep
			/// both in step when adding a column.
			/// </summary>
			[CpSerializeField( 0, "0" )] public int gacha_ticket_id_ = 0;
			public int GachaTicketId { get { return gacha_ticket_id_; } }

			[CpSerializeField( 1, "1" )] public string name_ = string.Empty;
			public string Name { get { return name_; } }

			[CpSerializeField( 2, "2" )] public string description_ = string.Empty;
			public string Description { get { return description_; } }

			[CpSerializeField( 3, "3" )] public int rarity_id_ = 0;
			public int RarityId { get { return rarity_id_; } }

			[CpSerializeField( 4, "4" )] public int ticket_type_ = 0;
			public int TicketType { get { return ticket_type_; } }

			[CpSerializeField( 5, "5" )] public long open_date_time_ = 0;
			public long OpenDateTime { get { return open_date_time_; } }

			[CpSerializeField( 6, "6" )] public long close_date_time_ = 0;
			public long CloseDateTime { get { return close_date_time_; } }

			[CpSerializeField( 7, "7" )] public string thumb_path_ = string.Empty;
			public string ThumbPath { get { return thumb_path_; } }

			/// <summary>
			/// An int the table never sorts on; sorting GetAllData's result in place would reorder
			/// the table itself, since it is the live list.
			/// </summary>
			[CpSerializeField( 8, "8" )] public int display_order_ = 0;
			public int DisplayOrder { get { return display_order_; } }

			[CpSerializeField( 9, "9" )] public long create_time_ = 0;
			public long CreateTime { get { return create_time_; } }

			[CpSerializeField( 10, "10" )] public string create_user_id_ = string.Empty;
			public string CreateUserId { get { return create_user_id_; } }

			[CpSerializeField( 11, "11" )] public long update_time_ = 0;
			public long UpdateTime { get { return update_time_; } }

			[CpSerializeField( 12, "12" )] public string update_user_id_ = string.Empty;
			public string UpdateUserId { get { return update_user_id_; } }

			/// <summary>
			/// Deletion has its own time and user id in addition to delete_flg_; the three fields
			/// are independent, and nothing here keeps them consistent.
			/// </summary>
			[CpSerializeField( 13, "13" )] public long delete_time_ = 0;
			public long DeleteTime { get { return delete_time_; } }

			[CpSerializeField( 14, "14" )] public string delete_user_id_ = string.Empty;
			public string DeleteUserId { get { return delete_user_id_; } }

			[CpSerializeField( 15, "15" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<GachaTicketData> data_list;
		public GachaTicketTable()
		{
			data_list = new System.Collections.Generic.List<GachaTicketData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "gacha_ticket_m";
		}
		
		public System.Collections.Generic.List<GachaTicketData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( GachaTicketData item )
		{
			data_list.Add( item );
		}
	}
}

/*
 * Keeps FundsSettlementData rows, each a title and detail text, a device type, creation and update
 * times with user ids, and a delete flag. AddData appends rows to data_list, and GetAllData
 * returns that list unchanged, including rows with the delete flag set. Apart from names, its
 * shape matches GmpolicyTable field for field.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FundsSettlementTable : CpMasterTable
	{
		[System.Serializable]
		public class FundsSettlementData
		{
			[CpSerializeField( 0, "0" )] public int funds_settlement_id_ = 0;
			public int FundsSettlementId { get { return funds_settlement_id_; } }

			[CpSerializeField( 1, "1" )] public string funds_settlement_title_ = string.Empty;
			public string FundsSettlementTitle { get { return funds_settlement_title_; } }

			[CpSerializeField( 2, "2" )] public string funds_settlement_detail_ = string.Empty;
			public string FundsSettlementDetail { get { return funds_settlement_detail_; } }

			[CpSerializeField( 3, "3" )] public int device_type_ = 0;
			public int DeviceType { get { return device_type_; } }

			/// <summary>
			/// Times are longs and user ids are ints here; FusionEventTable and GachaTicketTable
			/// store their user ids as strings, so the same column name does not carry the same
			/// type across tables.
			/// </summary>
			[CpSerializeField( 4, "4" )] public long create_time_ = 0;
			public long CreateTime { get { return create_time_; } }

			[CpSerializeField( 5, "5" )] public int create_user_id_ = 0;
			public int CreateUserId { get { return create_user_id_; } }

			[CpSerializeField( 6, "6" )] public long update_time_ = 0;
			public long UpdateTime { get { return update_time_; } }

			[CpSerializeField( 7, "7" )] public int update_user_id_ = 0;
			public int UpdateUserId { get { return update_user_id_; } }

			[CpSerializeField( 8, "8" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FundsSettlementData> data_list;
		public FundsSettlementTable()
		{
			data_list = new System.Collections.Generic.List<FundsSettlementData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "funds_settlement_m";
		}
		
		public System.Collections.Generic.List<FundsSettlementData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FundsSettlementData item )
		{
			data_list.Add( item );
		}
	}
}

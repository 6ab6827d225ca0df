/*
 * Holds the per-event gacha discount master as a list of rows. Each row links a gacha event, gacha
 * and theme to a discount way, an execute count and a price after discount, with a description and
 * audit fields. AddData appends in call order, GetAllData exposes that same list, and
 * GetMasterTableName returns gacha_event_discount_m.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	///  ガチャイベント毎割引情報マスター
	/// </summary>
	public class GachaEventDiscountTable : CpMasterTable
	{
		/// <summary>
		///  ガチャイベント毎割引情報情報
		/// </summary>
		[CpLuaClass("GachaEventDiscountData")]
		[Serializable]
		public class GachaEventDiscountData
		{
			[CpSerializeField(0, "0")]
			public int gacha_event_discount_id_ = default;
			[CpSerializeField(1, "1")]
			public int gacha_event_id_ = default;
			[CpSerializeField(2, "2")]
			public int gacha_id_ = default;
			[CpSerializeField(3, "3")]
			public int gacha_theme_id_ = default;
			[CpSerializeField(4, "4")]
			public string description_ = string.Empty;
			/// <summary>
			/// A bare int code. This class neither interprets it nor relates it to
			/// price_after_discount_, so its meaning lies with whatever reads the row.
			/// </summary>
			[CpSerializeField(5, "5")]
			public int discount_way_ = default;
			[CpSerializeField(6, "6")]
			public int execute_times_ = default;
			/// <summary>
			/// The final price is stored directly rather than derived. The row holds no base price,
			/// so nothing here computes or checks this value.
			/// </summary>
			[CpSerializeField(7, "7")]
			public int price_after_discount_ = default;
			[CpSerializeField(8, "8")]
			public long create_time_ = default;
			[CpSerializeField(9, "9")]
			public int create_user_id_ = default;
			[CpSerializeField(10, "10")]
			public long update_time_ = default;
			[CpSerializeField(11, "11")]
			public int update_user_id_ = default;
			[CpSerializeField(12, "12")]
			public int delete_flg_ = default;

			public int GachaEventDiscountId { get { return gacha_event_discount_id_; } }
			public int GachaEventId { get { return gacha_event_id_; } }
			public int GachaId { get { return gacha_id_; } }
			public int GachaThemeId { get { return gacha_theme_id_; } }
			public string Description { get { return description_; } }
			public int DiscountWay { get { return discount_way_; } }
			public int ExecuteTimes { get { return execute_times_; } }
			public int PriceAfterDiscount { get { return price_after_discount_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}
		[SerializeField]
		protected List<GachaEventDiscountData> data_list = new List<GachaEventDiscountData>();
		public virtual string GetMasterTableName() { return "gacha_event_discount_m"; }
		public List<GachaEventDiscountData> GetAllData { get { return data_list; } }
		public void AddData(GachaEventDiscountData item) { data_list.Add(item); }
	}
}

using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin	{
	/// <summary>
	/// 装備属性マスター
	///
	/// <para>装備の属性に関わるマスターデータクラスです。</para>
	///
	///  @note 車輪の翼用マスターです
	///
	/// </summary>
	public class EquipmentElementTable : CpMasterTable {

		/// <summary>
		/// Rows come from Unity serialization of this list in the order they were stored.
		/// </summary>
		[SerializeField]
		protected List<EquipmentElementData> data_list;

		/// <summary>
		/// The list starts empty so that reading a table with no rows never meets null.
		/// </summary>
		public EquipmentElementTable()
		{
			data_list = new List<EquipmentElementData>();
		}

		/// <summary>
		/// The returned name is the lookup key for this table.
		/// </summary>
		public virtual string GetMasterTableName()
		{
			return "equipment_element_m";
		}

		/// <summary>
		/// Hands out the list itself; edits made through it affect every user of the table.
		/// </summary>
		public List<EquipmentElementData> GetAllData
		{
			get { return data_list; }
		}

		/// <summary>
		/// No check for a duplicate element id, or for rows repeated within one group.
		/// </summary>
		public void AddData(EquipmentElementData item)
		{
			data_list.Add(item);
		}

		//------------------------------------------------------------
		// データクラス定義
		//------------------------------------------------------------
		/// <summary>
		/// 属性データマスター.
		/// </summary>
		[Serializable]
		public class EquipmentElementData
		{
			/// <summary>
			/// 属性データID. <p>
			[CpSerializeField(0, "0")]
			public int equipment_element_id_;
			/// <summary>
			/// 属性グループ. <p>
			[CpSerializeField(1, "1")]
			public int equipment_element_group_;
			/// <summary>
			/// 属性ID. <p>
			[CpSerializeField(2, "2")]
			public int element_id_;
			/// <summary>
			/// 装備設定文  属性3の文を表示  「ステータス1以上ステータスを持つレリックにつきレアリティを+3」. <p>
			[CpSerializeField(3, "3")]
			public string description_ = string.Empty;
			/// <summary>
			/// Min炎. <p>
			[CpSerializeField(4, "4")]
			public int min_fire_;
			/// <summary>
			/// Min氷. <p>
			[CpSerializeField(5, "5")]
			public int min_ice_;
			/// <summary>
			/// Min風. <p>
			[CpSerializeField(6, "6")]
			public int min_wind_;
			/// <summary>
			/// Min雷. <p>
			[CpSerializeField(7, "7")]
			public int min_thunder_;
			/// <summary>
			/// Min光. <p>
			[CpSerializeField(8, "8")]
			public int min_light_;
			/// <summary>
			/// Min闇. <p>
			[CpSerializeField(9, "9")]
			public int min_dark_;
			/// <summary>
			/// Max炎. <p>
			[CpSerializeField(10, "10")]
			public int max_fire_;
			/// <summary>
			/// Max氷. <p>
			[CpSerializeField(11, "11")]
			public int max_ice_;
			/// <summary>
			/// Max風. <p>
			[CpSerializeField(12, "12")]
			public int max_wind_;
			/// <summary>
			/// Max雷. <p>
			[CpSerializeField(13, "13")]
			public int max_thunder_;
			/// <summary>
			/// Max光. <p>
			[CpSerializeField(14, "14")]
			public int max_light_;
			/// <summary>
			/// Max闇. <p>
			[CpSerializeField(15, "15")]
			public int max_dark_;
			/// <summary>
			/// 削除フラグ. <p>
			[CpSerializeField(16, "16")]
			public int delete_flg_;

			public int  EquipmentElementId {get{return equipment_element_id_;}}
			public int  EquipmentElementGroup {get{return equipment_element_group_;}}
			/// <summary>
			/// The element id presumably uses the same numbering as the enemy element ids, 0 for
			/// none and 1 to 6 for fire to dark.
			/// </summary>
			public int  ElementId {get{return element_id_;}}
			public string  Description {get{return description_;}}
			/// <summary>
			/// Each element has a min and a max pair; nothing here enforces min less than or equal
			/// to max.
			/// </summary>
			public int  MinFire {get{return min_fire_;}}
			public int  MinIce {get{return min_ice_;}}
			public int  MinWind {get{return min_wind_;}}
			public int  MinThunder {get{return min_thunder_;}}
			public int  MinLight {get{return min_light_;}}
			public int  MinDark {get{return min_dark_;}}
			public int  MaxFire {get{return max_fire_;}}
			public int  MaxIce {get{return max_ice_;}}
			public int  MaxWind {get{return max_wind_;}}
			public int  MaxThunder {get{return max_thunder_;}}
			public int  MaxLight {get{return max_light_;}}
			public int  MaxDark {get{return max_dark_;}}
			public int  DeleteFlg {get{return delete_flg_;}}
		}
	}
} // namespace SELLEVIK.Chopin

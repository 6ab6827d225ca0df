/*
 * Holds the rows of the master table named "equipment_limitbreak_m" in memory as a list of
 * EquipmentLimitbreakData records. Rows enter only through AddData, in call order, and are read
 * back through GetAllData. Each record is a flat set of int fields, each tagged with
 * CpSerializeField and exposed through a getter-only property. Nothing in the class looks rows up,
 * sorts them or checks them.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	public class EquipmentLimitbreakTable : CpMasterTable
	{
		/// <summary>
		/// Marked for Unity serialization even though it is protected; the constructor gives it an
		/// empty list, so reads and appends work before any row is added.
		/// </summary>
		[SerializeField]
		protected List<EquipmentLimitbreakData> data_list;
		
		public EquipmentLimitbreakTable() : base()
		{
			data_list = new List<EquipmentLimitbreakData>();
		}
		
		/// <summary>
		/// Returns a fixed name and reads no instance state, so every instance gives the same
		/// answer; being virtual, a subclass may override it.
		/// </summary>
		public virtual string GetMasterTableName()
		{
			return "equipment_limitbreak_m";
		}
		
		/// <summary>
		/// Returns the backing list itself, not a copy, so a caller that adds, removes or reorders
		/// items changes the table; a table with no rows yields the empty list made in the
		/// constructor.
		/// </summary>
		public List<EquipmentLimitbreakData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Appends with no check, so duplicate ids and null items are kept as given, and list order
		/// is the order of the calls.
		/// </summary>
		public void AddData(EquipmentLimitbreakData item) { 
			data_list.Add(item);
		}
	
		[System.Serializable]
		public class EquipmentLimitbreakData
		{
			
			/// <summary>
			/// Field indices run from 0 to 20 in declaration order with no gap, and each index is
			/// repeated as a string in the second argument.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int equipment_limitbreak_id_ = 0;
			public int EquipmentLimitbreakId                     { get { return equipment_limitbreak_id_; } }

			
			[CpSerializeField(1, "1")]
			public int rarity_id_ = 0;
			public int RarityId                     { get { return rarity_id_; } }

			
			[CpSerializeField(2, "2")]
			public int element_id_ = 0;
			public int ElementId                     { get { return element_id_; } }

			
			[CpSerializeField(3, "3")]
			public int rank_ = 0;
			public int Rank                     { get { return rank_; } }

			
			[CpSerializeField(4, "4")]
			public int need_point_ = 0;
			public int NeedPoint                     { get { return need_point_; } }

			
			/// <summary>
			/// Five asset slots follow, each a triple of category id, id and number; slot k starts
			/// at index 5 + 3 × (k − 1), so slot 4 starts at 14 and slot 5 ends at 19. A field that
			/// is never assigned keeps its default of 0.
			/// </summary>
			[CpSerializeField(5, "5")]
			public int asset_category_id1_ = 0;
			public int AssetCategoryId1                     { get { return asset_category_id1_; } }

			
			[CpSerializeField(6, "6")]
			public int asset_id1_ = 0;
			public int AssetId1                     { get { return asset_id1_; } }

			
			[CpSerializeField(7, "7")]
			public int asset_number1_ = 0;
			public int AssetNumber1                     { get { return asset_number1_; } }

			
			[CpSerializeField(8, "8")]
			public int asset_category_id2_ = 0;
			public int AssetCategoryId2                     { get { return asset_category_id2_; } }

			
			[CpSerializeField(9, "9")]
			public int asset_id2_ = 0;
			public int AssetId2                     { get { return asset_id2_; } }

			
			[CpSerializeField(10, "10")]
			public int asset_number2_ = 0;
			public int AssetNumber2                     { get { return asset_number2_; } }

			
			[CpSerializeField(11, "11")]
			public int asset_category_id3_ = 0;
			public int AssetCategoryId3                     { get { return asset_category_id3_; } }

			
			[CpSerializeField(12, "12")]
			public int asset_id3_ = 0;
			public int AssetId3                     { get { return asset_id3_; } }

			
			[CpSerializeField(13, "13")]
			public int asset_number3_ = 0;
			public int AssetNumber3                     { get { return asset_number3_; } }

			
			[CpSerializeField(14, "14")]
			public int asset_category_id4_ = 0;
			public int AssetCategoryId4                     { get { return asset_category_id4_; } }

			
			[CpSerializeField(15, "15")]
			public int asset_id4_ = 0;
			public int AssetId4                     { get { return asset_id4_; } }

			
			[CpSerializeField(16, "16")]
			public int asset_number4_ = 0;
			public int AssetNumber4                     { get { return asset_number4_; } }

			
			[CpSerializeField(17, "17")]
			public int asset_category_id5_ = 0;
			public int AssetCategoryId5                     { get { return asset_category_id5_; } }

			
			[CpSerializeField(18, "18")]
			public int asset_id5_ = 0;
			public int AssetId5                     { get { return asset_id5_; } }

			
			[CpSerializeField(19, "19")]
			public int asset_number5_ = 0;
			public int AssetNumber5                     { get { return asset_number5_; } }

			
			/// <summary>
			/// Stored as a plain int that defaults to 0; neither this record nor the table filters
			/// rows by it, so GetAllData returns rows whatever their value.
			/// </summary>
			[CpSerializeField(20, "20")]
			public int delete_flg_ = 0;
			public int DeleteFlg                     { get { return delete_flg_; } }

		}
	}
}

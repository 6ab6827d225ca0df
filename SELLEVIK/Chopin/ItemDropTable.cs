/*
 * Holds item_drop_m rows in a list that starts empty, is appended to by AddData and is returned
 * live by GetAllData. Each ItemDropData row links an item drop id to a drop group, a group rarity
 * id, a type id, an item id and a lot value. The table does no grouping, weighting or selection
 * over these values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class ItemDropTable : CpMasterTable {

		[SerializeField]
		protected List<ItemDropData> data_list;
		public ItemDropTable() {
			data_list = new List<ItemDropData>(); 
		}

		public virtual string GetMasterTableName() {
			return "item_drop_m";
		}

		/// <summary>
		/// Returns the stored list itself, not a copy.
		/// </summary>
		public List<ItemDropData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Rows that share an item_drop_group_id_ are simply appended, and no ordering or
		/// uniqueness is enforced.
		/// </summary>
		public void AddData(ItemDropData item){
			data_list.Add(item);
		}


		/// <summary>
		/// CpSerializeField numbers follow declaration order, 0 through 8.
		/// </summary>
		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("ItemDropData")]
		public class ItemDropData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int item_drop_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public int item_drop_group_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public int group_rarity_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public int type_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public int item_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(5, "5")]
			public int lot_;
			/// <summary>
			/// User ids are kept as strings, as in ItemDropRarityData.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(6, "6")]
			public string create_user_id_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(7, "7")]
			public string update_user_id_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(8, "8")]
			public int delete_flg_;

			public ItemDropData() {
			}

			public int ItemDropId{get{return item_drop_id_;}}
			public int ItemDropGroupId{get{return item_drop_group_id_;}}
			public int GroupRarityId{get{return group_rarity_id_;}}
			public int TypeId{get{return type_id_;}}
			public int ItemId{get{return item_id_;}}
			public int Lot{get{return lot_;}}
			public string CreateUserId{get{return create_user_id_;}}
			public string UpdateUserId{get{return update_user_id_;}}
			public int DeleteFlg{get{return delete_flg_;}}
		};
	};
};

/*
 * Holds item_drop_rarity_m rows in a list that starts empty, grows through AddData and is returned
 * live by GetAllData. Each ItemDropRarityData row has an item drop id, a lot value, string user
 * ids and an int delete flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class ItemDropRarityTable : CpMasterTable {

		[SerializeField]
		protected List<ItemDropRarityData> data_list;
		public ItemDropRarityTable() {
			data_list = new List<ItemDropRarityData>(); 
		}

		public virtual string GetMasterTableName() {
			return "item_drop_rarity_m";
		}

		/// <summary>
		/// Edits through the returned list change the table directly.
		/// </summary>
		public List<ItemDropRarityData> GetAllData{get { return data_list;}}

		/// <summary>
		/// Appends rows as given, with no null or duplicate check.
		/// </summary>
		public void AddData(ItemDropRarityData item){
			data_list.Add(item);
		}


		[System.Serializable]
		[SELLEVIK.Chopin.Script.CpLuaClass("ItemDropRarityData")]
		public class ItemDropRarityData {
			[SELLEVIK.Chopin.Core.CpSerializeField(0, "0")]
			public int item_drop_id_;
			[SELLEVIK.Chopin.Core.CpSerializeField(1, "1")]
			public int lot_;
			/// <summary>
			/// User ids are strings here and in ItemDropData, but ints in the rows of the other
			/// tables.
			/// </summary>
			[SELLEVIK.Chopin.Core.CpSerializeField(2, "2")]
			public string create_user_id_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(3, "3")]
			public string update_user_id_ = System.String.Empty;
			[SELLEVIK.Chopin.Core.CpSerializeField(4, "4")]
			public int delete_flg_;

			public ItemDropRarityData() {
			}

			public int ItemDropId{get{return item_drop_id_;}}
			public int Lot{get{return lot_;}}
			public string CreateUserId{get{return create_user_id_;}}
			public string UpdateUserId{get{return update_user_id_;}}
			public int DeleteFlg{get{return delete_flg_;}}
		};
	};
};

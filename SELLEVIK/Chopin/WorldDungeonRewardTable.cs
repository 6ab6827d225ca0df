/*
 * Keeps one master table's rows as an in-memory list of reward records, each with twelve numbered
 * serialized fields and matching read-only properties. The constructor leaves the list empty,
 * AddData appends rows in call order, and GetAllData returns the same list instance, so every
 * caller shares one copy and can change it. GetMasterTableName yields the fixed key for this
 * table.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{


	public class WorldDungeonRewardTable : CpMasterTable {
		[Serializable]
		public class WorldDungeonRewardData {

			[CpSerializeField(0, "0")]
			public int			world_dungeon_reward_id_		= 0;
			[CpSerializeField(1, "1")]
			public int			world_dungeon_id_				= 0;
			[CpSerializeField(2, "2")]
			public int			world_dungeon_reward_type_		= 0;
			[CpSerializeField(3, "3")]
			public int			asset_category_id_				= 0;
			[CpSerializeField(4, "4")]
			public int			asset_id_						= 0;
			[CpSerializeField(5, "5")]
			public int			asset_number_					= 0;
			[CpSerializeField(6, "6")]
			public int			equipment_grant_ability_id_		= 0;
			[CpSerializeField(7, "7")]
			public long			create_time_					= 0;
			/// <summary>
			/// The creator and updater ids here are strings that default to string.Empty, so
			/// lookups against them compare text, not numbers.
			/// </summary>
			[CpSerializeField(8, "8")]
			public string		create_user_id_					= string.Empty;
			[CpSerializeField(9, "9")]
			public long			update_time_					= 0;
			/// <summary>
			/// Positions continue past 9 to 10 and 11, and each attribute still repeats its number
			/// as text.
			/// </summary>
			[CpSerializeField(10, "10")]
			public string		update_user_id_					= string.Empty;
			[CpSerializeField(11, "11")]
			public int			delete_flg_						= 0;

			public int WorldDungeonRewardId { get { return world_dungeon_reward_id_; } }
			public int WorldDungeonId { get { return world_dungeon_id_; } }
			public int WorldDungeonRewardType { get { return world_dungeon_reward_type_; } }
			public int AssetCategoryId { get { return asset_category_id_; } }
			public int AssetId { get { return asset_id_; } }
			public int AssetNumber { get { return asset_number_; } }
			public int EquipmentGrantAbilityId { get { return equipment_grant_ability_id_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

		[SerializeField]
		protected List<WorldDungeonRewardData> data_list;
		public WorldDungeonRewardTable() : base() {
			data_list = new List<WorldDungeonRewardData>();
		}

		public virtual string GetMasterTableName() {
			return "world_dungeon_reward_m";
		}

		/// <summary>
		/// Finding the rows for one dungeon means scanning this whole list, because no index by id
		/// is kept.
		/// </summary>
		public List<WorldDungeonRewardData> GetAllData {
			get { return data_list; }
		}

		public void AddData( WorldDungeonRewardData item ) {
			data_list.Add( item );
		}
	}
}

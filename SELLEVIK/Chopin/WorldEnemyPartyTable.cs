/*
 * Keeps the rows of one master table as an in-memory list of enemy records, each with twelve
 * numbered serialized fields and a matching read-only property. AddData appends in call order,
 * GetAllData returns the table's own list, and GetMasterTableName gives the fixed table key.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{


	public class WorldEnemyPartyTable : CpMasterTable {
		[Serializable]
		public class WorldEnemyPartyData {

			[CpSerializeField(0, "0")]
			public int			world_enemy_party_id_		= 0;
			/// <summary>
			/// Nothing in this class keeps group values unique or gathers rows by group.
			/// </summary>
			[CpSerializeField(1, "1")]
			public int			world_enemy_party_group_	= 0;
			[CpSerializeField(2, "2")]
			public int			enemy_character_id_			= 0;
			[CpSerializeField(3, "3")]
			public int			level_						= 0;
			[CpSerializeField(4, "4")]
			public int			symbol_						= 0;
			/// <summary>
			/// Open and close times are longs that default to 0 and are only stored here; nothing
			/// in this class compares them or checks that close comes after open.
			/// </summary>
			[CpSerializeField(5, "5")]
			public long			open_time_					= 0;
			[CpSerializeField(6, "6")]
			public long			close_time_					= 0;
			[CpSerializeField(7, "7")]
			public long			create_time_				= 0;
			[CpSerializeField(8, "8")]
			public int			create_user_id_				= 0;
			[CpSerializeField(9, "9")]
			public long			update_time_				= 0;
			[CpSerializeField(10, "10")]
			public int			update_user_id_				= 0;
			[CpSerializeField(11, "11")]
			public int			delete_flg_					= 0;

			public int WorldEnemyPartyId { get { return world_enemy_party_id_; } }
			public int WorldEnemyPartyGroup { get { return world_enemy_party_group_; } }
			public int EnemyCharacterId { get { return enemy_character_id_; } }
			public int Level { get { return level_; } }
			public int Symbol { get { return symbol_; } }
			public long OpenTime { get { return open_time_; } }
			public long CloseTime { get { return close_time_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

		[SerializeField]
		protected List<WorldEnemyPartyData> data_list;
		public WorldEnemyPartyTable() : base() {
			data_list = new List<WorldEnemyPartyData>();
		}

		public virtual string GetMasterTableName() {
			return "world_enemy_party_m";
		}

		/// <summary>
		/// Returns the same list instance each time, so a change made by one caller shows up for
		/// all the others.
		/// </summary>
		public List<WorldEnemyPartyData> GetAllData {
			get { return data_list; }
		}

		public void AddData( WorldEnemyPartyData item ) {
			data_list.Add( item );
		}
	}
}

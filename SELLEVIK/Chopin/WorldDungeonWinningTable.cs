/*
 * Holds the rows of one master table in memory as an ordered list of records, each carrying eleven
 * numbered serialized fields and a read-only property for each. Records enter through AddData and
 * are read back through GetAllData, which returns the list the table owns instead of a copy.
 * GetMasterTableName supplies the table's fixed key.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{


	public class WorldDungeonWinningTable : CpMasterTable {
		[Serializable]
		public class WorldDungeonWinningData {

			[CpSerializeField(0, "0")]
			public int			world_dungeon_winning_id_					= 0;
			[CpSerializeField(1, "1")]
			public int			world_dungeon_id_							= 0;
			/// <summary>
			/// This is the record's only text field, and it starts as string.Empty rather than
			/// null, so calling string methods on a new record does not throw.
			/// </summary>
			[CpSerializeField(2, "2")]
			public string		world_dungeon_winning_description_			= string.Empty;
			[CpSerializeField(3, "3")]
			public int			world_dungeon_winning_type_					= 0;
			/// <summary>
			/// Type, target and num are three separate ints, and nothing here links them; a row
			/// that was never filled reads type 0, target 0 and num 0.
			/// </summary>
			[CpSerializeField(4, "4")]
			public int			world_dungeon_winning_type_target_			= 0;
			[CpSerializeField(5, "5")]
			public int			world_dungeon_winning_type_num_				= 0;
			[CpSerializeField(6, "6")]
			public long			create_time_								= 0;
			[CpSerializeField(7, "7")]
			public int			create_user_id_								= 0;
			[CpSerializeField(8, "8")]
			public long			update_time_								= 0;
			[CpSerializeField(9, "9")]
			public int			update_user_id_								= 0;
			[CpSerializeField(10, "10")]
			public int			delete_flg_									= 0;

			public int WorldDungeonWinningId { get { return world_dungeon_winning_id_; } }
			public int WorldDungeonId { get { return world_dungeon_id_; } }
			public string WorldDungeonWinningDescription { get { return world_dungeon_winning_description_; } }
			public int WorldDungeonWinningType { get { return world_dungeon_winning_type_; } }
			public int WorldDungeonWinningTypeTarget { get { return world_dungeon_winning_type_target_; } }
			public int WorldDungeonWinningTypeNum { get { return world_dungeon_winning_type_num_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

		[SerializeField]
		protected List<WorldDungeonWinningData> data_list;
		public WorldDungeonWinningTable() : base() {
			data_list = new List<WorldDungeonWinningData>();
		}

		public virtual string GetMasterTableName() {
			return "world_dungeon_winning_m";
		}

		public List<WorldDungeonWinningData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Appends at the end, so GetAllData returns rows in the order they were added.
		/// </summary>
		public void AddData( WorldDungeonWinningData item ) {
			data_list.Add( item );
		}
	}
}

/*
 * Keeps the rows of the world_enemy_encount_m master table as WorldEnemyEncountData objects in one
 * list. AddData fills the list in call order and GetAllData returns it directly. Each row is
 * twenty-one fields, tagged 0 to 20 in declaration order with CpSerializeField, and each field is
 * read through a matching property.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class WorldEnemyEncountTable : CpMasterTable {
		/// <summary>
		/// Serializable so Unity can store each row inside data_list.
		/// </summary>
		[Serializable]
		public class WorldEnemyEncountData {
			[CpSerializeField(0, "0")]
			public int world_enemy_encount_id_ = 0;
			[CpSerializeField(1, "1")]
			public int type_ = 0;
			[CpSerializeField(2, "2")]
			public int world_enemy_party_group_ = 0;
			[CpSerializeField(3, "3")]
			public int spawn_point_ = 0;
			[CpSerializeField(4, "4")]
			public int action_type_ = 0;
			[CpSerializeField(5, "5")]
			public int lot_ = 0;
			[CpSerializeField(6, "6")]
			public int map_asset_id_ = 0;
			[CpSerializeField(7, "7")]
			public int enemy_chain_battle_group_ = 0;
			[CpSerializeField(8, "8")]
			public int battle_formation_id_ = 0;
			[CpSerializeField(9, "9")]
			public int chain_type_ = 0;
			[CpSerializeField(10, "10")]
			public int chain_renge_ = 0;
			[CpSerializeField(11, "11")]
			public int target_renge_ = 0;
			[CpSerializeField(12, "12")]
			public int view_angle_ = 0;
			[CpSerializeField(13, "13")]
			public int move_speed_ = 0;
			[CpSerializeField(14, "14")]
			public int text_ja_jp_id_title_ = 0;
			[CpSerializeField(15, "15")]
			public int text_ja_jp_id_text_ = 0;
			/// <summary>
			/// Here the user ids are int, where the dungeon table keeps them as string.
			/// </summary>
			[CpSerializeField(16, "16")]
			public long create_time_ = 0;
			[CpSerializeField(17, "17")]
			public int create_user_id_ = 0;
			[CpSerializeField(18, "18")]
			public long update_time_ = 0;
			[CpSerializeField(19, "19")]
			public int update_user_id_ = 0;
			[CpSerializeField(20, "20")]
			public int delete_flg_ = 0;

			/// <summary>
			/// Each property returns its field unchanged, with no range check.
			/// </summary>
			public int WorldEnemyEncountId { get { return world_enemy_encount_id_; } }
			public int Type { get { return type_; } }
			public int WorldEnemyPartyGroup { get { return world_enemy_party_group_; } }
			public int SpawnPoint { get { return spawn_point_; } }
			public int ActionType { get { return action_type_; } }
			public int Lot { get { return lot_; } }
			public int MapAssetId { get { return map_asset_id_; } }
			public int EnemyChainBattleGroup { get { return enemy_chain_battle_group_; } }
			public int BattleFormationId { get { return battle_formation_id_; } }
			public int ChainType { get { return chain_type_; } }
			public int ChainRenge { get { return chain_renge_; } }
			public int TargetRenge { get { return target_renge_; } }
			public int ViewAngle { get { return view_angle_; } }
			public int MoveSpeed { get { return move_speed_; } }
			public int TextJaJpIdTitle { get { return text_ja_jp_id_title_; } }
			public int TextJaJpIdText { get { return text_ja_jp_id_text_; } }
			public long CreateTime { get { return create_time_; } }
			public int CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public int UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
		}

		/// <summary>
		/// SerializeField lets Unity serialize this protected list with the table.
		/// </summary>
		[SerializeField]
		protected List<WorldEnemyEncountData> data_list;

		/// <summary>
		/// Starts with an empty list so adds and reads work at once.
		/// </summary>
		public WorldEnemyEncountTable() : base() {
			data_list = new List<WorldEnemyEncountData>();
		}

		/// <summary>
		/// Gives the name of the master table these rows belong to.
		/// </summary>
		public virtual string GetMasterTableName() {
			return "world_enemy_encount_m";
		}

		/// <summary>
		/// Hands out the live list rather than a copy, so changes made through it reach the table.
		/// </summary>
		public List<WorldEnemyEncountData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Appends without checking ids, so a repeated world_enemy_encount_id_ gives two rows.
		/// </summary>
		public void AddData(WorldEnemyEncountData item) {
			data_list.Add(item);
		}
	}
}

/*
 * Holds the rows of the world_dungeon_m master table as WorldDungeonData objects in a single list.
 * Each row field carries a CpSerializeField attribute, and a read-only property exposes each
 * field. Rows enter only through AddData, in call order. GetAllData hands back that same list, and
 * GetMasterTableName gives the table's name.
 */
using SELLEVIK.Chopin.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class WorldDungeonTable : CpMasterTable {
		/// <summary>Kinds of WorldDungeonData.Type.</summary>
		public enum Type {
			/// <summary>
			/// Numbered from 1, while type_ holds these as a plain int whose default of 0 matches
			/// neither member, so a row's Type must be cast before comparing.
			/// </summary>
			Normal = 1,
			Event = 2,
		}

		/// <summary>
		/// Marked Serializable so Unity can store the rows inside the serialized data_list.
		/// </summary>
		[Serializable]
		public class WorldDungeonData {
			/// <summary>
			/// Index and key rise by one per field in declaration order, from 0 here to 29 at
			/// faith_guest_id_.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int world_dungeon_id_ = 0;
			[CpSerializeField(1, "1")]
			public int world_id_ = 0;
			[CpSerializeField(2, "2")]
			public int area_id_ = 0;
			[CpSerializeField(3, "3")]
			public int category_type_ = 0;
			[CpSerializeField(4, "4")]
			public string world_dungeon_name_ = string.Empty;
			[CpSerializeField(5, "5")]
			public string description_ = string.Empty;
			[CpSerializeField(6, "6")]
			public int time_limit_ = 0;
			[CpSerializeField(7, "7")]
			public int lose_limit_ = 0;
			[CpSerializeField(8, "8")]
			public int type_ = 0;
			[CpSerializeField(9, "9")]
			public int element_ = 0;
			[CpSerializeField(10, "10")]
			public int quest_conditions_ = 0;
			[CpSerializeField(11, "11")]
			public int numerics_ = 0;
			[CpSerializeField(12, "12")]
			public string adv_lua_filename_ = string.Empty;
			[CpSerializeField(13, "13")]
			public int first_only_event_flag_id_ = 0;
			[CpSerializeField(14, "14")]
			public int prerequisite_world_dungeon_id_ = 0;
			[CpSerializeField(15, "15")]
			public int event_flag_id_ = 0;
			[CpSerializeField(16, "16")]
			public int field_map_asset_id_ = 0;
			[CpSerializeField(17, "17")]
			public int map_asset_id_ = 0;
			[CpSerializeField(18, "18")]
			public string banner_name_ = string.Empty;
			[CpSerializeField(19, "19")]
			public int bgm_id_ = 0;
			/// <summary>
			/// Times are kept as long, while the dungeon's other numeric columns are int.
			/// </summary>
			[CpSerializeField(20, "20")]
			public long create_time_ = 0;
			[CpSerializeField(21, "21")]
			public string create_user_id_ = string.Empty;
			[CpSerializeField(22, "22")]
			public long update_time_ = 0;
			[CpSerializeField(23, "23")]
			public string update_user_id_ = string.Empty;
			[CpSerializeField(24, "24")]
			public int delete_flg_ = 0;
			[CpSerializeField(25, "25")]
			public int world_area_id_ = 0;
			[CpSerializeField(26, "26")]
			public int stamina_number_ = 0;
			[CpSerializeField(27, "27")]
			public int playmode_type_ = 0;
			[CpSerializeField(28, "28")]
			public string cell_image_name_ = string.Empty;
			[CpSerializeField(29, "29")]
			public int faith_guest_id_ = 0;

			/// <summary>
			/// Each property returns its backing field unchanged, with no check or conversion.
			/// </summary>
			public int WorldDungeonId { get { return world_dungeon_id_; } }
			public int WorldId { get { return world_id_; } }
			public int AreaId { get { return area_id_; } }
			public int CategoryType { get { return category_type_; } }
			public string WorldDungeonName { get { return world_dungeon_name_; } }
			public string Description { get { return description_; } }
			public int TimeLimit { get { return time_limit_; } }
			public int LoseLimit { get { return lose_limit_; } }
			/// <summary>
			/// Gives the raw int from type_, not a value of the Type enum declared above.
			/// </summary>
			public int Type { get { return type_; } }
			public int Element { get { return element_; } }
			public int QuestConditions { get { return quest_conditions_; } }
			public int Numerics { get { return numerics_; } }
			public string AdvLuaFilename { get { return adv_lua_filename_; } }
			public int FirstOnlyEventFlagId { get { return first_only_event_flag_id_; } }
			public int PrerequisiteWorldDungeonId { get { return prerequisite_world_dungeon_id_; } }
			public int EventFlagId { get { return event_flag_id_; } }
			public int FieldMapAssetId { get { return field_map_asset_id_; } }
			public int MapAssetId { get { return map_asset_id_; } }
			public string BannerName { get { return banner_name_; } }
			public int BgmId { get { return bgm_id_; } }
			public long CreateTime { get { return create_time_; } }
			public string CreateUserId { get { return create_user_id_; } }
			public long UpdateTime { get { return update_time_; } }
			public string UpdateUserId { get { return update_user_id_; } }
			public int DeleteFlg { get { return delete_flg_; } }
			public int WorldAreaId { get { return world_area_id_; } }
			public int StaminaNumber { get { return stamina_number_; } }
			public int PlaymodeType { get { return playmode_type_; } }
			public string CellImageName { get { return cell_image_name_; } }
			public int FaithGuestId { get { return faith_guest_id_; } }
			/// <summary>
			/// Reads element_ again, so it always equals Element.
			/// </summary>
			public int ElementId { get { return element_; } }
		}

		/// <summary>
		/// Each of these enums has one member, whose value is taken from the matching EnumDefine
		/// member, so it follows that definition.
		/// </summary>
		public enum DUNGEON_TYPE { ADVENTURE_QUEST = EnumDefine.QUEST_DUNGEON_TYPE.ADV }
		public enum BATTLE_REQUIREMENT { SOLO = EnumDefine.QUEST_PLAY_MODE_TYPE.SOLO }
		/// <summary>
		/// SerializeField lets Unity serialize this protected list with the table.
		/// </summary>
		[SerializeField]
		protected List<WorldDungeonData> data_list;

		/// <summary>
		/// The list starts empty, so GetAllData and AddData work before any row is added.
		/// </summary>
		public WorldDungeonTable() : base() {
			data_list = new List<WorldDungeonData>();
		}

		/// <summary>
		/// Gives the name of the master table these rows belong to.
		/// </summary>
		public virtual string GetMasterTableName() {
			return "world_dungeon_m";
		}

		/// <summary>
		/// Returns the list itself, not a copy, so adding, removing or editing through it changes
		/// the table's rows.
		/// </summary>
		public List<WorldDungeonData> GetAllData {
			get { return data_list; }
		}

		/// <summary>
		/// Appends in call order with no check on world_dungeon_id_, so duplicate ids and null
		/// entries are both stored.
		/// </summary>
		public void AddData(WorldDungeonData item) {
			data_list.Add(item);
		}
	}
}

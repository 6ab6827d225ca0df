/*
 * Holds the friend character master table as a list of rows. Each row records one character's
 * level, job, tribe, sex, base stats, eight elemental resistances, six ability slots and six
 * equipment slots. AddData appends rows in call order. GetAllData hands back that same list, so
 * callers see later additions and can change it directly. GetMasterTableName gives the table key
 * friend_character_m.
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
	///  友だちキャラマスター
	/// </summary>
	public class FriendCharacterTable : CpMasterTable
	{
		/// <summary>
		///  友だちキャラ情報
		/// </summary>
		[CpLuaClass("FriendCharacterData")]
		[Serializable]
		public class FriendCharacterData
		{
			/// <summary>
			/// Each serialized field carries a position number and the same number as text; the
			/// numbers run 0 to 31 without gaps, in declaration order.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int friend_id_ = default;
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public int lv_ = default;
			[CpSerializeField(3, "3")]
			public int job_id_ = default;
			[CpSerializeField(4, "4")]
			public int tribe_id_ = default;
			[CpSerializeField(5, "5")]
			public int sex_type_ = default;
			[CpSerializeField(6, "6")]
			public int hp_ = default;
			[CpSerializeField(7, "7")]
			public int mp_ = default;
			[CpSerializeField(8, "8")]
			public int str_ = default;
			[CpSerializeField(9, "9")]
			public int vit_ = default;
			[CpSerializeField(10, "10")]
			public int agi_ = default;
			[CpSerializeField(11, "11")]
			public int int_ = default;
			[CpSerializeField(12, "12")]
			public int resist_fire_ = default;
			[CpSerializeField(13, "13")]
			public int resist_ice_ = default;
			[CpSerializeField(14, "14")]
			public int resist_wind_ = default;
			[CpSerializeField(15, "15")]
			public int resist_earth_ = default;
			[CpSerializeField(16, "16")]
			public int resist_thunder_ = default;
			[CpSerializeField(17, "17")]
			public int resist_water_ = default;
			[CpSerializeField(18, "18")]
			public int resist_light_ = default;
			[CpSerializeField(19, "19")]
			public int resist_dark_ = default;
			/// <summary>
			/// The six ability slots are separate fields at positions 20 to 25 rather than an
			/// array, so code that walks them must read AbilityId1 through AbilityId6 one by one.
			/// </summary>
			[CpSerializeField(20, "20")]
			public int ability_id_1_ = default;
			[CpSerializeField(21, "21")]
			public int ability_id_2_ = default;
			[CpSerializeField(22, "22")]
			public int ability_id_3_ = default;
			[CpSerializeField(23, "23")]
			public int ability_id_4_ = default;
			[CpSerializeField(24, "24")]
			public int ability_id_5_ = default;
			[CpSerializeField(25, "25")]
			public int ability_id_6_ = default;
			/// <summary>
			/// Equipment occupies positions 26 to 31: two weapons, head, armor and two accessories,
			/// each held as an int that defaults to 0.
			/// </summary>
			[CpSerializeField(26, "26")]
			public int left_weapon_ = default;
			[CpSerializeField(27, "27")]
			public int right_weapon_ = default;
			[CpSerializeField(28, "28")]
			public int head_equipment_ = default;
			[CpSerializeField(29, "29")]
			public int armor_equipment_ = default;
			[CpSerializeField(30, "30")]
			public int accessory1_ = default;
			[CpSerializeField(31, "31")]
			public int accessory2_ = default;

			/// <summary>
			/// These properties only read their fields and never check or change a value. The
			/// fields stay public, so any assignment goes to the fields directly.
			/// </summary>
			public int FriendId { get { return friend_id_; } }
			public string Name { get { return name_; } }
			public int Lv { get { return lv_; } }
			public int JobId { get { return job_id_; } }
			public int TribeId { get { return tribe_id_; } }
			public int SexType { get { return sex_type_; } }
			public int Hp { get { return hp_; } }
			public int Mp { get { return mp_; } }
			public int Str { get { return str_; } }
			public int Vit { get { return vit_; } }
			public int Agi { get { return agi_; } }
			public int Int { get { return int_; } }
			public int ResistFire { get { return resist_fire_; } }
			public int ResistIce { get { return resist_ice_; } }
			public int ResistWind { get { return resist_wind_; } }
			public int ResistEarth { get { return resist_earth_; } }
			public int ResistThunder { get { return resist_thunder_; } }
			public int ResistWater { get { return resist_water_; } }
			public int ResistLight { get { return resist_light_; } }
			public int ResistDark { get { return resist_dark_; } }
			public int AbilityId1 { get { return ability_id_1_; } }
			public int AbilityId2 { get { return ability_id_2_; } }
			public int AbilityId3 { get { return ability_id_3_; } }
			public int AbilityId4 { get { return ability_id_4_; } }
			public int AbilityId5 { get { return ability_id_5_; } }
			public int AbilityId6 { get { return ability_id_6_; } }
			public int LeftWeapon { get { return left_weapon_; } }
			public int RightWeapon { get { return right_weapon_; } }
			public int HeadEquipment { get { return head_equipment_; } }
			public int ArmorEquipment { get { return armor_equipment_; } }
			public int Accessory1 { get { return accessory1_; } }
			public int Accessory2 { get { return accessory2_; } }
		}
		/// <summary>
		/// Unity's SerializeField lets this protected list be serialized with the object. The row
		/// class must stay [Serializable] for its rows to be saved.
		/// </summary>
		[SerializeField]
		protected List<FriendCharacterData> data_list = new List<FriendCharacterData>();
		/// <summary>
		/// Virtual, so a subclass can report a different key; this class returns the fixed name
		/// friend_character_m.
		/// </summary>
		public virtual string GetMasterTableName() { return "friend_character_m"; }
		/// <summary>
		/// Returns the live list rather than a copy, so adding to or clearing the result changes
		/// this table's data.
		/// </summary>
		public List<FriendCharacterData> GetAllData { get { return data_list; } }
		/// <summary>
		/// Appends with no check for null or duplicates; adding the same friend_id_ twice leaves
		/// two rows.
		/// </summary>
		public void AddData(FriendCharacterData item) { data_list.Add(item); }
	}
}

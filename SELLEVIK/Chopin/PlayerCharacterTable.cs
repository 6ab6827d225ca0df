/*
 * Keeps the player character master rows in memory as a list of PlayerCharacterData. Each row
 * holds a character id, name, level, appearance types and palettes, job and tribe ids, base stats,
 * elemental resistances, six ability slots and six equipment slots. The constructor makes the list
 * empty, AddData appends to it, and GetAllData returns that same list to callers.
 * GetMasterTableName gives the fixed identifier "player_character_m". Unlike the other tables
 * here, these rows carry no audit or deletion fields.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Offers no search by character id, so callers look through GetAllData themselves.
	/// </summary>
	public class PlayerCharacterTable : CpMasterTable
	{
		#region CpTableDataDefine
		/// <summary>
		/// Field indices run 0 to 36 without gaps in declaration order, and each string key equals
		/// its number. The int fields start at 0 and name_ at string.Empty.
		/// </summary>
		[System.Serializable]
		[CpLuaClass("PlayerCharacterData")]
		public class PlayerCharacterData
		{
			//キャラクターID
			[CpSerializeField(0, "0")]  public int					character_id_ = default(int);
			//キャラクター名
			[CpSerializeField(1, "1")]  public string				name_ = string.Empty;
			//レベル
			[CpSerializeField(2, "2")]  public int					lv_ = default(int);
			//ヘアータイプ
			[CpSerializeField(3, "3")]  public int					hair_type_ = default(int);
			//目タイプ
			[CpSerializeField(4, "4")]  public int					eye_type_ = default(int);
			//身体パレット
			[CpSerializeField(5, "5")]  public int					surf_palette_ = default(int);
			//ヘアーパレット
			[CpSerializeField(6, "6")]  public int					hair_palette_ = default(int);
			//目パレット
			[CpSerializeField(7, "7")]  public int					eye_palette_ = default(int);
			//職業ID
			[CpSerializeField(8, "8")]  public int					job_id_ = default(int);
			//種族ID
			[CpSerializeField(9, "9")]  public int					tribe_id_ = default(int);
			//キャラ性別
			[CpSerializeField(10, "10")]  public int					sex_type_ = default(int);
			//HP
			[CpSerializeField(11, "11")]  public int					hp_ = default(int);
			//MP
			[CpSerializeField(12, "12")]  public int					mp_ = default(int);
			//力
			[CpSerializeField(13, "13")]  public int					str_ = default(int);
			//生命力
			[CpSerializeField(14, "14")]  public int					vit_ = default(int);
			//素早さ
			[CpSerializeField(15, "15")]  public int					agi_ = default(int);
			//知力
			[CpSerializeField(16, "16")]  public int					int_ = default(int);
			//火耐性
			[CpSerializeField(17, "17")]  public int					resist_fire_ = default(int);
			//氷耐性
			[CpSerializeField(18, "18")]  public int					resist_ice_ = default(int);
			//風耐性
			[CpSerializeField(19, "19")]  public int					resist_wind_ = default(int);
			//地耐性
			[CpSerializeField(20, "20")]  public int					resist_earth_ = default(int);
			//雷耐性
			[CpSerializeField(21, "21")]  public int					resist_thunder_ = default(int);
			//水耐性
			[CpSerializeField(22, "22")]  public int					resist_water_ = default(int);
			//光耐性
			[CpSerializeField(23, "23")]  public int					resist_light_ = default(int);
			//闇耐性
			[CpSerializeField(24, "24")]  public int					resist_dark_ = default(int);
			//アビリティID1
			[CpSerializeField(25, "25")]  public int					ability_id_1_ = default(int);
			//アビリティID2
			[CpSerializeField(26, "26")]  public int					ability_id_2_ = default(int);
			//アビリティID3
			[CpSerializeField(27, "27")]  public int					ability_id_3_ = default(int);
			//アビリティID4
			[CpSerializeField(28, "28")]  public int					ability_id_4_ = default(int);
			//アビリティID5
			[CpSerializeField(29, "29")]  public int					ability_id_5_ = default(int);
			//アビリティID6
			[CpSerializeField(30, "30")]  public int					ability_id_6_ = default(int);
			//左手武器ID
			[CpSerializeField(31, "31")]  public int					left_weapon_ = default(int);
			//右手武器ID
			[CpSerializeField(32, "32")]  public int					right_weapon_ = default(int);
			//頭装備ID
			[CpSerializeField(33, "33")]  public int					head_equipment_ = default(int);
			//体装備ID
			[CpSerializeField(34, "34")]  public int					armor_equipment_ = default(int);
			//アクセサリ1ID
			[CpSerializeField(35, "35")]  public int					accessory1_ = default(int);
			//アクセサリ2ID
			[CpSerializeField(36, "36")]  public int					accessory2_ = default(int);

			//キャラクターID
			public int CharacterId
			{
				get { return character_id_; }
			}
			//キャラクター名
			public string Name
			{
				get { return name_; }
			}
			//レベル
			public int Lv
			{
				get { return lv_; }
			}
			//ヘアータイプ
			public int HairType
			{
				get { return hair_type_; }
			}
			//目タイプ
			public int EyeType
			{
				get { return eye_type_; }
			}
			//身体パレット
			public int SurfPalette
			{
				get { return surf_palette_; }
			}
			//ヘアーパレット
			public int HairPalette
			{
				get { return hair_palette_; }
			}
			//目パレット
			public int EyePalette
			{
				get { return eye_palette_; }
			}
			//職業ID
			public int JobId
			{
				// job_id_ and tribe_id_ are plain ints. Nothing in this class checks them against
				// another table, and 0 is simply the value a new row starts with.
				get { return job_id_; }
			}
			//種族ID
			public int TribeId
			{
				get { return tribe_id_; }
			}
			//キャラ性別
			public int SexType
			{
				// SexType is an int, with no enum or range check in this class.
				get { return sex_type_; }
			}
			//HP
			public int Hp
			{
				get { return hp_; }
			}
			//MP
			public int Mp
			{
				get { return mp_; }
			}
			//力
			public int Str
			{
				get { return str_; }
			}
			//生命力
			public int Vit
			{
				get { return vit_; }
			}
			//素早さ
			public int Agi
			{
				get { return agi_; }
			}
			//知力
			public int Int
			{
				get { return int_; }
			}
			//火耐性
			public int ResistFire
			{
				get { return resist_fire_; }
			}
			//氷耐性
			public int ResistIce
			{
				get { return resist_ice_; }
			}
			//風耐性
			public int ResistWind
			{
				get { return resist_wind_; }
			}
			//地耐性
			public int ResistEarth
			{
				get { return resist_earth_; }
			}
			//雷耐性
			public int ResistThunder
			{
				get { return resist_thunder_; }
			}
			//水耐性
			public int ResistWater
			{
				get { return resist_water_; }
			}
			//光耐性
			public int ResistLight
			{
				get { return resist_light_; }
			}
			//闇耐性
			public int ResistDark
			{
				get { return resist_dark_; }
			}
			//アビリティID1
			public int AbilityId1
			{
				// The six ability ids are separate fields, not an array, so code that walks every
				// slot has to read AbilityId1 through AbilityId6 one by one.
				get { return ability_id_1_; }
			}
			//アビリティID2
			public int AbilityId2
			{
				get { return ability_id_2_; }
			}
			//アビリティID3
			public int AbilityId3
			{
				get { return ability_id_3_; }
			}
			//アビリティID4
			public int AbilityId4
			{
				get { return ability_id_4_; }
			}
			//アビリティID5
			public int AbilityId5
			{
				get { return ability_id_5_; }
			}
			//アビリティID6
			public int AbilityId6
			{
				get { return ability_id_6_; }
			}
			//左手武器ID
			public int LeftWeapon
			{
				// Each hand, the head, the body and the two accessory slots have their own id
				// field. Like the ability ids, they are returned exactly as stored, with no check
				// in this class.
				get { return left_weapon_; }
			}
			//右手武器ID
			public int RightWeapon
			{
				get { return right_weapon_; }
			}
			//頭装備ID
			public int HeadEquipment
			{
				get { return head_equipment_; }
			}
			//体装備ID
			public int ArmorEquipment
			{
				get { return armor_equipment_; }
			}
			//アクセサリ1ID
			public int Accessory1
			{
				get { return accessory1_; }
			}
			//アクセサリ2ID
			public int Accessory2
			{
				get { return accessory2_; }
			}
		}

		#endregion

		#region Member variable
		/// <summary>
		/// Protected, so subclasses can reach it directly. Within this class only AddData adds
		/// rows, though callers can also change the list through what GetAllData returns.
		/// </summary>
		[SerializeField]
		protected List<PlayerCharacterData>		data_list;
		#endregion

		//初期化する
		public PlayerCharacterTable()
		{
			// Ensures GetAllData returns an empty list rather than null until rows are added.
			data_list = new List<PlayerCharacterData>();
		}

		//MasterTableTableの識別名を返す
		public virtual string GetMasterTableName()
		{
			// Fixed literal, identical for every instance.
			return "player_character_m";
		}

		public List<PlayerCharacterData> GetAllData
		{
			// Hands back the table's own list, not a copy, so changes made through it change the
			// table.
			get { return data_list; }	
		}
	
		// Table要素を一つ追加する
		public void AddData(PlayerCharacterData item)
		{
			// Appends without checks, so null items and repeated character ids are both accepted,
			// and insertion order is kept.
			data_list.Add(item);
		}
	}
}

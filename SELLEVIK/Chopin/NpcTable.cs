/*
 * Holds the rows of the NPC master table in memory. The table object owns one list of NpcData
 * rows, which callers fill through AddData and read back through GetAllData, and
 * GetMasterTableName supplies the fixed name "npc_m". Each NpcData row is a plain serializable
 * record whose public fields carry CpSerializeField indices and whose properties only read those
 * fields back. Nothing here sorts rows or looks them up by id, so any such lookup has to walk the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class NpcTable : CpMasterTable
	{
		/// <summary>
		/// SerializeField lets Unity's serializer include this protected field, and
		/// System.Serializable on NpcData lets it serialize each element.
		/// </summary>
		[SerializeField]
		protected List<NpcData> data_list;	//!< データリスト.

		//!< コンストラクタ.
		public NpcTable()
		{
			// Because the list starts empty rather than null, AddData and GetAllData work straight
			// after construction, and a table with no rows returns a list with Count 0.
			data_list = new List<NpcData>();
		}

		//!< マスタのテーブル名を取得.
		public virtual string GetMasterTableName()
		{
			// The method is declared virtual, so a subclass can return another name; this class
			// returns the same literal on every call.
			return "npc_m";
		}


		/**
		 * @brief	データテーブルを取得.
		 */
		public List<NpcData> GetAllData
		{
			get
			{
				// The getter hands out the stored list itself, not a copy, so a caller that adds,
				// removes or reorders items changes the table directly.
				return data_list;
			}
		}


		/**
		 * @brief	データリストに追加.
		 */
		public void AddData(NpcData item)
		{
			// Appends to the end with no check for a null item or for an npc_id_ that is already
			// present, so list order is call order and duplicates are kept.
			data_list.Add(item);
		}

		//!< テーブルデータクラス.
		[System.Serializable]
		public class NpcData
		{
			/// <summary>
			/// Each field's CpSerializeField index is repeated as a string, and in this class the
			/// indices run from 0 to 32 in the same order as the declarations.
			/// </summary>
			[CpSerializeField(0, "0")]
			public int npc_id_;
			/// <summary>
			/// name_ and thumbnail_path_ start as string.Empty, so a row whose string fields were
			/// never set reads back "" rather than null.
			/// </summary>
			[CpSerializeField(1, "1")]
			public string name_ = string.Empty;
			[CpSerializeField(2, "2")]
			public int lv_;
			[CpSerializeField(3, "3")]
			public int tribe_id_;
			[CpSerializeField(4, "4")]
			public int sex_type_;
			[CpSerializeField(5, "5")]
			public int surf_palette_;
			[CpSerializeField(6, "6")]
			public int hair_type_;
			[CpSerializeField(7, "7")]
			public int hair_palette_;
			[CpSerializeField(8, "8")]
			public int eye_type_;
			[CpSerializeField(9, "9")]
			public int eye_palette_;
			[CpSerializeField(10, "10")]
			public int left_weapon_;
			[CpSerializeField(11, "11")]
			public int right_weapon_;
			[CpSerializeField(12, "12")]
			public int head_equipment_;
			[CpSerializeField(13, "13")]
			public int armor_equipment_;
			[CpSerializeField(14, "14")]
			public int gauntlet_equipment_;
			[CpSerializeField(15, "15")]
			public int boots_equipment_;
			[CpSerializeField(16, "16")]
			public int accessory1_;
			[CpSerializeField(17, "17")]
			public int accessory2_;
			[CpSerializeField(18, "18")]
			public int accessory3_;
			[CpSerializeField(19, "19")]
			public int accessory4_;
			[CpSerializeField(20, "20")]
			public int accessory5_;
			[CpSerializeField(21, "21")]
			public int npc_ability1_;
			[CpSerializeField(22, "22")]
			public int npc_ability2_;
			[CpSerializeField(23, "23")]
			public int npc_ability3_;
			[CpSerializeField(24, "24")]
			public int npc_ability4_;
			[CpSerializeField(25, "25")]
			public string thumbnail_path_ = string.Empty;
			[CpSerializeField(26, "26")]
			public long create_time_;
			[CpSerializeField(27, "27")]
			public int create_user_id_;
			[CpSerializeField(28, "28")]
			public long update_time_;
			[CpSerializeField(29, "29")]
			public int update_user_id_;
			[CpSerializeField(30, "30")]
			public long delete_time_;
			[CpSerializeField(31, "31")]
			public int delete_user_id_;
			/// <summary>
			/// delete_flg_ is only stored and read back, so rows flagged as deleted still stay in
			/// data_list and are returned by GetAllData.
			/// </summary>
			[CpSerializeField(32, "32")]
			public int delete_flg_;

			/// <summary>
			/// Every property below is get-only and returns its field unchanged, but the fields are
			/// public, so values can still be changed through them directly.
			/// </summary>
			public int NpcId
			{
				get
				{
					return npc_id_;
				}
			}

			public string Name
			{
				get
				{
					return name_;
				}
			}

			public int Lv
			{
				get
				{
					return lv_;
				}
			}

			public int TribeId
			{
				get
				{
					return tribe_id_;
				}
			}

			public int SexType
			{
				get
				{
					return sex_type_;
				}
			}

			public int SurfPalette
			{
				get
				{
					return surf_palette_;
				}
			}

			public int HairType
			{
				get
				{
					return hair_type_;
				}
			}

			public int HairPalette
			{
				get
				{
					return hair_palette_;
				}
			}

			public int EyeType
			{
				get
				{
					return eye_type_;
				}
			}

			public int EyePalette
			{
				get
				{
					return eye_palette_;
				}
			}

			public int LeftWeapon
			{
				get
				{
					return left_weapon_;
				}
			}

			public int RightWeapon
			{
				get
				{
					return right_weapon_;
				}
			}

			public int HeadEquipment
			{
				get
				{
					return head_equipment_;
				}
			}

			public int ArmorEquipment
			{
				get
				{
					return armor_equipment_;
				}
			}

			public int GauntletEquipment
			{
				get
				{
					return gauntlet_equipment_;
				}
			}

			public int BootsEquipment
			{
				get
				{
					return boots_equipment_;
				}
			}

			public int Accessory1
			{
				get
				{
					return accessory1_;
				}
			}

			public int Accessory2
			{
				get
				{
					return accessory2_;
				}
			}

			public int Accessory3
			{
				get
				{
					return accessory3_;
				}
			}

			public int Accessory4
			{
				get
				{
					return accessory4_;
				}
			}

			public int Accessory5
			{
				get
				{
					return accessory5_;
				}
			}

			public int NpcAbility1
			{
				get
				{
					return npc_ability1_;
				}
			}

			public int NpcAbility2
			{
				get
				{
					return npc_ability2_;
				}
			}

			public int NpcAbility3
			{
				get
				{
					return npc_ability3_;
				}
			}

			public int NpcAbility4
			{
				get
				{
					return npc_ability4_;
				}
			}

			public string ThumbnailPath
			{
				get
				{
					return thumbnail_path_;
				}
			}

			public long CreateTime
			{
				get
				{
					return create_time_;
				}
			}

			public int CreateUserId
			{
				get
				{
					return create_user_id_;
				}
			}

			public long UpdateTime
			{
				get
				{
					return update_time_;
				}
			}

			public int UpdateUserId
			{
				get
				{
					return update_user_id_;
				}
			}

			public long DeleteTime
			{
				get
				{
					return delete_time_;
				}
			}

			public int DeleteUserId
			{
				get
				{
					return delete_user_id_;
				}
			}

			public int DeleteFlg
			{
				get
				{
					return delete_flg_;
				}
			}

		}
	}
}

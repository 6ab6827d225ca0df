/*
 * Holds one master table in memory as a list of FaithModelData rows, each a set of tagged public
 * fields with read-only property mirrors. Rows enter only through AddData, which appends to
 * data_list, and leave through GetAllData, which hands back that same list. GetMasterTableName
 * supplies a fixed table key. The constructor creates the empty list, so both calls work on a new
 * instance before any row is added. No lookup, sort or filter exists here, so finding a row by id
 * means scanning the list.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	public class FaithModelTable : CpMasterTable
	{
		[System.Serializable]
		public class FaithModelData
		{
			/// <summary>
			/// Each field is tagged with its position, counting 0 through 19 in declaration order,
			/// and with the same number as text; keep both in step when fields are added or moved.
			/// </summary>
			[CpSerializeField( 0, "0" )] public int faith_model_id_ = 0;
			public int FaithModelId { get { return faith_model_id_; } }

			[CpSerializeField( 1, "1" )] public int faith_model_type_ = 0;
			public int FaithModelType { get { return faith_model_type_; } }

			[CpSerializeField( 2, "2" )] public string asset_bundle_name_ = string.Empty;
			public string AssetBundleName { get { return asset_bundle_name_; } }
			
			[CpSerializeField( 3, "3" )] public string prefab_name_ = string.Empty;
			public string PrefabName { get { return prefab_name_; } }

			[CpSerializeField( 4, "4" )] public string controller_prefab_name_ = string.Empty;
			public string ControllerPrefabName { get { return controller_prefab_name_; } }

			[CpSerializeField( 5, "5" )] public int tribe_id_ = 0;
			public int TribeId { get { return tribe_id_; } }

			[CpSerializeField( 6, "6" )] public int sex_type_ = 0;
			public int SexType { get { return sex_type_; } }

			[CpSerializeField( 7, "7" )] public int surf_palette_ = 0;
			public int SurfPalette { get { return surf_palette_; } }

			[CpSerializeField( 8, "8" )] public int hair_type_ = 0;
			public int HairType { get { return hair_type_; } }

			[CpSerializeField( 9, "9" )] public int hair_palette_ = 0;
			public int HairPalette { get { return hair_palette_; } }

			[CpSerializeField( 10, "10" )] public int eye_type_ = 0;
			public int EyeType { get { return eye_type_; } }

			[CpSerializeField( 11, "11" )] public int eye_palette_ = 0;
			public int EyePalette { get { return eye_palette_; } }

			[CpSerializeField( 12, "12" )] public int left_weapon_ = 0;
			public int LeftWeapon { get { return left_weapon_; } }

			[CpSerializeField( 13, "13" )] public int right_weapon_ = 0;
			public int RightWeapon { get { return right_weapon_; } }

			[CpSerializeField( 14, "14" )] public int head_equipment_ = 0;
			public int HeadEquipment { get { return head_equipment_; } }

			[CpSerializeField( 15, "15" )] public int armor_equipment_ = 0;
			public int ArmorEquipment { get { return armor_equipment_; } }

			[CpSerializeField( 16, "16" )] public int gauntlet_equipment_ = 0;
			public int GauntletEquipment { get { return gauntlet_equipment_; } }

			[CpSerializeField( 17, "17" )] public int boots_equipment_ = 0;
			public int BootsEquipment { get { return boots_equipment_; } }

			/// <summary>
			/// The only float column in this row; like every numeric field here, it stays 0 until
			/// data fills it.
			/// </summary>
			[CpSerializeField( 18, "18" )] public float scale_rate_ = 0;
			public float ScaleRate { get { return scale_rate_; } }

			[CpSerializeField( 19, "19" )] public int delete_flg_ = 0;
			public int DeleteFlg { get { return delete_flg_; } }

		}
		
		[SerializeField] protected System.Collections.Generic.List<FaithModelData> data_list;
		public FaithModelTable()
		{
			data_list = new System.Collections.Generic.List<FaithModelData>();
		}
		
		public virtual string GetMasterTableName()
		{
			return "faith_model_m";
		}
		
		/// <summary>
		/// Returns the stored list itself, not a copy, so changes a caller makes to it change the
		/// table.
		/// </summary>
		public System.Collections.Generic.List<FaithModelData> GetAllData
		{
			get { return data_list; }
		}
		
		public void AddData( FaithModelData item )
		{
			data_list.Add( item );
		}
	}
}

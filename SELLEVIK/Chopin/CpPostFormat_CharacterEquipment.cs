/*
 * Captures a character's ten equipped item indices: head, armor, gauntlet, boots, shield, main
 * weapon and four sub weapons. The constructor copies each value once from a CpEquipmentInfo.
 * After that the fields are only read through getter properties, so the values stay fixed once the
 * object is built.
 */
using SELLEVIK.Chopin.Core ;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_CharacterEquipment
	{
		#region メンバー変数
		/// <summary>
		/// Each CpSerializeField pairs a rising number with a two-letter key, both shown next to
		/// their field.
		/// </summary>
		[CpSerializeField(10, "he")]	//頭装備インデックス
		private	int		head_equipment_index_ ;

		[CpSerializeField(20, "ae")]	//鎧装備インデックス
		private	int		armor_equipment_index_ ;

		[CpSerializeField(30, "ge")]	//籠手装備インデックス
		private	int		gauntlet_equipment_index_ ;

		[CpSerializeField(40, "be")]	//靴装備インデックス
		private	int		boots_equipment_index_ ;

		/// <summary>
		/// The shield's number, 45, places it between boots (40) and the main weapon (50) in the
		/// numbered order.
		/// </summary>
		[CpSerializeField(45, "lw")]	//盾装備インデックス
		private	int		shield_equipment_index_ ;

		[CpSerializeField(50, "rw")]	//主武器装備インデックス
		private	int		main_weapon_index_ ;

		[CpSerializeField(60, "s1")]	//副武器①装備インデックス
		private	int		sub_weapon1_index_ ;

		[CpSerializeField(70, "s2")]	//副武器②装備インデックス
		private	int		sub_weapon2_index_ ;

		[CpSerializeField(80, "s3")]	//副武器③装備インデックス
		private	int		sub_weapon3_index_ ;

		[CpSerializeField(90, "s4")]	//副武器④装備インデックス
		private	int		sub_weapon4_index_ ;
		#endregion メンバー変数

		/// <summary>
		/// The parameterless constructor is private, so outside code can build this object only
		/// from a CpEquipmentInfo.
		/// </summary>
		private CpPostFormat_CharacterEquipment()
		{}
		
		/// <summary>
		/// The indices are plain ints copied by value, so later changes to equip_info do not reach
		/// this object.
		/// </summary>
		public CpPostFormat_CharacterEquipment(CpEquipmentInfo equip_info)
		{
			head_equipment_index_ 		= equip_info.HeadEquipIndex;
			armor_equipment_index_ 		= equip_info.ArmorEquipIndex;
			gauntlet_equipment_index_ 	= equip_info.GauntletEquipIndex;
			boots_equipment_index_   	= equip_info.BootsEquipIndex;
			shield_equipment_index_   	= equip_info.ShieldEquipIndex;
			main_weapon_index_	 		= equip_info.MainWeaponIndex;
			sub_weapon1_index_ 			= equip_info.SubWeaponIndex1;
			sub_weapon2_index_ 			= equip_info.SubWeaponIndex2;
			sub_weapon3_index_   		= equip_info.SubWeaponIndex3;
			sub_weapon4_index_    		= equip_info.SubWeaponIndex4;
		}

		public int HeadEquipmentIndex		{ get { return head_equipment_index_; } }
		public int ArmorEquipmentIndex		{ get { return armor_equipment_index_; } }
		public int GauntletEquipmentIndex	{ get { return gauntlet_equipment_index_; } }
		public int BootsEquipmentIndex		{ get { return boots_equipment_index_; } }
		public int ShieldEquipmentIndex		{ get { return shield_equipment_index_; } }
		public int MainWeaponIndex			{ get { return main_weapon_index_; } }
		public int SubWeapon1Index			{ get { return sub_weapon1_index_; } }
		public int SubWeapon2Index			{ get { return sub_weapon2_index_; } }
		public int SubWeapon3Index			{ get { return sub_weapon3_index_; } }
		public int SubWeapon4Index			{ get { return sub_weapon4_index_; } }
	}
}

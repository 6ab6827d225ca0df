/*
 * Holds the four appearance equipment indices (head, armor, gauntlet and boots), copied from a
 * CpEquipmentLooksInfo and read through getter properties. The save-format and closet constructors
 * each take their EquipmentLooksInfo and pass it to the same copying constructor, so all three
 * ways of building the object fill it the same way.
 */
using SELLEVIK.Chopin.Core ;

namespace SELLEVIK.Chopin
{
	public class CpPostFormat_CharacterAvatarEquipment
	{
		#region メンバー変数
		/// <summary>
		/// Each field carries a CpSerializeField number and a two-letter key, and the numbers rise
		/// from 10 to 40 in field order.
		/// </summary>
		[CpSerializeField(10, "ah")]	//頭装備インデックス
		private	int		avatar_head_equipment_index_ ;

		[CpSerializeField(20, "aa")]	//鎧装備インデックス
		private	int		avatar_armor_equipment_index_ ;

		[CpSerializeField(30, "ag")]	//籠手装備インデックス
		private	int		avatar_gauntlet_equipment_index_ ;

		[CpSerializeField(40, "ab")]	//靴装備インデックス
		private	int		avatar_boots_equipment_index_ ;
		#endregion メンバー変数

		private CpPostFormat_CharacterAvatarEquipment()
		{}
		
		public CpPostFormat_CharacterAvatarEquipment(CpCharaSaveFormat chara_info)
			: this(chara_info.EquipmentLooksInfo)
		{}
		
		public CpPostFormat_CharacterAvatarEquipment(CpEquipmentLooksInfo equip_info)
		{
			avatar_head_equipment_index_ 		= equip_info.HeadEquipIndex;
			avatar_armor_equipment_index_ 		= equip_info.ArmorEquipIndex;
			avatar_gauntlet_equipment_index_ 	= equip_info.GauntletEquipIndex;
			avatar_boots_equipment_index_   	= equip_info.BootsEquipIndex;
		}
		
		public CpPostFormat_CharacterAvatarEquipment(CpClosetInfo closet_info)
			: this(closet_info.EquipmentLooksInfo)
		{}

		public int AvatarHeadEquipmentIndex		{ get { return avatar_head_equipment_index_; } }
		public int AvatarArmorEquipmentIndex	{ get { return avatar_armor_equipment_index_; } }
		public int AvatarGauntletEquipmentIndex	{ get { return avatar_gauntlet_equipment_index_; } }
		public int AvatarBootsEquipmentIndex	{ get { return avatar_boots_equipment_index_; } }
	}
}

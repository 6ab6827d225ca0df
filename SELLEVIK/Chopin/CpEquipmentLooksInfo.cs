/*
 * Holds a character's appearance equipment: six user equipment ids shown in place of the real
 * ones, a hidden flag for each slot, and an index for each of the four armour slots. The copy
 * constructor copies every one of these properties. ImportFromJSON fills only the four armour ids,
 * from the keys "ah", "aa", "ag" and "ab", and leaves the weapon, shield, flags and indexes as
 * they were. IsContainsEquipment tells whether a given user equipment id is shown in any of the
 * six slots.
 */
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Appearance equipment of a character: the user equipment shown instead of the real one,
	/// and which slots are hidden.
	/// </summary>
	public class CpEquipmentLooksInfo : CpEquipmentInfoBase
	{
		public ulong HeadId { get; set; }
		public ulong ArmorId { get; set; }
		public ulong GauntletId { get; set; }
		public ulong BootsId { get; set; }
		public ulong MainWeaponId { get; set; }
		public ulong ShieldId { get; set; }
		public bool IsInvisibleHead { get; set; }
		public bool IsInvisibleArmor { get; set; }
		public bool IsInvisibleGauntlet { get; set; }
		public bool IsInvisibleBoots { get; set; }
		public bool IsInvisibleMainWeapon { get; set; }
		public bool IsInvisibleShield { get; set; }

		public int HeadEquipIndex { get; set; }
		public int ArmorEquipIndex { get; set; }
		public int GauntletEquipIndex { get; set; }
		public int BootsEquipIndex { get; set; }

		public CpEquipmentLooksInfo() {}

		public CpEquipmentLooksInfo( CpEquipmentLooksInfo rhs )
		{
			HeadId = rhs.HeadId; ArmorId = rhs.ArmorId; GauntletId = rhs.GauntletId;
			BootsId = rhs.BootsId; MainWeaponId = rhs.MainWeaponId; ShieldId = rhs.ShieldId;
			IsInvisibleHead = rhs.IsInvisibleHead; IsInvisibleArmor = rhs.IsInvisibleArmor;
			IsInvisibleGauntlet = rhs.IsInvisibleGauntlet; IsInvisibleBoots = rhs.IsInvisibleBoots;
			IsInvisibleMainWeapon = rhs.IsInvisibleMainWeapon; IsInvisibleShield = rhs.IsInvisibleShield;
			HeadEquipIndex = rhs.HeadEquipIndex; ArmorEquipIndex = rhs.ArmorEquipIndex;
			GauntletEquipIndex = rhs.GauntletEquipIndex; BootsEquipIndex = rhs.BootsEquipIndex;
		}

		/// <summary>
		/// A missing key keeps the id already held, so importing into a reused object can leave an
		/// earlier id in place. Convert.ToUInt64 throws when the value can't be read as an unsigned
		/// number, for example a negative one.
		/// </summary>
		public override void ImportFromJSON( Dictionary<string, object> json_dic )
		{
			object obj;
			if( json_dic.TryGetValue( "ah", out obj ) ) { HeadId = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "aa", out obj ) ) { ArmorId = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "ag", out obj ) ) { GauntletId = Convert.ToUInt64( obj ); }
			if( json_dic.TryGetValue( "ab", out obj ) ) { BootsId = Convert.ToUInt64( obj ); }
		}

		public bool IsContainsEquipment( ulong user_equipment_id )
		{
			// The not-set id is tested first, so asking about kNotSetUserEquipmentId gives false
			// even when slots hold that value. For example, with HeadId 7, asking about 7 gives
			// true.
			return user_equipment_id != kNotSetUserEquipmentId
				&& ( HeadId == user_equipment_id || ArmorId == user_equipment_id || GauntletId == user_equipment_id
				  || BootsId == user_equipment_id || MainWeaponId == user_equipment_id || ShieldId == user_equipment_id );
		}
	}
}

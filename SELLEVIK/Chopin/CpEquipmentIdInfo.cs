/*
 * Holds one id per single slot, plus lists for sub weapons and auxiliary equipment; Import
 * overwrites every slot and list from another instance.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	/// <summary>Master equipment ids (not user ids) a model is built with, one per visible slot.</summary>
	public class CpEquipmentIdInfo
	{
		public int HeadEquipmentId { get; set; }
		public int ArmorEquipmentId { get; set; }
		public int GauntletEquipmentId { get; set; }
		public int BootsEquipmentId { get; set; }
		public int ShieldEquipmentId { get; set; }
		public int MainWeaponEquipmentId { get; set; }
		public List<int> SubWeaponIdList { get; private set; } = new List<int>();
		public List<int> AuxiliaryEquipmentIdList { get; private set; } = new List<int>();

		/// <summary>
		/// Zero and negative ids count as no equipment, so an unset slot (default 0) is invalid.
		/// </summary>
		public static bool IsValidEquipmentId( int equipment_id )
		{
			return equipment_id > 0;
		}

		public void Import( CpEquipmentIdInfo rhs )
		{
			HeadEquipmentId = rhs.HeadEquipmentId;
			ArmorEquipmentId = rhs.ArmorEquipmentId;
			GauntletEquipmentId = rhs.GauntletEquipmentId;
			BootsEquipmentId = rhs.BootsEquipmentId;
			ShieldEquipmentId = rhs.ShieldEquipmentId;
			MainWeaponEquipmentId = rhs.MainWeaponEquipmentId;
			// New lists are built so changes to either instance's lists after Import do not reach
			// the other.
			SubWeaponIdList = new List<int>( rhs.SubWeaponIdList );
			AuxiliaryEquipmentIdList = new List<int>( rhs.AuxiliaryEquipmentIdList );
		}
	}
}

namespace SELLEVIK.Chopin
{
	/// <summary>One sub weapon slot of a character's equipment: slot number and the item in it.</summary>
	public class SubWeaponEquipmentInfo
	{
		public int SlotId { get; set; }
		public ulong UserEquipmentId { get; set; }

		public SubWeaponEquipmentInfo() {}

		public SubWeaponEquipmentInfo( SubWeaponEquipmentInfo rhs )
		{
			SlotId = rhs.SlotId;
			UserEquipmentId = rhs.UserEquipmentId;
		}
	}
}

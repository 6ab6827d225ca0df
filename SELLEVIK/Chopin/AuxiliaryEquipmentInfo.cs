namespace SELLEVIK.Chopin
{
	/// <summary>One auxiliary equipment slot of a character's equipment: slot number and the item in it.</summary>
	public class AuxiliaryEquipmentInfo
	{
		public int SlotId { get; set; }
		public ulong UserEquipmentId { get; set; }

		public AuxiliaryEquipmentInfo() {}

		public AuxiliaryEquipmentInfo( AuxiliaryEquipmentInfo rhs )
		{
			SlotId = rhs.SlotId;
			UserEquipmentId = rhs.UserEquipmentId;
		}
	}
}

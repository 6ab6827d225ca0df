namespace SELLEVIK.Chopin
{
	public static class CpConstData
	{
		/// <summary>
		/// Get route of an equipment (CpEquipmentStatusInfo.GetRoute); the values match the Lua GET_ROUTE table.
		/// </summary>
		public enum EquipGet
		{
			Exchange = 9,
		}
	}
}

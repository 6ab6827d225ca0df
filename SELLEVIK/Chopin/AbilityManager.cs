namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Ability kinds of AbilityTable.AbilityData.AbilityKind (2 is the special kind the gacha
	/// shows apart).
	/// </summary>
	public static class AbilityManager
	{
		public enum AbilityKind
		{
			Normal = 1,
			SpAbility = 2,
		}
	}
}

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Raid data as the battle reads it.
	/// </summary>
	public static class CpRaidDataAccessor
	{
		/// <summary>
		/// Enemy group type that the battle script sets (CpBattleLuaSystem.SetEnemyGroupType); the
		/// raid group is the one CpBattleUI.GenerateMonsterGroupUI shows with the "hnm" label.
		/// </summary>
		public enum EnemyGroup
		{
			RaidGroup = 2,
		}
	}
}

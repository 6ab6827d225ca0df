namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Status IDs the battle logic sets and checks itself (Dead is 1, as CpBattleDummyServer and
	/// CpBattleCommand_StartEnemyStatus use it).
	/// </summary>
	public static class CpBattleBadStatusConfig
	{
		public static class BadStatusIndex
		{
			public const int Dead = 1;
			public const int Thinking = 2;
			public const int Depend = 3;
		}
	}
}

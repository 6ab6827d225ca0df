namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The winning side of a battle result (CpBattleDummyServer sends 1 when the enemy team is
	/// down and 2 when the player team is).
	/// </summary>
	public static class CpBattleCommand_SetPlayerVictory
	{
		public enum WinTeam
		{
			None = 0,
			Player = 1,
			Enemy = 2,
			Both = 3,
		}
	}
}

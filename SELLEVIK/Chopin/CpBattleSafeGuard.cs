namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Error reasons for a battle that ended badly; they go into CpBattleSceneFsm's Setting.reason_,
	/// below the range of CpBattleSceneFsm.ERRORREASON.
	/// </summary>
	public static class CpBattleSafeGuard
	{
		public static class ErrorCode
		{
			public const int BadFinish = 1;
			public const int BadDestroy = 2;
		}
	}
}

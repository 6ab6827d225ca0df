namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Effect categories of an ability's effect target lists (CpBattleDummyServer: 0 damage, 1 ailment).
	/// </summary>
	public static class CpItemEffectControl
	{
		public enum CategoryType
		{
			ChangeHp = 0,
			ChangeEffectStatus = 1,
			RemoveEffectStatus = 2,
		}
	}
}

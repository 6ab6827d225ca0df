namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Shared constants of server responses. 0 is success (as ResultCode.RESULT_OK); the error
	/// codes only need to differ from it and from each other.
	/// </summary>
	public static class CpStandardDef
	{
		public enum APIResult
		{
			RES_ALLRIGHT = 0,
			RES_NOTQUIZ_OR_STAMINA,
			RES_INITIATIVE_TIMEUP,
			RES_CHECK_FAITH,
			RES_QUEST_INVALID_USER,
			RES_QUEST_INVALID_OTHER,
		}

		public enum FAITH_FLAG
		{
			FALSE = 0,
			TRUE = 1,
		}
	}
}

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Battle packet definitions; the exception codes match CpBattleSceneFsm.ExceptionCode.
	/// </summary>
	public static class PacketStructBattle
	{
		public enum BTL_EXCEPTION_CODE
		{
			FIELD_CONTROLLER_NOT_FOUND = 3,
			CHARACTER_CONTROLLER_LIST_IS_NULL = 4,
			CHARACTER_MODEL_CONTAINER_IS_NULL = 5,
			MODEL_CACHE_IS_FULL = 6,
			CHARCTER_CONTROLLER_NOT_FOUND = 7,
			CHARACTER_MODEL_BUILDER_IS_NULL = 8,
			CHARACTER_IS_NULL = 9,
			PHOTON_VIEW_IS_NULL = 10,
		}
	}
}

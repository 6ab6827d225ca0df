namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Tutorial mask page numbers (CpTutorialMaskFsm.ParamData's tutorial no) of the job change
	/// tutorial. Two names carry their number (_3, _15); the other pages are numbered in the order
	/// the scene shows them.
	/// </summary>
	public static class CpTutorialMaskText
	{
		public static class TUTORIAL_INDEXES
		{
			public const int JOB_CHANGE_MAIN_JOB = 1;
			public const int JOB_CHANGE_MAIN_JOB_Q = 2;
			public const int JOB_CHANGE_MAIN_JOB_3 = 3;
			public const int JOB_CHANGE_TEXT_15 = 15;
			public const int JOB_CHANGE_END = 16;
		}
	}

	/// <summary>Result codes of the job change request that end the screen instead of offering a retry.</summary>
	public static class ErrorCode
	{
		public const int ANBORIZE_CHECK_ERROR = 1;
		public const int EQUIPMENT_NOT_OWEND = 2;
	}
}

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Tutorial ids handed to the field scene (SceneStartParameter.tutorial_id_): the field
	/// reads 1 as the second field tutorial and 2 as the job selection one.
	/// </summary>
	public static class CpTutorialSceneFsm
	{
		public enum TutorialId
		{
			Field = 0,
			FieldSecond = 1,
			FieldSelectJob = 2,
		}
	}
}

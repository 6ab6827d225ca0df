namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Names of the scenes that the quest states start or push.
	/// </summary>
	public static class CpChopinGameRoot
	{
		public const string kHomeSceneName = "Home";
		public const string kTutorialMaskSceneName = "TutorialMask";
		public const string kQuestDimensionSceneName = "QuestDimension";
		public const string kQuestDetailSceneName = "QuestDetail";
		public const string kRecoveryMedicineUseSceneName = "RecoveryMedicineUse";
		public const string kCharacterSetSceneName = "CharacterSet";
	}
}

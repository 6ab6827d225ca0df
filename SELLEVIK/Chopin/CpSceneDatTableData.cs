/*
 * Holds the scene names as string constants under a nested class, so callers pass a named key
 * rather than writing the text themselves.
 */
namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Names of the scenes that StartScene / PushScene take.
	/// </summary>
	public static class CpSceneDatTableData
	{
		public static class KEY
		{
			public const string HOME = "Home";
			public const string CLOSET = "Closet";
			public const string CONNECT_PHOTON = "ConnectPhoton";
			/// <summary>
			/// The name says CONTENTS but the value is "ContentFinder", so search for this scene by
			/// its value.
			/// </summary>
			public const string CONTENTS_FINDER = "ContentFinder";
			public const string QUEST_ADV = "QuestAdv";
			public const string RECOVERY_MEDICINE_USE = "RecoveryMedicineUse";
			public const string STAMP_CARD = "StampCard";
		}
	}
}

/*
 * Shared constants and enums for the quest state machine. The back event id is negative so it
 * cannot collide with StateEvent values, which start at 0.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		// 戻る操作で送るイベント
		private const int kBackEventId = -100;

		/// <summary>
		/// Depth of a branch, remembered so QuestCategoryChange can return to the same screen.
		/// </summary>
		private enum QuestTreeState
		{
			None = 0,
			World,
			Area,
			Dungeon,
		}

		/// <summary>
		/// How far CheckSkip should auto-advance: each select state consumes its own level and
		/// passes deeper levels on.
		/// </summary>
		public enum SKIP_TYPE
		{
			NONE = 0,
			TO_WORLD,
			TO_AREA,
			TO_DUNGEON,
		}

		/// <summary>
		/// Event ids sent between the states; their numeric values are the keys used in
		/// InitStateTableImpl_.
		/// </summary>
		private enum StateEvent
		{
			Finished = 0,
			ApiError,
			Back,
			CheckUnlock,
			CheckNewDungeon,
			ChangeCategory,
			ToWorldSelect,
			ToAreaSelect,
			ToDungeonSelect,
			ToEventAreaSelect,
			ToEventDungeonSelect,
			ToQuestDimension,
			StaminaRecovery,
			Ranking,
			RewardDetail,
		}
	}
}

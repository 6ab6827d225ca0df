/*
 * Switches between quest category tabs. When the category changes, the event area and dungeon UIs
 * are closed and the event depth is reset. NORMAL then resumes the normal branch at its remembered
 * depth (world by default), while other categories resume the event branch at its depth, going
 * through WorldSelect first when a skip is pending. The new category is stored last through the
 * normalising setter.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class QuestCategoryChange : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				// The transition parameter may be a boxed int from a toggle or a boxed enum from a
				// state; both unbox to the enum. No parameter gives INVALID.
				var transition_prams = fsm_.state_machine_.TransitionParameter != null ? (EnumDefine.QUEST_AREA_CATEGORY_TYPE)fsm_.state_machine_.TransitionParameter : EnumDefine.QUEST_AREA_CATEGORY_TYPE.INVALID;

				ChangeQuestCategory(transition_prams);
			}

			private void ChangeQuestCategory(EnumDefine.QUEST_AREA_CATEGORY_TYPE category_type)
			{
				// イベントクエストスロット以外でボタンが押さされたらエリア・ダンジョンはクローズ
				if(category_type != fsm_.CurrentQuestCategoryType)
				{
					// Switching to a different tab closes the open event screens, so returning to
					// the event tab starts again from EventAreaSelect.
					if(fsm_.EventAreaSelectUi != null && fsm_.EventAreaSelectUi.IsOpened)
					{
						fsm_.EventAreaSelectUi.Close();
					}

					if(fsm_.EventDungeonSelectUi != null && fsm_.EventDungeonSelectUi.IsOpened)
					{
						fsm_.EventDungeonSelectUi.Close();
					}

					fsm_.CurrentEventQuestTreeState = QuestTreeState.None;
				}

				if(category_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL)
				{
					switch(fsm_.CurrentNormalQuestTreeState)
					{
					case QuestTreeState.World:
						Fsm.SendEvent((int)StateEvent.ToWorldSelect);
						break;
					case QuestTreeState.Area:
						Fsm.SendEvent((int)StateEvent.ToAreaSelect);
						break;
					case QuestTreeState.Dungeon:
						Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
						break;
					// Depth None, when nothing has opened yet, starts at world select.
					default:
						Fsm.SendEvent((int)StateEvent.ToWorldSelect);
						break;
					}
				}
				else
				{
					switch(fsm_.CurrentEventQuestTreeState)
					{
					case QuestTreeState.Area:
						Fsm.SendEvent((int)StateEvent.ToEventAreaSelect);
						break;
					case QuestTreeState.Dungeon:
						Fsm.SendEvent((int)StateEvent.ToEventDungeonSelect);
						break;
					// With a pending skip, WorldSelect runs first; because the category is not
					// NORMAL, it forwards to EventAreaSelect.
					default:
						// ★スキップがない状態でクエストバナーを押されてらワールド選択スキップ
						if(fsm_.SkipType != SKIP_TYPE.NONE)
						{
							Fsm.SendEvent((int)StateEvent.ToWorldSelect);
						}
						else
						{
							Fsm.SendEvent((int)StateEvent.ToEventAreaSelect);
						}
						break;
					}
				}

				// VALOR is stored as NORMAL, and DIMENSION and RAID leave the previous category in
				// place.
				fsm_.CurrentQuestCategoryType = category_type;
			}
		}
	}
}

/*
 * Announces newly unlocked normal dungeons found by DungeonSelect. Each dungeon's UNLOCK_NEW_QUEST
 * flag is set to true and the flags are saved. A popup then lists the dungeon names one per line,
 * and closing it runs the dungeon UI's new-dungeon display, empties the list and sends Finished
 * back to DungeonSelect.
 */
namespace SELLEVIK.Chopin
{
	using System.Text;
	using System.Linq;

	public partial class CpQuestSceneFsm
	{
		protected class CheckNewDungeon : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				if(fsm.NewNormalDungeonList.Count <=0)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				// Stops any pending skip so navigation waits for the announcement.
				fsm.SkipType = SKIP_TYPE.NONE;

				var new_dungeon_name = new StringBuilder();

				fsm.NewNormalDungeonList.ForEach(dungeon_data => 
				{
					CpGameEventFlagAccessor.SetFlag(string.Format(fsm.kUnlockNewDungeonKey, dungeon_data.WorldDungeonId), true);

					new_dungeon_name.AppendFormat("{0}\n", dungeon_data.WorldDungeonName);
				});

				fsm.SaveEventFlg(() =>
				{
					fsm.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), new_dungeon_name), () =>
					{
						fsm.DungeonSelectUi.OpnenNewDungeon();

						// The list is emptied so the next pass through this state finds nothing to
						// announce.
						fsm.NewNormalDungeonList.Clear();

						Fsm.SendEvent((int)StateEvent.Finished);
					});
				});
			}
		}
	}
}

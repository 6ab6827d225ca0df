/*
 * Announces newly unlocked event dungeons found by EventDungeonSelect. It sets their
 * UNLOCK_NEW_QUEST flags, saves them and lists the names in one popup. Closing the popup runs the
 * event dungeon UI's new-dungeon display, empties the list and sends Finished back to
 * EventDungeonSelect.
 */
namespace SELLEVIK.Chopin
{
	using System.Text;
	using System.Linq;

	public partial class CpQuestSceneFsm
	{
		protected class CheckNewEventDungeon : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				if(fsm.NewEventDungeonList.Count <=0)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				// Stops any pending skip so navigation waits for the announcement.
				fsm.SkipType = SKIP_TYPE.NONE;

				var new_dungeon_name = new StringBuilder();

				fsm.NewEventDungeonList.ForEach(dungeon_data => 
				{
					CpGameEventFlagAccessor.SetFlag(string.Format(fsm.kUnlockNewDungeonKey, dungeon_data.WorldDungeonId), true);

					new_dungeon_name.AppendFormat("{0}\n", dungeon_data.WorldDungeonName);
				});

				fsm.SaveEventFlg(() =>
				{
					fsm.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), new_dungeon_name), () =>
					{
						fsm.EventDungeonSelectUi.OpenNewDungeon();

						fsm.NewEventDungeonList.Clear();

						Fsm.SendEvent((int)StateEvent.Finished);
					});
				});
			}
		}
	}
}

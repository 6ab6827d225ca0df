/*
 * Announces newly unlocked event areas found by EventAreaSelect. It sets their UNLOCK_NEW_AREA
 * flags, saves them and shows a single popup listing the names one per line. Closing the popup
 * empties the list and sends Finished back to EventAreaSelect; unlike the normal branch, no map
 * animation is played.
 */
namespace SELLEVIK.Chopin
{
	using System.Text;
	using System.Linq;

	public partial class CpQuestSceneFsm
	{
		protected class CheckNewEventArea : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				if(fsm.NewEventAreaList.Count <= 0)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				// Stops any pending skip so navigation waits for the announcement.
				fsm.SkipType = SKIP_TYPE.NONE;

				var new_area_name = new StringBuilder();

				fsm.NewEventAreaList.ForEach(area_data =>
				{
					// UNLOCK_NEW_AREA_ + WORLD_AREA_ID
					CpGameEventFlagAccessor.SetFlag(string.Format(fsm.kUnlockNewAreaKey, area_data.WorldAreaId), true);

					new_area_name.AppendFormat("{0}\n", area_data.AreaName);
				});

				fsm.SaveEventFlg(() =>
				{
					fsm.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), new_area_name), () =>
					{
						fsm.NewEventAreaList.Clear();

						Fsm.SendEvent((int)StateEvent.Finished);
					});
				});
			}
		}
	}
}

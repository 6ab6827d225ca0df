/*
 * Announces newly unlocked worlds found by WorldSelect. It sets each UNLOCK_NEW_WORLD flag to
 * true, points the camera at the last new world and saves the flags. A popup then lists the world
 * names one per line; closing it plays the world map's new-world animation, empties the list and
 * sends Finished, which moves on to CheckAllDungeonClear.
 */
namespace SELLEVIK.Chopin
{
	using System.Text;
	using System.Linq;

	public partial class CpQuestSceneFsm : SELLEVIK.Chopin.CpSceneBaseWithTitlePanelFsm
	{
		protected class CheckNewWorld : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				if(fsm_.NewNormalWorldList.Count <= 0)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				// Stops any pending skip so navigation waits for the announcement.
				fsm_.SkipType = SKIP_TYPE.NONE;

				var new_world_name = new StringBuilder();

				fsm_.NewNormalWorldList.ForEach(world_data =>
				{
					// UNLOCK_NEW_WORLD_ + WORLD_ID
					CpGameEventFlagAccessor.SetFlag(string.Format(fsm_.kUnlocNewWorldKey, world_data.WorldId), true);

					new_world_name.AppendFormat("{0}\n", world_data.WorldName);
				});

				// With several new worlds, the camera is placed on the last one in the list.
				this.SetWorldCameraFocus(Enumerable.Last(fsm_.NewNormalWorldList));

				fsm_.SaveEventFlg(() =>
				{
					fsm_.ShowCommonPopS1Btn(string.Format(TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23025), new_world_name), () =>
					{
						fsm_.WorldMap.StartNewWorldAnimation();

						fsm_.NewNormalWorldList.Clear();

						Fsm.SendEvent((int)StateEvent.Finished);
					});
				});
			}

			/// <summary>
			/// Chooses WORLD_POS_Y1 when the world's AreaLocator is 1 and WORLD_POS_Y2 otherwise,
			/// and uses that value as the camera's x at z -135, the same formula InitializeUiView
			/// uses. The position is stored in CameraWorldPosition as well, so WorldSelect keeps it
			/// on re-entry.
			/// </summary>
			private void SetWorldCameraFocus(WorldTable.WorldData world_data)
			{
				var y_position = ConstantNumberTablePeer.GetValue(world_data.AreaLocator == 1 ? ConstantNumberTablePeer.KEY.WORLD_POS_Y1 : ConstantNumberTablePeer.KEY.WORLD_POS_Y2);
				fsm_.CameraWorldPosition = new UnityEngine.Vector3(y_position, 0.0f, -135f);
				UnityEngine.Camera.main.transform.position = fsm_.CameraWorldPosition;
			}
		}
	}
}

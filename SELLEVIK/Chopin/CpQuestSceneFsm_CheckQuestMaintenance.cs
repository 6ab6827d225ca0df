/*
 * Asks the server whether quests are under maintenance before the UI is built. A zero result sends
 * Finished. Any other result shows the server message, and its button starts the home scene.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class CheckQuestMaintenance : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;


				// Players still in the tutorial skip the maintenance request.
				if(!fsm.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}


				fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<CheckMaintenanceRequest, CheckMaintenanceResponse>.DoRequest((request) => {}, (response)=>
				{
					fsm.GetCommonLoading().Hide();

					if(response.result == 0)
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					}
					else
					{
						fsm.ShowCommonPopS1Btn(response.detail, () => 
						{
							fsm.StartScene(CpChopinGameRoot.kHomeSceneName);
						});
					}
				});
			}
		}
	}
}

/*
 * Fetches the world area list from the server and replaces the master data's WorldAreaTable with
 * it, so later area lookups use server data. An error shows the message and then starts the home
 * scene.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class GetQuestAreaList : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm_ = this.Owner as CpQuestSceneFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<WorldAreaListRequest, WorldAreaListResponse>.DoRequest((request) => {}, (response)=>
				{
					fsm_.GetCommonLoading().Hide();

					if(response.result != 0)
					{
						fsm_.ShowCommonPopS1Btn(response.detail, () => 
						{
							fsm_.StartScene(CpChopinGameRoot.kHomeSceneName);
						});
					}
					else
					{
						fsm_.GetMasterData().WorldAreaTable = new WorldAreaTable(response.worldAreaList);

						Fsm.SendEvent((int)StateEvent.Finished);
					}
				});
			}
		}
	}
}

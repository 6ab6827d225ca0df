/*
 * Opens the ranking web view for the banner passed by EventDungeonSelect, and sends Finished when
 * the view closes. A missing banner or a non-web-view action returns at once.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class Ranking : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				var banner_data = fsm.state_machine_.TransitionParameter as BannerTable.BannerData;

				if(banner_data == null)
				{
					Fsm.SendEvent((int)StateEvent.Finished);

					return;
				}

				if(banner_data.ActionType == EnumDefine.BANNER_ACTION_TYPE.WEB_VIEW)
				{
					fsm.OpenWebView(banner_data.SceneName, () =>
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					});
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}
	}
}

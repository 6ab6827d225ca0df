/*
 * Fades out and starts the dimension quest scene, passing the event selection's area and dungeon
 * ids as its start target.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class QuestDimension : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				var scene = this.Owner as CpQuestSceneFsm;

				scene.FadeOut(() =>
                {
					scene.StartScene(CpChopinGameRoot.kQuestDimensionSceneName, new QuestDimensionScene.SceneStartInfo(){
						ToWorldAreaId = scene.EventSelectedData.AreaData.WorldAreaId,
						ToWorldDungeonId = scene.EventSelectedData.DungeonData.WorldDungeonId});
                }, false);
			}
		}
	}
}

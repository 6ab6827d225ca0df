/*
 * Fetches the dungeon conditions for the selected normal area and groups them by world dungeon id
 * into DungeonConditionDataDic before dungeon select opens. A server error shows the message and
 * returns to AreaSelect.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class GetDungeonConditions : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				CpQuestSceneFsm fsm = this.Owner as CpQuestSceneFsm;

				fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>.DoRequest((request) => 
				{
					request.world_area_id = fsm.SelectedData.AreaData.WorldAreaId;
				}, (response)=>
				{
					fsm.GetCommonLoading().Hide();

					if(response.result != 0)
					{
						fsm.ShowCommonPopS1Btn(response.detail, () =>
						{
							Fsm.SendEvent((int)StateEvent.ToAreaSelect);
						});
					}
					else
					{
						// A new dictionary replaces the previous area's conditions. Each distinct
						// dungeon id gets every matching entry through FindAll, and later
						// duplicates are skipped by ContainsKey: [A(5), B(7), C(5)] becomes {5:
						// [A, C], 7: [B]}.
						fsm.DungeonConditionDataDic = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<DungeonCondition>>();

						foreach(var data in response.dungeonConditionsList)
						{
							if(fsm.DungeonConditionDataDic.ContainsKey(data.world_dungeon_id))
							{
								continue;
							}

							fsm.DungeonConditionDataDic.Add(data.world_dungeon_id, response.dungeonConditionsList.FindAll((DungeonCondition temp_data) => {
								return temp_data.world_dungeon_id == data.world_dungeon_id;
							}));
							
						}

						Fsm.SendEvent((int)StateEvent.ToDungeonSelect);
					}
				});
			}
		}
	}
}

/*
 * Shows details of a quest clear reward chosen in event dungeon select. It requests the dungeon's
 * reward list, then finds the entry whose reward id matches the chosen one and opens the asset
 * detail popup for it. Closing the popup, or an error popup, sends Finished back to
 * EventDungeonSelect.
 */
namespace SELLEVIK.Chopin
{
	public partial class CpQuestSceneFsm
	{
		protected class RewardDetail : SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestSceneFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<GetQuestClearRewardListRequest, GetQuestClearRewardListResponse>.DoRequest((request) => 
				{ 
					request.world_dungeon_id = fsm_.SelectedQuestClearRewardData.WorldDungeonId;
				}, (response) => this.OnResponse_GetQuestClearRewardList(response));
			}

			private void OnResponse_GetQuestClearRewardList(GetQuestClearRewardListResponse response)
			{
				fsm_.GetCommonLoading().Hide();

				if(response.result != 0)
				{
					fsm_.ShowCommonPopS1Btn(response.detail, () => 
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					});
				}
				else
				{
					// Matches by world_dungeon_reward_id against the data stored in
					// SelectedQuestClearRewardData before the transition.
					var temp_reward_data = response.questClearRewardList.Find((data) => 
					{
						return data.world_dungeon_reward_id == fsm_.SelectedQuestClearRewardData.WorldDungeonRewardId;
					});

					// The server entry's category, asset id and count are wrapped with element
					// RANDOM before the detail popup opens.
					var cp_reward_data = new CpRewardData(temp_reward_data.acid, temp_reward_data.aid, temp_reward_data.num, EnumDefine.Element.RANDOM);

					fsm_.ShowAssetDetail(cp_reward_data.AssetCategory, cp_reward_data.AssetId, cp_reward_data.AssetNum, () =>
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					}, cp_reward_data.EquipmentStatusInfo.Element);
				}
			}
		}
	}
}

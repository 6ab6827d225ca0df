/*
 * Runs the ability reward scene as a state machine. It loads two gauge sounds, fetches obtained
 * abilities from the server, applies them to the user's AbilityContainer and shows them in an
 * AbilityGetView, repeating while the server reports more remaining. A clone of the container
 * taken before the update gives the view the starting values to animate from. Users who have not
 * finished the tutorial get the quest clear rewards for a given dungeon instead, filtered to
 * ability categories. Exit waits until an AbilityGetScene is on top before popping and calling the
 * completion callback; a separate destroy event unloads the sounds from any state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class AbilityGetScene : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// It is negative so it cannot collide with the StateEvent values, which start at 0.
		/// </summary>
		private const int kSceneDestroyEvent = -2;

		public class SceneStartParameter
		{
			public SceneStartParameter()
			{
				InitializedCallback = () => { };
				CompleteCallback = () => { };
			}

			public int TutorialWorldDungeonId { get; set; }

			public System.Action InitializedCallback { get; set; }

			public System.Action CompleteCallback { get; set; }
		}

		public SceneStartParameter SceneStartParam { get; set; }

		public bool IsRemainingAbilityList { get; set; }
		public List<AbilityGetData> AbilityGetDataList { get; set; }
		public AbilityContainer CloneUserAbilityContainer { get; set; }

		protected override void InitStateTableImpl_() {
			// The loop ExecuteAbilityGet, SetUserData, AbilityGetView and back to
			// ExecuteAbilityGet continues while the view ends with Finished; each Exit event leads
			// to ExitState.
			AddTransition<InitializeState, ExecuteAbilityGetState>((int)StateEvent.Finished);

			// 勇者着替え表示 or 終了
			AddTransition<ExecuteAbilityGetState, SetUserDataState>((int)StateEvent.Finished);
			AddTransition<ExecuteAbilityGetState, ExitState>((int)StateEvent.Exit);

			// 残りがあれば再度 ExecuteAbilityGetState に戻る
			AddTransition<SetUserDataState, AbilityGetViewState>((int)StateEvent.Finished);
			AddTransition<AbilityGetViewState, ExecuteAbilityGetState>((int)StateEvent.Finished);
			AddTransition<AbilityGetViewState, ExitState>((int)StateEvent.Exit);

			AddAnyTransition<SceneDestroy>(kSceneDestroyEvent);
			SetStartState<InitializeState>();
		}

		// 初期化
		private class InitializeState : StateBase
		{
			public override void Enter() {
				var fsm = (AbilityGetScene)Owner;
				var master_data = fsm.GetGameMain().MasterData;
				// Falls back to a default parameter whose callbacks are no-ops.
				fsm.SceneStartParam = fsm.StartParameter as SceneStartParameter ?? new SceneStartParameter();

				var system_se_path_stack = new Queue<string>();
				system_se_path_stack.Enqueue(master_data.GetSeUriPath(CpSoundEnum.kGetAbilityGaugeGrowId));
				system_se_path_stack.Enqueue(master_data.GetSeUriPath(CpSoundEnum.kGetAbilityLevelUpId));
				// Finished is sent from the load callback, so the first request waits for both
				// sounds. InitializedCallback runs right after LoadAudio returns and is then
				// cleared.
				fsm.LoadAudio(system_se_path_stack, () => {
					Fsm.SendEvent((int)StateEvent.Finished);
				});

				fsm.SceneStartParam.InitializedCallback();
				fsm.SceneStartParam.InitializedCallback = null;
			}
		}

		// デストロイ
		private class SceneDestroy : StateBase
		{
			private readonly string akb_file_name_format_ = "{0}.akb";

			public override void Enter() {
				Debug.LogFormat("<color=cyan>[ {0} ] SceneDestroy ###############################</color>", this);
				var fsm = (AbilityGetScene)Owner;
				fsm.GetAudioManager().Unload(string.Format(akb_file_name_format_, CpSoundEnum.kGetAbilityGaugeGrowId));
				fsm.GetAudioManager().Unload(string.Format(akb_file_name_format_, CpSoundEnum.kGetAbilityLevelUpId));
			}
		}

		// もらったアビリティの処理
		private class ExecuteAbilityGetState : StateBase
		{
			public override void Enter()
			{
				var fsm = (AbilityGetScene)Owner;
				fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent);

				// In the tutorial branch rewards come from the quest clear list rather than the
				// grant API. IsRemainingAbilityList is not set here, so it keeps its previous
				// value, false by default, and the view then normally ends with Exit.
				if(!fsm.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					GenericClient<GetQuestClearRewardListRequest, GetQuestClearRewardListResponse>.DoRequest((request) => {
						request.world_dungeon_id = fsm.SceneStartParam.TutorialWorldDungeonId;
					}, (response) => {
						fsm.GetCommonLoading().Hide();
						if(response.result != 0) {
							fsm.ShowCommonPopS1Btn(fsm.GetNetworkErrMsg(), () => {
								Fsm.SendEvent((int)StateEvent.Exit);
							});
						} else {
							fsm.AbilityGetDataList = new List<AbilityGetData>();
							foreach(var clear_reward in response.questClearRewardList) {
								if(clear_reward.acid != (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY &&
									clear_reward.acid != (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
									continue;
								}

								// Each entry uses long.MaxValue as its uaid, and only category, id
								// and amount are copied.
								fsm.AbilityGetDataList.Add(new AbilityGetData() {
									uaid = (ulong)long.MaxValue,
									acid = clear_reward.acid,
									aid = clear_reward.aid,
									num = clear_reward.num,
								});
							}
							// An empty filtered list skips the view and exits.
							if(fsm.AbilityGetDataList.Count <= 0) {
								Fsm.SendEvent((int)StateEvent.Exit);
							} else {
								Fsm.SendEvent((int)StateEvent.Finished);
							}
						}
					}, true);

					return;
				}

				// アビリティ付与 API 実行
				GenericClient<ExecuteAbilityGetRequest, ExecuteAbilityGetResponse>.DoRequest((request) => {
				}, (response) => {
					fsm.GetCommonLoading().Hide();

					if(response.result != 0) {
						fsm.ShowCommonPopS1Btn(response.detail, () => {
							Fsm.SendEvent((int)StateEvent.Exit);
						});
					} else {
						// A remainingFlg of 1 makes the view's close send Finished, so a new
						// request follows.
						fsm.IsRemainingAbilityList = (response.remainingFlg == 1);
						Debug.LogFormat("<color=cyan>[ {0} ] 受け取ったアビリティの数 : {1}</color>", this, response.abilityList.Count);

						// アビリティを取っていない場合は閉じる
						if(response.abilityList.Count <= 0) {
							Fsm.SendEvent((int)StateEvent.Exit);
							return;
						}

						fsm.AbilityGetDataList = response.abilityList;
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				}, true);
			}
		}

		// アビリティゲット表示
		private class AbilityGetViewState : StateBase
		{
			public override void Enter()
			{
				var fsm = (AbilityGetScene)Owner;
				var ability_get_view = GameObject.Instantiate(Resources.Load<AbilityGetView>("UI/Common/AbilityLvup"));
				fsm.AddForeGroundCanvas(ability_get_view);

				// The first callback plays the OK sound on each tap of the view. The second
				// destroys the view and then either requests the next batch or exits, depending on
				// IsRemainingAbilityList.
				ability_get_view.SetUp(fsm.CloneUserAbilityContainer, fsm.AbilityGetDataList, () => {
					fsm.PlaySE(CpSoundEnum.kOkSoundId);
				}, () => {
					GameObject.DestroyObject(ability_get_view.gameObject);
					if(fsm.IsRemainingAbilityList) {
						Fsm.SendEvent((int)StateEvent.Finished);
					} else {
						Fsm.SendEvent((int)StateEvent.Exit);
					}
				});
			}
		}

		// UserData をアビリティ獲得後の状態へ更新
		private class SetUserDataState : StateBase
		{
			public override void Enter()
			{
				var fsm = (AbilityGetScene)Owner;
				// The clone is taken before AddAbility so it keeps the pre-reward experience that
				// AbilityGetCell animates from; the live container receives each entry's num.
				fsm.CloneUserAbilityContainer = fsm.GetGameMain().UserInfo.AbilityContainer.Clone();
				fsm.AbilityGetDataList.ForEach((data) => {
					fsm.GetGameMain().UserInfo.AbilityContainer.AddAbility(data.uaid, data.aid, (EnumDefine.ASSET_CATEGORY)data.acid, data.num);
				});

				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		// 終了
		private class ExitState : StateBase
		{
			AbilityGetScene fsm_;

			public override void Enter()
			{
				fsm_ = (AbilityGetScene)Owner;
				fsm_.StartCoroutineCall(PopSceneCoroutine());
			}

			/// <summary>
			/// トップシーンが自身になるまで待ってからシーンを閉じるコルーチン
			/// </summary>
			IEnumerator PopSceneCoroutine()
			{
				// Polls once per frame until the top scene is an AbilityGetScene, so PopScene is
				// not called while another scene sits above.
				while(!(fsm_.GetGameMain().TopScene is AbilityGetScene)) {
					yield return null;
				}

				fsm_.PopScene();
				fsm_.SceneStartParam.CompleteCallback();
				fsm_.SceneStartParam.CompleteCallback = null;
			}
		}

		private enum StateEvent
		{
			Finished,
			AbilityGetView,
			Exit,
		}
	}
}

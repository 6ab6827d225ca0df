/*
 * Runs after the first field. It shows a loading overlay and records tutorial progress
 * AdventureSecond, and when that completes it force-reloads user data. If the reload succeeds, it
 * adds gil and gem rewards to the local user values and rebuilds the player model, hidden. Success
 * or not, it then pushes AdventureMain with the tutorial/adv2 script. Enter starts this chain only
 * when a progress state machine exists; without one nothing further happens in this state. Exit
 * starts a fade-in with this state as its listener.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class AdventureEnd : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase, ICpTransitionEventListener, ICpCharacterModelBuilderListener
		{
			/** 親ステートマシンオブジェクト */
			CpFirstTutorialSceneFsm fsm_ = null;
            /// <summary>
            /// Taken from the owner in Enter and may be null, in which case no progress request,
            /// reload or scene push is made.
            /// </summary>
            protected CpTutorialProgressFsm progress_fsm_ = null;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;
				fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading );

				progress_fsm_ = fsm_.TutorialProgressFsm;
				if( progress_fsm_ != null )
				{
					progress_fsm_.Request( TutorialProgress.AdventureSecond, OnCompleteProgressSend );
				}
            }

            private void OnCompleteProgressSend()
            {
                // Second link of the chain: the reload result arrives in OnLoaded_UserData.
                fsm_.RequestForceLoad( OnLoaded_UserData );
            }

            void OnLoaded_UserData( bool is_success, string message)
            {
				// A failed reload skips the reward and model steps, but the adventure scene below
				// is still pushed.
				if( is_success )
				{
					AddReward();
					CpAvatarInfo avatar_info = fsm_.GetGameMain().UserInfo.CurrentCharacter.AvatarInfo as CpAvatarInfo;
					SetupModelBuilder( avatar_info.Tribe, avatar_info.Gender );
				}

				string file_name = "tutorial/adv2";
				// Key 0 carries the script path; PushTutorialScene then wraps this whole
				// dictionary as its own key 0 parameter.
				Dictionary<int, object> info = new Dictionary<int, object>()
				{
					{ 0 , file_name },
				};

				fsm_.PushTutorialScene( "AdventureMain", info );
            }

			public int CalcTribeKey(int tribe, int gender)
			{
				int tribe_key = 0;
				tribe_key = tribe * 10 + gender;
				return tribe_key;
			}

			public void SetupModelBuilder(int tribe_id, int gender_id)
			{
				CpCharacterModelContainer container = CpCharacterModelContainer.Instance;
				List<CpModelBuilder> model_list = container.ListContainer;
				// Slot 0 holds the player model, and any builder already there is destroyed before
				// the slot is overwritten.
				if (model_list[0] != null)
				{
					model_list[0].DestroyModel();
				}
				TribeTable.TribeData table = TribeTableAccessor.GetTribeInfoAtTribeId(tribe_id);
				// A fixed index 8 is read here instead of the dict_animation_index_ lookup, so the
				// serialized list needs at least nine controllers.
				RuntimeAnimatorController animator_controller = fsm_.list_animator_controller_[8];
				model_list[0] = CpCharacterModelFactory.CreateCharacterModelBuilder(
					CpCharacterModelFactory.BuilderType.Equipment,
					fsm_.GetGameMain().UserInfo.UserName.Value,
					table.root_bone_,
					0,
					animator_controller,
					1f);
				// The build is requested with this state as listener; its completion and failure
				// handlers below take no action.
				model_list[0].RequestReload(container.CreateModelBuildInfo(fsm_.GetGameMain().UserInfo.CurrentCharacter), null, this);
				model_list[0].Visible = false;
			}

			public void AddReward()
			{
				// The list from RewardData(-1) is walked once. Each GIL or GEM entry adds AssetNum
				// to the matching user value, and other categories are ignored. Example: entries
				// GIL 100 and GEM 5 raise gil by 100 and gem by 5.
				List<CpRewardData> reward_list = fsm_.GetGameMain().BattleSceneInfo.RewardData( -1 );
				for (int i = 0; i < reward_list.Count; i++)
				{
					switch ((EnumDefine.ASSET_CATEGORY)reward_list[i].AssetCategory)
					{
						case EnumDefine.ASSET_CATEGORY.GIL:
							fsm_.GetGameMain().UserInfo.UserGil.Value += reward_list[i].AssetNum;
							break;
						case EnumDefine.ASSET_CATEGORY.GEM:
							fsm_.GetGameMain().UserInfo.UserGem.Value += reward_list[i].AssetNum;
							break;
						default:
							break;
					}
				}
			}

			public override void Exit()
			{
				// OnTransitionEffectEnd takes no action when this fade-in ends.
				fsm_.GetTransitionEffect().StartEffect(CpTransitionType.FadeIn, this);
			}

			public void OnTransitionEffectEnd()
			{
			}

			public void OnComplete_CharacterModelBuild(object user_data)
			{

			}
			public void OnFaild_CharacterModelBuild(object user_data)
			{

			}
		}

	}
}

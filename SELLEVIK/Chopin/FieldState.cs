/*
 * Starts the first tutorial field. Enter saves the chat arrow's limit height and records progress
 * FieldPartFirst. When that completes, user data is force-reloaded; a successful reload rebuilds
 * the hidden player model, and the state fades out either way. The fade callback shows tips, marks
 * BattleSceneInfo as an event with an empty area and dungeon 1001, and pushes Field with
 * TutorialId.Field. With no progress state machine nothing after the saved height happens. Exit
 * restores the height and hides the header's field info item.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// ⇒「フィールド(１回目)」シーンへ
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class FieldState : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase, ICpTransitionEventListener, ICpCharacterModelBuilderListener
		{
			/** 親ステートマシンオブジェクト */
			private CpFirstTutorialSceneFsm fsm_ = null;
			private float chat_maximum_height_ = 0;
			private readonly int kTutorialWorldDungeonId = 1001;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;
				chat_maximum_height_ = fsm_.GetFooter().GetChatAreaArrow().GetLimitMaximumHeight();

				// 進捗チュートリアル処理
				CpTutorialProgressFsm progress_fsm = fsm_.TutorialProgressFsm;
				if( progress_fsm != null )
				{
					progress_fsm.Request( TutorialProgress.FieldPartFirst, () => {
						fsm_.RequestForceLoad( OnLoaded_UserData );
					});
				}
            }

			void OnLoaded_UserData( bool is_success, string message)
			{
				// A failed reload skips only the model rebuild; the fade and the field push still
				// happen.
				if( is_success )
				{
					CpAvatarInfo avatar_info = fsm_.GetGameMain().UserInfo.CurrentCharacter.AvatarInfo as CpAvatarInfo;
					SetupModelBuilder( avatar_info.Tribe, avatar_info.Gender );
				}

				fsm_.FadeOut( OnTransitionEffectEnd );
			}

			/// <summary>
			/// Example: tribe 3 with gender 1 gives 31, the key form used by dict_animation_index_.
			/// </summary>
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
				if (model_list[0] != null)
				{
					// The old builder in slot 0 is destroyed before the slot is overwritten below.
					model_list[0].DestroyModel();
				}
				TribeTable.TribeData table = TribeTableAccessor.GetTribeInfoAtTribeId(tribe_id);
				int tribe_key = CalcTribeKey(tribe_id, gender_id);
				// Two lookups are made: the tribe key gives an index, and the index selects a
				// controller from the serialized list. Example: tribe 2 with gender 2 gives key
				// 22, then index 3, then the fourth controller. A tribe and gender pair that is
				// not in the dictionary throws KeyNotFoundException here, after the old model has
				// already been destroyed.
				RuntimeAnimatorController animator_controller = fsm_.list_animator_controller_[fsm_.dict_animation_index_[tribe_key]];
				// [0] プレイヤー作成
				model_list[0] = CpCharacterModelFactory.CreateCharacterModelBuilder(
					CpCharacterModelFactory.BuilderType.Equipment,
					fsm_.GetGameMain().UserInfo.UserName.Value,
					table.root_bone_,
					0,
					animator_controller,
					1f);
				// The build is requested with this state as listener, and the model stays hidden;
				// the completion and failure handlers below take no action.
				model_list[0].RequestReload(container.CreateModelBuildInfo(fsm_.GetGameMain().UserInfo.CurrentCharacter), null, this);
				model_list[0].Visible = false;
			}

			/** 画面フェード終了イベントハンドラ */
			public void OnTransitionEffectEnd()
			{
				CpGameMain gameMain = fsm_.GetGameMain();

                fsm_.GetCommonTips().Show( 0, -1, CpCommonPopTips.CpBaseType.Translucent );

				// フィールドシーンに渡すデータをセット
				gameMain.BattleSceneInfo.IsEvent = true;
				gameMain.BattleSceneInfo.WorldAreaData = new WorldAreaTable.WorldAreaData();
				gameMain.BattleSceneInfo.WorldDungeonData = fsm_.GetMasterData().GetWorldDungeonData( kTutorialWorldDungeonId );

				CpFieldSceneFsm.SceneStartParameter parameter = new CpFieldSceneFsm.SceneStartParameter();
				parameter.is_tutorial_ = true;
				// チュートリアル設定セット
				parameter.tutorial_id_ = (int)(CpTutorialSceneFsm.TutorialId.Field);

                fsm_.PushTutorialScene( "Field", parameter );
			}

			public override void Exit()
			{
                // The chat arrow maximum height saved in Enter is restored.
                fsm_.GetFooter().GetChatAreaArrow().SetMaximumHeight( chat_maximum_height_, true );
                fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive( false );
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

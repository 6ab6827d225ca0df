/*
 * Starts the third tutorial field, whose dungeon depends on the current character's main job.
 * Enter saves the chat arrow's limit height, turns on footer tutorial mode and fades out without
 * reloading. The fade callback shows tips, fills BattleSceneInfo and pushes Field with
 * TutorialId.FieldSelectJob. Exit restores the height and hides the header's field info item.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// ⇒「フィールド(３回目)」シーンへ
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class FieldThird : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase, ICpTransitionEventListener
		{
			/** 親ステートマシンオブジェクト */
			private CpFirstTutorialSceneFsm fsm_ = null;
			private float chat_maximum_height_ = 0;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;
				chat_maximum_height_ = fsm_.GetFooter().GetChatAreaArrow().GetLimitMaximumHeight();
				fsm_.GetFooter().SetTutorialMode( true );
                fsm_.FadeOut( OnTransitionEffectEnd );
            }

			/** 画面フェード終了イベントハンドラ */
			public void OnTransitionEffectEnd()
			{
				CpGameMain gameMain = fsm_.GetGameMain();

                fsm_.GetCommonTips().Show( 0, -1, CpCommonPopTips.CpBaseType.Translucent );

				// フィールドシーンに渡すデータをセット
				gameMain.BattleSceneInfo.IsEvent = true;
				gameMain.BattleSceneInfo.WorldAreaData = new WorldAreaTable.WorldAreaData();
				gameMain.BattleSceneInfo.WorldDungeonData = fsm_.GetMasterData().GetWorldDungeonData( GetDungeonId() );

				CpFieldSceneFsm.SceneStartParameter parameter = new CpFieldSceneFsm.SceneStartParameter();
				parameter.is_tutorial_ = true;
				// チュートリアル設定セット
				parameter.tutorial_id_ = (int)(CpTutorialSceneFsm.TutorialId.FieldSelectJob);

                fsm_.PushTutorialScene( "Field", parameter );
			}

			public override void Exit()
			{
                fsm_.GetFooter().GetChatAreaArrow().SetMaximumHeight( chat_maximum_height_, true );
                fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive( false );
            }

			/// <summary>
			/// Reads MainJobId and looks it up in JobQuestData. Example: job 4 gives dungeon 20219.
			/// A job with no entry, such as 5, gives 0, which is then passed on to
			/// GetWorldDungeonData.
			/// </summary>
			private int GetDungeonId()
            {
				return CpFirstTutorialSceneFsm.JobQuestData.GetSelectableWorldData( fsm_.GetGameMain().UserInfo.CurrentCharacter.MainJobId.Value ).WorldDungeonId;
            }
		}
	}
}

/*
 * Starts the second tutorial field. Enter saves the chat arrow's limit height, switches the footer
 * to tutorial mode, force-reloads user data and then fades out. The fade callback shows tips,
 * marks BattleSceneInfo as an event with an empty area and dungeon 1002, and pushes Field with
 * TutorialId.FieldSecond. Exit restores the saved height and hides the header's field info item.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// ⇒「フィールド(２回目)」シーンへ
	/// </summary>
	public partial class CpFirstTutorialSceneFsm
	{
		private class FieldSecond : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase, ICpTransitionEventListener
		{
			/** 親ステートマシンオブジェクト */
			private CpFirstTutorialSceneFsm fsm_ = null;
			private float chat_maximum_height_ = 0;
			private readonly int kTutorialWorldDungeonId = 1002;

			public override void Enter()
			{
				fsm_     = Owner as CpFirstTutorialSceneFsm;
				chat_maximum_height_ = fsm_.GetFooter().GetChatAreaArrow().GetLimitMaximumHeight();
				fsm_.GetFooter().SetTutorialMode( true );
				// The load result is not checked, so the fade runs whether the reload succeeded or
				// failed.
				fsm_.RequestForceLoad( (bool e, string message) => {
					fsm_.FadeOut( OnTransitionEffectEnd );
				});
            }

			/** 画面フェード終了イベントハンドラ */
			public void OnTransitionEffectEnd()
			{
				CpGameMain gameMain = fsm_.GetGameMain();

                fsm_.GetCommonTips().Show( 0, -1, CpCommonPopTips.CpBaseType.Translucent );

				// フィールドシーンに渡すデータをセット
				gameMain.BattleSceneInfo.IsEvent = true;
				// A new default area object is set rather than looked up; only the dungeon comes
				// from master data.
				gameMain.BattleSceneInfo.WorldAreaData = new WorldAreaTable.WorldAreaData();
				gameMain.BattleSceneInfo.WorldDungeonData = fsm_.GetMasterData().GetWorldDungeonData( kTutorialWorldDungeonId );

				CpFieldSceneFsm.SceneStartParameter parameter = new CpFieldSceneFsm.SceneStartParameter();
				parameter.is_tutorial_ = true;
				// チュートリアル設定セット
				parameter.tutorial_id_ = (int)(CpTutorialSceneFsm.TutorialId.FieldSecond);

                fsm_.PushTutorialScene( "Field", parameter );
			}

			public override void Exit()
			{
                fsm_.GetFooter().GetChatAreaArrow().SetMaximumHeight( chat_maximum_height_, true );
                fsm_.GetHeader().HeaderField.FieldInfoItem.SetActive( false );
            }
		}
	}
}

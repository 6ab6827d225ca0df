/*
 * Drives a check before reconnecting to the field: on entry the start state pushes the
 * "QuestBreakCheck" scene with a completion callback. When the callback asks to go on, the pushed
 * scene is popped and the "Quest" scene is started, with the world and area of the stored battle
 * scene info when there is one.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	public class CpFieldCheckReconnectionFsm : CpSceneBaseWithTitlePanelFsm
	{
		protected override void InitStateTableImpl_()
		{
			state_machine_.SetStartState<InitializeState>();
		}

		protected class InitializeState : StateBase, ICpTransitionEventListener
		{
			private CpFieldCheckReconnectionFsm fsm_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpFieldCheckReconnectionFsm;

				CpQuestBreakCheckScene.CpSceneParameter crontroller_param = new CpQuestBreakCheckScene.CpSceneParameter();
                crontroller_param.CompleteCallback = OnCompleteCheckBreakQuest;
				crontroller_param.BackToHomeScene = false;
				fsm_.PushScene("QuestBreakCheck", crontroller_param, false);
			}

			void OnCompleteCheckBreakQuest( bool next_home )
			{
				// A false result does nothing, so the state stays on the pushed check scene.
				if( next_home )
				{
					fsm_.PopScene();
					Complete();
				}
			}

			public void OnTransitionEffectEnd()
			{
			}
			
			private void Complete()
			{
				// The quest start parameter is built only when battle scene info exists; otherwise
				// the quest scene starts with a null parameter.
				if (fsm_.GetGameMain().BattleSceneInfo != null)
				{
					CpQuestSceneFsm.CpQuestStartParameter quest_param = new CpQuestSceneFsm.CpQuestStartParameter();
					quest_param.ToWorldId = fsm_.GetGameMain().BattleSceneInfo.WorldData.WorldId;
					quest_param.ToWorldAreaId = fsm_.GetGameMain().BattleSceneInfo.WorldAreaData.WorldAreaId;

					fsm_.StartScene("Quest", quest_param);
				}
				else
				{
                    fsm_.StartScene( "Quest" , null);
				}
			}
		}

		protected class ExitState : StateBase, ICpTransitionEventListener
		{
			public override void Enter()
			{
			}

			public void OnTransitionEffectEnd()
			{
			}
		}
	}
}

/*
 * Makes the first routing decision after Initialize. A TutorialStepNo above 2 sends
 * ResumeTutorial, which the table maps to LoadSaveData; any other value sends Finished, which
 * leads to TribeSelect. The decision is made synchronously inside Enter, so the state leaves as
 * soon as it is entered.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアルシーン用状態管理クラス
    /// </summary>
    public partial class CpFirstTutorialSceneFsm
    {
        /** チュートリアル進捗チェック */
        private class CheckTutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            /** 親ステートマシンオブジェクト */
            private CpFirstTutorialSceneFsm fsm_ = null;
            private CpUserInfo user_info_ = null;

            public override void Enter()
            {
                fsm_ = Owner as CpFirstTutorialSceneFsm;
                user_info_ = fsm_.GetGameMain().UserInfo;

            	if (user_info_.TutorialStepNo > 2)
				{
					Fsm.SendEvent( (byte)StateEvent.ResumeTutorial );
                }
                else
                {
                    Fsm.SendEvent((byte)StateEvent.Finished);
                }
            }

            public override void Exit()
            {
            }
        }
    }
}

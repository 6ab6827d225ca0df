/*
 * Routes after character creation by TutorialStepNo: a step above 2 sends ResumeTutorial, which
 * leads to PassHome, and any other value sends Finished, which leads to AdventureOne. Example:
 * step 3 resumes at home, while step 2 starts the first adventure.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアルシーン用状態管理クラス
    /// </summary>
    public partial class CpFirstTutorialSceneFsm
    {
        /** 次のシーンチェック */
        private class CheckCharacterCreateNext : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
			public override void Enter()
			{
				CpFirstTutorialSceneFsm fsm = Owner as CpFirstTutorialSceneFsm;
				CpUserInfo user_info = fsm.GetGameMain().UserInfo;
                if( user_info.TutorialStepNo > 2 )
                {
                    Fsm.SendEvent( (byte)StateEvent.ResumeTutorial );
                }
                else
                {
					Fsm.SendEvent( (byte)StateEvent.Finished );
				}
			}
		}
    }
}

/*
 * Pushes the BlacksmithMenu scene with a SceneParam whose next_scene_name is Idle. Unlike
 * Strengthen, this state sets no equipment on the parameter and makes no progress request first.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアルシーン用状態管理クラス
    /// </summary>
    public partial class CpFirstTutorialSceneFsm
    {
        /** 「鍛冶屋メニュー」シーンへ */
        private class BlacksmithMenu : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            CpFirstTutorialSceneFsm fsm_ = null;

            public override void Enter()
            {
                fsm_ = Owner as CpFirstTutorialSceneFsm;
                CpBlacksmithMenuSceneFsm.SceneParam param = new CpBlacksmithMenuSceneFsm.SceneParam();
                param.next_scene_name = "Idle";
                fsm_.PushTutorialScene("BlacksmithMenu", param);
            }

            public override void Exit()
            {
            }
        }
    }
}

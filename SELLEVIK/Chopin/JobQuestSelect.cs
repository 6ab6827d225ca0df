/*
 * Logs entry to the Unity console, fades out, and in the fade callback pushes the Quest scene with
 * a null parameter. When Quest ends, the table moves to FieldThird, which picks its dungeon from
 * the main job.
 */
using SELLEVIK.Chopin.Core;

using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアルシーン用状態管理クラス
    /// </summary>
    public partial class CpFirstTutorialSceneFsm
    {
        /** 「ジョブクエスト選択」シーンへ */
        private class JobQuestSelect : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                Debug.LogFormat("<color=cyan>[ {0} ] JobQuestSelect Enter=========================================</color>", this );
                var fsm = Owner as CpFirstTutorialSceneFsm;
                fsm.FadeOut( () => {
                    fsm.PushTutorialScene( "Quest", null );
                });
            }

            public override void Exit()
            {
            }
        }
    }
}

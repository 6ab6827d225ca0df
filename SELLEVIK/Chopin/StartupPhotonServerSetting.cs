/*
 * Tutorial state that pushes the Photon server setting scene, passing a start parameter whose
 * completion callback sends Finished to the owning state machine.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアルシーン用状態管理クラス
    /// フォトンサーバーを使えるようにする
    /// </summary>
    public partial class CpFirstTutorialSceneFsm
    {
        /** フォトンサーバーのセットアップ */
        class StartupPhotonServerSetting : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                // Kept as a local because only Enter needs the owner; the callback sends its event
                // through Fsm instead.
                CpFirstTutorialSceneFsm fsm_ = Owner as CpFirstTutorialSceneFsm;

                CpStartupPhotonServerSettingScene.SceneStartParameter param = new CpStartupPhotonServerSettingScene.SceneStartParameter();
                param.CompleteCallback = Complete_StartupPhotonServerSetting;

                // Pushed without the shared finish callbacks; only CompleteCallback moves on to
                // TutorialEnd.
                fsm_.PushScene( "StartupPhotonServerSetting", param, false );
            }

            /// <summary>
            /// Finished is the only event registered from this state.
            /// </summary>
            void Complete_StartupPhotonServerSetting()
            {
                Fsm.SendEvent((byte)StateEvent.Finished);
            }
        }
    }
}

/*
 * Final state once the queue has emptied after successful commands. It hides the loading overlay,
 * drops the current command and the queue, and starts FirstTutorial if the user has not finished
 * the tutorial, or TutorialAssetDownloadCheck otherwise.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private class Complete : StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpMasterDataApiScene;
                var user = fsm.GetGameMain().UserInfo;
                fsm.GetCommonLoading().Hide();

                fsm.CurrentApiCommand = null;
                fsm.CommandQueue.Clear();
                fsm.CommandQueue = null;

                if (!user.IsFinishedTutorial)
                {
                    fsm.StartScene("FirstTutorial");
                }
                else
                {
                    fsm.StartScene("TutorialAssetDownloadCheck");
                }
            }
        }
    }
}

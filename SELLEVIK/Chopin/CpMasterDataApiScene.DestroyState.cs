/*
 * Teardown state reached from any state on Destroy. It hides the loading overlay and drops the
 * current command and the queue; the null check covers a queue that Complete has already released.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private class DestroyState : StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpMasterDataApiScene;
                fsm.GetCommonLoading().Hide();

                fsm.CurrentApiCommand = null;

                if (fsm.CommandQueue != null)
                {
                    fsm.CommandQueue.Clear();
                }
                fsm.CommandQueue = null;
            }
        }
    }
}

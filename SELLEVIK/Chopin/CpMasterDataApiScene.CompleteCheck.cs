/*
 * Runs after each successful command: a queue that still holds commands sends Execute for the next
 * one, and an empty queue sends Complete.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private class CompleteCheck : StateBase
        {
            public override void Enter()
            {
                var self = Owner as CpMasterDataApiScene;

                if (self.CommandQueue.Count > 0)
                {
                    Fsm.SendEvent((int)StateEvent.Execute);
                    return;
                }

                Fsm.SendEvent((int)StateEvent.Complete);
            }
        }
    }
}

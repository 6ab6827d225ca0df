/*
 * Runs one master data command. Enter shows a transparent "communicating" overlay, moves the next
 * queued command into CurrentApiCommand, subscribes to its events and starts it. Success sends
 * CompleteCheck, and failure sends ApiError carrying the error text. Exit unsubscribes and calls
 * Destruct, but leaves the command set so ApiError can queue it again.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private class Execute : StateBase
        {
            private CpMasterDataApiScene fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpMasterDataApiScene;

                var master_data = fsm_.GetGameMain().MasterData;
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // Dequeue throws on an empty queue; Initialize, CompleteCheck and ApiError each
                // make sure a command is waiting before they send Execute.
                fsm_.CurrentApiCommand = fsm_.CommandQueue.Dequeue();
                fsm_.CurrentApiCommand.OnComplete += OnComplete_ApiCommand;
                fsm_.CurrentApiCommand.OnError += OnError_ApiCommand;

                fsm_.CurrentApiCommand.Execute(master_data, fsm_);
            }

            public override void Exit()
            {
                fsm_.CurrentApiCommand.OnComplete -= OnComplete_ApiCommand;
                fsm_.CurrentApiCommand.OnError -= OnError_ApiCommand;
                fsm_.CurrentApiCommand.Destruct();
                fsm_ = null;
            }

            private void OnError_ApiCommand(string error_message)
            {
                Fsm.SendEvent((int)StateEvent.ApiError, error_message);
            }

            private void OnComplete_ApiCommand()
            {
                Fsm.SendEvent((int)StateEvent.CompleteCheck);
            }
        }
    }
}

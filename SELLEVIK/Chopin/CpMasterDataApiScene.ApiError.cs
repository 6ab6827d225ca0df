/*
 * Error state of the master data loader. It hides the loading overlay and shows a one-button popup
 * with the text passed along with the ApiError event, or the generic network error text if no
 * string was passed. OK puts the failed command back at the end of the queue, so it retries after
 * any commands still waiting.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private class ApiError : StateBase
        {
            private CpMasterDataApiScene fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpMasterDataApiScene;
                fsm_.GetCommonLoading().Hide();

                string message = fsm_.state_machine_.TransitionParameter as string;
                if (message == null)
                {
                    message = fsm_.GetNetworkErrMsg();
                }

                // ダイアログ表示
                fsm_.ShowCommonPopS1Btn(message, OnClick_PopupOkBtn, "ＯＫ");
            }

            private void OnClick_PopupOkBtn()
            {
                fsm_.CommandQueue.Enqueue(fsm_.CurrentApiCommand);
                Fsm.SendEvent((int)StateEvent.Execute);
            }
        }
    }
}

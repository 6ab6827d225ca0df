/*
 * Contract for one queued master data request: Execute starts it, OnComplete or OnError reports
 * the outcome, and Destruct drops the handlers afterwards.
 */
using System;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        public interface ICpMasterDataApiCommand
        {
            event Action OnComplete;
            event Action<string> OnError;
            void Execute(CpMasterData master_data, CpSceneBaseWithTitlePanelFsm scene);
            void Destruct();
        }
    }
}

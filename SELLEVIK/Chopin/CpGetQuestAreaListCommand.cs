/*
 * Fetches the world area list from the server. A zero result stores it as a new WorldAreaTable in
 * the scene's master data and then raises OnComplete. Any nonzero result raises OnError with the
 * response detail and leaves the table unchanged. Destruct drops all subscribers, so a finished
 * command keeps no handlers alive.
 */
using System;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        public class CpGetQuestAreaListCommand : ICpMasterDataApiCommand
        {
            public event Action OnComplete;
            public event Action<string> OnError;

            public void Execute(CpMasterData master_data, CpSceneBaseWithTitlePanelFsm scene)
            {
                // The request needs no fields, so the fill-in callback is left empty.
                GenericClient<WorldAreaListRequest, WorldAreaListResponse>.DoRequest((request) =>
                {
                },
                (response) =>
                {
                    if (response.result != 0)
                    {
                        if (OnError != null)
                        {
                            OnError(response.detail);
                        }
                    }
                    else
                    {
                        scene.GetMasterData().WorldAreaTable = new WorldAreaTable(response.worldAreaList);
                        if (OnComplete != null)
                        {
                            OnComplete();
                        }
                    }
                });
            }

            public void Destruct()
            {
                OnComplete = null;
                OnError = null;
            }
        }
    }
}

/*
 * Requests the equipment special effects list through CpEquipmentDetailClient and reports only the
 * outcome. A zero result raises OnComplete, and anything else raises OnError with the response
 * detail. This class keeps nothing from the response; Destruct clears both events.
 */
using System;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        public class GetEquipmentSpecialEffectsCommand : ICpMasterDataApiCommand
        {
            public event Action OnComplete;
            public event Action<string> OnError;

            public void Execute(CpMasterData master_data, CpSceneBaseWithTitlePanelFsm scene)
            {
                new CpEquipmentDetailClient().DoRequestSpecialEffects((response) =>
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

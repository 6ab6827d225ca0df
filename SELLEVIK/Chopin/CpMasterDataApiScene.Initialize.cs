/*
 * Creates a fresh command queue holding the world area list request and then the special effects
 * request, and sends Execute. The requests run one at a time, in the order they were queued.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        private class Initialize : StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpMasterDataApiScene;

                fsm.CommandQueue = new Queue<ICpMasterDataApiCommand>();

                // ワールドエリア情報一覧取得
                fsm.CommandQueue.Enqueue(new CpGetQuestAreaListCommand());

                // 装備スペシャルエフェクト情報一覧取得
                fsm.CommandQueue.Enqueue(new GetEquipmentSpecialEffectsCommand());

                Fsm.SendEvent((int)StateEvent.Execute);
            }
        }
    }
}

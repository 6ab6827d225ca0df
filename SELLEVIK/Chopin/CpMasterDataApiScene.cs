/*
 * Scene that loads master data by running a queue of API commands one after another. CommandQueue
 * and CurrentApiCommand are the state the nested states share. Initialize fills the queue, and
 * Execute takes one command at a time. CompleteCheck loops back until the queue is empty, and
 * ApiError puts a failed command back. Complete or DestroyState clears both.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public partial class CpMasterDataApiScene : CpSceneBaseWithTitlePanelFsm
    {
        public Queue<ICpMasterDataApiCommand> CommandQueue { get; set; }
        public ICpMasterDataApiCommand CurrentApiCommand { get; set; }

        protected override void OnDestroy()
        {
            CommandQueue = null;
            CurrentApiCommand = null;
            base.OnDestroy();
        }

        protected override void InitStateTableImpl_()
        {
            AddTransition<Initialize, Execute>((int)StateEvent.Execute);
            AddTransition<Execute, CompleteCheck>((int)StateEvent.CompleteCheck);
            AddTransition<Execute, ApiError>((int)StateEvent.ApiError);
            AddTransition<ApiError, Execute>((int)StateEvent.Execute);
            AddTransition<CompleteCheck, Execute>((int)StateEvent.Execute);
            AddTransition<CompleteCheck, Complete>((int)StateEvent.Complete);

            // Destroy from any state tears the scene down through DestroyState.
            AddAnyTransition<DestroyState>((int)CpSceneBaseFsm.StateEvent.Destroy);

            SetStartState<Initialize>();
        }
    }
}

/*
 * Runs a queue of master-data API commands in order under a state machine, then calls the caller's
 * completion callback. Initialize builds the queue, with the restriction-master command as its
 * only entry, and goes to Execute. Execute takes the next command off the queue and runs it. The
 * command's OnComplete event leads to CompleteCheck, which loops back to Execute or moves on to
 * Complete. Its OnError event leads to ApiError, which puts the failed command back on the queue
 * once the user presses OK. The queue and the current command live on the scene object and are
 * shared by all the states.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpNoLoginMasterDataApiScene
        : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Filled by Initialize. Complete invokes its CompleteCallback once all commands have
        /// succeeded, then sets it to null.
        /// </summary>
        public CpSceneStartParameter SceneStartParamater { get; set; }
        public Queue<ICpMasterDataApiCommand> CommandQueue { get; set; }
        /// <summary>
        /// Holds the command that Execute took off the queue, so that Execute.Exit can unhook and
        /// destruct it and ApiError can queue it again for a retry.
        /// </summary>
        public ICpMasterDataApiCommand CurrentApiCommand { get; set; }

        protected override void OnDestroy()
        {
            SceneStartParamater = null;
            CommandQueue = null;
            CurrentApiCommand = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Normal path for one command: Initialize, Execute, CompleteCheck, Complete. A failure
        /// runs Execute, ApiError, then Execute again with the same command, and repeats until the
        /// command succeeds.
        /// </summary>
        protected override void InitStateTableImpl_()
        {
            AddTransition<Initialize, Execute>((int)StateEvent.Execute);

            AddTransition<Execute, CompleteCheck>((int)StateEvent.CompleteCheck);
            AddTransition<Execute, ApiError>((int)StateEvent.ApiError);

            AddTransition<ApiError, Execute>((int)StateEvent.Execute);

            AddTransition<CompleteCheck, Execute>((int)StateEvent.Execute);
            AddTransition<CompleteCheck, Complete>((int)StateEvent.Complete);

            // Destroy is allowed from every state, so tear-down works even partway through a
            // request.
            AddAnyTransition<DestroyState>((int)CpSceneBaseFsm.StateEvent.Destroy);

            SetStartState<Initialize>();
        }


        /// <summary>
        /// 制限種類マスタ取得APIコマンド
        /// </summary>
        public class CpGetRestrictionMasterDataCommand
            : ICpMasterDataApiCommand
        {
            public event Action OnComplete;
            public event Action<string> OnError;

            public void Execute(CpMasterData master_data, CpSceneBaseWithTitlePanelFsm scene)
            {
				// Both callbacks go to DoRequest: the first fills in the request fields, the
				// second handles the response.
				GenericClient<GetRestrictionMasterDataRequest, GetRestrictionMasterDataResponse>.DoRequest((request) => {
					request.os_type = (int)CpChopinGameUtility.GetPlatForm ();
					request.version = CpChopinGameUtility.GetAppBuildVersion ();
				}, (response) => {
					// On any result other than RESULT_OK, only OnError is raised and the method
					// returns, so the master data keeps its old table.
					if(response.result != (int)ResultCode.RESULT_OK)
					{
						if(OnError != null)
						{
							OnError(response.detail);
						}						
						return;
					}
					// On success, a new table is built from the response list, stored on the
					// master data and passed to RestrictionTablePeer before OnComplete is raised.
					master_data.RestrictionTable = new RestrictionTable(response.restrictionList);
                    RestrictionTablePeer.Initialize(master_data.RestrictionTable);
					if (OnComplete != null) {
						OnComplete();
					}
				}, true);
            }

            /// <summary>
            /// Removes every subscriber from both events, including handlers that Execute.Exit did
            /// not unhook itself.
            /// </summary>
            public void Destruct()
            {
                OnComplete = null;
                OnError = null;
            }
        }

        /// <summary>
        /// 遷移時引数
        /// </summary>
        public class CpSceneStartParameter
        {
            public CpSceneStartParameter()
            {
                // A no-op default lets Complete call the callback without checking for null.
                CompleteCallback = () => { };
            }

            public Action CompleteCallback { get; set; } // 外部から処理を完了したらコールするメソッドをセットしてほしい

        }

        /// <summary>
        /// ステートイベントEnum
        /// </summary>
        private enum StateEvent
        {
            Complete = 0,
            Execute = 1,
            CompleteCheck = 2,
            ApiError = 3,
        }

        //=========================================================================================================================
        // 以降ステートマシンに登録するステートクラス群
        //=========================================================================================================================

        /// <summary>
        /// エラー状態
        /// </summary>
        private class ApiError
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpNoLoginMasterDataApiScene fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpNoLoginMasterDataApiScene;
                fsm_.GetCommonLoading().Hide();
                // Execute sends the error text as the transition parameter. If it is null, the
                // scene's network error message is shown in its place.
                string error_msg = fsm_.state_machine_.TransitionParameter as string;
                error_msg = error_msg ?? fsm_.GetNetworkErrMsg(null);
                fsm_.ShowCommonPopS1Btn(error_msg, OnClick_PopupOkBtn, "ＯＫ");
            }

            private void OnClick_PopupOkBtn()
            {
                // The failed command goes to the back of the queue, so any commands still waiting
                // run before the retry. With a queue of just [A], it becomes [A] and A runs again.
                fsm_.CommandQueue.Enqueue(fsm_.CurrentApiCommand);
                Fsm.SendEvent((int)StateEvent.Execute);
            }
        }

        /// <summary>
        /// 完了状態
        /// </summary>
        private class Complete
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpNoLoginMasterDataApiScene;
                fsm.GetCommonLoading().Hide();

                // The queue is cleared and set to null here, which is why DestroyState has to
                // check for null.
                fsm.CurrentApiCommand = null;
                fsm.CommandQueue.Clear();
                fsm.CommandQueue = null;

                fsm.SceneStartParamater.CompleteCallback();
                fsm.SceneStartParamater = null;
            }
        }

        /// <summary>
        /// コマンド終了チェック状態
        /// </summary>
        private class CompleteCheck
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpNoLoginMasterDataApiScene;
                // After each success, an empty queue means every command is done; otherwise the
                // next command runs.
                if (fsm.CommandQueue.Count > 0)
                {
                    Fsm.SendEvent((int)StateEvent.Execute);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.Complete);
                }
            }
        }

        /// <summary>
        /// 破棄状態
        /// </summary>
        private class DestroyState
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpNoLoginMasterDataApiScene;
                fsm.GetCommonLoading().Hide();
                fsm.CurrentApiCommand = null;
                // The queue can already be null if Complete ran first, or if Initialize has not
                // run yet.
                if (fsm.CommandQueue != null)
                {
                    fsm.CommandQueue.Clear();
                }
                fsm.CommandQueue = null;
            }
        }

        /// <summary>
        /// コマンド実行状態
        /// </summary>
        private class Execute
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpNoLoginMasterDataApiScene fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpNoLoginMasterDataApiScene;
                CpMasterData master_data = fsm_.GetGameMain().MasterData;

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // The queue is never empty here: Initialize and ApiError each enqueue before they
                // send Execute, and CompleteCheck sends Execute only when Count is greater than
                // zero.
                fsm_.CurrentApiCommand = fsm_.CommandQueue.Dequeue();
                fsm_.CurrentApiCommand.OnComplete += OnComplete_ApiCommand;
                fsm_.CurrentApiCommand.OnError += OnError_ApiCommand;
                fsm_.CurrentApiCommand.Execute(master_data, fsm_);
            }

            /// <summary>
            /// Unhooks this state's handlers and destructs the command on every exit, whether it
            /// succeeded or failed. A retry subscribes again in Enter.
            /// </summary>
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

        /// <summary>
        /// 初期化
        /// </summary>
        private class Initialize
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            public override void Enter()
            {
                var fsm = Owner as CpNoLoginMasterDataApiScene;
                // If the caller passed no start parameter of this type, a default one with a no-op
                // callback is used.
                fsm.SceneStartParamater = fsm.StartParameter as CpSceneStartParameter ?? new CpSceneStartParameter();
                fsm.CommandQueue = new Queue<ICpMasterDataApiCommand>();
                fsm.CommandQueue.Enqueue(new CpGetRestrictionMasterDataCommand());
                Fsm.SendEvent((int)StateEvent.Execute);
            }
        }

        /// <summary>
        /// A command reports its outcome by raising OnComplete or OnError exactly once per Execute,
        /// and Destruct clears its event subscribers.
        /// </summary>
        public interface ICpMasterDataApiCommand
        {
            event Action OnComplete;
            event Action<string> OnError;

            void Execute(CpMasterData master_data, CpSceneBaseWithTitlePanelFsm scene);
            void Destruct();
        }

    }
}

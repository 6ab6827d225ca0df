/*
 * Runs a small state machine that prepares character models before handing control back to the
 * caller. Initialize reads the caller's SceneStartParameter, or a default one, and starts a
 * coroutine. The coroutine asks the shared model container to reload, waits until loading finishes
 * and hides the models. It then sends Finished, which moves to Complete. Complete pops this scene
 * if it is still on top and runs the caller's completion callback. A Destroy event from any state
 * moves to the empty DestroyState.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using SELLEVIK.Chopin.Core;
    using UnityEngine;

    /// <summary>
    /// キャラクター作成用シーン
    /// </summary>
    public class CpBootCharacterCreateScene : CpSceneBaseWithTitlePanelFsm
    {
        #region property
        /// <summary>
        /// Assigned in Initialize.Enter and read by Complete, so it is only valid after Initialize
        /// has run.
        /// </summary>
        public SceneStartParameter SceneStartParam { get; set; }
        #endregion
        #region method
        protected override void InitStateTableImpl_()
        {
            // Finished is sent only by the coroutine's callback in Initialize.
            this.AddTransition<Initialize, Complete>((int)StateEvent.Finished);
            this.AddAnyTransition<DestroyState>((int)CpSceneBaseFsm.StateEvent.Destroy);
            this.SetStartState<Initialize>();
        }
        #endregion


        #region internal class/enum
        private enum StateEvent
        {
            Finished,
        }

        public class SceneStartParameter
        {
            public SceneStartParameter()
            {
                // The default is an empty action, so Complete can call CompleteCallback without a
                // null check.
                this.CompleteCallback = () => { };
            }

            public Action CompleteCallback { get; set; }
        }

        private class Complete : StateBase
        {
            public override void Enter()
            {
                var fsm = this.Owner as CpBootCharacterCreateScene;
                // The scene is popped only when it is the top scene, so another scene pushed on
                // top is not removed by mistake. The callback below runs in both cases.
                if (fsm.GetGameMain().TopScene is CpBootCharacterCreateScene)
                {
                    fsm.PopScene();
                }

                fsm.SceneStartParam.CompleteCallback();
            }
        }

        private class DestroyState : StateBase
        {
            public override void Enter()
            {
            }
        }

        private class Initialize : StateBase
        {
            private CpBootCharacterCreateScene fsm_ = null;
            private IEnumerator create_character_model_ = null;

            public override void Enter()
            {
                this.fsm_ = this.Owner as CpBootCharacterCreateScene;
                // If StartParameter is missing or of another type, `as` yields null and a default
                // parameter with an empty callback is used.
                this.fsm_.SceneStartParam = this.fsm_.StartParameter as SceneStartParameter ?? new SceneStartParameter();

                this.create_character_model_ = this.CreateCharacterModel(() => { Fsm.SendEvent((int)StateEvent.Finished); });
                this.fsm_.StartCoroutineCall(this.create_character_model_);
            }

            public override void Exit()
            {
                // Leaving Initialize early, for example through the Destroy transition, stops the
                // loading coroutine so it cannot send Finished into a later state.
                if (this.create_character_model_ != null)
                {
                    this.fsm_.StopCoroutineCall(this.create_character_model_);
                }
            }

            private IEnumerator CreateCharacterModel(Action callback)
            {
                var character_max = CpDefine.UserCharacterMaxCount;

                Transform trans_camera = null;
                if (Camera.main != null)
                {
                    trans_camera = Camera.main.gameObject.GetComponent<Transform>();
                    // The main camera is moved to (0, 0, 100) while the models load. Afterwards it
                    // is reset to the origin, not to its earlier position.
                    trans_camera.localPosition = new Vector3(0, 0, 100);
                }

                // When the container holds fewer than character_max models, each index from 0 to
                // character_max - 1 is queued for an equipment change, and a reload is requested
                // for each one.
                if (CpCharacterModelContainer.Instance.ListContainer.Count < character_max)
                {
                    for (int i = 0; i < character_max; i++)
                    {
                        CpCharacterModelContainer.Instance.EquipChangeContainer.Add(i);
                        CpCharacterModelContainer.Instance.RequestModelReload();
                    }
                }

                // The reload is requested in every case. The loop then polls once per frame, at
                // end of frame, until the container reports that loading is done.
                CpCharacterModelContainer.Instance.RequestModelReload();
                while (!CpCharacterModelContainer.Instance.IsFinishedLoadModel())
                {
                    yield return new WaitForEndOfFrame();
                }

                // ListContainer must hold at least character_max entries by this point, or the
                // indexer throws.
                for (int i = 0; i < character_max; i++)
                {
                    CpCharacterModelContainer.Instance.ListContainer[i].Visible = false;
                }

                if (trans_camera != null)
                {
                    trans_camera.localPosition = Vector3.zero;
                }

                if (callback != null)
                {
                    callback();
                }
            }
        }
        #endregion
    }
}

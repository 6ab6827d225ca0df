/*
 * Runs the mission scene as a two-state machine. Initialize stores an optional closed callback
 * from the start parameter and moves straight to Idle. Idle creates the mission popup on first use
 * and opens it, on its clear tab when asked. It routes the back key and the popup's close event to
 * one handler, which closes the popup, fires the closed callback once and pops the scene. Leaving
 * Idle tears the popup down and clears the static Opened flag. CloseScene does the same shutdown
 * from outside, without waiting for the popup to finish closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// -----------------------------------------------
// もぐりミッションシーン
// -----------------------------------------------
namespace SELLEVIK.Chopin
{
    public class CpMissionMoguriSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        /// <summary>
        /// Shared by all instances; it is true from Initialize.Enter until Idle.Exit.
        /// </summary>
        public static bool Opened = false;

        public class MissionMoguriSceneParam
        {
            public Action Callback;
            public bool clear;
        }

        System.Action closed_callback_;
        public System.Action ClosedCallback
        {
            get { return closed_callback_; }
            set { closed_callback_ = value; }
        }

        [SerializeField]
        private CpMissionMoguriPopup prefab_mission_moguri_popup = null;
        public CpMissionMoguriPopup PrefabMissionMoguriPopup
        {
            get
            {
                return prefab_mission_moguri_popup;
            }
        }
        private CpMissionMoguriPopup ui_mission_moguri_popup_;
        public CpMissionMoguriPopup MissionMoguriPopup
        {
            get { return ui_mission_moguri_popup_; }
            set { ui_mission_moguri_popup_ = value; }
        }

        protected override void InitStateTableImpl_()
        {
            state_machine_.AddTransition<Initialize, Idle>((int)StateEvent.Idle);
            state_machine_.SetStartState<Initialize>();
        }

        private enum StateEvent
        {
            Finished,
            Init,
            Idle,
        }

        protected class Initialize : StateBase
        {
            private CpMissionMoguriSceneFsm scene_;

            public override void Enter()
            {
                CpMissionMoguriSceneFsm.Opened = true;

                scene_ = Owner as CpMissionMoguriSceneFsm;

                // StartParameter must be null or a MissionMoguriSceneParam, because any other type
                // makes this cast throw.
                var param = (MissionMoguriSceneParam)scene_.StartParameter;
                if (param != null && param.Callback != null)
                {
                    scene_.ClosedCallback = param.Callback;
                }

                Fsm.SendEvent((int)StateEvent.Idle);
            }
        }

        protected class Idle : StateBase
        {
            private CpMissionMoguriSceneFsm scene_;

            public override void Enter()
            {
                scene_ = Owner as CpMissionMoguriSceneFsm;
                scene_.ShowTutorialPopupAndSaveFlag("TUTORIAL_MOGMISSION_000", delegate () { }, false);
                // The popup is instantiated inactive only once and attached to the foreground
                // canvas; later entries reuse it and only run SetUp again.
                if (scene_.MissionMoguriPopup == null)
                {
                    scene_.MissionMoguriPopup = GameObject.Instantiate(scene_.PrefabMissionMoguriPopup.gameObject).GetComponent<CpMissionMoguriPopup>();
                    scene_.MissionMoguriPopup.gameObject.SetActive(false);
                    scene_.AddForeGroundCanvas(scene_.MissionMoguriPopup);
                }
                scene_.MissionMoguriPopup.SetUp(scene_, scene_.GetGameMain());
                // Removing the handler before adding it keeps a repeated Enter from subscribing it
                // twice.
                scene_.MissionMoguriPopup.CloseCallbackEvent -= OnClickClose;
                scene_.MissionMoguriPopup.CloseCallbackEvent += OnClickClose;

                var param = (MissionMoguriSceneParam)scene_.StartParameter;
                if (param != null)
                {
                    if (param.clear)
                    {
                        scene_.MissionMoguriPopup.StartAtClearTab();
                    }
                }

                scene_.MissionMoguriPopup.OpenMission();
                scene_.SetOnPressBackKeyCallback(OnClickClose);
            }

            private void OnClickClose()
            {
                scene_.PlaySE(CpSoundEnum.kCancelSoundId);

                // Clearing the back key and the close event first stops a second trigger from
                // running this handler again while the popup closes.
                scene_.SetOnPressBackKeyCallback(null);
                scene_.MissionMoguriPopup.CloseCallbackEvent -= OnClickClose;
                scene_.MissionMoguriPopup.Close(delegate ()
                {
                    if (scene_.ClosedCallback != null)
                    {
                        // The callback is nulled after the call, so it fires at most once.
                        scene_.ClosedCallback();
                        scene_.ClosedCallback = null;
                    }

                    scene_.PopScene();
                });
            }

            public override void Exit()
            {
                scene_.SetOnPressBackKeyCallback(null);
                scene_.MissionMoguriPopup.CloseCallbackEvent -= OnClickClose;
                scene_.MissionMoguriPopup.ExitPopup();
                // Dropping the reference makes the next Idle entry instantiate a fresh popup.
                scene_.MissionMoguriPopup = null;

                CpMissionMoguriSceneFsm.Opened = false;
            }
        }
        protected override float GetCanvasDepth()
        {
            return 5;
        }
        /// <summary>
        /// Unlike OnClickClose, this pops the scene right away rather than in the popup's close
        /// completion, and it plays no sound.
        /// </summary>
        public static void CloseScene()
        {
            CpMissionMoguriSceneFsm scene = FindObjectOfType<CpMissionMoguriSceneFsm>();
            if (scene != null)
            {
                if (scene.MissionMoguriPopup != null)
                {
                    scene.MissionMoguriPopup.Close();
                }

                if (scene.ClosedCallback != null)
                {
                    scene.ClosedCallback();
                    scene.ClosedCallback = null;
                }

                scene.PopScene();
            }
        }
    }
}

/*
 * Shows the user's final record screen and moves it through a small state machine. SetUp builds
 * the machine, clones the UI prefab under this object, wires the UI button to call_back_, and
 * requests the record from the server, whose reply fills the UI. A countdown runs first. A button
 * press then opens a confirm popup: OK marks the screen finished, and cancel goes back to waiting
 * for the button. Update drives the machine each frame, and callers poll FinishUI.
 */
using System;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class UserResult : MonoBehaviour
    {
        [SerializeField]
        private UserResultUI result_ui_;

        /// <summary>
        /// Clone of result_ui_ that SetUp parents under this object; OnScoreResponse writes the
        /// server reply into it.
        /// </summary>
        private UserResultUI ui_;
        private UserResultState state_machine_;

        /// <summary>
        /// Seconds left in TimeWait, reduced by Time.deltaTime each frame; with time 2.0 at 60 fps
        /// it reaches zero after about 120 frames.
        /// </summary>
        private float wait_time_;

        /// <summary>
        /// Invoked by the UI button; only BtnWait assigns it, on Enter, and clears it on Exit, so
        /// presses in other states do nothing.
        /// </summary>
        protected Action call_back_;
        protected bool finish_;

        public bool FinishUI
        {
            get
            {
                return finish_;
            }
        }

        public void Update()
        {
            // Update can run before SetUp has created the state machine.
            if(state_machine_ != null)
            {
                state_machine_.Update();
            }
        }

        public void SetUp(CpAdventureControler adv, float time)
        {
            // A second SetUp keeps the existing machine and its current state, because
            // InitalizeStateMachine returns early, but wait_time_ is still reset.
            InitalizeStateMachine();

            wait_time_ = time;

            if (result_ui_ != null)
            {
                ui_ = Instantiate(result_ui_);
                // SetParent keeps world position by default, so the prefab's local position is
                // saved first and restored after parenting.
                var trans = ui_.transform.localPosition;
                ui_.transform.SetParent(transform);
                ui_.transform.localPosition = trans;
                ui_.transform.localRotation = Quaternion.identity;
                ui_.transform.localScale = Vector3.one;

                // The lambda reads call_back_ at click time, so it follows whatever the current
                // state has assigned.
                ui_.BtnCallBack = () =>
                {
                    if (call_back_ != null)
                    {
                        call_back_();
                    }
                };
            }

            GetRecorde();
        }

        private void InitalizeStateMachine()
        {
            if (state_machine_ != null)
            {
                return;
            }

            state_machine_ = new UserResultState(this);

            // The flow is TimeWait, then BtnWait, then PopUpSelect, then Finish on Next; Back from
            // PopUpSelect returns to BtnWait.
            state_machine_.AddTransition<TimeWait, BtnWait>((int)StateEvent.Next);
            state_machine_.AddTransition<BtnWait, PopUpSelect>((int)StateEvent.Next);
            state_machine_.AddTransition<PopUpSelect, Finish>((int)StateEvent.Next);
            state_machine_.AddTransition<PopUpSelect, BtnWait>((int)StateEvent.Back);

            state_machine_.SetStartState<TimeWait>();
        }

        private void GetRecorde()
        {
            // The request body is left empty, and the reply goes to OnScoreResponse.
            GenericClient<GetUserFinalRecordeRequest, GetUserFinalRecordeResponse>
                .DoRequest((req) => {}
                , OnScoreResponse, true);
        }

        private void OnScoreResponse(GetUserFinalRecordeResponse response)
        {
            var mainObj = FindObjectOfType<CpGameMain>();
            ui_.SetUp(response, mainObj.UserInfo);
        }

        protected enum StateEvent
        {
            Next,
            Back,
        }

        public class UserResultState : CpStateMachine<UserResult>
        {
            public UserResultState(UserResult parent) : base(parent) { }
        }

        public class TimeWait : UserResultState.CpStateBase
        {
            public override void Update()
            {
                var owner = Owner;

                // Counts down the owner's shared field, so the remaining time lives on UserResult,
                // not on the state.
                owner.wait_time_ -= Time.deltaTime;

                // Reaching zero leaves this state, so Next is sent once.
                if (owner.wait_time_ <= 0.0f)
                {
                    Fsm.SendEvent((int)StateEvent.Next);
                }
            }
        }

        public class BtnWait : UserResultState.CpStateBase
        {
            public override void Enter()
            {
                var owner = Owner;

                // Captures Fsm, so the button press advances to PopUpSelect.
                owner.call_back_ = () =>
                {
                    Fsm.SendEvent((int)StateEvent.Next);
                };
            }

            public override void Exit()
            {
                var owner = Owner;

                // Clearing it stops further taps from reopening the popup while it is shown.
                owner.call_back_ = null;
            }
        }

        public class PopUpSelect : UserResultState.CpStateBase
        {
            public override void Enter()
            {
                var owner = Owner;

                var fsm = FindObjectOfType<CpAdventureSceneFsm>();
                fsm.ShowCommonPopS2Btn(
                    "確認",
                    "クエスト画面に戻ります",
                    () => {
                        // finish_ is set before the transition, so FinishUI is already true when
                        // Finish becomes active.
                        owner.finish_ = true;
                        Fsm.SendEvent((int)StateEvent.Next);
                    },
                    () => {
                        Fsm.SendEvent((int)StateEvent.Back);
                    },
                    "ＯＫ",
                    "キャンセル",
                    false,
                    false);

            }
        }

        /// <summary>
        /// Terminal state with no outgoing transitions and no behaviour.
        /// </summary>
        public class Finish : UserResultState.CpStateBase
        {

        }

    }
}

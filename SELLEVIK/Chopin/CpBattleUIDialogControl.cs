/*
 * Opens one confirmation dialog at a time and records which button was pressed. The dialog is
 * either the one-button or the two-button popup, both taken from the battle FSM in SetUp. state_
 * goes from IDLE to OPEN_BTN1 or OPEN_BTN2 on open, to CLOSE when Close starts the popup closing,
 * and back to IDLE in the popup's close callback, which also unsubscribes the button handlers.
 * Callers poll IsActive to wait for the dialog and GetState to read the result.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バトルシーン内の確認ダイアログのコントローラー
    /// </summary>
    public class CpBattleUIDialogControl : MonoBehaviour
    {
        /// <summary>
        /// ダイアログ状態
        /// </summary>
        private enum State
        {
            /// <summary>
            /// IDLE is the only state in which a new dialog may open.
            /// </summary>
            IDLE = -1,
            OPEN_BTN1 = 0,
            OPEN_BTN2,
            CLOSE
        }

        /// <summary>
        /// ダイアログ結果
        /// </summary>
        private enum Result
        {
            /// <summary>
            /// GetState returns these as ints: 0 from an open until a button is pressed, 1 for the
            /// OK button, and 2 for cancel.
            /// </summary>
            INVLIAD = 0,
            SELECTED,
            CANCELED
        };

        /// <summary>
        /// 制御用
        /// </summary>
        private CpCommonPopS1Btn dialog_1btn_;
        private CpCommonPopS2Btn dialog_2btn_;
        private Result result_;
        private State state_ = State.IDLE;

        private CpBattleSceneFsm fsm_;

        void Awake()
        {
            this.dialog_1btn_ = null;
            this.dialog_2btn_ = null;

            this.state_ = State.IDLE;
            this.result_ = Result.INVLIAD;
        }

        void OnDestroy()
        {
            // Starts closing any popup this controller opened.
            this.Close();

            this.dialog_1btn_ = null;
            this.dialog_2btn_ = null;
        }

        /// <summary>
        /// Must run before either Open method, because those methods use the popup references
        /// without null checks.
        /// </summary>
        public void SetUp(CpBattleSceneFsm fsm)
        {
            this.fsm_ = fsm;

            this.dialog_1btn_ = fsm.GetCommonPopS1Btn();
            this.dialog_2btn_ = fsm.GetCommonPopS2Btn();
        }

        /// <summary>
        /// １ボタンタイプのダイアログを開く
        /// </summary>
        /// <param name="message">本文</param>
        /// <param name="ok_text">決定ボタンテキスト</param>
        public void OpenDialog1Btn(string message, string ok_text)
        {
            // Opening is refused while a dialog is open or still closing, so a second request is
            // dropped rather than queued.
            if (this.IsActive())
            {
                return;
            }

            this.state_ = State.OPEN_BTN1;
            this.result_ = Result.INVLIAD;
            // Subscribed on every open and removed in Close1BtnDialog, so the handler is attached
            // once per open and close cycle.
            this.dialog_1btn_.OnClickOkEvent += this.OnBtn1Button;
            this.dialog_1btn_.SetUp(message, ok_text);
            this.dialog_1btn_.Open();
        }

        /// <summary>
        ///２ボタンタイプのダイアログを開く
        /// </summary>
        /// <param name="title">タイトル</param>
        /// <param name="message">本文</param>
        /// <param name="ok_text">決定ボタンテキスト</param>
        /// <param name="cancel_text">キャンセルボタンテキスト</param>
        public void OpenDialog2Btn(string title, string message, string ok_text, string cancel_text)
        {
            if (this.IsActive())
            {
                return;
            }

            this.state_ = State.OPEN_BTN2;
            this.result_ = Result.INVLIAD;
            
            // The OK button reuses OnBtn1Button, so both dialog types report SELECTED for OK.
            this.dialog_2btn_.OnClickOkEvent += this.OnBtn1Button;
            this.dialog_2btn_.OnClickCancelEvent += this.OnBtn2Button;
            this.dialog_2btn_.SetUp(title, message, ok_text, cancel_text, false);
            this.dialog_2btn_.Open();
        }

        /// <summary>
        /// ダイアログを閉じる
        /// </summary>
        public void Close()
        {
            // Sets CLOSE before the popup finishes closing, and the close callback later returns
            // the state to IDLE. Because the first branch leaves the state as CLOSE, the second
            // check cannot also fire.
            if (this.state_ == State.OPEN_BTN1)
            {
                if (this.dialog_1btn_ != null)
                {
                    this.dialog_1btn_.Close(this.Close1BtnDialog);
                }

                this.state_ = State.CLOSE;
            }

            if (this.state_ == State.OPEN_BTN2)
            {
                if (this.dialog_2btn_ != null)
                {
                    this.dialog_2btn_.Close(this.Close2BtnDialog);
                }

                this.state_ = State.CLOSE;
            }
        }

        /// <summary>
        /// １ボタンダイアログを閉じる
        /// </summary>
        private void Close1BtnDialog()
        {
            if (this.dialog_1btn_ != null)
            {
                this.dialog_1btn_.OnClickOkEvent -= this.OnBtn1Button;
            }
            this.state_ = State.IDLE;
        }

        /// <summary>
        /// ２ボタンダイアログを閉じる
        /// </summary>
        private void Close2BtnDialog()
        {
            if (this.dialog_2btn_ != null)
            {
                this.dialog_2btn_.OnClickCancelEvent -= this.OnBtn2Button;
                this.dialog_2btn_.OnClickOkEvent -= this.OnBtn1Button;
            }
            this.state_ = State.IDLE;
        }

        /// <summary>
        /// ダイアログの１ボタン目を押したとき(SELECT側)
        /// </summary>
        private void OnBtn1Button()
        {
            if (this.fsm_ != null)
            {
                this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);
            }
            
            this.result_ = Result.SELECTED;
            this.Close();
        }

        /// <summary>
        /// ダイアログの２ボタン目を押したとき(BACK側)
        /// </summary>
        private void OnBtn2Button()
        {
            if (this.fsm_ != null)
            {
                this.fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
            }

            this.result_ = Result.CANCELED;
            this.Close();
        }

        /// <summary>
        /// ダイアログの戻り値を返す
        /// </summary>
        public int GetState()
        {
            return (int)this.result_;
        }

        /// <summary>
        /// ダイアログが表示中かどうかを返す
        /// </summary>
        public bool IsActive()
        {
            // CLOSE counts as active, so a new dialog cannot open until the close callback has
            // reset state_ to IDLE.
            return this.state_ == State.OPEN_BTN1 || this.state_ == State.OPEN_BTN2 || this.state_ == State.CLOSE;
        }
    }
}

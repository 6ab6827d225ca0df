/*
 * A result popup shown after a purchase. ShowPopUp stores a completion callback and an OK
 * callback, then opens the popup. A tap on the banner button while the popup is open, or on the
 * background, runs the OK callback and then calls Close with the completion callback.
 * CloseAnimation fires the animator's "Close" trigger when an animator is bound, then runs the
 * base close animation.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ショップ - スキル強化詳細
	/// </summary>
	public class ShopRankupDetail : CpApplicationPopupUIBase
	{
        /// <summary>
        /// ボタン
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public UnityEngine.UI.Button jp_ru_btn;						//バナー
            public UnityEngine.Animator JemPurchaseRankUp;				//アニメータ
        }

        /// <summary>
        /// ショップ詳細情報
        /// </summary>
        private readonly Components ui_ = new Components();

        /// <summary>
        /// 購入完了したあとの処理
        /// </summary>
        private System.Action OnFinishCallBack = null;

        /// <summary>
        /// ポップアップ画面が買われたとき
        /// </summary>
        private System.Action OnClickOkButton = null;


        /// <summary>
        /// 起動時バインド
        /// </summary>
        public void Awake() {
            // Bind fills the ui_ fields from this transform before the button is subscribed below.
            ui_.Bind(this.transform);

            //ボタンをおした
            ui_.jp_ru_btn.OnClickAsObservable()
                .Where(_ => IsOpened)
                .Subscribe(_ => {
                    // Banner taps while the popup is open take the same path as background taps.
                    OnClickCloseEvent();
                });

            // Registers the same handler with the base class's background button.
            this.SetBackgroundButtonEvent(OnClickCloseEvent);
        }

        /// <summary>
        /// お金払った後のアレ
        /// </summary>
        public void SetUp(PurchaseResultInfo info) {
        }

        /// <summary>
        /// 表示する
        /// </summary>
        public void ShowPopUp(System.Action finish, System.Action ok) {
            // Both callbacks are replaced on every call, and either one may be null.
            OnFinishCallBack = finish;
            OnClickOkButton = ok;
            Open();
        }

        /// <summary>
        /// 確定ボタンが押されたとき、
        /// </summary>
        private void OnClickCloseEvent() {
            if(OnClickOkButton != null) {
                // The OK callback runs before Close is called.
                OnClickOkButton();
            }
            Close(OnFinishCallBack);
        }


        /// <summary>
        /// ポップアップ画面終了時に特殊処理を通す
        /// </summary>
        /// <param name="callback"></param>
        public override void CloseAnimation(System.Action callback) {
            // With no animator bound, the trigger is skipped and only the base close animation
            // runs.
            if(ui_.JemPurchaseRankUp != null) {
                ui_.JemPurchaseRankUp.SetTrigger("Close");
            }
            base.CloseAnimation(callback);
        }
    }

}

using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// ショップ - 職業UP詳細
	/// </summary>
	public class ShopJobLvupDetail : CpApplicationPopupUIBase {

		/// <summary>
		/// ボタン
		/// </summary>
		private class Components : ITransformToClassBinder {
			public UnityEngine.UI.Image jp_lv_thumbnail;					//押した側の画像
			public UnityEngine.Animator JemPurchaseLevelUp;					//アニメータ
		}

		/// <summary>
		/// ショップ詳細情報
		/// </summary>
		private readonly Components ui_ = new Components();

		/// <summary>
		/// 購入完了したあとの処理
		/// </summary>
		private Action OnFinishCallBack = null;

		/// <summary>
		/// ポップアップ画面が買われたとき
		/// </summary>
		private Action OnClickOkButton = null;

		/// <summary>
		/// 起動時バインド
		/// </summary>
		public void Awake() {
			ui_.Bind(this.transform);

			// Tapping the background confirms as well, running the ok callback and then closing.
			SetBackgroundButtonEvent(OnClickCloseEvent);
		}

		/// <summary>
		/// お金払った後のアレ
		/// </summary>
		public void SetUp(PurchaseResultInfo info) {
			// The thumbnail comes from the job table entry for info.jobId; the lookup result is
			// used without a null check.
			JobTable.JobData job = JobTablePeer.GetByPrimaryKey(info.jobId);
			LoadSprite(job.ThumbPath, (Sprite[] sps) => {
				if (sps != null && sps.Length > 0) {
					ui_.jp_lv_thumbnail.overrideSprite = sps[0];
				}
			});
		}

		/// <summary>
		/// 表示する
		/// </summary>
		public void ShowPopUp(Action finish, Action ok) {
			// Callbacks must be stored before Open, since a background tap may close the popup and
			// run them.
			OnFinishCallBack = finish;
			OnClickOkButton = ok;
			Open();
		}

		/// <summary>
		/// 確定ボタンが押されたとき、
		/// </summary>
		private void OnClickCloseEvent() {
			if (OnClickOkButton != null) {
				// The ok callback runs before the close animation starts; finish runs later,
				// passed to Close.
				OnClickOkButton();
			}
			Close(OnFinishCallBack);
		}


		/// <summary>
		/// ポップアップ画面終了時に特殊処理を通す
		/// </summary>
		/// <param name="callback"></param>
		public override void CloseAnimation(Action callback) {
			// The Animator is optional; when present, the Close trigger is set before the base
			// close animation begins.
			if(ui_.JemPurchaseLevelUp != null) {
				ui_.JemPurchaseLevelUp.SetTrigger("Close");
			}
			base.CloseAnimation(callback);
		}
	}
}

/*
 * Fills a purchase confirmation popup from one JemPurchaseInfo: the price formatted with "N0" (no
 * decimals, with group separators such as 1,200 under an English culture), the description, an
 * optional banner and the thumbnail. OK is interactable only when BuyFlag is true. OK and Cancel
 * taps reach the public events only while the popup is open and a handler is attached.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ショップ - クリスタル購入詳細
	/// </summary>
	public class CpShopCrystalDetail : CpApplicationPopupUIBase
	{
        /// <summary>
        /// ボタン
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public UnityEngine.UI.Text cost_text;						//購入金額
            public UnityEngine.UI.Image shop_bn_img;					//バナー
            public UnityEngine.UI.Image jem_purchase_image;				//アイテム
            public UnityEngine.UI.Text description_text;				//購入時の説明
            public UnityEngine.UI.Button ok_button;						//OKボタン
            public UnityEngine.UI.Button cancel_button;					//キャンセルボタン
        }

        private readonly Components ui_ = new Components();

        /// <summary>
        /// OKボタンが押されたとき。
        /// </summary>
        public event Action OnClickOkEvent = null;

        /// <summary>
        /// キャンセルボタンが押されたとき。
        /// </summary>
        public event Action OnClickCancelEvent = null;

        private void Awake()
        {
            // Bind fills the ui_ fields from this transform, so SetUp depends on Awake having run
            // first.
            ui_.Bind(transform);

            //OKボタン
            ui_.ok_button.OnClickAsObservable()
                .Where(_ => IsOpened)
                .Where(_ => OnClickOkEvent != null)
                .Subscribe(_ =>
                {
                    // Dropped unless the popup is open and a handler is attached.
                    OnClickOkEvent();
                })
                .AddTo(this);

            //キャンセルボタン
            ui_.cancel_button.OnClickAsObservable()
                .Where(_ => IsOpened)
                .Where(_ => OnClickCancelEvent != null)
                .Subscribe(_ =>
                {
                    // Same gating as OK; the handler decides whether the popup closes.
                    OnClickCancelEvent();
                })
                .AddTo(this);

            //画像を事前に非表示にしておく
            ui_.shop_bn_img.gameObject.SetActive(false);
        }

        /// <summary>
        /// 詳細セットアップ
        /// </summary>
        /// <param name="info"></param>
        public void SetUp(JemPurchaseInfo info) {

            //支払料金
            ui_.cost_text.text = info.Price.ToString("N0");
            //説明
            ui_.description_text.text = info.PurchaseData.Description;

            //バナー
            if (string.IsNullOrEmpty(info.PurchaseData.ImagePath)) {

                // With no image path the banner stays hidden and no load is started.
                ui_.shop_bn_img.gameObject.SetActive(false);

            } else {
                // The banner is shown before its sprite arrives, so it displays the Image's
                // current sprite until the load callback runs.
                ui_.shop_bn_img.gameObject.SetActive(true);
                LoadSprite(info.PurchaseData.ImagePath, (Sprite[] sprites) => {
                    if (sprites.Length > 0) {
                        // Replaced only when at least one sprite comes back; otherwise the
                        // previous sprite remains.
                        ui_.shop_bn_img.overrideSprite = sprites[0];
                    }
                });
            }

            //クリスタル画像
            LoadSprite(info.PurchaseData.ThumbnailPath, (Sprite[] sprites) =>
            {
                if (sprites.Length > 0)
                {
                    // Same rule for the thumbnail: it is updated only if the load returns a
                    // sprite.
                    ui_.jem_purchase_image.overrideSprite = sprites[0];
                }
            });

            // When BuyFlag is false the button is not interactable, so Unity does not raise its
            // click and OnClickOkEvent cannot fire from it.
            ui_.ok_button.interactable = info.BuyFlag;
        }
    }
}

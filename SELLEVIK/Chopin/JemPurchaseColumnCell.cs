/*
 * One grid entry that shows a purchase entry's price and thumbnail and, on each tap, emits the
 * entry it currently holds through OnSelectedCell. SetUp must supply an owner before Show, because
 * Show loads the thumbnail through that owner.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// クリスタル購入セル
    /// </summary>
    public class JemPurchaseColumnCell : MonoBehaviour
	{
        /// <summary>
        /// クリスタル購入情報にアクセスするためのSubject
        /// </summary>
        public UniRx.Subject<JemPurchaseInfo> OnSelectedCell { get; private set; }

        /// <summary>
        /// クリスタル購入情報
        /// </summary>
        public JemPurchaseInfo JemPurchaseInfo { get; private set; }

        /// <summary>
        /// 持ち主
        /// </summary>
        private CpApplicationUIBase owner_;

        /// <summary>
        /// ボタン
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public UnityEngine.UI.Image jem_purchase_image;		//クリスタル画像
            public UnityEngine.UI.Text price_text;				//値段テキスト
        }

        private readonly Components ui_ = new Components();

        private void Awake()
        {
            // Both are created in Awake, so a tap before any Show emits a default-constructed
            // entry rather than null.
            OnSelectedCell = new Subject<JemPurchaseInfo>();
            JemPurchaseInfo = new JemPurchaseInfo();
            ui_.Bind(transform);

            transform.TryGetComponent<UnityEngine.UI.Button>(((button) =>
            {
                //タップ
                button.OnClickAsObservable()
                    .Subscribe(_ =>
                    {
                        // JemPurchaseInfo is read at tap time, so the tap emits whichever entry
                        // the most recent Show assigned.
                        OnSelectedCell.OnNext(JemPurchaseInfo);
                    })
                    .AddTo(this);

            }));
        }

        /// <summary>
        /// セルが持たせられるように設定
        /// </summary>
        /// <param name="owner"></param>
        public void SetUp(CpApplicationUIBase owner) {
            // owner_ is null until this runs, and Show dereferences it.
            owner_ = owner;
        }


        /// <summary>
        /// セルの情報を表示
        /// </summary>
        /// <param name="jem_purchase_info"></param>
        public void Show(JemPurchaseInfo jem_purchase_info) {
            JemPurchaseInfo = jem_purchase_info;
            
            // "N0" prints the price with no decimals and with group separators for the current
            // culture.
            ui_.price_text.text = JemPurchaseInfo.Price.ToString("N0");

            //画像を遅延読込
            owner_.LoadSprite(JemPurchaseInfo.PurchaseData.ThumbnailPath, (Sprite[] sprites) => {
                // The sprite is replaced only when the load returns one; otherwise the image keeps
                // what it showed before.
                if(sprites.Length > 0) {
                    ui_.jem_purchase_image.overrideSprite = sprites[0];
                }
            });
        }

    }
}

/*
 * Shows a popup that lists crystal purchase entries in a recycled scroll table, with the entries
 * grouped into rows of kJemPurchaseColumnCellCount column cells. SetUp keeps the list, loads a
 * banner and toggles the empty-list text. It then creates the table, whose callback wires up the
 * rows and adds one row per group of entries; each row receives its slice of the list when it is
 * shown. A tapped column cell raises its row's OnSelectedCell, which is forwarded to ChoicedEvent.
 * Scrolling is switched off while the popup opens or closes and is switched back on when the open
 * animation completes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// ショップ - クリスタル購入
	/// </summary>
	public class CpShopCrystalBuy : CpApplicationPopupUIBase
	{
        /// <summary>
        /// クリスタル購入リスト
        /// </summary>
        private List<JemPurchaseInfo> jem_purchase_list_ = new List<JemPurchaseInfo>();

        /// <summary>
        /// Assigned only inside the callback passed to CpDynamicScrollRectRecycle.Create, so it is
        /// null until that callback has run.
        /// </summary>
        private CpDynamicScrollRectRecycle jem_purchase_table_;

        /// <summary>
        /// Filled through Create's out parameter in SetUp; Open, Close and CompleteOpenAnimation
        /// null-check it because they can run before SetUp.
        /// </summary>
        private ScrollRect jem_purchase_table_scroll_rect_;

        /// <summary>
        /// Row prefab's column template, loaded from Resources in Awake and handed to every row so
        /// each row can instantiate its own column cells.
        /// </summary>
        private JemPurchaseColumnCell jem_purchase_column_cell_origin_;

        /// <summary>
        /// 資金決済法表示に遷移するためのコールバック
        /// </summary>
        public event Action OnClickFundsSettlementEvent = null;

        /// <summary>
        /// 特商法表記に遷移するためのコールバック
        /// </summary>
        public event Action OnClickSpecifiedCommercialEvent = null;

        /// <summary>
        /// アイテム購入が選択された時のコールバック
        /// </summary>
        public event Action<JemPurchaseInfo> ChoicedEvent = null;

        /// <summary>
        /// 閉じるボタンを押したとき。
        /// </summary>
        public event Action OnClickCloseEvent = null;

        /// <summary>
        /// バナー画像取得用のパス
        /// </summary>
        private readonly string kJemPurchaseEventBannerPath 
        = "AssetBundle://2015-01-01_shop/Package/2015-01-01/Sprite/Shop/shop_gem_banner.png";

        /// <summary>
        /// ボタン
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            public UnityEngine.UI.Image event_banner;                   //バナー画像
            public UnityEngine.UI.Button funds_settlement_button;       //資金決済法表示ボタン
            public UnityEngine.UI.Button specified_commercial_button;   //特商法表記ボタン
            public UnityEngine.UI.Button close_button;                  //閉じるボタン
            public UnityEngine.UI.Text possible_text;                   //クリスタル数テキスト
            public RectTransform table_attachpoint;                     //テーブルアタッチポイント
            public UnityEngine.UI.Text empty_text;                      //購入リストが無い時のテキスト
        }
        private readonly Components ui_ = new Components();

        private void Awake()
        {
            // Bind fills the ui_ fields from this transform, so everything below and SetUp rely on
            // Awake having run first.
            ui_.Bind(transform);

            //資金決済法表示ボタン
            ui_.funds_settlement_button.OnClickAsObservable()
                .Where(_ => IsOpened)
                .Where(_ => OnClickFundsSettlementEvent != null)
                .Subscribe(_ =>
                {
                    // Reached only while IsOpened is true and a handler is attached; clicks at
                    // other times are dropped, and AddTo(this) ends the subscription with this
                    // component's GameObject.
                    OnClickFundsSettlementEvent();
                })
                .AddTo(this);

            //特商法表記ボタン
            ui_.specified_commercial_button.OnClickAsObservable()
                .Where(_ => IsOpened)
                .Where(_ => OnClickSpecifiedCommercialEvent != null)
                .Subscribe(_ =>
                {
                    // Same gating as the funds settlement button: clicks while closed or with no
                    // handler attached are ignored.
                    OnClickSpecifiedCommercialEvent();
                })
                .AddTo(this);

            //閉じるボタン
            ui_.close_button.OnClickAsObservable()
                .Where(_ => IsOpened)
                .Where(_ => OnClickCloseEvent != null)
                .Subscribe(_ =>
                {
                    // Same gating again; closing itself is left to whoever handles
                    // OnClickCloseEvent.
                    OnClickCloseEvent();
                })
                .AddTo(this);

            //セルプレハブ
            jem_purchase_column_cell_origin_
            = Resources.Load<JemPurchaseColumnCell>("UI/JemPurchase/JemPurchaseColumnCell");
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="shop_list"></param>
        public void SetUp(List<JemPurchaseInfo> shop_list)
        {
            // Keeps a reference to the caller's list rather than a copy, and OnShow_Cell slices it
            // whenever a row is shown, so later changes to that list appear in the rows.
            jem_purchase_list_ = shop_list;
            
            //バナー読込
            LoadSprite(kJemPurchaseEventBannerPath, (Sprite[] sprites) =>
            {
                // The banner is replaced only if the load returns at least one sprite;
                // SetNativeSize then resizes the image to that sprite.
                if (sprites.Length > 0)
                {
                    ui_.event_banner.overrideSprite = sprites[0];
                    ui_.event_banner.SetNativeSize();
                }
            });
            //購入するリストが無い時の表記
            ui_.empty_text.gameObject.SetActive(jem_purchase_list_.Count <= 0);
            // The ScrollRect is set through the out parameter by the time Create returns, and the
            // table itself arrives through the callback.
            CpDynamicScrollRectRecycle.Create(ui_.table_attachpoint.gameObject, "UI/JemPurchase/JemPurchaseRowCell",
            (list) =>
            {
                jem_purchase_table_ = list;
                jem_purchase_table_.SetCellInstantiateCallback(OnComplete_CellInstantiate);
                jem_purchase_table_.SetCellShowCallback(OnShow_Cell);
                jem_purchase_table_.ClearCell();
                // Row count is the entry count divided by columns per row, rounded up; with 3
                // columns, 7 entries give CeilToInt(7/3f) = 3 rows, and an empty list gives 0
                // rows. The float cast keeps 7/3 from truncating to 2.
                jem_purchase_table_.AddCell(Mathf.CeilToInt(this.jem_purchase_list_.Count /(float)  JemPurchaseRowCell.kJemPurchaseColumnCellCount), false, 0f);
            }, out jem_purchase_table_scroll_rect_);

        }

        /// <summary>
        /// ショップ開始
        /// </summary>
        public override void Open() {
            if(jem_purchase_table_scroll_rect_ != null) {
                // Scrolling stays off during the open animation; CompleteOpenAnimation turns it
                // back on.
                jem_purchase_table_scroll_rect_.enabled = false;
            }
            base.Open();
        }

        /// <summary>
        /// オープンアニメーションが完了した
        /// </summary>
        public override void CompleteOpenAnimation() {
            base.CompleteOpenAnimation();
            // Enabled only after the base class has finished its open handling.
            if(jem_purchase_table_scroll_rect_ != null) {
                jem_purchase_table_scroll_rect_.enabled = true;
            }
        }

        /// <summary>
        /// ショップ終了
        /// </summary>
        public override void Close() {
            // Disabled before base.Close so the list cannot be scrolled while closing.
            if(jem_purchase_table_scroll_rect_ != null) {
                jem_purchase_table_scroll_rect_.enabled = false;
            }

            base.Close();
        }

        /// <summary>
        /// 支払い可能な量を設定
        /// </summary>
        /// <param name="possible_str"></param>
        public void SetPossibleStr(string possible_str)
        {
            // The text is set exactly as given; the caller does any formatting.
            ui_.possible_text.text = possible_str;
        }

        /// <summary>
        /// 生成が完了する
        /// </summary>
        /// <param name="cell_gameobject"></param>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject) {
            // Runs for each row object the table instantiates, so each row builds its column cells
            // once here and only receives data later in OnShow_Cell.
            var jem_purchase_row_cell = cell_gameobject.GetComponent<JemPurchaseRowCell>();
            jem_purchase_row_cell.SetUp(this, jem_purchase_column_cell_origin_);

            //カードが選択された
            jem_purchase_row_cell.OnSelectedCell
                .Where(_ => ChoicedEvent != null)
                .Subscribe(info =>
                {
                    // Forwarded only if a handler is attached at the time of the tap.
                    ChoicedEvent(info);
                })
                .AddTo(this);
        }

        /// <summary>
        /// 表示されるセルの設定
        /// </summary>
        /// <param name="cell"></param>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell) {
            // The cast assumes every cell is a JemPurchaseRowCell; any other type gives null and
            // the next line throws.
            var jem_purchase_row_cell = cell as JemPurchaseRowCell;
            // Worked slice with 3 columns and 7 entries: DataIndex 2 starts at 6 and its last slot
            // 8 is past index 6, so the count is 7 - 6 = 1 and GetRange(6, 1) shows one entry,
            // while rows 0 and 1 get three each.
            jem_purchase_row_cell.gameObject.SetActive(true);

            //切り出すものの開始位置
            int annihilation_start = cell.DataIndex *  JemPurchaseRowCell.kJemPurchaseColumnCellCount;
            //切り出すものの最終位置
			int annihilation_last  = (cell.DataIndex + 1) * JemPurchaseRowCell.kJemPurchaseColumnCellCount - 1;
			//一行の数
			int cell_draw_count = annihilation_last > jem_purchase_list_.Count - 1 ? ( jem_purchase_list_.Count - annihilation_start) :  JemPurchaseRowCell.kJemPurchaseColumnCellCount;
            //表示
            jem_purchase_row_cell.Show(jem_purchase_list_.GetRange(annihilation_start, cell_draw_count));

        }
    }
}

/*
 * A recycled scroll row that creates its column cells once in SetUp and then shows up to
 * kJemPurchaseColumnCellCount entries at a time. Each column's selection is re-emitted through the
 * row's own OnSelectedCell.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class JemPurchaseRowCell : CpScrollRectRecycleCellBase
	{

        /// <summary>
		/// カラムを持っておく
		/// </summary>
		public static int kJemPurchaseColumnCellCount = 3;

        /// <summary>
        /// クリスタル購入情報にアクセスするためのSubject
        /// </summary>
        public UniRx.Subject<JemPurchaseInfo> OnSelectedCell { get; private set; }

		/// <summary>
		/// 子カラムリスト
		/// </summary>
		private List<JemPurchaseColumnCell> column_list_ = new List<JemPurchaseColumnCell>();

        private void Awake()
        {
            // Created in Awake so that SetUp can relay the column cells' selections into it.
            OnSelectedCell = new Subject<JemPurchaseInfo>();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="owner">持ち主</param>
        /// <param name="column_cell_prefab">カラムセルプレハブ</param>
        public void SetUp(CpApplicationUIBase owner, JemPurchaseColumnCell column_cell_prefab) {

            // The loop reads the static column count at SetUp time; CpShopCrystalBuy uses the same
            // value to split its list into rows, so the two stay in step.
            for(int i = 0; i < kJemPurchaseColumnCellCount; ++i) {
                var cell = UnityEngine.Object.Instantiate(column_cell_prefab);
                cell.SetUp(owner);
                // Passing false makes the cell keep its local layout under the row, and the cell
                // stays hidden until Show gives it data.
                cell.transform.SetParent(transform, false);
                cell.gameObject.SetActive(false);

                cell.OnSelectedCell
                    .Subscribe(info =>
                    {
                        // Relays the column's entry unchanged to whoever listens on the row.
                        OnSelectedCell.OnNext(info);
                    })
                    .AddTo(this);

                column_list_.Add(cell);
            }
        }



        /// <summary>
		/// セルにデータを設定
		/// </summary>
		/// <param name="jem_purchase_row_list">クリスタル購入情報</param>
		public void Show(List<JemPurchaseInfo> jem_purchase_row_list) {
            // Columns past the end of the given slice are hidden; for a final slice of one entry,
            // column 0 is shown and columns 1 and 2 are hidden. Before SetUp, column_list_ is
            // empty and nothing is shown.
            for(int i = 0; i < column_list_.Count; ++i) {
				var cell = column_list_[i];
				if(i < jem_purchase_row_list.Count) {
					cell.gameObject.SetActive(true);
					cell.Show(jem_purchase_row_list[i]);
				} else {
					cell.gameObject.SetActive(false);
				}
            }
		}

	}
}

/*
 * One row of the recycled table, holding kColumnCellCount column cells side by side and merging
 * their selections into a single OnSelectedCell stream. SetUp creates the column cells once from a
 * prefab. Show is then called each time the row is displayed, with the entries for that row, which
 * may be fewer than the column count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using System;

namespace SELLEVIK.Chopin
{
    public class OtherRowCell : CpScrollRectRecycleCellBase
    { 
        public static string kPrefabPath = "UI/Other/OtherRowCell";
        /// <summary>
        /// CpOther also uses this value to compute the row count and each row's slice of the list,
        /// so changing it changes both.
        /// </summary>
        public static int kColumnCellCount = 2;

        //UI
        private class Components : ITransformToClassBinder
        {
            public GridLayoutGroup row_cell_grid;
            public List<OtherColumnCell> column_list = new List<OtherColumnCell>();
        };
        private readonly Components ui_ = new Components();

        /// <summary>
        /// セルが選択されたときに通知するイベント.
        /// </summary>
        public Subject<CpOtherInfo> OnSelectedCell { get; private set; }

        void Awake()
        {
            OnSelectedCell = new Subject<CpOtherInfo>();

            ui_.Bind(this.transform);

            this.transform.TryGetComponent<GridLayoutGroup>(layout =>
            {
                ui_.row_cell_grid = layout;
            });

            this.OnDestroyAsObservable().Subscribe(_ =>
            {
                OnSelectedCell.OnCompleted();
            });
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        public void SetUp(CpApplicationUIBase owner, OtherColumnCell column_cell_prefab)
        {
            // 列分セルをインスタンスする.
            for (int i = 0; i < kColumnCellCount; ++i)
            {
                // Each call appends kColumnCellCount new cells to column_list.
                OtherColumnCell column_cell = Instantiate(column_cell_prefab);
                column_cell.SetUp(owner);
                // Passing false keeps the prefab's local layout under this row instead of
                // preserving its world position.
                column_cell.transform.SetParent(this.transform, false);
                // Cells start hidden, and Show activates only the slots that have an entry.
                column_cell.gameObject.SetActive(false);
                // Each column's selection is forwarded as the row's own, and AddTo disposes the
                // forwarding when this row is destroyed.
                column_cell.OnSelectedCell.Subscribe(info =>
                {
                    OnSelectedCell.OnNext(info);
                }).AddTo(this);
                ui_.column_list.Add(column_cell);
            }
        }

        /// <summary>
        /// 雑魚リストの表示.
        /// </summary>
        /// <param name="other_info_list"> 表示する雑魚情報リスト </param>
        public void Show(List<CpOtherInfo> other_info_list)
        {
            for (int i = 0; i < ui_.column_list.Count; ++i)
            {
                var cell = ui_.column_list[i];

                // 表示するアイテムの数が不足しているなら.
                if (i >= other_info_list.Count)
                {
                    // Slots past the end of the list are hidden, so a recycled row does not
                    // show an earlier entry in that slot.
                    cell.gameObject.SetActive(false);
                    continue;
                }

                cell.gameObject.SetActive(true);
                cell.Show(other_info_list[i]);
            }
        }
    }
}

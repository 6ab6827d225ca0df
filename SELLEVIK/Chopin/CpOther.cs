/*
 * Shows a list of CpOtherInfo entries as a recycled scrolling table and republishes any selected
 * entry through OnSelectedOtherEvent. Each row of the table holds OtherRowCell.kColumnCellCount
 * column cells. Awake binds the UI and loads the column-cell prefab. SetUp stores the list and
 * creates the table, and the table's two callbacks do the rest. The instantiate callback gives
 * each new row the prefab and forwards its selections, and the show callback hands each displayed
 * row its slice of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// その他一覧画面.
    /// </summary>
    public class CpOther : CpApplicationUIBase
    {
       //UI
        private class Components : ITransformToClassBinder
        {
            public Transform table_locator;
            public CpDynamicScrollRectRecycle other_table;
        };
        private readonly Components ui_ = new Components();

        private OtherColumnCell other_column_cell_origin_ = null;      // テーブルの行セルのプレハブ.

        /// <summary>
        /// セルが選択されたときに通知するイベント.
        /// </summary>
        public Subject<CpOtherInfo> OnSelectedOtherEvent { get; private set; }

        /// <summary> 雑魚情報リスト </summary>
        private List<CpOtherInfo> other_info_list_ = null;

        /// <summary>
        /// 初期化.
        /// </summary>
        void Awake()
        {
            OnSelectedOtherEvent = new Subject<CpOtherInfo>();  // テーブルの行セルがクリック以外でも通知があるのでScrollRectRecycleCellBaseのクラスに作る事が不可能.

            ui_.Bind(this.transform);

            // Loaded once here and handed to every row in OnComplete_CellInstantiate, which
            // instantiates its column cells from it.
            other_column_cell_origin_ = Resources.Load<OtherColumnCell>(OtherColumnCell.kPrefabPath);

            // Completing the subject on destroy ends every subscriber's stream along with this
            // window.
            this.OnDestroyAsObservable().Subscribe(_ =>
            {
                OnSelectedOtherEvent.OnCompleted();
            });
        }

        /// <summary>
        /// ウィンドウを開く.
        /// </summary>
        public override void Open()
        {
            base.Open();

            gameObject.SetActive(true);
        }

        /// <summary>
        /// ウィンドウを閉じる。
        /// </summary>
        public override void Close()
        {
            gameObject.SetActive(false);

            base.Close();
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        /// <param name="other_list"> 雑魚リスト </param>
        public void SetUp(List<CpOtherInfo> other_list)
        {
            other_info_list_ = other_list;

            CpDynamicScrollRectRecycle.Create(ui_.table_locator.gameObject, OtherRowCell.kPrefabPath, table =>
            {
                ui_.other_table = table;
                ui_.other_table.SetCellInstantiateCallback(OnComplete_CellInstantiate);  // セルインスタンス完了.
                ui_.other_table.SetCellShowCallback(OnShow_Cell);                        // セル表示.

                ui_.other_table.ClearCell();
                // The row count is the list size divided by the column count, rounded up. For
                // example, 5 entries with 2 columns give CeilToInt(2.5) = 3 rows, with one entry
                // in the last row, and an empty list gives 0 rows.
                ui_.other_table.AddCell(Mathf.CeilToInt((float)other_info_list_.Count / OtherRowCell.kColumnCellCount));
            });
        }

        /// <summary>
        /// セルのインスタンス完了.
        /// </summary>
        /// <param name="cell_gameobject"> インスタンスされたセルオブジェクト </param>
        private void OnComplete_CellInstantiate(GameObject cell_gameobject)
        {
            OtherRowCell cell = cell_gameobject.GetComponent<OtherRowCell>();
            cell.SetUp(this, other_column_cell_origin_);
            // Row selections are dropped while IsOpened is false, and AddTo ties the subscription
            // to this component's lifetime.
            cell.OnSelectedCell.
                Where(_ => IsOpened).
                Subscribe(info =>
                {
                    OnSelectedOtherEvent.OnNext(info);
                }).AddTo(this);
        }

        /// <summary>
        /// セルの表示.
        /// </summary>
        /// <param name="cell"> 表示されたセル </param>
        private void OnShow_Cell(CpScrollRectRecycleCellBase cell)
        {
            OtherRowCell row_cell = cell as OtherRowCell;

            row_cell.gameObject.SetActive(true);

            // カラムセルの登録.
            int index = cell.DataIndex * OtherRowCell.kColumnCellCount; //左のインデックス.
            int next_index = (cell.DataIndex + 1) * OtherRowCell.kColumnCellCount-1; //右のインデックス.
            // For the last row the count is trimmed to the entries left. With 5 entries and 2
            // columns, row 2 has index 4 and next_index 5, which exceeds 4, so count is 5 - 4 = 1
            // and GetRange(4, 1) is passed.
            int count = next_index > other_info_list_.Count - 1 ? other_info_list_.Count - index : OtherRowCell.kColumnCellCount; //Ｃｏｕｎｔ数.
            row_cell.Show(other_info_list_.GetRange(index, count));
        }
    }
}

/*
 * Table-view controller listing tribe choices for character creation, each shown as a colour and a
 * text. AddComponentTo attaches it, makes it the controller of the CpTableView found under the
 * target, and picks the cell prefab. The table view calls CreateCell to build cells, wiring their
 * tap events, and CellForRowAtIndexPath to fill a cached cell. Filling maps the row through
 * index_sort_list_ into ListPaletteInfo. Callers fill ListPaletteInfo, and a tap passes the
 * entry's index to the base OnCellTaped and then to OnTapCellSE.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクター作成一族選択用 TableViewの実装クラス.
    /// </summary>
    public class CpTribeSliderViewController : CpAutoAdjusterTableViewController
    {
        /// <summary>
        /// パレット情報クラス.
        /// </summary>
        public class PaletteInfo
        {
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public PaletteInfo()
            {
            }

            /// <summary>
            /// 色.
            /// </summary>
            public Color color { get; set; }

            /// <summary>
            /// 文字列.
            /// </summary>
            public string text { get; set; }
        }

        /// <summary>
        /// パレット情報リスト.
        /// </summary>
        protected List<PaletteInfo> list_palette_info_;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public CpTribeSliderViewController() {}
        #region -------- 公開処理 --------

        /// <summary>
        /// このスクリプトをターゲットのゲームオブジェクトに対してアタッチし、ターゲットのゲームオブジェクトの下部から必要なゲームオブジェクトを取得します.
        /// </summary>
        /// <param name="target">アタッチ目的のゲームオブジェクト</param>
        /// <param name="prefab">セルスライダー用のプレファブ(ゲームオブジェクト)</param>
        /// <returns>アタッチされたスクリプト.</returns>
        static public CpTribeSliderViewController AddComponentTo(GameObject target, UnityEngine.Object prefab=null, CpGalsalorTween tween=null)
        {
            var script = target.AddComponent<CpTribeSliderViewController>();
            // The CpTableView must be on the target or an active child; if none is found, the next
            // line throws a NullReferenceException.
            script.table_view_ = target.GetComponentInChildren<CpTableView>();
            script.table_view_.ViewController = script;
            script.tween_ = tween;

            if (null == prefab)
            {
                // The asset must be loadable from this Resources path; otherwise cell_prefab_ is
                // null and cell creation fails later.
                script.cell_prefab_ = Resources.Load("Prefabs/CharaMakeTribeCell");
            }
            else
            {
                script.cell_prefab_ = prefab;
            }

            return script;
        }

        #endregion

        #region -------- CpTableViewController の継承 --------

        /// <summary>
        /// TableViewの情報を更新する際に必要な、新規セル生成処理.
        /// </summary>
        protected override GameObject CreateCell()
        {
            // cell_prefab_ must be a GameObject asset, or the cast throws InvalidCastException.
            GameObject go = (GameObject)GameObject.Instantiate(cell_prefab_);
            CpTribeSliderViewCell script = go.GetComponent<CpTribeSliderViewCell>();
            if (null == script)
            {
                // Reached only when the prefab has no cell script of its own, so the parts are
                // wired from child names instead.
                script = CpTribeSliderViewCell.AddComponentTo(go,table_view_.ScrollCenterPosition);
            }

            // インスペクタから設定した座標が、動作中のTableViewの中心座標と異なる場合があり得るので、TableViewで取得した実際の値を設定し直す.
            script.SetCenterPosition((Vector3)table_view_.ScrollCenterPosition);

            // クリックのコールバック登録.
            script.OnTapCell += OnCellTaped;
            // Delegates run in subscription order, so the base OnCellTaped runs before
            // OnTapCellSE.
            script.OnTapCell += OnCellTapedSE;

            // ロングタップのコールバック登録.
            script.OnLongTapCell += OnCellLongTaped;
            return script.gameObject;
        }

        /// <summary>
        /// 事前生成しておくセルの数.
        /// その数値を超えるセルが必要になると、都度生成処理が走ります。(パフォーマンスの劣化に繋がるので推奨はしない)
        /// </summary>
        public override int GetReserveCacheCount()
        {
            // コンテンツのキャッシュ個数が初期化されていたら、そこに格納している値を返す.
            if (0 < contents_cache_count_)
            {
                // contents_cache_count_ is a base-class value; zero or negative falls through to
                // 16.
                return contents_cache_count_;
            }

            // 最大個数で計算した時の全体量にしておきます.
            return 16;
        }

        /// <summary>
        /// セルのサイズを返します。(上下スクロールなら横側の固定値を返す、左右スクロールなら縦側の固定値を返す)
        /// </summary>
        public override float CellSizeForRowAtIndexPath(int index)
        {
            // Every tribe row is 320 units, regardless of index.
            return 320.0f;
        }

        /// <summary>
        /// セルが描画範囲外に外れたことが確定した時に、呼ばれる処理.
        /// </summary>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // With kNumberOfIconsInLine at 1, number_of_section equals index, e.g. row 2 maps to
            // slot 2.
            int number_of_section = index * kNumberOfIconsInLine;

            int max_count = index_sort_list_.Count;
            if (max_count <= number_of_section) { return; }

            CpTribeSliderViewCell script = GetCellAtIndex(index) as CpTribeSliderViewCell;
            if (null == script) { return; }
        }

        /// <summary>
        /// セルの情報を返します.
        /// </summary>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            int number_of_section = index * kNumberOfIconsInLine;

            int max_count = index_sort_list_.Count;
            // Rows at or past the end of index_sort_list_ get no cell.
            if (max_count <= number_of_section) { return null; }
            CpTribeSliderViewCell script = GetCellAtIndex(index) as CpTribeSliderViewCell;
            if (null == script) { return null; }

            // キャッシュのセル情報内に、呼び出し時点での、セクションインデックス情報を格納しておきます.
            script.Index01 = index_sort_list_[number_of_section];

            // Index01 holds the sorted value, which indexes the tribe list; with index_sort_list_
            // [1, 0], row 0 shows entry 1. Each value must lie within list_palette_info_, or this
            // throws ArgumentOutOfRangeException.
            PaletteInfo palette_info = list_palette_info_[script.Index01];

            // There are no null checks here, so a cell without its color01 image or label01 text
            // throws a NullReferenceException.
            script.Color01.color = palette_info.color ;
            script.Text01.text = palette_info.text ;

            return script;
        }
        
        /// <summary>
        /// テーブル内のセルのタップを感知した際に、シーン側に伝播するイベント.
        /// </summary>
        protected void OnCellTapedSE(int index)
        {
            // Listeners receive the cell's Index01, the tribe entry's index rather than its row.
            if (OnTapCellSE != null)
            {
                OnTapCellSE(index);
            }
        }

        /// <summary>
        /// タッチした位置がスクロールかどうか判定する、ピクセルサイズを返す関数.
        /// </summary>
        protected override float GetDistanceToDetermineDragging() { return 3.0f; }
        #endregion

        #region -------- 内部処理 --------

        /// <summary>
        /// 起動直後処理.
        /// </summary>
        void Awake()
        {
            // AddComponent on an active object runs Awake immediately, so the list is ready when
            // AddComponentTo returns; on an inactive object it stays null until activation.
            if( list_palette_info_ == null )
            {
                list_palette_info_ = new List<PaletteInfo>();
            }
        }

        /// <summary>
        /// One item per row keeps row indices and item slots identical.
        /// </summary>
        static private readonly int kNumberOfIconsInLine = 1;             // 横一列に並べるアイテム数.
        #endregion

        //--------
        #region -------- プロパティ --------
        public List<PaletteInfo> ListPaletteInfo 
        {
            // Returns the live list with no setter and no copy; entries added by callers are read
            // the next time a cell is filled.
            get { return list_palette_info_; }
        }
        #endregion // プロパティ

        //--------
        #region -------- イベント --------

        /// <summary>
        /// セル押下のイベント.
        /// </summary>
        public event System.Action<int> OnTapCellSE;

        #endregion    // イベント

    }
}

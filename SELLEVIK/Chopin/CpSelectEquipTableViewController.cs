/*
 * Feeds equipment status records into a scrolling table of row cells rented from a cache.
 * SetRecord stores the list and builds an identity index list that sets the row count. It sets the
 * table up on the first non-empty call and only relayouts on later calls. CellForRowAtIndexPath
 * hands each row its statuses and flags, wires the row's events to this controller once and
 * refreshes the selection state; the controller then re-raises those events to its own
 * subscribers. SetSelectedIndex numbers SelectedList in order and pushes the single selection and
 * the limit flag to every cached row, and OnDestroy unhooks the rows and returns them to the
 * cacher.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    // 武器一覧TableView
    public class CpSelectEquipTableViewController : CpTableViewController
    {
        /// <summary> セルキー</summary>
        public static readonly string CellKey = "CpSelectEquipTableViewCell";

        /// <summary>
        /// When assigned, its height sets the table area in SetRecord and the object is then
        /// hidden.
        /// </summary>
        [SerializeField]
        private RectTransform fix_height_target;

        /// <summary>キャッシュしているObject</summary>
        private GameObjectCacher cacher_ = null;

        /// <summary>
        /// Each row carries this many statuses; at 1, row N shows only equipment_list_[N].
        /// </summary>
        private const int kNumberOfIconsInLine = 1;       // 1列に表示されるアイコンの数

        /// <summary> セルの高さ</summary>    
        [SerializeField]
        private float item_height_ = 100.0f;

        /// <summary>
        /// SetRecord replaces this list with 0..n-1, and its count is the table's row count.
        /// </summary>
        public List<int> IndexSortList
        {
            get { return index_sort_list_; }
            set { index_sort_list_ = value; }
        }

        /// <summary> 最大選択可能数</summary>
        private int max_select_ = 0;

        public bool isSelectable = false;    // 素材かどうかフラグ
        /// <summary>
        /// The order of this list becomes the selection number, because SetSelectedIndex writes
        /// each entry's position into its SelectedIndex.
        /// </summary>
        public List<CpEquipmentStatusInfo> SelectedList;        // 選択済みリスト
        /// <summary>
        /// When non-null, rows frame only this exact status object and skip numbering.
        /// </summary>
        public CpEquipmentStatusInfo SingleSelectedInfo = null;

        private List<int> index_sort_list_;

        /// <summary>スクロールレクトコンポーネント </summary>
        protected UnityEngine.UI.ScrollRect scroll_rect_script_ = null;

        /// <summary>表示情報</summary>
        private List<CpEquipmentStatusInfo> equipment_list_;

        /// <summary>実行済フラグ</summary>
        private bool setuped = false;

        /// <summary> タッチイベント  </summary>
        public event Action<CpSelectEquipColumn> OnTapCell;
        /// <summary> 長押しイベント  </summary>
        public event Action<CpSelectEquipColumn> OnLongTapCell;
        /// <summary>セルセットアップ</summary>
        public event Action<CpSelectEquipColumn> OnChangeSprite;

        /// <summary>
        /// Raised when a row hides a column's sprite; during Layout it comes just before
        /// OnChangeSprite.
        /// </summary>
        public event Action<CpSelectEquipColumn> OnHideSprite;

        public bool FavoriteGrayOut = false;                // お気に入りグレーフラグ
        public bool CanNotLimitbreakGrayOut = false;        // 限界突破不可能フラグ

        public bool CanNotEvolutionGrayOut = false;         // 進化不可グレーフラグ
        public bool CanNotCompositeGrayOut = false;            // 合成不可グレーフラグ
        public bool DisableAcMaterialGrayOut = false;       // 素材不可グレーフラグ


        /// <summary> データをセットする</summary>
        public void SetRecord(List<CpEquipmentStatusInfo> list, int max_select = 0, int default_view_type_index = 0)
        {
            current_view_type_index_ = default_view_type_index;
            max_select_ = max_select;

            if (fix_height_target != null)
            {
                // Takes the target's height before hiding it, so the table area matches the space
                // the target occupied.
                TableView.AreaHeight = fix_height_target.rect.height;
                fix_height_target.gameObject.SetActive(false);
            }

            // 初回で表示データが存在しない場合、スルーする
            if (!setuped && list.Count <= 0)
            {
                // A first call with an empty list returns before setup and leaves setuped false,
                // so a later call with data still performs the first-time setup.
                return;
            }

            // キャッシュセルがあれば全部消す
            if (list_cell_cache_ != null)
            {
                HideAllCell();
            }

            // 表示情報を代入
            equipment_list_ = list;

            // index sort
            if (IndexSortList != null) { IndexSortList.Clear(); }
            // Clear empties the previous list object in place, then a new identity order is built.
            // Example: 4 records give [0, 1, 2, 3].
            List<int> srt_list = new List<int>(equipment_list_.Count);
            for (int i = 0; i < list.Count; ++i) { srt_list.Add(i); }
            IndexSortList = srt_list;

            // Setupベースの処理
            if (!setuped)
            {
                setuped = true;
                // On the first call TableView.Setup runs, then the base Setup; later calls only
                // ReLayout the existing table.
                TableView.Setup();
                Setup();
            }
            else
            {
                TableView.ReLayout();
            }
        }

        /// <summary>What the rows show (the list's view switch: 0 ability, 1 status, 2 attribute).</summary>
        private int current_view_type_index_ = 0;

        public void SetViewTypeIndex(int index)
        {
            current_view_type_index_ = index;
        }

        /// <summary> UI マネージャから常に呼ばれている</summary>
        public void ReLayout()
        {
            SetSelectedIndex();
        }

        /// <summary> 選択順番を表示 UI_manage使用</summary>
        public void SetSelectedIndex()
        {
            bool is_max = false;
            // 選択番号を付与
            if (SelectedList != null)
            {
                // Example: three selected statuses get SelectedIndex 0, 1 and 2 in list order.
                for (int i = 0; i < SelectedList.Count; ++i)
                {
                    SelectedList[i].SelectedIndex = i;
                }
                // A max_select_ of 0 means no limit; with max_select_ 3 and three selections,
                // is_max becomes true.
                if (max_select_ > 0 && SelectedList.Count >= max_select_)
                {
                    is_max = true;
                }
            }

            if (list_cell_cache_ != null)
            {
                // Every cached row is refreshed, whether visible or not.
                foreach (CpTableViewController.CpCellManageInfo inf in list_cell_cache_)
                {
                    var cell = inf.CellScript as CpSelectEquipTableViewCell;
                    cell.SetSelectedIndex(SingleSelectedInfo, is_max);
                }
            }
        }

        /// <summary>キャッシュセルを生成する </summary>
        protected override void CreateCacheCell()
        {
            // The cache size comes from the base class's visible-count and reserve calculations,
            // and all of those rows are created here in one pass.
            visibility_contents_count_ = GetVisibilityContentsCount(false);
            contents_cache_count_ = GetReserveCacheCount();

            for (int i = 0; i < contents_cache_count_; ++i)
            {
                GameObject cell = CreateCell();
                list_cell_cache_.Add(new CpTableViewController.CpCellManageInfo(cell));
            }
        }


        /// <summary>キャッシュセルを新規に生成する</summary>
        protected override GameObject CreateCell()
        {
            if (cacher_ == null)
            {
                // The cacher instance is fetched on first use and kept for OnDestroy.
                cacher_ = GameObjectCacher.GetInstance();
            }
            GameObject cell_object = cacher_.RentFromCache(CellKey);
            // AddComponentTo attaches or reuses the row script and runs its SetUp, giving each
            // column an icon and its long-tap callback.
            CpSelectEquipTableViewCell cell_script = CpSelectEquipTableViewCell.AddComponentTo(cell_object);

            return cell_script.gameObject;
        }


        /// <summary>(cell)indexPathの場所のセルの高さを返す</summary>
        public override float CellSizeForRowAtIndexPath(int index)
        {
            // All rows share the serialized height, and the index is not used.
            return item_height_;
        }

        /// <summary>(section)section中のrowの数を求める</summary>
        public override int NumberOfRowsInSection()
        {
            // There are no rows before the first SetRecord.
            if (index_sort_list_ == null) { return 0; }
            return index_sort_list_.Count;
        }

        /// <summary> (cell)indexpathのセルが見えなくなったときに呼ばれる </summary>
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            // Indexes past the record count are ignored.
            if (IndexSortList.Count <= index) { return; }
            CpSelectEquipTableViewCell cellViewScript = GetCellAtIndex(index) as CpSelectEquipTableViewCell;
            if (null == cellViewScript) { return; }
            // Hide raises OnHideSprite for every column of the row that left view.
            cellViewScript.Hide();

        }

        /// <summary>(cell)指定したindexpathのcellを返す/// </summary>
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            if (IndexSortList.Count <= index) { return null; }
            CpSelectEquipTableViewCell cellViewScript = GetCellAtIndex(index) as CpSelectEquipTableViewCell;
            if (null == cellViewScript) { return null; }

            cellViewScript.isSelectable = this.isSelectable;

            var data_list = new List<CpEquipmentStatusInfo>();

            // The loop covers kNumberOfIconsInLine positions starting at index *
            // kNumberOfIconsInLine. Example: row 3 with one icon per line reads position 3 only,
            // and positions past the list end are skipped.
            for (int i = index * kNumberOfIconsInLine; i <= index * kNumberOfIconsInLine + (kNumberOfIconsInLine - 1); ++i)
            {
                if (equipment_list_.Count > i)
                {
                    data_list.Add(equipment_list_[i]);
                }
            }

            // Data and flags are reassigned on every call, not only when the row is first wired.
            cellViewScript.EquipmentStatusInfoList = data_list;
            cellViewScript.FavoriteGrayOut = FavoriteGrayOut;
            cellViewScript.CanNotLimitbreakGrayOut = CanNotLimitbreakGrayOut;
            cellViewScript.CellIndex = index;

            if (cellViewScript.IsInitialized == false)
            {
                // IsInitialized limits wiring to the first time a row is served. Removing before
                // adding also keeps the tap, long-tap and change handlers from being attached
                // twice, and OnDestroy clears the flag.
                cellViewScript.OnTapCell -= OnCellTaped;
                cellViewScript.OnLongTapCell -= OnCellLongTaped;
                cellViewScript.OnChangeSprite -= OnCellChangeSprite;

                cellViewScript.OnTapCell += OnCellTaped;
                cellViewScript.OnLongTapCell += OnCellLongTaped;
                cellViewScript.OnChangeSprite += OnCellChangeSprite;
                cellViewScript.OnHideSprite += OnCellHideSprite;
                cellViewScript.IsInitialized = true;
            }
            // セルセット時に選択フラグ設定
            SetSelectedIndex();
            return cellViewScript;
        }

        void OnCellTaped(CpSelectEquipColumn info)
        {
            // While is_scrolled_ is set, the tap is swallowed. The flag is reset either way, so
            // only one tap is dropped each time it is set.
            if (!is_scrolled_)
            {
                OnTapCell?.Invoke(info);
            }
            is_scrolled_ = false;
        }
        void OnCellLongTaped(CpSelectEquipColumn info)
        {
            // Long taps are forwarded even after scrolling, and they also reset is_scrolled_.
            OnLongTapCell?.Invoke(info);
            is_scrolled_ = false;
        }
        void OnCellChangeSprite(CpSelectEquipColumn info)
        {
            OnChangeSprite?.Invoke(info);
        }
        void OnCellHideSprite(CpSelectEquipColumn info)
        {
            OnHideSprite?.Invoke(info);
        }

        void OnDestroy()
        {
            // Unhooks every cached row and clears IsInitialized, so a row rented again later is
            // wired afresh.
            if (list_cell_cache_ != null)
            {
                foreach (var cell_info in list_cell_cache_)
                {
                    if (cell_info != null && cell_info.CellScript != null)
                    {
                        var cell = cell_info.CellScript as CpSelectEquipTableViewCell;
                        cell.OnTapCell -= OnCellTaped;
                        cell.OnLongTapCell -= OnCellLongTaped;
                        cell.OnChangeSprite -= OnCellChangeSprite;
                        cell.OnHideSprite -= OnCellHideSprite;
                        cell.IsInitialized = false;
                    }
                }
            }

            if (cacher_ != null)
            {
                // ReturnToCache receives only the key, once for the whole controller.
                cacher_.ReturnToCache(CellKey);
            }
        }
    }
}

/*
 * Popup that lists items of one asset category in a scrollable grid. Awake builds a
 * category-to-label map and tags the three tab toggles with their categories. SetUp stores the
 * item container, and the Build coroutine, which must run after it, syncs the tabs, builds a
 * sorted MaterialInfo list, and places pooled cells one per frame before showing or hiding the
 * empty-list text. Tab, cell, help and close actions only raise events; a tab change does not
 * rebuild the grid by itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

namespace SELLEVIK.Chopin
{
    public class CpMateriaWindow : CpApplicationPopupUIBase
    {
        #region Public Event Actions
        /// <summary> 閉じる時のイベント </summary>
        public event Action OnClickCloseEvent;
        /// <summary> アイテムアイコン押下時のイベント </summary>
        public event Action<MaterialInfo> OnClickIconEvent;
        /// <summary> 情報ボタン押下時のイベント </summary>
        public event Action OnClickHelpEvent;
        /// <summary> カテゴリタブトグル変更時のイベント </summary>
        public event Action<EnumDefine.ASSET_CATEGORY> OnChangeToggleEvent;
        public EnumDefine.ASSET_CATEGORY CurrentItemType { get; private set; }
        #endregion

        #region Base Functions

        private void Awake()
        {
            // Entry order matters: toggle i receives the i-th entry as the dictionary enumerates
            // it.
            item_category_dic_ = new Dictionary<EnumDefine.ASSET_CATEGORY, string>()
            {
                { EnumDefine.ASSET_CATEGORY.MATERIA, TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_MATERIA) },
                { EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE, TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_MATERIA_EXCHANGE) },
                { EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK, TextTablePeer.GetText(TextTablePeer.KEY.ASSET_NAME_FAITH_LIMITBREAK) },
            };

            // コンポーネントのセットアップ
            ui_.Bind(transform);
            ui_.item_type_toggles.Add(ui_.item_type_toggle_1);
            ui_.item_type_toggles.Add(ui_.item_type_toggle_2);
            ui_.item_type_toggles.Add(ui_.item_type_toggle_3);

            // Only as many toggles as there are both toggles and categories get set up; with three
            // of each, all three are labelled.
            var toggle_count = Math.Min(ui_.item_type_toggles.Count, item_category_dic_.Count);
            for (int i = 0; i < toggle_count; ++i)
            {
                var toggle = ui_.item_type_toggles[i];
                var toggle_data = item_category_dic_.ElementAt(i);
                // The label text is written through the callback the helper invokes with the found
                // Text.
                toggle.TryGetComponentInChildren<Text>((toggle_label) =>
                {
                    toggle_label.text = toggle_data.Value;
                });
                // Data holds the category, which BuildBegin and OnValueChanged cast back to
                // ASSET_CATEGORY.
                toggle.Data = toggle_data.Key;
            }
        }

        public override void Open()
        {
            // Scrolling stays off while the open animation plays and is switched back on in
            // CompleteOpenAnimation.
            ui_.scrollrect.enabled = false;
            base.Open();
        }

        public override void CompleteOpenAnimation()
        {
            ui_.scrollrect.enabled = true;
            base.CompleteOpenAnimation();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Returns the pooled cell at index, or creates one at the origin without a parent. Build
        /// requests indexes upward from 0, so each new cell is appended at the index it was asked
        /// for.
        /// </summary>
        private CpMateriaCell GetCell(int index)
        {
            if (cell_list_.Count > index)
            {
                return cell_list_[index];
            }
            else
            {
                var obj = Instantiate(cell_prefab_, new Vector3(0, 0, 0), Quaternion.identity);
                var _cell = obj.GetComponent<CpMateriaCell>();
                cell_list_.Add(_cell);
                return _cell;
            }
        }
        /// <summary> セットアップ処理 </summary>
        public void SetUp(ItemContainer item_container)
        {
            // Build reads item_container_ when it creates the list, so this must be called before
            // Build.
            item_container_ = item_container;
        }

        private void BuildBegin(EnumDefine.ASSET_CATEGORY asset_category)
        {
            is_no_item_ = false;
            CurrentItemType = asset_category;
            // Listeners are cleared before isOn is set, so selecting the tab in code does not fire
            // OnChangeToggleEvent. A toggle already reconnected that the group switches off only
            // reports false, which OnValueChanged ignores.
            ui_.item_type_toggles.ForEach(toggle => toggle.onValueChanged.RemoveAllListeners());
            ui_.item_type_toggles.ForEach(toggle =>
            {
                toggle.isOn = CurrentItemType == (EnumDefine.ASSET_CATEGORY)toggle.Data;
                toggle.onValueChanged.AddListener(OnValueChanged);
            });
            // Hidden during the build; BuildEnd decides whether it is shown.
            ui_.no_item_text.gameObject.SetActive(false);
        }

        private void BuildEnd(EnumDefine.ASSET_CATEGORY asset_category)
        {
            ui_.help_btn.onClick.RemoveAllListeners();
            ui_.help_btn.onClick.AddListener(OnClickHelp);
            // The message is formatted with the category's tab label. asset_category must be a key
            // of item_category_dic_, or the indexer throws KeyNotFoundException.
            ui_.no_item_text.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.ITEM_LIST_NO_ITEM), item_category_dic_[asset_category]);
            ui_.no_item_text.gameObject.SetActive(is_no_item_);
        }

        public IEnumerator Build(EnumDefine.ASSET_CATEGORY asset_category)
        {
            BuildBegin(asset_category);

            // Scrolls to the top and resets the content offset so a rebuilt list starts from its
            // first row.
            ui_.scrollrect.verticalNormalizedPosition = 1f;
            var pos = ui_.scrollrect_content.anchoredPosition;
            pos.y = 0; ui_.scrollrect_content.anchoredPosition = pos;
            // Every pooled cell is hidden; the loop reactivates only as many as the new list
            // needs.
            cell_list_.ForEach(cell => cell.gameObject.SetActive(false));

            // GetCell(0) guarantees one cell exists to measure, even for an empty list; its size
            // is used for every cell.
            var material_cell_original = GetCell(0).GetComponent<RectTransform>();
            // Columns are the viewport width divided by the cell width, truncated: 600 / 180 =
            // 3.33 gives 3.
            var column_max = (int)(ui_.scrollrect.GetComponent<RectTransform>().sizeDelta.x / material_cell_original.sizeDelta.x);
            material_info_list_ = CreateMaterialInfoList(asset_category,item_container_);
            float total_h = 0;

            for (int i = 0; i < material_info_list_.Count; i++)
            {
                var materia_info = material_info_list_[i];
                var material_cell = GetCell(i);
                // With 3 columns, index 4 lands in column 1 of row 1.
                int cell_x = i % column_max;
                int cell_y = i / column_max;

                var material_cell_rt = material_cell.gameObject.GetComponent<RectTransform>();
                material_cell_rt.SetParent(ui_.scrollrect_content, false);
                // Each step is the cell size plus kCellSpacing. For a 180 by 200 cell, column 1 of
                // row 1 sits at (186, -206).
                material_cell_rt.anchoredPosition = new Vector2((material_cell_original.sizeDelta.x + kCellSpacing.x) * cell_x, -(material_cell_original.sizeDelta.y + kCellSpacing.y) * cell_y);
                material_cell.gameObject.SetActive(true);

                // Bottom edge of the current cell: for row 1 that is 206 + 200 = 406. Cells come
                // in row order, so the last value belongs to the lowest row.
                total_h = -1 * material_cell_rt.anchoredPosition.y + material_cell_rt.sizeDelta.y;

                // Removing before adding keeps a reused cell at a single subscription.
                material_cell.OnClickButton -= OnClick_Cell;
                material_cell.OnClickButton += OnClick_Cell;
                material_cell.SetUp(materia_info);

                var size = ui_.scrollrect_content.sizeDelta;
                // Content height grows with each cell, plus a 10-unit margin, so the visible part
                // scrolls while later cells are still being added.
                size.y = total_h + 10;
                ui_.scrollrect_content.sizeDelta = size;

                // Spreads cell setup over frames, one cell per frame.
                yield return new WaitForEndOfFrame();
            }
            {
                // Sizing is repeated after the loop; for an empty list total_h stays 0, so the
                // content height becomes 10.
                var size = ui_.scrollrect_content.sizeDelta;
                size.y = total_h + 10;
                ui_.scrollrect_content.sizeDelta = size;
            }

            // An empty list turns on the no-item text in BuildEnd.
            is_no_item_ = (material_info_list_.Count <= 0);
            BuildEnd(asset_category);

            yield return null;
        }
        private List<MaterialInfo> CreateMaterialInfoList( EnumDefine.ASSET_CATEGORY asset_category, ItemContainer item_container)
        {
            List<MaterialInfo> tmp_list = new List<MaterialInfo>();
            // For MATERIA, every material table row appears, held or not. When the container's
            // entry is not valid, it is given the material id and category while keeping its
            // existing count. The sort weight comes from the table.
            if (asset_category == EnumDefine.ASSET_CATEGORY.MATERIA)
            {
                tmp_list = MaterialTablePeer.GetTable().GetAllData.Select((data) =>
                {
                    var item_status_info = item_container.GetItem(data.MaterialId, asset_category);
                    if (!item_status_info.IsValid())
                    {
                        item_status_info.SetInfo(data.MaterialId, item_status_info.Count, asset_category);
                    }
                    return new MaterialInfo(item_status_info, data.Name, data.ThumbPath, data.SortWeight);
                }).ToList<MaterialInfo>();
            }
            else
            {
                // For other categories, only items the container returns are listed, and the names
                // and thumbnails come from that category's table. The three-argument constructor
                // makes the item id the sort weight.
                var list = item_container.GetItems(asset_category);
                tmp_list = list.Select((item_status_info) =>
                {
                    MaterialInfo materia_info = null;
                    if (asset_category == EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE)
                    {
                        var data = ItemExchangeMaterialTablePeer.GetByPk(item_status_info.ItemId);
                        materia_info = new MaterialInfo(item_status_info, data.Name, data.ThumbPath);
                    }
                    else if (asset_category == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
                    {
                        var data = FaithLimitbreakTablePeer.GetData(item_status_info.ItemId);
                        materia_info = new MaterialInfo(item_status_info, data.Name, data.ThumbPath);
                    }
                    // A category with no lookup branch yields a default MaterialInfo with empty
                    // strings and zero id and weight.
                    return materia_info != null ? materia_info : new MaterialInfo();
                }).ToList<MaterialInfo>();
            }

            // Sorts by higher SortWeight first, then lower MaterialId. Weights 5 and 3 give 3 - 5
            // = -2, so 5 comes first; equal weights with ids 7 and 2 give 5, so 2 comes first.
            tmp_list.Sort((a, b) =>
            {
                var a_b = b.SortWeight - a.SortWeight;
                if (a_b == 0)
                {
                    return a.MaterialId - b.MaterialId;
                }
                else
                {
                    return a_b;
                }
            });
            return tmp_list;
        }

        /// <summary>
        /// Only raises OnClickCloseEvent; the window is not closed here.
        /// </summary>
        public void OnClose()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent.Invoke();
            }
        }
        #endregion

        #region Private Functions
        void OnValueChanged(bool active)
        {
            if (active)
            {
                // The category is read from the group's first active toggle, not from the toggle
                // that sent the change.
                var activate_toggle = ui_.item_type_toggle_group.ActiveToggles().FirstOrDefault();
                if (OnChangeToggleEvent != null)
                {
                    OnChangeToggleEvent.Invoke((EnumDefine.ASSET_CATEGORY)(activate_toggle as ExtendToggle).Data);
                }
            }
        }
        void OnClickHelp()
        {
            if (OnClickHelpEvent != null)
            {
                OnClickHelpEvent.Invoke();
            }
        }
        void OnClick_Cell(MaterialInfo material_info)
        {
            if (OnClickIconEvent != null)
            {
                OnClickIconEvent.Invoke(material_info);
            }
        }
        #endregion
        #region PRIVATE VARIABLE
        private readonly UiComponents ui_ = new UiComponents();
        #endregion
        #region UI COMPONENT CLASS
        // UI用コンポーネントクラス.
        private class UiComponents : ITransformToClassBinder
        {
            public RectTransform scrollrect_content;
            public ScrollRect scrollrect;
            public Button help_btn;
            public ToggleGroup item_type_toggle_group;
            public ExtendToggle item_type_toggle_1;
            public ExtendToggle item_type_toggle_2;
            public ExtendToggle item_type_toggle_3;
            public Text no_item_text;
            /// <summary>
            /// Filled in Awake from the three toggle fields, in that order.
            /// </summary>
            public List<ExtendToggle> item_type_toggles = new List<ExtendToggle>();
        }
        #endregion


        #region Unity(Inspector) SERIALIZED
        [Tooltip("cell_prefab_")]
        [SerializeField]
        private GameObject cell_prefab_;
        #endregion

        #region Member Variables
        private Dictionary<EnumDefine.ASSET_CATEGORY, string> item_category_dic_ = new Dictionary<EnumDefine.ASSET_CATEGORY, string>();
        private ItemContainer item_container_;
        private bool is_no_item_;
        private List<MaterialInfo> material_info_list_ = new List<MaterialInfo>();
        /// <summary>
        /// Pool of created cells; Build never removes any, and list position equals the grid index
        /// it fills.
        /// </summary>
        private List<CpMateriaCell> cell_list_ = new List<CpMateriaCell>();
        /// <summary>
        /// Gap of 6 units between columns and between rows.
        /// </summary>
        private readonly Vector2 kCellSpacing = new Vector2(6f, 6f);
        #endregion


        /// <summary>
        /// Display data for one list entry. The id, category and count are read from the
        /// ItemStatusInfo when constructed, and a reference to that info is kept.
        /// </summary>
        public class MaterialInfo
        {
            /// <summary>
            /// Empty entry: blank strings, a new ItemStatusInfo, zero id, zero SortWeight and the
            /// default category.
            /// </summary>
            public MaterialInfo()
            {
                ThumbPath = string.Empty;
                MaterialName = string.Empty;
                ItemStatusInfo = new ItemStatusInfo();
            }
            /// <summary>
            /// Uses the item id as the sort weight, so with the descending sort higher ids are
            /// listed first.
            /// </summary>
            public MaterialInfo(ItemStatusInfo item_status_info, string name, string path )
                :this(item_status_info, name, path, item_status_info.ItemId)
            {
            }
            public MaterialInfo(ItemStatusInfo item_status_info, string name, string path, int sort_weight)
            {
                ItemStatusInfo = item_status_info;
                MaterialId = ItemStatusInfo.ItemId;
                MaterialName = name;
                ThumbPath = path;
                AssetCategory = ItemStatusInfo.AssetCategory;
                PossessionCount = ItemStatusInfo.Count;

                SortWeight = sort_weight;
            }

            public int MaterialId { get; private set; }
            public string ThumbPath { get; private set; }
            public string MaterialName { get; private set; }
            public EnumDefine.ASSET_CATEGORY AssetCategory { get; private set; }
            public long  PossessionCount { get; private set; }
            public int SortWeight { get; private set; }
            public ItemStatusInfo ItemStatusInfo
            {
                get;private set;
            }
        }
    }
}

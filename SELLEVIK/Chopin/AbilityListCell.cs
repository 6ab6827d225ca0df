/*
 * Implements one recycled list cell for an owned ability. Awake binds the named child objects
 * through the nested Component binder and wires tap and long-press to callbacks that are assigned
 * later from outside. ChangeShowType picks layout A (level frame and experience gauge) or layout B
 * (equipped job icons). Call it before SetupParamater, because SetupParamater reads cell_type_ to
 * decide which of those widgets to fill. SetupParamater resets the per-row selection state because
 * a recycled cell may still show the previous row's state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
    public class AbilityListCell : CpScrollRectRecycleCellBase {
        private CpItemIcon item_icon_;
        private ExperienceGage experience_gage_;
        private EquippedJobIconList job_icon_list_;
        private Button button_;
        private CpApplicationUIBase.LongPressHandler longtap_handler_;

        /// <summary>
        /// The tap callbacks stay empty until OnTapCell and OnLongTapCell assign them.
        /// </summary>
        private Action<CpScrollRectRecycleCellBase> on_tap_cell;
        private Action<CpScrollRectRecycleCellBase> on_longtap_cell;

        private AbilityInfo ability_info_;

        /// <summary>
        /// Starts as TYPE_A (value 0) until ChangeShowType is called.
        /// </summary>
        private CELL_TYPE cell_type_;

        /// <summary>
        /// Holds the child references, which Bind fills in Awake; every display method reads them
        /// from here.
        /// </summary>
        private readonly Component component_ = new Component();

        public CpItemIcon ItemIcon {
            get { return item_icon_; }
        }

        private void Awake() {
            component_.Bind(transform);

            // The Find paths are fixed. If the prefab lacks one of them, Find returns null and
            // GetComponent throws here.
            item_icon_ = transform.Find("ItemIconRoot/ItemIcon").GetComponent<CpItemIcon>();
            experience_gage_ = transform.Find("alc_type_1/ExperienceGage").GetComponent<ExperienceGage>();
            job_icon_list_ = transform.Find("alc_type_2/alc_eqjob").GetComponent<EquippedJobIconList>();
            button_ = GetComponent<Button>();

            // Existing listeners are cleared first so that only this cell's handler runs on click.
            button_.onClick.RemoveAllListeners();
            // The lambda reads on_tap_cell when the click happens, so a callback assigned after
            // Awake still takes effect.
            button_.onClick.AddListener(() => {
                if (on_tap_cell != null) {
                    on_tap_cell(this);
                }
            });

            // Adds a new long-press component at runtime. The handler passes this cell, not the
            // pressed GameObject, to the long-tap callback.
            longtap_handler_ = this.gameObject.AddComponent<CpApplicationUIBase.LongPressHandler>();
            longtap_handler_.SetUp((GameObject game) => {
                on_longtap_cell(this);
            }, CpDefine.LongTapThreshold);
        }
        public void SetupParamater(AbilityInfo info, bool equipped) {
            // Level at or above MaxLevel counts as maxed. For example, 10 of 10 shows the MAX mark
            // and the Max level color.
            bool is_max = info.Level >= info.MaxLevel;
            component_.lc_name_tx_var.text = info.AbilityData.Name;
            component_.lc_lv_tx1_var.text = string.Format("{0}", info.Level);

            component_.tximg_max_var.gameObject.SetActive(is_max);
            if (is_max) {
                component_.lc_lv_tx1_var.SetColor(EnumDefine.TEXT_COLOR_TYPE.Max);
            } else {
                component_.lc_lv_tx1_var.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            }

            // These visibility flags are reset on every setup so that a reused cell does not keep
            // the previous row's selection.
            component_.lc_icon_jem_var.gameObject.SetActive(true);
            component_.lc_selected.gameObject.SetActive(false);
            component_.alc_exp_tx_1_var.gameObject.SetActive(true);
            component_.lc_selected_num_tx_var.gameObject.SetActive(false);

            // 経験値
            component_.alc_exp_tx_1_var.text = string.Format("{0}", info.Exp);

            // 装備アイコン表示
            component_.lc_badge_var.gameObject.SetActive(equipped);

            // For a maxed ability the gauge is set from total Exp against MaxLevelExp. Otherwise
            // it shows progress within the current level (ExpOnLevel of LevelupExpOnLevel).
            if (cell_type_ == CELL_TYPE.TYPE_A) {
                experience_gage_.gameObject.SetActive(true);
                if (!is_max) {
                    experience_gage_.SetUp(info.ExpOnLevel, info.LevelupExpOnLevel);
                } else {
                    experience_gage_.SetUpMaxLevel(info.Exp, info.MaxLevelExp);
                }
            }

            if (cell_type_ == CELL_TYPE.TYPE_B) {
                job_icon_list_.SetUp(info);
            }
        }

        /// <summary>
        /// Stores the type before switching layouts so that later SetupParamater calls fill the
        /// matching widgets. Any other type value changes nothing visible.
        /// </summary>
        public void ChangeShowType(CELL_TYPE type) {
            cell_type_ = type;

            switch (type) {
                case CELL_TYPE.TYPE_A:
                    ShowTypeA();
                    break;
                case CELL_TYPE.TYPE_B:
                    ShowTypeB();
                    break;

                default:
                    break;
            }
        }

        private void ShowTypeA() {
            component_.lc_lv_var.gameObject.SetActive(true);
            component_.alc_type_1.gameObject.SetActive(true);
            component_.alc_type_2.gameObject.SetActive(false);
        }

        /// <summary>
        /// ShowTypeB hides the badge, but a later SetupParamater sets it again from equipped. Its
        /// visibility therefore depends on call order.
        /// </summary>
        private void ShowTypeB() {
            component_.lc_lv_var.gameObject.SetActive(false);
            component_.alc_type_1.gameObject.SetActive(false);
            component_.alc_type_2.gameObject.SetActive(true);
            component_.lc_badge_var.gameObject.SetActive(false);
            // Hides the parent of alc_gacha_tx_var rather than the text itself, so any siblings
            // under that parent are hidden too.
            component_.alc_gacha_tx_var.transform.parent.gameObject.SetActive(false);
        }

        public void SetItemImage(EnumDefine.ASSET_CATEGORY type, string image_path) {
            item_icon_.SetItemImage(type, image_path, null);
        }

        public void SetItemImage(EnumDefine.ASSET_CATEGORY type, int asset_id) {
            item_icon_.SetItemImage(type, asset_id, null);
        }

        /// <summary>
        /// The icon receives a zero-based index, so num 1 selects index 0.
        /// </summary>
        public void SetSelect(bool window_flg, int num) {
            component_.lc_selected.gameObject.SetActive(window_flg);
            item_icon_.SelectNumIcon(num - 1);
        }

        /// <summary>
        /// Holds references filled by component_.Bind in Awake. The field names match the child
        /// object names.
        /// </summary>
        public class Component : ITransformToClassBinder {
            // アビリティ名
            public Text lc_name_tx_var;
            // アビリティレベル
            public Text lc_lv_tx1_var;
            // 四角い枠
            public Transform lc_lv_var;
            // MAX表示
            public Transform tximg_max_var;
            // アイコン装備アイコン
            public Transform lc_icon_jem_var;
            // 選択表示
            public Transform lc_selected;
            // 各テキスト表示切り替え用親
            public Transform alc_type_1;
            public Transform alc_type_2;
            // 経験値
            public Text alc_exp_tx_1_var;
            // ER
            public Text alc_gacha_tx_var;
            // チェックマーク
            public Transform lc_badge_var;
            // 選択番号
            public Text lc_selected_num_tx_var;
        }

        /// <summary>
        /// Write-only: the cell calls these actions but exposes no getter.
        /// </summary>
        public Action<CpScrollRectRecycleCellBase> OnTapCell {
            set { on_tap_cell = value; }
        }
        public Action<CpScrollRectRecycleCellBase> OnLongTapCell {
            set { on_longtap_cell = value; }
        }

        public enum CELL_TYPE {
            TYPE_A,
            TYPE_B,
        }
    }
}

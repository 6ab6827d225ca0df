/*
 * Shows a before-and-after comparison of one piece of equipment inside a flick-selector panel:
 * level, two experience gauges, nine stats and six resistances, each with an up or down marker and
 * a colour. Setup receives the equipment after the change and before it, stores both, creates the
 * item icon the first time it runs, hides the per-stat markers and then, only when the after value
 * is non-null, fills every text and sizes the gauges. It then runs the base Setup and rewires the
 * two arrow buttons. A long press on the icon raises OnLongTapEquipIconEvent. The arrow buttons
 * raise OnChangePanelEvent and then move the selector index by one. The gauge maths depends on
 * exp_gauge_max_width, which is captured once and shared by both gauges.
 */
namespace SELLEVIK.Chopin {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 装備強化ビュー
    /// </summary>
    public class EquipmentStrengtheningStatusView : CpFlickSelector {
        /// <summary>
        /// Colour used when a value did not change, both for the next-level text and for each stat
        /// text in SetTextColor.
        /// </summary>
        [Header( "■■■■■■ ここからCpBlacksmithStatusView ■■■■■■" )]
        [Tooltip( "表示する値がある時の文字色" )]
        [SerializeField]
        private Color active_text_color_ = Color.white;
        /// <summary>
        /// Colour applied when the after value is greater than the before value, for the next-level
        /// text and for stat texts.
        /// </summary>
        [Tooltip( "数値上昇色" )]
        [SerializeField]
        private Color up_text_color = Color.white;
        /// <summary>
        /// Colour applied when the after value is smaller than the before value, for the next-level
        /// text and for stat texts.
        /// </summary>
        [Tooltip( "数値低下色" )]
        [SerializeField]
        private Color down_text_color = Color.white;

        /// <summary>
        /// Setup removes this button's runtime onClick listeners and then adds OnClickPrev, so any
        /// listener added from other code is dropped on every Setup.
        /// </summary>
        [Tooltip( "Backボタン" )]
        [SerializeField]
        private UnityEngine.UI.Button arrow_l_var = default;

        /// <summary>
        /// Handled like the Back button, except that the listener added is OnClickNext.
        /// </summary>
        [Tooltip( "Nextボタン" )]
        [SerializeField]
        private UnityEngine.UI.Button arrow_r_var = default;

        /// <summary>
        /// Template that is cloned once into item_icon_area_var. Later updates go to the clone held
        /// in item_icon_, not to this template.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private CpItemIcon item_icon_base_ = default;

        /// <summary>
        /// Parent for the cloned icon. Because the clone is parented with worldPositionStays false,
        /// it keeps its local layout values relative to this area.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject item_icon_area_var = default;

        /// <summary>
        /// Shows the level before the change.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text txt_lv_current_var = default;

        /// <summary>
        /// Shows the level after the change. Its colour follows the level comparison in Setup.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text txt_lv_next_var = default;

        /// <summary>
        /// Shows the experience still needed for the next level after the change, or "-" when that
        /// equipment is at maximum level.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text txt_next_var = default;

        /// <summary>
        /// Shown only when the level after the change is higher. Setup toggles its GameObject, not
        /// the Image component.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Image arrow_up_var = default;

        /// <summary>
        /// Shown only when the level after the change is lower.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Image arrow_down_var = default;

        /// <summary>
        /// Front gauge, sized from the values after the change. Its width at the first Setup
        /// becomes the 100% width for both gauges.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Mask exp_gage_var = default;

        /// <summary>
        /// Back gauge, sized from the values before the change. A level-max before value fills it
        /// completely.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Mask current_exp_gage_var = default;

        /// <summary>
        /// Stat texts show only the after value. The before value affects only the colour and the
        /// marker.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_hp_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_agi_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_hit_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_str_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_vit_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_dodge_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_int_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_mnd_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text equipment_cri_var = default;

        /// <summary>
        /// Resistance texts work like the stat texts above: they show the after value and are
        /// coloured by comparison with the before value.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text attr_fire_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text attr_wind_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text attr_thunder_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text attr_ice_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text attr_light_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private UnityEngine.UI.Text attr_dark_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject equipment_level_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject equipmentlevel_down_var = default;

        /// <summary>
        /// Each stat and resistance has a down and an up object. Setup hides all of them, and
        /// SetTextColor then shows at most one of each pair.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject hp_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject hp_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject agi_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject agi_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject hit_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject hit_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject str_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject str_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject vit_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject vit_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject dodge_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject dodge_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject int_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject int_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject mnd_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject mnd_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject cri_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject cri_up_var = default;

        /// <summary>
        /// Resistance marker pairs follow the same hide-then-show-one rule as the stat pairs.
        /// </summary>
        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_fire_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_fire_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_wind_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_wind_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_thunder_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_thunder_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_ice_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_ice_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_light_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_light_up_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_dark_down_var = default;

        [Tooltip( "TIPS_STRING" )]
        [SerializeField]
        private GameObject attr_dark_up_var = default;

        /// <summary>
        /// Stays 0 until the first Setup reads the front gauge's width. Because it is a float, the
        /// gauge width formulas are evaluated in floating point.
        /// </summary>
        private float exp_gauge_max_width;
        /// <summary>
        /// Equipment after the change. When it is null, Setup leaves the texts and gauges as they
        /// were and only hides the per-stat markers.
        /// </summary>
        private CpEquipmentStatusInfo equip_;
        /// <summary>
        /// Equipment before the change. The per-stat comparisons read this field, while the level
        /// and gauge code reads the Setup parameter holding the same reference.
        /// </summary>
        private CpEquipmentStatusInfo before_equip_;
        /// <summary>
        /// Null until the first Setup. This null check makes creating the icon and attaching the
        /// long-press handler happen only once.
        /// </summary>
        private CpItemIcon item_icon_;
        /// <summary>
        /// Long-press handler on the icon clone. It is created together with the clone and is not
        /// replaced later.
        /// </summary>
        private CpApplicationUIBase.LongPressHandler long_tap_;

        /// <summary>
        /// 詳細ボタン押下時のイベン.
        /// </summary>
        public event System.Action<CpEquipmentStatusInfo> OnLongTapEquipIconEvent;

        /// <summary>
        /// 装備パネルを切り替えた時のイベント.
        /// </summary>
        public event System.Action OnChangePanelEvent;


        /// <summary>
        /// 初期化処理.
        /// </summary>
        private void Start() {
        }

        /// <summary>
        /// 項目初期化処理.
        /// </summary>
        public void Setup(CpEquipmentStatusInfo equip, CpEquipmentStatusInfo before_equip) {
            // The full gauge width is recorded once, from the first layout, and is used later as
            // the 100% width.
            if (this.exp_gauge_max_width == 0)
                this.exp_gauge_max_width = this.exp_gage_var.GetComponent<RectTransform>().sizeDelta.x;

            // Stored so that OnClickLongTap and OnClickDetailBtn can later pass the same instance
            // to subscribers.
            this.equip_ = equip;
            this.before_equip_ = before_equip;

            // アイコン設定
            if (this.item_icon_ == null) {
                // Clones the template, so changes made to the icon later never touch
                // item_icon_base_.
                this.item_icon_ = GameObject.Instantiate(this.item_icon_base_);
                // Passing false keeps the clone's local position and scale relative to the area
                // instead of preserving its world placement.
                this.item_icon_.RectTransform.SetParent(this.item_icon_area_var.transform, false);

                // The handler goes on the clone's GameObject, so a press on the icon itself starts
                // the long-press timing.
                this.long_tap_ = this.item_icon_.gameObject.AddComponent<CpApplicationUIBase.LongPressHandler>();
                // A hold of 0.5 seconds on the icon triggers OnClickLongTap.
                this.long_tap_.SetUp(this.OnClickLongTap, 0.5f);
            }

            // 全ての矢印非表示
            this.equipment_level_up_var.SetActive(false);
            // The per-stat markers are hidden first because SetTextColor runs only when equip_ is
            // set. Without this, a null equip_ or a repeated Setup would leave the previous
            // comparison's markers visible. The level arrows arrow_up_var and arrow_down_var are
            // set separately below.
            this.equipmentlevel_down_var.SetActive(false);
            this.hp_down_var.SetActive(false);
            this.hp_up_var.SetActive(false);
            this.agi_down_var.SetActive(false);
            this.agi_up_var.SetActive(false);
            this.hit_down_var.SetActive(false);
            this.hit_up_var.SetActive(false);
            this.str_down_var.SetActive(false);
            this.str_up_var.SetActive(false);
            this.vit_down_var.SetActive(false);
            this.vit_up_var.SetActive(false);
            this.dodge_down_var.SetActive(false);
            this.dodge_up_var.SetActive(false);
            this.int_down_var.SetActive(false);
            this.int_up_var.SetActive(false);
            this.mnd_down_var.SetActive(false);
            this.mnd_up_var.SetActive(false);
            this.cri_down_var.SetActive(false);
            this.cri_up_var.SetActive(false);
            this.attr_fire_down_var.SetActive(false);
            this.attr_fire_up_var.SetActive(false);
            this.attr_wind_down_var.SetActive(false);
            this.attr_wind_up_var.SetActive(false);
            this.attr_thunder_down_var.SetActive(false);
            this.attr_thunder_up_var.SetActive(false);
            this.attr_ice_down_var.SetActive(false);
            this.attr_ice_up_var.SetActive(false);
            this.attr_light_down_var.SetActive(false);
            this.attr_light_up_var.SetActive(false);
            this.attr_dark_down_var.SetActive(false);
            this.attr_dark_up_var.SetActive(false);

            // 装備データが存在する場合のみ表示を更新する
            if (this.equip_ != null) {
                // アイテム描画
                this.item_icon_.gameObject.SetActive(true);
                // Sets the icon's element from the after equipment before its thumbnail is loaded.
                this.item_icon_.SetElement(this.equip_.Element);
                // The thumbnail path is looked up in the equipment asset category.
                this.item_icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, this.equip_.ThumbnailPath);

                // before_equip is dereferenced without a null check, so it must be set whenever
                // equip is set.
                this.txt_lv_current_var.text = before_equip.Level.Value.ToString();
                // Both level texts use Level.Value, so the two values compared below match what is
                // displayed.
                this.txt_lv_next_var.text = this.equip_.Level.Value.ToString();

                // For example, a before level of 3 and an after level of 5 shows the up arrow and
                // colours the after level with up_text_color. Equal levels hide both arrows.
                if (this.equip_.Level.Value > before_equip.Level.Value) {
                    this.arrow_up_var.gameObject.SetActive(true);
                    this.arrow_down_var.gameObject.SetActive(false);
                    this.txt_lv_next_var.color = this.up_text_color;
                }
                else if (this.equip_.Level.Value < before_equip.Level.Value) {
                    this.arrow_up_var.gameObject.SetActive(false);
                    this.arrow_down_var.gameObject.SetActive(true);
                    this.txt_lv_next_var.color = this.down_text_color;
                }
                else {
                    this.arrow_up_var.gameObject.SetActive(false);
                    this.arrow_down_var.gameObject.SetActive(false);
                    this.txt_lv_next_var.color = this.active_text_color_;
                }

                // The experience range of the level before the change is used to fill the back
                // gauge.
                int current_level_exp = before_equip.GetExpByLevel(before_equip.Level.Value);
                // The experience value for level plus one marks the end of the current level's
                // range.
                int next_level_exp = before_equip.GetExpByLevel(before_equip.Level.Value + 1);
                // Progress is measured from the start of the current level. For example, if a
                // level starts at 400 and the next at 500, an experience of 430 gives a progress
                // of 30 within a range of 100.
                int current_progress = before_equip.Exp.Value - current_level_exp;
                int remaining_exp = next_level_exp - before_equip.Exp.Value;

                // sizeDelta returns a Vector2 struct copy, so changing x has no effect until the
                // copy is assigned back to the RectTransform.
                var current_frame_size = this.current_exp_gage_var.GetComponent<RectTransform>().sizeDelta;
                // レベルマックスの装備の時は白枠にしておく
                if (before_equip.IsLevelMax){
                    // When the before equipment is at maximum level, the back gauge is drawn at
                    // full width instead of being computed from an experience range.
                    current_frame_size.x = this.exp_gauge_max_width;
                    this.current_exp_gage_var.GetComponent<RectTransform>().sizeDelta = current_frame_size;
                    this.txt_next_var.text = "-";
                }
                else{
                    // Integer arithmetic truncates before the width is applied. With width 200,
                    // progress 30 and a range of 100, the result is 60.
                    current_frame_size.x = this.exp_gauge_max_width * current_progress / (next_level_exp - current_level_exp);
                    // Writing the struct back is what actually resizes the back gauge.
                    this.current_exp_gage_var.GetComponent<RectTransform>().sizeDelta = current_frame_size;
                }

                // The same variables are then reused for the equipment after the change.
                current_level_exp = this.equip_.GetExpByLevel(this.equip_.Level.Value);
                // Recomputes the same range with the after equipment's level. After a level-up
                // this range differs from the one used for the back gauge.
                next_level_exp = this.equip_.GetExpByLevel(this.equip_.Level.Value + 1);
                // Continuing the example: after the change the level may start at 500 and end at
                // 700, and an experience of 550 gives a progress of 50.
                current_progress = this.equip_.Exp.Value - current_level_exp;
                // With that example the remaining experience is 700 - 550 = 150, which is the
                // value shown in txt_next_var.
                remaining_exp = next_level_exp - this.equip_.Exp.Value;
                // Remaining experience is written here and replaced with "-" below when the level
                // is at its maximum.
                this.txt_next_var.text = remaining_exp.ToString();

                // Another struct copy, this time of the front gauge's size, which is assigned back
                // below.
                var frame_size = this.exp_gage_var.GetComponent<RectTransform>().sizeDelta;
                // レベルマックスの装備の時は白枠か黒枠にしておく
                if (this.equip_.IsLevelMax){
                    // An after equipment at maximum level fills the front gauge completely.
                    frame_size.x = this.exp_gauge_max_width;
                    this.exp_gage_var.GetComponent<RectTransform>().sizeDelta = frame_size;
                    // This overrides the remaining-experience number written just above, so a
                    // level-max after value always shows "-".
                    this.txt_next_var.text = "-";
                }
                else{
                    // The front gauge uses the same formula with the values after the change.
                    frame_size.x = this.exp_gauge_max_width * current_progress / (next_level_exp - current_level_exp);
                    // Because exp_gauge_max_width is a float, the formula keeps fractions. A full
                    // width of 150 with a progress of 50 in a range of 200 gives 37.5.
                    this.exp_gage_var.GetComponent<RectTransform>().sizeDelta = frame_size;
                }

                // Each text shows the after value. The before value enters only through the
                // SetTextColor calls further down.
                this.equipment_hp_var.text = this.equip_.Status.Hp.ToString();
                this.equipment_agi_var.text = this.equip_.Status.Agi.ToString();
                this.equipment_hit_var.text = this.equip_.Status.Hit.ToString();
                this.equipment_str_var.text = this.equip_.Status.Str.ToString();
                this.equipment_vit_var.text = this.equip_.Status.Vit.ToString();
                this.equipment_dodge_var.text = this.equip_.Status.Dodge.ToString();
                this.equipment_int_var.text = this.equip_.Status.Int.ToString();
                this.equipment_mnd_var.text = this.equip_.Status.Mnd.ToString();
                this.equipment_cri_var.text = this.equip_.Status.Cri.ToString();
                // Resistances are shown in the same way as the stats.
                this.attr_fire_var.text = this.equip_.Status.ResistFire.ToString();
                this.attr_wind_var.text = this.equip_.Status.ResistWind.ToString();
                this.attr_thunder_var.text = this.equip_.Status.ResistThunder.ToString();
                this.attr_ice_var.text = this.equip_.Status.ResistIce.ToString();
                this.attr_light_var.text = this.equip_.Status.ResistLight.ToString();
                this.attr_dark_var.text = this.equip_.Status.ResistDark.ToString();

                // Each stat is compared before and after; the result sets the text color and shows
                // at most one arrow.
                this.SetTextColor(this.equipment_hp_var, before_equip_.Status.Hp, this.equip_.Status.Hp, this.hp_up_var, this.hp_down_var);
                // Every call reads the before value from before_equip_ and the after value from
                // equip_, always in that order. Swapping the two arguments would invert every
                // marker and colour.
                this.SetTextColor(this.equipment_agi_var, before_equip_.Status.Agi, this.equip_.Status.Agi, this.agi_up_var, this.agi_down_var);
                this.SetTextColor(this.equipment_hit_var, before_equip_.Status.Hit, this.equip_.Status.Hit, this.hit_up_var, this.hit_down_var);
                this.SetTextColor(this.equipment_str_var, before_equip_.Status.Str, this.equip_.Status.Str, this.str_up_var, this.str_down_var);
                this.SetTextColor(this.equipment_vit_var, before_equip_.Status.Vit, this.equip_.Status.Vit, this.vit_up_var, this.vit_down_var);
                this.SetTextColor(this.equipment_dodge_var, before_equip_.Status.Dodge, this.equip_.Status.Dodge, this.dodge_up_var, this.dodge_down_var);
                this.SetTextColor(this.equipment_int_var, before_equip_.Status.Int, this.equip_.Status.Int, this.int_up_var, this.int_down_var);
                this.SetTextColor(this.equipment_mnd_var, before_equip_.Status.Mnd, this.equip_.Status.Mnd, this.mnd_up_var, this.mnd_down_var);
                this.SetTextColor(this.equipment_cri_var, before_equip_.Status.Cri, this.equip_.Status.Cri, this.cri_up_var, this.cri_down_var);
                // The six resistance comparisons use the same up/down rule as the stats.
                this.SetTextColor(this.attr_fire_var, before_equip_.Status.ResistFire, this.equip_.Status.ResistFire, this.attr_fire_up_var, this.attr_fire_down_var);
                this.SetTextColor(this.attr_wind_var, before_equip_.Status.ResistWind, this.equip_.Status.ResistWind, this.attr_wind_up_var, this.attr_wind_down_var);
                this.SetTextColor(this.attr_thunder_var, before_equip_.Status.ResistThunder, this.equip_.Status.ResistThunder, this.attr_thunder_up_var, this.attr_thunder_down_var);
                this.SetTextColor(this.attr_ice_var, before_equip_.Status.ResistIce, this.equip_.Status.ResistIce, this.attr_ice_up_var, this.attr_ice_down_var);
                this.SetTextColor(this.attr_light_var, before_equip_.Status.ResistLight, this.equip_.Status.ResistLight, this.attr_light_up_var, this.attr_light_down_var);
                this.SetTextColor(this.attr_dark_var, before_equip_.Status.ResistDark, this.equip_.Status.ResistDark, this.attr_dark_up_var, this.attr_dark_down_var);
            }

            // 親の初期化実行
            base.Setup(false);

            // アイコンと矢印ボタンのクリックイベントを作りなおす
            UnityEngine.Events.UnityEventBase tmp_event_a = this.arrow_l_var.onClick;
            // Both buttons' onClick events are treated through their UnityEventBase type.
            // RemoveAllListeners on it clears only listeners added from code, not persistent ones
            // set in the inspector.
            UnityEngine.Events.UnityEventBase tmp_event_b = this.arrow_r_var.onClick;
            // Clearing the listeners first stops repeated Setup calls from stacking handlers on
            // the arrow buttons.
            tmp_event_a.RemoveAllListeners();
            // Listeners are removed before they are re-added, so each Setup leaves exactly one
            // OnClickPrev and one OnClickNext listener from this class.
            tmp_event_b.RemoveAllListeners();
            // Back moves to the previous index and Next to the following one, and both raise
            // OnChangePanelEvent first.
            this.arrow_l_var.onClick.AddListener(this.OnClickPrev);
            this.arrow_r_var.onClick.AddListener(this.OnClickNext);
        }

        /// <summary>
        /// 装備スロットボタン押下時の処理.
        /// </summary>
        private void OnClickDetailBtn() {
            // An EquipmentId of 0 or below counts as an empty slot and raises no event.
            if (this.OnLongTapEquipIconEvent != null && this.equip_ != null && 0 < this.equip_.EquipmentId) {
                // Subscribers receive the same equip_ instance that Setup stored, not a copy made
                // here.
                this.OnLongTapEquipIconEvent(this.equip_);
            }
        }

        /// <summary>
        /// 長押し時の処理.
        /// </summary>
        /// <param name="target"></param>
        private void OnClickLongTap(GameObject target) {
            // The target object passed by the long-press handler is ignored. The same checks as
            // the detail button decide whether the event is raised.
            if (this.OnLongTapEquipIconEvent != null && this.equip_ != null && 0 < this.equip_.EquipmentId) {
                this.OnLongTapEquipIconEvent(this.equip_);
            }
        }

        /// <summary>
        /// 文字色を制御する処理.
        /// </summary>
        /// <param name="text">文字列</param>
        /// <param name="before">変更前</param>
        /// <param name="after">変更後</param>
        private void SetTextColor(Text text, int before, int after, GameObject up, GameObject down) {
            // Higher values show the up arrow and up color, lower values the down arrow and down
            // color, and equal values show neither arrow and use the normal color.
            Color color;
            // For example, a before value of 120 and an after value of 135 shows the up object,
            // hides the down object and selects up_text_color.
            if (after > before) {
                up.SetActive(true);
                down.SetActive(false);
                color = this.up_text_color;
            }
            else if (after < before) {
                up.SetActive(false);
                down.SetActive(true);
                color = this.down_text_color;
            }
            else {
                // When the two values are equal both objects are hidden, so a repeated call also
                // clears a marker left by an earlier comparison.
                up.SetActive(false);
                down.SetActive(false);
                color = this.active_text_color_;
            }

            // Only the text colour changes here. The number itself was already written by Setup.
            text.color = color;
        }

        /// <summary>
        /// Prev押下時の演出.
        /// </summary>
        private void OnClickPrev() {
            // 装備パネル切り替えイベント
            if (this.OnChangePanelEvent != null)
                this.OnChangePanelEvent();

            // The change event fires before the index moves. The 0.25 is passed to SetIndex along
            // with the target index.
            this.SetIndex(CurrentIndex - 1, 0.25f);
        }

        /// <summary>
        /// Next押下時の演出.
        /// </summary>
        private void OnClickNext() {
            // 装備パネル切り替えイベント
            if (this.OnChangePanelEvent != null)
                this.OnChangePanelEvent();

            // The change event fires before the index moves, just as in OnClickPrev.
            this.SetIndex(CurrentIndex + 1, 0.25f);
        }
    }
}

/*
 * Shows the result of evolving a piece of equipment by comparing a before and an after status
 * snapshot. SetUp fills each stat and resistance label from the after snapshot. For each of those
 * values it then writes a signed difference, toggles an up or down marker, and tints the value
 * text by the direction of change. Update cycles through param_views_ so that one panel at a time
 * is visible, moving on once per interval. OpenStar reads the after snapshot stored by SetUp, so
 * it must run after SetUp, and button clicks are forwarded as the OnContinueEvent,
 * OnBaseChangeEvent and OnClickCloseEvent events.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 装備品進化結果表示
	/// </summary>
	public class CpEvolutionResult : CpApplicationPopupUIBase
	{
        /// <summary>
        /// Seconds each entry of param_views_ stays visible before Update moves to the next one;
        /// with the default of 1 and three panels, a full rotation takes a little over three
        /// seconds.
        /// </summary>
        [SerializeField]
        private float change_param_inverval_sec_ = 1f;

        [SerializeField]
        private Image thumb_image_var;

        [SerializeField]
        private Text equip_name_text_var;

        [SerializeField]
        private Text txt_current_max_lv_var, txt_max_lv_var;

        [SerializeField]
        private Text txt_max_hp_var, txt_max_str_var, txt_max_int_var, txt_max_vit_var, txt_max_mnd_var, txt_max_agi_var, txt_max_hit_var, txt_max_dodge_var, txt_max_cri_var;

        [SerializeField]
        private Text txt_max_hp_dif_var, txt_max_str_dif_var, txt_max_int_dif_var, txt_max_vit_dif_var, txt_max_mnd_dif_var, txt_max_agi_dif_var, txt_max_hit_dif_var, txt_max_dodge_dif_var, txt_max_cri_dif_var;

        /// <summary>
        /// Parent of the after limit-break rank display; SetUp hides it and only OpenStar shows it
        /// again.
        /// </summary>
        [SerializeField]
        private GameObject limit_lv_var;
        [SerializeField]
        private Text txt_limit_var;
        [SerializeField]
        private GameObject limit_max_var;

        [SerializeField]
        private Image current_limit_lv_var;
        [SerializeField]
        private Text txt_current_limit_var;

        [SerializeField]
        private Text att_fire_txt_var, att_fire_txt_dif_var;

        [SerializeField]
        private Text att_wind_txt_var, att_wind_txt_dif_var;

        [SerializeField]
        private Text att_thunder_txt_var, att_thunder_txt_dif_var;

        [SerializeField]
        private Text att_water_txt_var, att_water_txt_dif_var;

        [SerializeField]
        private Text att_shine_txt_var, att_shine_txt_dif_var;

        [SerializeField]
        private Text att_dark_txt_var, att_dark_txt_dif_var;

        [SerializeField]
        private Button btn_close_var;

        [SerializeField]
        private Button btn_select_var;
        [SerializeField]
        private Button btn_ok_var;

        [SerializeField]
        private GameObject att_fire_down_var;
        [SerializeField]
        private GameObject att_wind_down_var;
        [SerializeField]
        private GameObject att_thunder_down_var;
        [SerializeField]
        private GameObject att_ice_down_var;
        [SerializeField]
        private GameObject att_shine_down_var;
        [SerializeField]
        private GameObject att_dark_down_var;

        [SerializeField]
        private GameObject hp_down_var;
        [SerializeField]
        private GameObject str_down_var;
        [SerializeField]
        private GameObject int_down_var;
        [SerializeField]
        private GameObject agi_down_var;
        [SerializeField]
        private GameObject vit_down_var;
        [SerializeField]
        private GameObject mnd_down_var;
        [SerializeField]
        private GameObject hit_down_var;
        [SerializeField]
        private GameObject dodge_down_var;
        [SerializeField]
        private GameObject cri_down_var;

        [SerializeField]
        private GameObject att_fire_up_var;
        [SerializeField]
        private GameObject att_wind_up_var;
        [SerializeField]
        private GameObject att_thunder_up_var;
        [SerializeField]
        private GameObject att_ice_up_var;
        [SerializeField]
        private GameObject att_shine_up_var;
        [SerializeField]
        private GameObject att_dark_up_var;

        [SerializeField]
        private GameObject hp_up_var;
        [SerializeField]
        private GameObject str_up_var;
        [SerializeField]
        private GameObject int_up_var;
        [SerializeField]
        private GameObject agi_up_var;
        [SerializeField]
        private GameObject vit_up_var;
        [SerializeField]
        private GameObject mnd_up_var;
        [SerializeField]
        private GameObject hit_up_var;
        [SerializeField]
        private GameObject dodge_up_var;
        [SerializeField]
        private GameObject cri_up_var;

        /// <summary>
        /// Prefab cloned once into item_icon_ under the thumbnail image on the first SetUp; later
        /// SetUp calls reuse that clone.
        /// </summary>
        [SerializeField]
        private CpItemIcon item_icon_base_;
        private CpItemIcon item_icon_;

        /// <summary>
        /// Tints that SetDiffColor gives a value label when the after value is higher than, lower
        /// than or equal to the before value.
        /// </summary>
        [SerializeField]
        private Color parameter_up_color_ = Color.white;
        [SerializeField]
        private Color parameter_down_color_ = Color.white;
        [SerializeField]
        private Color parameter_nochange_color_ = Color.white;

        public event Action OnBaseChangeEvent;
        public event Action OnContinueEvent;
        public event Action OnClickCloseEvent;
        /// <summary>
        /// Panels shown one at a time by ViewParam; it must hold at least one entry, because
        /// ViewParam indexes it directly.
        /// </summary>
        [SerializeField]
        private GameObject[] param_views_;
        /// <summary>
        /// Time gathered toward the next panel switch; it is reset to zero on each switch, so any
        /// time past the interval is dropped rather than carried over.
        /// </summary>
        private float current_change_param_inverval_sec_ = 0f;
        private int current_param_view_index_ = 0;
        /// <summary>
        /// After snapshot kept by SetUp so that OpenStar can read its limit-break rank later.
        /// </summary>
        private CpEquipmentStatusInfo after_equip_;

        /// <summary>
        /// Adds each frame's time and, once the total is strictly greater than the interval,
        /// advances the panel index and wraps past the last entry: with three panels the index goes
        /// 0, 1, 2, 0.
        /// </summary>
        private void Update()
        {
            current_change_param_inverval_sec_ += Time.deltaTime;
            if (current_change_param_inverval_sec_ > change_param_inverval_sec_)
            {
                current_param_view_index_++;
                if (current_param_view_index_ > param_views_.Length - 1)
                {
                    current_param_view_index_ = 0;
                }
                ViewParam();
                current_change_param_inverval_sec_ = 0f;
            }
        }

        /// <summary>
        /// Fills the whole popup from two snapshots of the same equipment. Current values come from
        /// after_equip, while before_equip supplies the previous maximum level, the previous rank
        /// and the base of every difference. It can be called again: the icon is reused and button
        /// listeners are replaced, not stacked.
        /// </summary>
        public void SetUp(CpEquipmentStatusInfo before_equip, CpEquipmentStatusInfo after_equip)
        {
            // The icon is created only on the first call; passing false to SetParent keeps the
            // clone's local layout relative to the thumbnail instead of its world position.
            if (item_icon_ == null)
            {
                item_icon_ = Instantiate(item_icon_base_);

                item_icon_.RectTransform.SetParent(thumb_image_var.transform, false);
            }

            after_equip_ = after_equip;
            equip_name_text_var.text = after_equip.EquipmentData.Name;
            current_limit_lv_var.gameObject.SetActive(true);
            txt_current_limit_var.gameObject.SetActive(true);

            // At maximum rank the number is replaced by the shared max string; otherwise the
            // rank's numeric value is shown.
            txt_current_limit_var.text = before_equip.IsLimitBrakeRankMax ? CpDefine.MaxString : before_equip.LimitBreakRank.Value.ToString();

            // The after rank stays hidden here and is revealed later by OpenStar.
            limit_lv_var.SetActive(false);
            txt_current_max_lv_var.text = before_equip.MaxLevel.ToString();
            txt_max_lv_var.text = after_equip.MaxLevel.ToString();

            txt_max_hp_var.text = after_equip.Status.Hp.ToString();
            txt_max_str_var.text = after_equip.Status.Str.ToString();
            txt_max_int_var.text = after_equip.Status.Int.ToString();
            txt_max_vit_var.text = after_equip.Status.Vit.ToString();
            txt_max_mnd_var.text = after_equip.Status.Mnd.ToString();
            txt_max_agi_var.text = after_equip.Status.Agi.ToString();
            txt_max_hit_var.text = after_equip.Status.Hit.ToString();
            txt_max_dodge_var.text = after_equip.Status.Dodge.ToString();
            txt_max_cri_var.text = after_equip.Status.Cri.ToString();

            // Each stat and resistance gets two calls: SetDiffText writes the signed change and
            // toggles its markers, and SetDiffColor tints the value label. The order of the calls
            // does not matter, since each call touches only its own widgets.
            SetDiffText(txt_max_hp_dif_var, before_equip.Status.Hp, after_equip.Status.Hp, hp_up_var, hp_down_var);
            SetDiffText(txt_max_mnd_dif_var, before_equip.Status.Mnd, after_equip.Status.Mnd, mnd_up_var, mnd_down_var);
            SetDiffText(txt_max_str_dif_var, before_equip.Status.Str, after_equip.Status.Str, str_up_var, str_down_var);
            SetDiffText(txt_max_cri_dif_var, before_equip.Status.Cri, after_equip.Status.Cri, cri_up_var, cri_down_var);
            SetDiffText(txt_max_agi_dif_var, before_equip.Status.Agi, after_equip.Status.Agi, agi_up_var, agi_down_var);
            SetDiffText(txt_max_vit_dif_var, before_equip.Status.Vit, after_equip.Status.Vit, vit_up_var, vit_down_var);
            SetDiffText(txt_max_int_dif_var, before_equip.Status.Int, after_equip.Status.Int, int_up_var, int_down_var);
            SetDiffText(txt_max_dodge_dif_var, before_equip.Status.Dodge, after_equip.Status.Dodge, dodge_up_var, dodge_down_var);
            SetDiffText(txt_max_hit_dif_var, before_equip.Status.Hit, after_equip.Status.Hit, hit_up_var, hit_down_var);


            SetDiffColor(txt_max_hp_var, before_equip.Status.Hp, after_equip.Status.Hp);
            SetDiffColor(txt_max_str_var, before_equip.Status.Str, after_equip.Status.Str);
            SetDiffColor(txt_max_int_var, before_equip.Status.Int, after_equip.Status.Int);
            SetDiffColor(txt_max_vit_var, before_equip.Status.Vit, after_equip.Status.Vit);
            SetDiffColor(txt_max_mnd_var, before_equip.Status.Mnd, after_equip.Status.Mnd);
            SetDiffColor(txt_max_agi_var, before_equip.Status.Agi, after_equip.Status.Agi);
            SetDiffColor(txt_max_hit_var, before_equip.Status.Hit, after_equip.Status.Hit);
            SetDiffColor(txt_max_dodge_var, before_equip.Status.Dodge, after_equip.Status.Dodge);
            SetDiffColor(txt_max_cri_var, before_equip.Status.Cri, after_equip.Status.Cri);

            att_fire_txt_var.text = after_equip.Status.ResistFire.ToString();
            att_wind_txt_var.text = after_equip.Status.ResistWind.ToString();
            att_thunder_txt_var.text = after_equip.Status.ResistThunder.ToString();
            // The water label, and its markers below, carry the ice resistance value.
            att_water_txt_var.text = after_equip.Status.ResistIce.ToString();
            att_shine_txt_var.text = after_equip.Status.ResistLight.ToString();
            att_dark_txt_var.text = after_equip.Status.ResistDark.ToString();

            SetDiffText(att_fire_txt_dif_var, before_equip.Status.ResistFire, after_equip.Status.ResistFire, att_fire_up_var, att_fire_down_var);
            SetDiffText(att_wind_txt_dif_var, before_equip.Status.ResistWind, after_equip.Status.ResistWind, att_wind_up_var, att_wind_down_var);
            SetDiffText(att_thunder_txt_dif_var, before_equip.Status.ResistThunder, after_equip.Status.ResistThunder, att_thunder_up_var, att_thunder_down_var);
            SetDiffText(att_water_txt_dif_var, before_equip.Status.ResistIce, after_equip.Status.ResistIce, att_ice_up_var, att_ice_down_var);
            SetDiffText(att_shine_txt_dif_var, before_equip.Status.ResistLight, after_equip.Status.ResistLight, att_shine_up_var, att_shine_down_var);
            SetDiffText(att_dark_txt_dif_var, before_equip.Status.ResistDark, after_equip.Status.ResistDark, att_dark_up_var, att_dark_down_var);

            SetDiffColor(att_fire_txt_var, before_equip.Status.ResistFire, after_equip.Status.ResistFire);
            SetDiffColor(att_wind_txt_var, before_equip.Status.ResistWind, after_equip.Status.ResistWind);
            SetDiffColor(att_thunder_txt_var, before_equip.Status.ResistThunder, after_equip.Status.ResistThunder);
            SetDiffColor(att_water_txt_var, before_equip.Status.ResistIce, after_equip.Status.ResistIce);
            SetDiffColor(att_shine_txt_var, before_equip.Status.ResistLight, after_equip.Status.ResistLight);
            SetDiffColor(att_dark_txt_var, before_equip.Status.ResistDark, after_equip.Status.ResistDark);

            item_icon_.SetElement(after_equip.Element);
            item_icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, after_equip.ThumbnailPath);

            // Removing every listener first keeps a single handler per button when SetUp runs more
            // than once.
            btn_ok_var.onClick.RemoveAllListeners();
            btn_ok_var.onClick.AddListener(OnClickContinue);
            btn_select_var.onClick.RemoveAllListeners();
            btn_select_var.onClick.AddListener(OnClickBaseChange);
            btn_close_var.onClick.RemoveAllListeners();
            btn_close_var.onClick.AddListener(OnClickClose);

            // Restarts at the first panel; the timer is not reset, so the next switch can come
            // sooner than a full interval.
            current_param_view_index_ = 0;

            ViewParam();
            // Continue is disabled once the after snapshot is at maximum limit-break rank, which
            // leaves only the select and close buttons usable.
            btn_ok_var.interactable = !after_equip.IsLimitBrakeRankMax;
        }

        /// <summary>
        /// Reveals the after limit-break rank; it needs SetUp to have run first, since it reads
        /// after_equip_. At maximum rank the number is red and the max marker is shown; otherwise
        /// the number is yellow and the marker is hidden.
        /// </summary>
        public void OpenStar()
        {
            limit_lv_var.SetActive(true);
            var is_max = after_equip_.IsLimitBrakeRankMax;
            txt_limit_var.SetColor(is_max ? EnumDefine.TEXT_COLOR_TYPE.RED : EnumDefine.TEXT_COLOR_TYPE.YELLOW);
            txt_limit_var.text = after_equip_.LimitBreakRank.Value.ToString();
            limit_max_var.SetActive(is_max);
        }

        /// <summary>
        /// Chooses the tint by comparing the two values: before 100 and after 120 gives the up
        /// colour, 120 then 100 gives the down colour, and equal values give the no-change colour.
        /// </summary>
        private void SetDiffColor(Text text, int before, int after)
        {
            Color setColor;
            if (after > before)
            {
                setColor = parameter_up_color_;
            }
            else if (after < before)
            {
                setColor = parameter_down_color_;
            }
            else
            {
                setColor = parameter_nochange_color_;
            }
            text.color = setColor;
        }


        /// <summary>
        /// Builds the label from after minus before. For 120 then 150 the text is +30 and the up
        /// marker shows. For 150 then 120 it is -30, with the minus coming from the negative number
        /// itself, and the down marker shows. Equal values show a lone dash with both markers
        /// hidden.
        /// </summary>
        private void SetDiffText(Text text, int before, int after, GameObject up, GameObject down)
        {
            string setString = (after - before) + string.Empty;
            if (after > before)
            {
                up.SetActive(true);
                down.SetActive(false);
                // Only a positive change needs its sign added by hand.
                setString = "+" + setString;
            }
            else if (after < before)
            {
                up.SetActive(false);
                down.SetActive(true);
            }
            else
            {
                up.SetActive(false);
                down.SetActive(false);
                // A lone dash stands for no change in place of 0.
                setString = "-";
            }
            text.text = setString;
        }

        /// <summary>
        /// Each click handler raises its event only when something has subscribed, so a button
        /// without a subscriber does nothing.
        /// </summary>
        private void OnClickClose()
        {
            if (OnClickCloseEvent != null)
            {
                OnClickCloseEvent();
            }
        }

        private void OnClickBaseChange()
        {
            if (OnBaseChangeEvent != null)
            {
                OnBaseChangeEvent();
            }
        }

        private void OnClickContinue()
        {
            if (OnContinueEvent != null)
            {
                OnContinueEvent();
            }
        }

        /// <summary>
        /// Hides every panel and then shows the one at current_param_view_index_, so exactly one is
        /// visible after each call.
        /// </summary>
        private void ViewParam()
        {

            foreach (GameObject param_var in param_views_)
            {
                param_var.SetActive(false);
            }

            param_views_[current_param_view_index_].SetActive(true);
        }

        /// <summary>
        /// Drops button listeners before the base teardown runs.
        /// </summary>
        protected override void OnDestroy()
        {
            btn_ok_var.onClick.RemoveAllListeners();
            btn_select_var.onClick.RemoveAllListeners();
            btn_ok_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }

    }
}

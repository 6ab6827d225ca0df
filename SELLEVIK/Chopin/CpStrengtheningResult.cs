/*
 * Runs the popup that shows the result of strengthening a piece of equipment. SetUp takes the
 * equipment status before and after the change and writes the after-values for level, nine base
 * stats and six resistances into text. It colours each value by whether it rose, fell or stayed
 * the same, and shows the signed differences and up/down icons through SetDiffText. It also sizes
 * an experience gauge from the level thresholds and routes the three buttons to the
 * OnBaseChangeEvent, OnContinueEvent and OnCloseEvent events. Update separately cycles the
 * param_views_ objects on a timer, showing one at a time through ViewParam. SetUp can run again on
 * the same instance, so it clears earlier colours, icons and listeners before setting new ones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Popup component built on CpApplicationPopupUIBase. Apart from item_icon_ and the timer and
    /// gauge state, every view reference is a serialized field set in the inspector. SetUp, Update
    /// and OnDestroy use these fields without a null check, so each one must be assigned for them
    /// to run.
    /// </summary>
    public class CpStrengtheningResult : CpApplicationPopupUIBase
    {
        /// <summary>パラメータ切り替え間隔(秒)</summary>
        [Tooltip("パラメータ切り替え間隔(秒)")]
        [SerializeField]
        private float change_param_inverval_sec_ = 0;
        /// <summary>装備品名</summary>
        [Tooltip("装備品名")]
        [SerializeField]
        private Text equip_name_txt_var = null;
        /// <summary>装備品サムネイル画像</summary>
        [Tooltip("装備品サムネイル画像")]
        [SerializeField]
        private Image equip_image_var = null;
        /// <summary>アイテムアイコンprefab</summary>
        [Tooltip("アイテムアイコンprefab")]
        [SerializeField]
        private CpItemIcon icon_base_ = null;
        /// <summary>アイテムアイコン</summary>
        private CpItemIcon item_icon_ = null;

        /// <summary>強化前の装備レベル</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_current_lv_var = null;
        /// <summary>強化後の装備レベル</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_lv_var = null;
        /// <summary>強化後のHP</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_hp_var = null;
        /// <summary>強化後の物理</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_str_var = null;
        /// <summary>強化後の魔法</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_int_var = null;
        /// <summary>強化後の防御</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_vit_var = null;
        /// <summary>強化後の精神</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_mnd_var = null;
        /// <summary>強化後の攻撃速度</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_agi_var = null;
        /// <summary>強化後の命中</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_hit_var = null;
        /// <summary>強化後の回避</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_dodge_var = null;
        /// <summary>強化後のクリティカル</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text txt_next_cri_var = null;

        /// <summary>レベルが上がった時のプラス記号</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject level_up_arrow_var = null;
        /// <summary>レベルが下がった時のマイナス記号</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject level_down_arrow_var = null;
        /// <summary>精神の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text mnd_txt_dif_var = null;
        /// <summary>HPの増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text hp_txt_dif_var = null;
        /// <summary>物理の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text str_txt_dif_var = null;
        /// <summary>クリティカルの増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text cri_txt_dif_var = null;
        /// <summary>攻撃速度の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text agi_txt_dif_var = null;
        /// <summary>防御の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text vit_txt_dif_var = null;
        /// <summary>魔法の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text int_txt_dif_var = null;
        /// <summary>命中の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text hit_txt_dif_var = null;
        /// <summary>回避の増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text dodge_txt_dif_var = null;

        /// <summary>次のレベルまでの経験値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text next_txt_at_var = null;
        /// <summary>次のレベルまでの経験値ゲージ</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Mask next_gage_mask_var = null;

        /// <summary>基盤変更ボタン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_base_select_var = null;
        /// <summary>強化続行ボタン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_continue_var = null;
        /// <summary>閉じるボタン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Button btn_close_var = null;
        /// <summary>火邪耐性</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_fire_txt_var = null;
        /// <summary>火邪耐性増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_fire_txt_dif_var = null;
        /// <summary>風邪耐性</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_wind_txt_var = null;
        /// <summary>風邪耐性増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_wind_txt_dif_var = null;
        /// <summary>雷邪耐性</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_thunder_txt_var = null;
        /// <summary>雷邪耐性増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_thunder_txt_dif_var = null;
        /// <summary>水邪耐性</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_water_txt_var = null;
        /// <summary>水邪耐性増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_water_txt_dif_var = null;
        /// <summary>光邪耐性</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_shine_txt_var = null;
        /// <summary>光邪耐性増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_shine_txt_dif_var = null;
        /// <summary>闇邪耐性</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_dark_txt_var = null;
        /// <summary>闇邪耐性増減値</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private Text att_dark_txt_dif_var = null;

        /// <summary>基礎パラメータの表示遷移</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject[] param_views_ = null;
        /// <summary>火邪耐性の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_fire_down_var = null;
        /// <summary>風邪耐性の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_wind_down_var = null;
        /// <summary>雷邪耐性の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_thunder_down_var = null;
        /// <summary>水邪耐性の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_ice_down_var = null;
        /// <summary>光邪耐性の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_shine_down_var = null;
        /// <summary>闇邪耐性の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_dark_down_var = null;

        /// <summary>HPの減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject hp_down_var = null;
        /// <summary>物理の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject str_down_var = null;
        /// <summary>魔法の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject int_down_var = null;
        /// <summary>攻撃速度の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject agi_down_var = null;
        /// <summary>防御の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject vit_down_var = null;
        /// <summary>精神の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject mnd_down_var = null;
        /// <summary>命中の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject hit_down_var = null;
        /// <summary>回避の減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject dodge_down_var = null;
        /// <summary>クリティの減少アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject cri_down_var = null;

        /// <summary>火邪耐性の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_fire_up_var = null;
        /// <summary>風邪耐性の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_wind_up_var = null;
        /// <summary>雷邪耐性の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_thunder_up_var = null;
        /// <summary>水邪耐性の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_ice_up_var = null;
        /// <summary>光邪耐性の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_shine_up_var = null;
        /// <summary>闇邪耐性の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject att_dark_up_var = null;

        /// <summary>HPの増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject hp_up_var = null;
        /// <summary>物理の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject str_up_var = null;
        /// <summary>魔法の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject int_up_var = null;
        /// <summary>攻撃速度の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject agi_up_var = null;
        /// <summary>防御の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject vit_up_var = null;
        /// <summary>精神の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject mnd_up_var = null;
        /// <summary>命中の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject hit_up_var = null;
        /// <summary>回避の増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject dodge_up_var = null;
        /// <summary>クリティの増加アイコン</summary>
        [Tooltip("TIPS_STRING")]
        [SerializeField]
        private GameObject cri_up_var = null;

        /// <summary>現在のパラメータ切り替え時間</summary>
        private float current_change_param_inverval_sec_ = 0;
        /// <summary>基礎パラメータの表示インデックス</summary>
        private int current_param_view_index_ = 0;

        /// <summary>最大経験値ゲージの幅</summary>
        private float max_exp_gage_width = 0f;

        /// <summary>パラメータが増えた時の色</summary>
        [Tooltip("パラメータが増えた時の色")]
        [SerializeField]
        private Color parameter_up_color_ = Color.white;
        /// <summary>パラメータが減った時の色</summary>
        [Tooltip("パラメータが減った時の色")]
        [SerializeField]
        private Color parameter_down_color_ = Color.white;
        /// <summary>パラメータが変わらない時の色</summary>
        [Tooltip("パラメータが変わらない時の色")]
        [SerializeField]
        private Color parameter_nochange_color_ = Color.white;

        /// <summary>継続強化ボタンの取得</summary>
        public Button Btn_Continue
        {
            get
            {
                // Returns the serialized continue button. A caller can reach the button directly,
                // for example to change its state, without going through OnContinueEvent.
                return btn_continue_var;
            }
        }

        /// <summary>基礎装備を変えるときのリスナー</summary>
        public event Action OnBaseChangeEvent = null;
        /// <summary>継続強化ボタンを押したときのリスナー</summary>
        public event Action OnContinueEvent = null;
        /// <summary>結果ウィンドウを閉じるときのリスナー</summary>
        public event Action OnCloseEvent = null;

        /// <summary>
        /// Unity calls this every frame. It switches the visible parameter view each time the
        /// accumulated time passes change_param_inverval_sec_.
        /// </summary>
        void Update()
        {
            // Adds the frame time to the timer, so the switch speed follows real seconds and not
            // the frame rate.
            current_change_param_inverval_sec_ = current_change_param_inverval_sec_ + Time.deltaTime;
            // The comparison is strictly greater-than. With an interval of 2 seconds, the view
            // changes on the first frame where the total goes past 2.0. With an interval of 0, it
            // changes on every frame that has a positive deltaTime.
            if (this.current_change_param_inverval_sec_ > change_param_inverval_sec_)
            {
                current_param_view_index_ = current_param_view_index_ + 1;
                // Wraps the index back to the first view after the last one. With three views, the
                // index goes 0, 1, 2, 0 and so on.
                if (current_param_view_index_ > param_views_.Length - 1)
                {
                    current_param_view_index_ = 0;
                }
                // Shows the newly selected view before the timer restarts.
                ViewParam();
                // Sets the timer to zero instead of subtracting the interval, so any time past the
                // threshold is dropped and each view stays up for at least one full interval.
                current_change_param_inverval_sec_ = 0f;
            }
        }
        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="before_equip"></param>
        /// <param name="after_equip"></param>
        public void SetUp(CpEquipmentStatusInfo before_equip, CpEquipmentStatusInfo after_equip)
        {
            // Measures the full gauge width only once. The gauge is resized further down, so
            // reading it again on a later SetUp would give the shrunk width. If the measured width
            // is itself 0, the value is read again on every call.
            if (max_exp_gage_width == 0)
            {
                // The width the mask has in the layout is taken as the 100% size for the
                // experience gauge.
                max_exp_gage_width = next_gage_mask_var.GetComponent<RectTransform>().sizeDelta.x;
            }

            // The icon is created on the first SetUp and reused after that, so repeated calls do
            // not stack up extra icons.
            if (item_icon_ == null)
            {
                item_icon_ = Instantiate(icon_base_);
                // Passing false for worldPositionStays keeps the prefab's local layout under
                // equip_image_var instead of keeping its world position.
                item_icon_.RectTransform.SetParent(equip_image_var.transform, false);
            }

            // 装備名の取得
            equip_name_txt_var.text = after_equip.EquipmentData.Name;

            // Resetting the timer and index makes every new result start on the first parameter
            // view with a full interval before the first switch.
            current_change_param_inverval_sec_ = 0f;
            current_param_view_index_ = 0;
            // Shows the first view right away instead of waiting for Update to reach its first
            // switch.
            ViewParam();

            // Both arrows are hidden first so an arrow left from an earlier SetUp does not stay on
            // screen when the level did not change in the same direction.
            level_up_arrow_var.SetActive(false); //レベルアップ時のプラス表示
            level_down_arrow_var.SetActive(false); //レベル時のマイナス表示
                                                   //レベルのテキストカラー
            if (before_equip.Level.Value < after_equip.Level.Value)
            {
                level_up_arrow_var.SetActive(true);
                // A higher level shows the plus arrow and the up colour on the new level text.
                txt_next_lv_var.color = parameter_up_color_;
            }
            else if (before_equip.Level.Value > after_equip.Level.Value)
            {
                level_down_arrow_var.SetActive(true);
                // A lower level shows the minus arrow and the down colour.
                txt_next_lv_var.color = parameter_down_color_;
            }
            else
            {
                // An unchanged level is drawn in plain white, not in parameter_nochange_color_.
                txt_next_lv_var.color = Color.white;
            }

            // レベルのテキストを直接入力する
            txt_current_lv_var.text = before_equip.Level.Value.ToString();
            // The old level goes in the current-level text and the new level in the next-level
            // text. Only the after-values of the stats are written out as text.
            txt_next_lv_var.text = after_equip.Level.Value.ToString();

            // HPのテキストを直接入力する
            txt_next_hp_var.text = after_equip.Status.Hp.ToString();

            // 物理のテキストを直接入力する
            txt_next_str_var.text = after_equip.Status.Str.ToString();

            // 魔法のテキストを直接入力する
            txt_next_int_var.text = after_equip.Status.Int.ToString();

            // 防御のテキストを直接入力する
            txt_next_vit_var.text = after_equip.Status.Vit.ToString();

            // 精神のテキストを直接入力する
            txt_next_mnd_var.text = after_equip.Status.Mnd.ToString();

            // 攻撃速度のテキストを直接入力する
            txt_next_agi_var.text = after_equip.Status.Agi.ToString();

            // 命中のテキストを直接入力する
            txt_next_hit_var.text = after_equip.Status.Hit.ToString();

            // 回避のテキストを直接入力する
            txt_next_dodge_var.text = after_equip.Status.Dodge.ToString();

            // クリティカルのテキストを直接入力する
            txt_next_cri_var.text = after_equip.Status.Cri.ToString();

            // HPのテキスト変化による色反映
            txt_next_hp_var.color = parameter_nochange_color_;
            // Every stat text is set to the no-change colour first. The comparisons below only
            // override it on a rise or a fall, so without this reset a colour from an earlier
            // SetUp would stay on a stat that is now unchanged.
            txt_next_mnd_var.color = parameter_nochange_color_;
            txt_next_str_var.color = parameter_nochange_color_;
            txt_next_hit_var.color = parameter_nochange_color_;
            txt_next_cri_var.color = parameter_nochange_color_;
            txt_next_agi_var.color = parameter_nochange_color_;
            txt_next_vit_var.color = parameter_nochange_color_;
            txt_next_int_var.color = parameter_nochange_color_;
            txt_next_dodge_var.color = parameter_nochange_color_;
            // Each stat follows the same three-way rule. After greater than before gives the up
            // colour, after smaller gives the down colour, and equal keeps the no-change colour
            // set above.
            if (after_equip.Status.Hp > before_equip.Status.Hp)
            {
                txt_next_hp_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Hp < before_equip.Status.Hp)
            {
                txt_next_hp_var.color = parameter_down_color_;
            }
            // MNDのテキスト変化による色反映
            if (after_equip.Status.Mnd > before_equip.Status.Mnd)
            {
                txt_next_mnd_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Mnd < before_equip.Status.Mnd)
            {
                txt_next_mnd_var.color = parameter_down_color_;
            }
            // HITのテキスト変化による色反映
            if (after_equip.Status.Hit > before_equip.Status.Hit)
            {
                txt_next_hit_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Hit < before_equip.Status.Hit)
            {
                txt_next_hit_var.color = parameter_down_color_;
            }
            // Strのテキスト変化による色反映
            if (after_equip.Status.Str > before_equip.Status.Str)
            {
                txt_next_str_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Str < before_equip.Status.Str)
            {
                txt_next_str_var.color = parameter_down_color_;
            }
            // CRIのテキスト変化による色反映
            if (after_equip.Status.Cri > before_equip.Status.Cri)
            {
                txt_next_cri_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Cri < before_equip.Status.Cri)
            {
                txt_next_cri_var.color = parameter_down_color_;
            }
            // AGIのテキスト変化による色反映
            if (after_equip.Status.Agi > before_equip.Status.Agi)
            {
                txt_next_agi_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Agi < before_equip.Status.Agi)
            {
                txt_next_agi_var.color = parameter_down_color_;
            }
            // VITのテキスト変化による色反映
            if (after_equip.Status.Vit > before_equip.Status.Vit)
            {
                txt_next_vit_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Vit < before_equip.Status.Vit)
            {
                txt_next_vit_var.color = parameter_down_color_;
            }
            // INTのテキスト変化による色反映
            if (after_equip.Status.Int > before_equip.Status.Int)
            {
                txt_next_int_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Int < before_equip.Status.Int)
            {
                txt_next_int_var.color = parameter_down_color_;
            }
            // DODGEのテキスト変化による色反映
            if (after_equip.Status.Dodge > before_equip.Status.Dodge)
            {
                txt_next_dodge_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.Dodge < before_equip.Status.Dodge)
            {
                txt_next_dodge_var.color = parameter_down_color_;
            }

            // HPの増減値をテキストで表示する
            this.SetDiffText(this.hp_txt_dif_var, before_equip.Status.Hp, after_equip.Status.Hp, hp_up_var, hp_down_var);

            // MNDの増減値をテキストで表示する
            this.SetDiffText(this.mnd_txt_dif_var, before_equip.Status.Mnd, after_equip.Status.Mnd, mnd_up_var, mnd_down_var);

            // STRの増減値をテキストで表示する
            this.SetDiffText(this.str_txt_dif_var, before_equip.Status.Str, after_equip.Status.Str, str_up_var, str_down_var);

            // CRIの増減値をテキストで表示する
            this.SetDiffText(this.cri_txt_dif_var, before_equip.Status.Cri, after_equip.Status.Cri, cri_up_var, cri_down_var);

            // AGIの増減値をテキストで表示する
            this.SetDiffText(this.agi_txt_dif_var, before_equip.Status.Agi, after_equip.Status.Agi, agi_up_var, agi_down_var);

            // VITの増減値をテキストで表示する
            this.SetDiffText(this.vit_txt_dif_var, before_equip.Status.Vit, after_equip.Status.Vit, vit_up_var, vit_down_var);

            // INTの増減値をテキストで表示する
            this.SetDiffText(this.int_txt_dif_var, before_equip.Status.Int, after_equip.Status.Int, int_up_var, int_down_var);

            // DODGEの増減値をテキストで表示する
            this.SetDiffText(this.dodge_txt_dif_var, before_equip.Status.Dodge, after_equip.Status.Dodge, dodge_up_var, dodge_down_var);

            // HITの増減値をテキストで表示する
            this.SetDiffText(this.hit_txt_dif_var, before_equip.Status.Hit, after_equip.Status.Hit, hit_up_var, hit_down_var);


            // 火邪耐性をテキストで表示する
            this.att_fire_txt_var.text = after_equip.Status.ResistFire.ToString();
            // 風邪耐性をテキストで表示する
            this.att_wind_txt_var.text = after_equip.Status.ResistWind.ToString();
            // 雷邪耐性をテキストで表示する
            this.att_thunder_txt_var.text = after_equip.Status.ResistThunder.ToString();
            // 水邪耐性をテキストで表示する
            this.att_water_txt_var.text = after_equip.Status.ResistIce.ToString();
            // 光邪耐性をテキストで表示する
            this.att_shine_txt_var.text = after_equip.Status.ResistLight.ToString();
            // 闇邪耐性をテキストで表示する
            this.att_dark_txt_var.text = after_equip.Status.ResistDark.ToString();

            // 火邪耐性のテキスト変化による色反映
            att_fire_txt_var.color = parameter_nochange_color_;
            // Same reset as for the base stats, so each resistance text starts in the no-change
            // colour before its comparison.
            att_wind_txt_var.color = parameter_nochange_color_;
            att_thunder_txt_var.color = parameter_nochange_color_;
            att_water_txt_var.color = parameter_nochange_color_;
            att_shine_txt_var.color = parameter_nochange_color_;
            att_dark_txt_var.color = parameter_nochange_color_;
            // Resistances use the same rise, fall or equal colour rule as the base stats. The
            // water text and its icons are fed from ResistIce and the att_ice_ icon fields.
            if (after_equip.Status.ResistFire > before_equip.Status.ResistFire)
            {
                att_fire_txt_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.ResistFire < before_equip.Status.ResistFire)
            {
                att_fire_txt_var.color = parameter_down_color_;
            }
            // 風邪耐性のテキスト変化による色反映
            if (after_equip.Status.ResistWind > before_equip.Status.ResistWind)
            {
                att_wind_txt_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.ResistWind < before_equip.Status.ResistWind)
            {
                att_wind_txt_var.color = parameter_down_color_;
            }
            // 雷邪耐性のテキスト変化による色反映
            if (after_equip.Status.ResistThunder > before_equip.Status.ResistThunder)
            {
                att_thunder_txt_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.ResistThunder < before_equip.Status.ResistThunder)
            {
                att_thunder_txt_var.color = parameter_down_color_;
            }
            // 水邪耐性のテキスト変化による色反映
            if (after_equip.Status.ResistIce > before_equip.Status.ResistIce)
            {
                att_water_txt_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.ResistIce < before_equip.Status.ResistIce)
            {
                att_water_txt_var.color = parameter_down_color_;
            }
            // 光邪耐性のテキスト変化による色反映
            if (after_equip.Status.ResistLight > before_equip.Status.ResistLight)
            {
                att_shine_txt_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.ResistLight < before_equip.Status.ResistLight)
            {
                att_shine_txt_var.color = parameter_down_color_;
            }
            // 闇邪耐性のテキスト変化による色反映
            if (after_equip.Status.ResistDark > before_equip.Status.ResistDark)
            {
                att_dark_txt_var.color = parameter_up_color_;
            }
            else if (after_equip.Status.ResistDark < before_equip.Status.ResistDark)
            {
                att_dark_txt_var.color = parameter_down_color_;
            }

            // 火邪耐性の増減値と増減アイコンをつける
            SetDiffText(this.att_fire_txt_dif_var, before_equip.Status.ResistFire, after_equip.Status.ResistFire, att_fire_up_var, att_fire_down_var);
            // 風邪耐性の増減値と増減アイコンをつける
            SetDiffText(this.att_wind_txt_dif_var, before_equip.Status.ResistWind, after_equip.Status.ResistWind, att_wind_up_var, att_wind_down_var);
            // 雷邪耐性の増減値と増減アイコンをつける
            SetDiffText(this.att_thunder_txt_dif_var, before_equip.Status.ResistThunder, after_equip.Status.ResistThunder, att_thunder_up_var, att_thunder_down_var);
            // 水邪耐性の増減値と増減アイコンをつける
            SetDiffText(this.att_water_txt_dif_var, before_equip.Status.ResistIce, after_equip.Status.ResistIce, att_ice_up_var, att_ice_down_var);
            // 光邪耐性の増減値と増減アイコンをつける
            SetDiffText(this.att_shine_txt_dif_var, before_equip.Status.ResistLight, after_equip.Status.ResistLight, att_shine_up_var, att_shine_down_var);
            // 闇邪耐性の増減値と増減アイコンをつける
            SetDiffText(this.att_dark_txt_dif_var, before_equip.Status.ResistDark, after_equip.Status.ResistDark, att_dark_up_var, att_dark_down_var);

            // 前のレベルの経験値
            int current_level_exp = after_equip.GetExpByLevel(after_equip.Level.Value);
            // 次のレベルの経験値
            int next_level_exp = after_equip.GetExpByLevel(after_equip.Level.Value + 1);
            // 現在の経験値
            int current_exp = after_equip.Exp.Value - current_level_exp;
            // 次のレベルまでに必要な経験値
            int nextgetExp = next_level_exp - after_equip.Exp.Value;
            // 次のレベルまでの経験値をstring型へ
            next_txt_at_var.text = nextgetExp.ToString();

            // サイズゲージ(現在の経験値/次のレベルの経験値)
            Vector2 size = next_gage_mask_var.GetComponent<RectTransform>().sizeDelta;
            // At maximum level there is no next threshold to measure against, so the gauge is
            // drawn full.
            if (after_equip.IsLevelMax)
            {
                size.x = max_exp_gage_width;
            }
            else
            {
                // The fill is the experience gained within the current level divided by the span
                // of that level. Casting the span to float makes the division fractional. For
                // example, with a level threshold of 100, a next threshold of 250, Exp 160 and a
                // full width of 200, the result is 60 / 150 = 0.4, so the width is 80. For the
                // same numbers the text above shows 250 - 160 = 90.
                size.x = max_exp_gage_width * ((current_exp) / ((float)next_level_exp - (float)current_level_exp));
            }
            // sizeDelta is a struct, so the changed copy has to be assigned back for the resize to
            // happen.
            next_gage_mask_var.GetComponent<RectTransform>().sizeDelta = size;

            // Clearing the script-added listeners before adding new ones keeps repeated SetUp
            // calls from registering the same handler more than once. Otherwise a single click
            // would raise its event once for every SetUp.
            btn_base_select_var.onClick.RemoveAllListeners();
            btn_continue_var.onClick.RemoveAllListeners();
            btn_close_var.onClick.RemoveAllListeners();
            btn_base_select_var.onClick.AddListener(OnClickBaseChange);
            btn_continue_var.onClick.AddListener(OnClickContinue);
            btn_close_var.onClick.AddListener(OnClickClose);
            // The reused icon gets the element and thumbnail of the equipment after the change.
            // The thumbnail is loaded under the EQUIP asset category.
            item_icon_.SetElement(after_equip.Element);
            item_icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, after_equip.ThumbnailPath);
        }

        /// <summary>
        /// パラメータ表示の切り替え
        /// </summary>
        private void ViewParam()
        {
            // Hides every view and then shows only the one at current_param_view_index_, so
            // exactly one view is active afterwards.
            foreach (GameObject view in param_views_)
            {
                view.SetActive(false);
            }
            // The index is kept inside the array by Update's wrap and by SetUp's reset to 0.
            param_views_[current_param_view_index_].SetActive(true);
        }

        /// <summary>
        ///上昇量プラスのセット
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="before">Textに入っていた前の値</param>
        /// <param name="after">Textに入る値</param>
        private void SetPlusText(Text text, int before, int after)
        {
            // Writes the new value itself, not a difference, and colours it by direction. An
            // unchanged value is shown as a dash.
            Color color;
            // Adding string.Empty turns the int into its decimal text.
            string value_txt = after + string.Empty;
            if (after > before)
            {
                color = this.parameter_up_color_;
            }
            else if (after < before)
            {
                color = this.parameter_down_color_;
            }
            else
            {
                color = this.parameter_nochange_color_;
                // When the value did not change, the number is replaced by a dash in the no-change
                // colour.
                value_txt = "-";
            }
            // The text and the colour are both set, so nothing from an earlier value remains.
            text.text = value_txt;
            text.color = color;
        }

        /// <summary>
        ///増減値と増減アイコンのセット
        /// </summary>
        /// <param name="text">表示するテキスト</param>
        /// <param name="before">Textに入っていた前の値</param>
        /// <param name="after">Textに入る値</param>
        private void SetDiffText(Text text, int before, int after, GameObject up, GameObject down, string equal_value_string = "-")
        {
            // Shows the signed difference after minus before and turns on at most one of the two
            // icons. For example, before 120 and after 150 gives "+30" with the up icon, before
            // 150 and after 120 gives "-30" with the down icon, and equal values give
            // equal_value_string with both icons hidden.
            string value_txt = (after - before) + string.Empty;

            if (after > before)
            {
                up.SetActive(true);
                down.SetActive(false);

                // Only a rise needs a "+" added, because a negative int already prints with its
                // own minus sign.
                value_txt = "+" + value_txt;
            }
            else if (after < before)
            {
                // A fall keeps the text as formatted, already negative, and shows only the down
                // icon.
                up.SetActive(false);
                down.SetActive(true);
            }
            else
            {
                up.SetActive(false);
                down.SetActive(false);
                // For no change, the caller's placeholder replaces the "0" that the subtraction
                // would have printed. The placeholder defaults to a dash.
                value_txt = equal_value_string;
            }

            // Adding empty strings on both sides leaves the text exactly equal to value_txt.
            text.text = string.Empty + value_txt + string.Empty;
        }

        /// <summary>
        /// 基礎装備を変えるボタンを押した時
        /// </summary>
        private void OnClickBaseChange()
        {
            // The null check is needed because invoking an event with no subscribers throws a
            // NullReferenceException. With no handler attached, the click does nothing.
            if (OnBaseChangeEvent != null)
            {
                OnBaseChangeEvent();
            }
        }
        /// <summary>
        /// 継続ボタンを押した時
        /// </summary>
        private void OnClickContinue()
        {
            // Same guard as above, so the continue button does nothing when no handler is
            // attached.
            if (OnContinueEvent != null)
            {
                OnContinueEvent();
            }
        }
        /// <summary>
        /// 閉じるボタンを押した時
        /// </summary>
        private void OnClickClose()
        {
            // Same guard as above, so the close button does nothing when no handler is attached.
            if (OnCloseEvent != null)
            {
                OnCloseEvent();
            }
        }

        /// <summary>
        /// Removes the listeners that SetUp added to the buttons before the base class runs its own
        /// cleanup.
        /// </summary>
        protected override void OnDestroy()
        {
            btn_base_select_var.onClick.RemoveAllListeners();
            btn_continue_var.onClick.RemoveAllListeners();
            btn_close_var.onClick.RemoveAllListeners();
            base.OnDestroy();
        }
    }
}

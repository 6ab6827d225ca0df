/*
 * Fills a job details popup: name, level, experience gauge, icon, weapon-type icons, nine growth
 * bars and a scrollable ability list. SetUp is the entry point; it writes the labels, then calls
 * SetGrowthType once per stat and SetAbilityList once. SetAbilityList keeps a pool of ability
 * cells that later SetUp calls reuse. Open, Close and the animation callbacks keep the ability
 * ScrollRect disabled while the popup animates. Taps on ability cells are re-raised as
 * TappedAbilityEvent, and the bottom button runs the callback passed to SetUp.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin {
    public class CpJobDetailsPopup : CpApplicationPopupUIBase {
        //--------------------------
        [Tooltip("成長タイプAの値"), SerializeField, Range(0f, 1f)]
        private float bar_range_a;
        [Tooltip("成長タイプBの値"), SerializeField, Range(0f, 1f)]
        private float bar_range_b;
        [Tooltip("成長タイプCの値"), SerializeField, Range(0f, 1f)]
        private float bar_range_c;
        [Tooltip("成長タイプDの値"), SerializeField, Range(0f, 1f)]
        private float bar_range_d;
        [Tooltip("成長タイプEの値"), SerializeField, Range(0f, 1f)]
        private float bar_range_e;
        [Tooltip("成長タイプFの値"), SerializeField, Range(0f, 1f)]
        private float bar_range_f;

        //-------------------------
        [Tooltip("閉じるボタン(下)を指定"), SerializeField]
        private Button execute_btn_;

        //---------------

        [Tooltip("ジョブアイコンImageを指定"), SerializeField]
        private Image job_icon_image;
        [Tooltip("ジョブ名ラベルを指定"), SerializeField]
        private Text job_name_label;
        [Tooltip("ジョブLvラベルを指定"), SerializeField]
        private Text job_level;
        [Tooltip("ジョブ詳細"), SerializeField]
        private Text job_detail_var;
        [Tooltip("現在のジョブ経験値ラベルを指定"), SerializeField]
        private Text current_job_exp;
        [Tooltip("次のレベルまでのジョブ経験値ラベルを指定"), SerializeField]
        private Text next_job_exp;
        [Tooltip("経験値ゲージImageを指定"), SerializeField]
        private Image exp_gauge_image;

        [Tooltip("HPの成長率バーImageを指定"), SerializeField]
        private Image growth_bar_hp;
        [Tooltip("HPの成長Textを指定"), SerializeField]
        private Text growth_label_hp;

        [Tooltip("物攻の成長率バーImageを指定"), SerializeField]
        private Image growth_bar_str;
        [Tooltip("物攻の成長Textを指定"), SerializeField]
        private Text growth_label_str;

        [Tooltip("魔攻の成長率バーImageを指定"), SerializeField]
        private Image growth_bar_int;
        [Tooltip("魔攻の成長Textを指定"), SerializeField]
        private Text growth_label_int;

        [Tooltip("物防の成長率バーImageを指定"), SerializeField]
        private Image growth_bar_vit;
        [Tooltip("物防の成長Textを指定"), SerializeField]
        private Text growth_label_vit;

        [Tooltip("魔防の成長率バーImageを指定"), SerializeField]
        private Image growth_bar_mnd;
        [Tooltip("魔防の成長Textを指定"), SerializeField]
        private Text growth_label_mnd;

        [Tooltip("すばやさの成長率バーImageを指定"), SerializeField]
        private Image growth_bar_agi;
        [Tooltip("すばやさの成長Textを指定"), SerializeField]
        private Text growth_label_agi;

        [Tooltip("命中の成長率バーImageを指定"), SerializeField]
        private Image growth_bar_hit;
        [Tooltip("命中の成長Textを指定"), SerializeField]
        private Text growth_label_hit;

        [Tooltip("回避の成長率バーImageを指定"), SerializeField]
        private Image growth_bar_dodge;
        [Tooltip("回避の成長Textを指定"), SerializeField]
        private Text growth_label_dodge;

        [Tooltip("クリティカルの成長率バーImageを指定"), SerializeField]
        private Image growth_bar_cri;
        [Tooltip("クリティカルの成長Textを指定"), SerializeField]
        private Text growth_label_cri;
        [Tooltip("基本アビリティCellを指定"), SerializeField]
        private CpJobAbilityCell base_ability_cell;
        [Tooltip("ScrollRectオブジェクトを指定"), SerializeField]
        private ScrollRect ability_scroll_rect;
        [Tooltip("Cellの間隔を指定"), SerializeField]
        private float ability_cell_margin;

        [Tooltip("装備出来る武器種"), SerializeField]
        private Image[] eq_genre_icons;

        /// <summary>
        /// Raised with the ability status id of the tapped ability cell; nothing happens when no
        /// handler is attached.
        /// </summary>
        public event System.Action<int> TappedAbilityEvent;

        //------------------
        JobInfo job_;
        CpUserInfo user_info_;
        System.Action closed_callback_;
        /// <summary>
        /// Pool of cloned ability cells, created on the first SetAbilityList call; it grows when a
        /// job has more abilities than before and is never shrunk.
        /// </summary>
        List<CpJobAbilityCell> ability_cells;

        //-------------------
        public void SetUp(JobInfo job, CpUserInfo user_info, CpMasterData master_data, System.Action closed_callback) {
            // A null job is replaced with a default JobInfo, so the rest of the method reads from
            // an instance instead of a null reference.
            if (job == null) job = new JobInfo();
            job_ = job;
            user_info_ = user_info;
            closed_callback_ = closed_callback;
            job_name_label.text = job.JobData.JobName;
            job_level.text = job.JobLevel.Value.ToString();
            current_job_exp.text = job.JobExp.ToString();
            // Shows the experience still needed, e.g. JobExp 30 and NextJobLevelExp 120 show 90
            // and fill the gauge to 0.25.
            next_job_exp.text = (job.NextJobLevelExp - job.JobExp).ToString();
            exp_gauge_image.fillAmount = (float)job.JobExp / job.NextJobLevelExp;
            // At max level the computed values are overwritten: the remaining label becomes "-"
            // and the gauge is shown full.
            if (job.IsMaxLevel) {
                next_job_exp.text = "-";
                exp_gauge_image.fillAmount = 1f;
            }
            job_detail_var.text = job.JobData.Description;

            //サムネ
            string thumb_path = string.Empty;
            thumb_path = job.JobData.ThumbPath;
            LoadSprite(thumb_path, sps =>
            {
                if (sps != null && sps.Length > 0) job_icon_image.sprite = sps[0];
                else job_icon_image.sprite = null;
            });

            // 武器种
            foreach (var icon in eq_genre_icons) {
                icon.gameObject.SetActive(false);
            }
            var install_data = EquipmentInstallTablePeer.GetByJobIdToHight(job.JobId);
            int index = 0;
            // Post-increment: slot 0 gets the install group's sprite, then index moves to 1 for
            // the job's own sprite. The array needs at least two entries; any further slots stay
            // hidden.
            eq_genre_icons[index].sprite = GetSpriteManager().GetSprite("equipment_kind_job_" + install_data.EquipmentInstallGroup);
            eq_genre_icons[index++].gameObject.SetActive(true);
            eq_genre_icons[index].sprite = GetSpriteManager().GetSprite("equipment_kind_job_" + job.JobId);
            eq_genre_icons[index].gameObject.SetActive(true);

            //-------------------
            //成長タイプ

            SetGrowthType(growth_bar_hp, growth_label_hp, job.GrowthTypeHp);
            SetGrowthType(growth_bar_str, growth_label_str, job.GrowthTypeStr);
            SetGrowthType(growth_bar_int, growth_label_int, job.GrowthTypeInt);
            SetGrowthType(growth_bar_vit, growth_label_vit, job.GrowthTypeVit);
            SetGrowthType(growth_bar_mnd, growth_label_mnd, job.GrowthTypeMnd);
            SetGrowthType(growth_bar_agi, growth_label_agi, job.GrowthTypeAgi);
            SetGrowthType(growth_bar_hit, growth_label_hit, job.GrowthTypeHit);
            SetGrowthType(growth_bar_dodge, growth_label_dodge, job.GrowthTypeDodge);
            SetGrowthType(growth_bar_cri, growth_label_cri, job.GrowthTypeCri);

            SetAbilityList(job_);

            // Removing before adding keeps repeated SetUp calls from attaching OnClickClose more
            // than once.
            execute_btn_.onClick.RemoveListener(OnClickClose);
            execute_btn_.onClick.AddListener(OnClickClose);
        }

        /// <summary>
        /// Maps a growth type to its configured fill amount and shows the enum name as the label,
        /// e.g. type C fills to bar_range_c and shows "C". Any type other than A to F gives an
        /// empty bar.
        /// </summary>
        private void SetGrowthType(Image bar, Text label, EnumDefine.JOB_GROWTH_TYPE type) {
            float type_bar;

            if(type == EnumDefine.JOB_GROWTH_TYPE.A) {
                type_bar = bar_range_a;
            }
            else if(type == EnumDefine.JOB_GROWTH_TYPE.B) {
                type_bar = bar_range_b;
            }
            else if(type == EnumDefine.JOB_GROWTH_TYPE.C) {
                type_bar = bar_range_c;
            }
            else if(type == EnumDefine.JOB_GROWTH_TYPE.D) {
                type_bar = bar_range_d;
            }
            else if(type == EnumDefine.JOB_GROWTH_TYPE.E) {
                type_bar = bar_range_e;
            }
            else if(type == EnumDefine.JOB_GROWTH_TYPE.F) {
                type_bar = bar_range_f;
            }
            else {
                type_bar = 0;
            }

            bar.fillAmount = type_bar;
            label.text = type.ToString();
        }

        /// <summary>アビリティ一覧を作成</summary>
        private void SetAbilityList(JobInfo job) {
            if(ability_cells == null) ability_cells = new List<CpJobAbilityCell>();
            JobAbilityTable.JobAbilityData[] abilities  = JobAbilityTablePeer.GetByJobIdJoinAbility(job.JobId);
            var cell = base_ability_cell;
            // The height is read from the template cell, which is then hidden because it serves
            // only as the source for clones.
            var cell_rect_height = cell.GetComponent<RectTransform>().sizeDelta.y;
            cell.gameObject.SetActive(false);
            var height = 0f;
            // All pooled cells are hidden first; only those needed for this job are shown again
            // below.
            foreach (var v in ability_cells) v.gameObject.SetActive(false);
            for (var i = 0; i < abilities.Count(); i++)
            {
                var d = abilities[i];
                // Reused cells keep the position set when they were created at the same index, so
                // only new clones are positioned.
                if (ability_cells.Count > i) {
                    cell = ability_cells[i];
                } else {
                    cell = GameObject.Instantiate(base_ability_cell.gameObject).GetComponent<CpJobAbilityCell>();
                    var rect = cell.GetComponent<RectTransform>();
                    rect.SetParent(ability_scroll_rect.content.transform, false);
                    var pos = rect.anchoredPosition;
                    // Cells stack downward, e.g. height 100 and margin 10 place index 2 at y =
                    // -220.
                    pos.y = -i * (cell_rect_height + ability_cell_margin);
                    rect.anchoredPosition = pos;
                    ability_cells.Add(cell);
                }
                cell.SetUp(job.JobId, d, user_info_);
                // Unsubscribing before subscribing keeps a reused cell from calling OnClickCell
                // twice per tap.
                cell.OnClickEvent -= OnClickCell;
                cell.OnClickEvent += OnClickCell;
                // An ability is enabled only when the job's level has reached the level the
                // ability requires.
                if (job.JobLevel.Value < d.JobLevel) {
                    cell.EnableAbility = false;
                } else {
                    cell.EnableAbility = true;
                }
                cell.gameObject.SetActive(true);
                // Tracks the bottom edge of the last cell; with three cells of height 100 and
                // margin 10 it ends at -330.
                height = -(i + 1) * (cell_rect_height + ability_cell_margin);
            }
            var content = ability_scroll_rect.content;
            var size = content.sizeDelta;
            // Content height becomes the stacked height, 330 in the example; with no abilities it
            // is 0.
            size.y = -height;
            content.sizeDelta = size;
        }

        public override void Open() {
            // Scrolling stays off during the open animation and is turned on again in
            // CompleteOpenAnimation.
            ability_scroll_rect.enabled = false;
            base.Open();
        }

        private void OnClickCell(CpJobAbilityCell cell) {
            // Passes on the ability status id of the tapped cell to TappedAbilityEvent
            // subscribers.
            if (TappedAbilityEvent != null) TappedAbilityEvent(cell.AbilityStatusData.AbilityStatusId);
        }

        public override void CompleteOpenAnimation() {
            base.CompleteOpenAnimation();
            ability_scroll_rect.enabled = true;

        }

        public override void Close() {
            // Scrolling is turned off before the close animation starts.
            ability_scroll_rect.enabled = false;
            base.Close();
        }

        /// <summary>
        /// Left empty, so nothing from the base class runs when the close animation finishes.
        /// </summary>
        public override void CompleteCloseAnimation() {
        }

        //----下
        private void OnClickClose() {
            // Invokes the callback given to SetUp.
            closed_callback_();
        }
        //------------
        protected override void OnDestroy() {
            // Detaches the close handler that SetUp attached before the base class cleanup runs.
            execute_btn_.onClick.RemoveListener(OnClickClose);
            base.OnDestroy();
        }
    }
}

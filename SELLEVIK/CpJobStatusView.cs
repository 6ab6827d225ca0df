/*
 * Fills a status panel for one job with its level, total power, nine stats and six resistances.
 * Each value is coloured, and up/down markers are toggled, by comparing it with a second job
 * passed in as the one before. Setup is the entry point: it stores both jobs, rewires the detail
 * button and the long-tap handler, hides every marker, and writes texts and colours for one of
 * three cases: no job, a dummy job, or a real job. For a MAIN type the stats are read directly off
 * the job; for any other type they are computed at a sub-job level derived from main_job_level,
 * and the total is their sum. The two public events hand the stored job to listeners when the
 * detail button is tapped or the icon is long-pressed, and the arrow buttons move the inherited
 * selector index by one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// 各ジョブのステータスを表示する
        /// </summary>
        public class CpJobStatusView : CpFlickSelector
        {
            /// <summary>
            /// Used for the job name, for values that did not change, and for every cell of a dummy
            /// job; values that rose or fell take up_text_color or down_text_color instead.
            /// </summary>
            [Header("■■■■■■ ここからCpBlacksmithStatusView ■■■■■■")]
            [SerializeField, Tooltip("表示する値がある時の文字色")]
            Color active_text_color_;

            /// <summary>
            /// Applied only when Setup receives no job at all, where every text shows "-".
            /// </summary>
            [SerializeField, Tooltip("表示する値が無い場合の文字色")]
            Color inactive_text_color_;

            /// <summary>
            /// Chosen by SetTextColor when the new value is strictly greater than the before value.
            /// </summary>
            [Tooltip("数値上昇色")]
            [SerializeField]
            Color up_text_color;

            /// <summary>
            /// Chosen by SetTextColor when the new value is strictly smaller than the before value.
            /// </summary>
            [Tooltip("数値低下色")]
            [SerializeField]
            Color down_text_color;

            /// <summary>
            /// Its click listener is removed and re-added at the end of every Setup, so it always
            /// holds exactly one OnClickPrev handler.
            /// </summary>
            [Tooltip("Backボタン")]
            [SerializeField]
            UnityEngine.UI.Button arrow_l_var;

            /// <summary>
            /// Wired like arrow_l_var, but to OnClickNext.
            /// </summary>
            [Tooltip("Nextボタン")]
            [SerializeField]
            UnityEngine.UI.Button arrow_r_var;

            /// <summary>
            /// Visible only for a dummy job; hidden both for a real job and when Setup gets no job.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Image job_lock_var;

            /// <summary>
            /// Also carries the long-tap handler added in Setup. A grey tint marks a dummy job and
            /// white a real one, and the object is hidden entirely when there is no job.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Image job_icon_var;

            /// <summary>
            /// Shows TotalPow for a MAIN job, or the sum of the nine level-based stats for any
            /// other type.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text total_pow_var;

            /// <summary>
            /// Shows JobLevel for a MAIN job, or the sub-job level for any other type.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text job_level_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text job_name_var;

            /// <summary>
            /// The nine stat texts from HP to CRI each pair with an up and a down marker object
            /// below. Each pair is compared against the before job's value of the same stat.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_hp_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_agi_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_hit_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_str_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_vit_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_dodge_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_int_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_mnd_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text equipment_cri_var;

            /// <summary>
            /// The six resistance texts come from JobData, not from a level lookup, so they read
            /// the same whether the job is shown as MAIN or as a sub job.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text attr_fire_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text attr_wind_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text attr_thunder_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text attr_ice_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text attr_light_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.UI.Text attr_dark_var;
            
            /// <summary>
            /// Start of the up/down marker objects. Setup hides all of them first, then each
            /// SetTextColor call turns on at most one of its pair.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject equipment_level_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject equipmentlevel_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject total_val_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject total_val_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject hp_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject hp_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject agi_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject agi_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject hit_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject hit_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject str_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject str_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject vit_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject vit_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject dodge_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject dodge_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject int_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject int_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject mnd_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject mnd_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject cri_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject cri_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_fire_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_fire_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_wind_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_wind_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_thunder_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_thunder_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_ice_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_ice_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_light_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_light_up_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_dark_down_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            UnityEngine.GameObject attr_dark_up_var;

            /// <summary>
            /// Its click listener is replaced on every Setup and raises JobDetailTapEvent.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            Button job_detail_btn_var;

            /// <summary>
            /// Fixed pool of slots filled in order with equipment-kind sprites. Eligible kinds
            /// beyond the array length are not shown.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            Image[] eq_genre_icons;

            /// <summary>
            /// Shown for a real job. For a dummy job or no job it is hidden and
            /// job_dtail_container_var is shown instead.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            GameObject job_total_pow_container_var;

            [SerializeField, Tooltip("TIPS_STRING")]
            GameObject job_dtail_container_var;

            /// <summary>
            /// Receives the job's LockedDescription for both dummy and real jobs; when Setup gets
            /// no job it keeps its previous text.
            /// </summary>
            [SerializeField, Tooltip("TIPS_STRING")]
            Text job_detail_var;

            /// <summary>
            /// Job currently displayed. Both public events pass it to their listeners, so they can
            /// receive null when Setup was given no job.
            /// </summary>
            CpJobInfo equip_;
            
            /// <summary>
            /// Job to compare against. When it is null and the current job is real, values are
            /// compared with zero instead.
            /// </summary>
            CpJobInfo before_equip_;

            /// <summary>
            /// Raised from OnLongTapJobIcon with equip_, not with the pressed object.
            /// </summary>
            public event Action<CpJobInfo> JobIconLongTapEvent;

            /// <summary>
            /// Raised from OnClickJobDetail with equip_.
            /// </summary>
            public event Action<CpJobInfo> JobDetailTapEvent;

            /// <summary>
            /// Created on the icon object during the first Setup and reused afterwards, so repeated
            /// Setup calls add only one handler component.
            /// </summary>
            CpApplicationUIBase.LongTapHandler long_tap_;

            /// <summary>
            /// Empty; all wiring and display work happens in Setup.
            /// </summary>
            void Start()
            {
            }

            /// <summary>
            /// type chooses direct stats (MAIN) or level-derived sub-job stats, and main_job_level
            /// is read only for the latter. ignore_equipmentkindjob_ids lists equipment kinds to
            /// leave out of the icon row. Every call resets listeners and markers, so the same view
            /// can be set up again whenever the shown job changes.
            /// </summary>
            public void Setup(CpJobChange.JOB_EQUIP_TYPE type, int main_job_level, CpJobInfo equip, CpJobInfo before_equip = null, List<int> ignore_equipmentkindjob_ids= null)
            {
                equip_ = equip;

                before_equip_ = before_equip;

                // Removing before adding keeps exactly one click handler however many times Setup
                // runs.
                job_detail_btn_var.onClick.RemoveAllListeners();
                job_detail_btn_var.onClick.AddListener(OnClickJobDetail);

                // The null check ensures the component is added only once per view.
                if (long_tap_ == null)
                {
                    long_tap_ = job_icon_var.gameObject.AddComponent<CpApplicationUIBase.LongTapHandler>();
                }
                
                // Re-registered on each call. The callback reads equip_ when the tap happens, so
                // it always reports the job from the latest Setup.
                long_tap_.SetUp(OnLongTapJobIcon, 0.5f, false);

                // No job: hide the lock icon and the power container, and show the detail
                // container instead.
                if (equip == null)
                {
                    job_lock_var.gameObject.SetActive(false);
                    job_total_pow_container_var.gameObject.SetActive(false);
                    job_dtail_container_var.gameObject.SetActive(true);
                }
                else
                {
                    // The lock icon simply follows IsDummy.
                    job_lock_var.gameObject.SetActive(equip.IsDummy);

                    if (equip.IsDummy)
                    {
                        job_icon_var.color = Color.gray;
                        job_total_pow_container_var.gameObject.SetActive(false);
                        job_dtail_container_var.gameObject.SetActive(true);
                    }
                    else
                    {
                        job_icon_var.color = Color.white;
                        job_total_pow_container_var.gameObject.SetActive(true);
                        job_dtail_container_var.gameObject.SetActive(false);
                    }

                    // Written for real jobs too, although the detail container is visible only for
                    // a dummy job.
                    job_detail_var.text = equip.JobData.LockedDescription;
                }
                
                // Every marker is cleared before the branches run. The no-job and dummy paths
                // never call SetTextColor, so without this step markers from a previous Setup
                // would stay visible.
                equipment_level_up_var.SetActive(false);
                equipmentlevel_down_var.SetActive(false);
                //ジョブ総合値
                total_val_down_var.SetActive(false);
                total_val_up_var.SetActive(false);
                //HP
                hp_down_var.SetActive(false);
                hp_up_var.SetActive(false);
                //AGI
                agi_down_var.SetActive(false);
                agi_up_var.SetActive(false);
                //HIT
                hit_down_var.SetActive(false);
                hit_up_var.SetActive(false);
                //STR
                str_down_var.SetActive(false);
                str_up_var.SetActive(false);
                //VIT
                vit_down_var.SetActive(false);
                vit_up_var.SetActive(false);
                //DODGE
                dodge_down_var.SetActive(false);
                dodge_up_var.SetActive(false);
                //INT
                int_down_var.SetActive(false);
                int_up_var.SetActive(false);
                //MND
                mnd_down_var.SetActive(false);
                mnd_up_var.SetActive(false);
                //CRI
                cri_down_var.SetActive(false);
                cri_up_var.SetActive(false);
                //属性：炎
                attr_fire_down_var.SetActive(false);
                attr_fire_up_var.SetActive(false);
                //属性：風
                attr_wind_down_var.SetActive(false);
                attr_wind_up_var.SetActive(false);
                //属性：雷
                attr_thunder_down_var.SetActive(false);
                attr_thunder_up_var.SetActive(false);
                //属性：氷
                attr_ice_down_var.SetActive(false);
                attr_ice_up_var.SetActive(false);
                //属性：光
                attr_light_down_var.SetActive(false);
                attr_light_up_var.SetActive(false);
                //属性：闇
                attr_dark_down_var.SetActive(false);
                attr_dark_up_var.SetActive(false);

                // Without a job the icon is hidden and every value becomes "-" in the inactive
                // colour.
                if (equip_ == null)
                {
                    job_icon_var.gameObject.SetActive(false);
                    total_pow_var.text = "-";
                    job_level_var.text = "-";
                    job_name_var.text = "-";
                    equipment_hp_var.text = "-";
                    equipment_agi_var.text = "-";
                    equipment_hit_var.text = "-";
                    equipment_str_var.text = "-";
                    equipment_vit_var.text = "-";
                    equipment_dodge_var.text = "-";
                    equipment_int_var.text = "-";
                    equipment_mnd_var.text = "-";
                    equipment_cri_var.text = "-";
                    attr_fire_var.text = "-";
                    attr_wind_var.text = "-";
                    attr_thunder_var.text = "-";
                    attr_ice_var.text = "-";
                    attr_light_var.text = "-";
                    attr_dark_var.text = "-";

                    total_pow_var.color = inactive_text_color_;
                    job_level_var.color = inactive_text_color_;
                    job_name_var.color = inactive_text_color_;
                    equipment_hp_var.color = inactive_text_color_;
                    equipment_agi_var.color = inactive_text_color_;
                    equipment_hit_var.color = inactive_text_color_;
                    equipment_str_var.color = inactive_text_color_;
                    equipment_vit_var.color = inactive_text_color_;
                    equipment_dodge_var.color = inactive_text_color_;
                    equipment_int_var.color = inactive_text_color_;
                    equipment_mnd_var.color = inactive_text_color_;
                    equipment_cri_var.color = inactive_text_color_;
                    attr_fire_var.color = inactive_text_color_;
                    attr_wind_var.color = inactive_text_color_;
                    attr_thunder_var.color = inactive_text_color_;
                    attr_ice_var.color = inactive_text_color_;
                    attr_light_var.color = inactive_text_color_;
                    attr_dark_var.color = inactive_text_color_;
                }
                else
                {
                    // The job's image path is the key passed to LoadSprite.
                    string job_image_path = string.Empty;

                    // The path depends only on JobId, so a dummy job still loads its picture,
                    // which is then shown with the grey tint.
                    job_image_path = ImagePath.GetJobImagePath(equip_.JobId);

                    job_icon_var.gameObject.SetActive(true);

                    // The callback uses the first returned sprite. If nothing is returned it
                    // clears the icon, so the previous job's picture does not remain.
                    LoadSprite(job_image_path, (Sprite[] sps) =>
                    {
                        if (sps != null && sps.Length > 0)
                        {
                            job_icon_var.sprite = sps[0];
                        }
                        else
                        {
                            job_icon_var.sprite = null;
                        }
                    });

                    // All values start at 0. The before values stay 0 whenever before_equip is
                    // null, so the later comparisons then run against zero.
                    int total = 0;
                    int level = 0;
                    int hp = 0;
                    int agi = 0;
                    int hit = 0;
                    int str = 0;
                    int vit = 0;
                    int dodge = 0;
                    int Int = 0;
                    int mnd = 0;
                    int cri = 0;
                    int before_total = 0;
                    int before_level = 0;
                    int before_hp = 0;
                    int before_agi = 0;
                    int before_hit = 0;
                    int before_str = 0;
                    int before_vit = 0;
                    int before_dodge = 0;
                    int before_int = 0;
                    int before_mnd = 0;
                    int before_cri = 0;

                    // MAIN reads the stored values, including TotalPow, straight from the job
                    // without any level lookup.
                    if (type == CpJobChange.JOB_EQUIP_TYPE.MAIN)
                    {
                        //BASE
                        total = equip_.TotalPow;
                        level = equip_.JobLevel;
                        hp = equip_.Hp;
                        agi = equip_.Agi;
                        hit = equip_.Hit;
                        str = equip_.Str;
                        vit = equip_.Vit;
                        dodge = equip_.Dodge;
                        Int = equip_.Int;
                        mnd = equip_.Mnd;
                        cri = equip_.Cri;

                        //BEFORE
                        if (before_equip != null)
                        {
                            before_total = before_equip.TotalPow;
                            before_level = before_equip.JobLevel;
                            before_hp = before_equip.Hp;
                            before_agi = before_equip.Agi;
                            before_hit = before_equip.Hit;
                            before_str = before_equip.Str;
                            before_vit = before_equip.Vit;
                            before_dodge = before_equip.Dodge;
                            before_int = before_equip.Int;
                            before_mnd = before_equip.Mnd;
                            before_cri = before_equip.Cri;
                        }
                        else
                        {
                            // Explicit zeros; with these, any positive stat of a real job is later
                            // shown as a rise.
                            before_total = 0;
                            before_level = 0;
                            before_hp = 0;
                            before_agi = 0;
                            before_hit = 0;
                            before_str = 0;
                            before_vit = 0;
                            before_dodge = 0;
                            before_int = 0;
                            before_mnd = 0;
                            before_cri = 0;
                        }
                    }
                    else
                    {
                        //BASE
                        level  = equip_.GetSubJobLevel(main_job_level);
                        // Each stat is looked up at the sub-job level obtained from
                        // main_job_level, and every getter receives the same false argument.
                        hp     = equip_.GetHpByLevel(level, false);
                        agi    = equip_.GetAgiByLevel(level, false);
                        hit    = equip_.GetHitByLevel(level, false);
                        str    = equip_.GetStrByLevel(level, false);
                        vit    = equip_.GetVitByLevel(level, false);
                        dodge  = equip_.GetDodgeByLevel(level, false);
                        Int    = equip_.GetIntByLevel(level, false);
                        mnd    = equip_.GetMndByLevel(level, false);
                        cri    = equip_.GetCriByLevel(level, false);

                        // The total is recomputed rather than read from TotalPow. For example, hp
                        // 120, agi 10, hit 5, str 30, vit 20, dodge 4, Int 8, mnd 6 and cri 2 give
                        // a total of 205.
                        total = hp + agi + hit + str + vit + dodge + Int + mnd + cri;

                        //BEFORE
                        if (before_equip != null)
                        {
                            // The before job's level is derived from the same main_job_level, so
                            // both jobs are compared as sub jobs under one main level.
                            before_level = before_equip.GetSubJobLevel(main_job_level);
                            before_hp = before_equip.GetHpByLevel(before_level, false);
                            before_agi = before_equip.GetAgiByLevel(before_level, false);
                            before_hit = before_equip.GetHitByLevel(before_level, false);
                            before_str = before_equip.GetStrByLevel(before_level, false);
                            before_vit = before_equip.GetVitByLevel(before_level, false);
                            before_dodge = before_equip.GetDodgeByLevel(before_level, false);
                            before_int = before_equip.GetIntByLevel(before_level, false);
                            before_mnd = before_equip.GetMndByLevel(before_level, false);
                            before_cri = before_equip.GetCriByLevel(before_level, false);

                            // Summed in the same order and the same way as total, so the two
                            // totals are directly comparable.
                            before_total = before_hp + before_agi + before_hit + before_str + before_vit + before_dodge + before_int + before_mnd + before_cri;
                        }
                        else
                        {
                            before_total = 0;
                            before_level = 0;
                            before_hp = 0;
                            before_agi = 0;
                            before_hit = 0;
                            before_str = 0;
                            before_vit = 0;
                            before_dodge = 0;
                            before_int = 0;
                            before_mnd = 0;
                            before_cri = 0;
                        }
                    }

                    // These texts are written even for a dummy job; the dummy branch further down
                    // replaces them with "-".
                    total_pow_var.text = total.ToString();
                    job_level_var.text = level.ToString();
                    job_name_var.text = equip_.JobData.JobName;
                    equipment_hp_var.text = hp.ToString();
                    equipment_agi_var.text = agi.ToString();
                    equipment_hit_var.text = hit.ToString();
                    equipment_str_var.text = str.ToString();
                    equipment_vit_var.text = vit.ToString();
                    equipment_dodge_var.text = dodge.ToString();
                    equipment_int_var.text = Int.ToString();
                    equipment_mnd_var.text = mnd.ToString();
                    equipment_cri_var.text = cri.ToString();
                    attr_fire_var.text = equip_.JobData.ResistFire.ToString();
                    attr_wind_var.text = equip_.JobData.ResistWind.ToString();
                    attr_thunder_var.text = equip_.JobData.ResistThunder.ToString();
                    attr_ice_var.text = equip_.JobData.ResistIce.ToString();
                    attr_light_var.text = equip_.JobData.ResistLight.ToString();
                    attr_dark_var.text = equip_.JobData.ResistDark.ToString();
                                                            
                    // Three cases follow. A real job with a before job compares every value,
                    // resistances included. A real job without one compares level, total and stats
                    // against zero, so any positive value shows its up marker, and resistances
                    // just take the active colour. A dummy job shows "-". Example: before_hp 100
                    // and hp 120 turns on hp_up_var and sets up_text_color.
                    job_name_var.color = active_text_color_;

                    // 差分カラー確認
                    if (before_equip_ != null && !equip.IsDummy == true)
                    {
                        //Lv
                        SetTextColor(job_level_var, before_level, level, equipment_level_up_var, equipmentlevel_down_var);
                        //ジョブ総合値
                        SetTextColor(total_pow_var, before_total, total, total_val_up_var, total_val_down_var);
                        //HP
                        SetTextColor(equipment_hp_var, before_hp, hp, hp_up_var, hp_down_var);
                        //AGI
                        SetTextColor(equipment_agi_var, before_agi, agi, agi_up_var, agi_down_var);
                        //HIT
                        SetTextColor(equipment_hit_var, before_hit, hit, hit_up_var, hit_down_var);
                        //STR
                        SetTextColor(equipment_str_var, before_str, str, str_up_var, str_down_var);
                        //VIT
                        SetTextColor(equipment_vit_var, before_vit, vit, vit_up_var, vit_down_var);
                        //DODGE
                        SetTextColor(equipment_dodge_var, before_dodge, dodge, dodge_up_var, dodge_down_var);
                        //INT
                        SetTextColor(equipment_int_var, before_int, Int, int_up_var, int_down_var);
                        //MND
                        SetTextColor(equipment_mnd_var, before_mnd, mnd, mnd_up_var, mnd_down_var);
                        //CRI
                        SetTextColor(equipment_cri_var, before_cri, cri, cri_up_var, cri_down_var);
                        //属性：炎
                        SetTextColor(attr_fire_var, before_equip_.JobData.ResistFire, equip_.JobData.ResistFire, attr_fire_up_var, attr_fire_down_var);
                        //属性：風
                        SetTextColor(attr_wind_var, before_equip_.JobData.ResistWind, equip_.JobData.ResistWind, attr_wind_up_var, attr_wind_down_var);
                        //属性：雷
                        SetTextColor(attr_thunder_var, before_equip_.JobData.ResistThunder, equip_.JobData.ResistThunder, attr_thunder_up_var, attr_thunder_down_var);
                        //属性：氷
                        SetTextColor(attr_ice_var, before_equip_.JobData.ResistIce, equip_.JobData.ResistIce, attr_ice_up_var, attr_ice_down_var);
                        //属性：光
                        SetTextColor(attr_light_var, before_equip_.JobData.ResistLight, equip_.JobData.ResistLight, attr_light_up_var, attr_light_down_var);
                        //属性 : 闇
                        SetTextColor(attr_dark_var, before_equip_.JobData.ResistDark, equip_.JobData.ResistDark, attr_dark_up_var, attr_dark_down_var);
                    }
                    else if (!equip.IsDummy)
                    {
                        //Lv
                        SetTextColor(job_level_var, before_level, level, total_val_up_var, total_val_down_var);
                        //ジョブ総合値
                        SetTextColor(total_pow_var, before_total, total, equipment_level_up_var, equipmentlevel_down_var);
                        //HP
                        SetTextColor(equipment_hp_var, before_hp, hp, hp_up_var, hp_down_var);
                        //AGI
                        SetTextColor(equipment_agi_var, before_agi, agi, agi_up_var, agi_down_var);
                        //HIT
                        SetTextColor(equipment_hit_var, before_hit, hit, hit_up_var, hit_down_var);
                        //STR
                        SetTextColor(equipment_str_var, before_str, str, str_up_var, str_down_var);
                        //VIT
                        SetTextColor(equipment_vit_var, before_vit, vit, vit_up_var, vit_down_var);
                        //DODGE
                        SetTextColor(equipment_dodge_var, before_dodge, dodge, dodge_up_var, dodge_down_var);
                        //INT
                        SetTextColor(equipment_int_var, before_int, Int, int_up_var, int_down_var);
                        //MND
                        SetTextColor(equipment_mnd_var, before_mnd, mnd, mnd_up_var, mnd_down_var);
                        //CRI
                        SetTextColor(equipment_cri_var, before_cri, cri, cri_up_var, cri_down_var);
                        //属性：炎
                        attr_fire_var.color = active_text_color_;
                        //属性：風
                        attr_wind_var.color = active_text_color_;
                        //属性：雷
                        attr_thunder_var.color = active_text_color_;
                        //属性：氷
                        attr_ice_var.color = active_text_color_;
                        //属性：光
                        attr_light_var.color = active_text_color_;
                        //属性 : 闇
                        attr_dark_var.color = active_text_color_;
                    }
                    else
                    {
                        // Dummy job: the computed values are replaced with "-" in the active
                        // colour, not the inactive one. No marker is turned on, and the job name
                        // set above stays visible.
                        job_level_var.text = "-";
                        total_pow_var.text = "-";
                        equipment_hp_var.text = "-";
                        equipment_agi_var.text = "-";
                        equipment_hit_var.text = "-";
                        equipment_str_var.text = "-";
                        equipment_vit_var.text = "-";
                        equipment_dodge_var.text = "-";
                        equipment_int_var.text = "-";
                        equipment_mnd_var.text = "-";
                        equipment_cri_var.text = "-";
                        attr_fire_var.text = "-";
                        attr_wind_var.text = "-";
                        attr_thunder_var.text = "-";
                        attr_ice_var.text = "-";
                        attr_light_var.text = "-";
                        attr_dark_var.text = "-";

                        job_level_var.color = active_text_color_;
                        total_pow_var.color = active_text_color_;
                        equipment_hp_var.color = active_text_color_;
                        equipment_agi_var.color = active_text_color_;
                        equipment_hit_var.color = active_text_color_;
                        equipment_str_var.color = active_text_color_;
                        equipment_vit_var.color = active_text_color_;
                        equipment_dodge_var.color = active_text_color_;
                        equipment_int_var.color = active_text_color_;
                        equipment_mnd_var.color = active_text_color_;
                        equipment_cri_var.color = active_text_color_;
                        attr_fire_var.color = active_text_color_;
                        attr_wind_var.color = active_text_color_;
                        attr_thunder_var.color = active_text_color_;
                        attr_ice_var.color = active_text_color_;
                        attr_light_var.color = active_text_color_;
                        attr_dark_var.color = active_text_color_;
                    }
                }

                // All slots are hidden first, so slots used by a previous job with more equipment
                // kinds do not stay visible.
                foreach (var icon in eq_genre_icons)
                {
                    icon.gameObject.SetActive(false);
                }

                if (equip_ != null)
                {
                    // The icon row is built from this job's equipment rows, in the order
                    // GetByJobId returns them.
                    var equipments = JobEquipmentTablePeer.GetByJobId(equip_.JobId);
                    int i = 0;
                    foreach (var equipment in equipments)
                    {
                        // Rows with kind 0 or 1 never produce an icon and do not use up a slot.
                        if (equipment.EquipmentKindJob == 1 ||
                            equipment.EquipmentKindJob == 0)
                        {
                            continue;
                        }

                        // Kinds listed by the caller are skipped in the same way; a null list
                        // skips nothing.
                        if (ignore_equipmentkindjob_ids != null &&
                            ignore_equipmentkindjob_ids.Contains(equipment.EquipmentKindJob))
                        {
                            continue;
                        }

                        // Stops once the slots run out. For example, with 3 slots and 5 eligible
                        // kinds only the first 3 appear.
                        if (i >= eq_genre_icons.Length)
                        {
                            break;
                        }

                        // The sprite name is built from the kind number, so kind 4 looks up
                        // "equipment_kind_job_4".
                        eq_genre_icons[i].sprite = GetSpriteManager().GetSprite("equipment_kind_job_" + equipment.EquipmentKindJob);
                        eq_genre_icons[i].gameObject.SetActive(true);
                        i++;
                    }
                }
                
                // The base selector setup runs only after this view's content has been written.
                // The arrow listeners are then replaced, so each Setup leaves one handler per
                // arrow.
                base.Setup();
                arrow_l_var.onClick.RemoveAllListeners();
                arrow_r_var.onClick.RemoveAllListeners();
                arrow_l_var.onClick.AddListener(OnClickPrev);
                arrow_r_var.onClick.AddListener(OnClickNext);
            }

            /// <summary>
            /// Listeners get the job stored by the last Setup; if there are no subscribers the tap
            /// does nothing.
            /// </summary>
            void OnClickJobDetail()
            {
                if (JobDetailTapEvent != null)
                {
                    JobDetailTapEvent(equip_);
                }
            }

            /// <summary>
            /// target is ignored; listeners receive equip_ rather than the pressed object.
            /// </summary>
            void OnLongTapJobIcon(GameObject target)
            {
                if (JobIconLongTapEvent != null)
                {
                    JobIconLongTapEvent(equip_);
                }
            }

            /// <summary>
            /// 差分による文字色セット
            /// </summary>
            void SetTextColor(Text text, int before, int after, GameObject up, GameObject down)
            {
                // Strictly greater shows only the up marker and the up colour, strictly smaller
                // shows only the down marker and the down colour, and equal hides both and uses
                // the active colour. For example, before 50 and after 45 turns on down and sets
                // down_text_color. Both markers of the pair are always set, so the result does not
                // depend on their earlier state.
                Color color;

                if (after > before)
                {
                    up.SetActive(true);
                    down.SetActive(false);
                    color = up_text_color;
                }
                else if (after < before)
                {
                    up.SetActive(false);
                    down.SetActive(true);
                    color = down_text_color;
                }
                else
                {
                    up.SetActive(false);
                    down.SetActive(false);
                    color = active_text_color_;
                }

                text.color = color;
            }

            /// <summary>
            /// Passes CurrentIndex - 1 to SetIndex as is, with 0.25f as the second argument; no
            /// bounds check is done here.
            /// </summary>
            void OnClickPrev()
            {
                SetIndex(CurrentIndex - 1, 0.25f);
            }
            /// <summary>
            /// Same as OnClickPrev, but moving one index forward.
            /// </summary>
            void OnClickNext()
            {
                SetIndex(CurrentIndex + 1, 0.25f);
            }
        }
    }
}

/*
 * Shows a popup with a faith's name, icon, experience, level, job, type, roles, stat gauges and
 * ability list, and reports user actions through UniRx subjects that other code subscribes to.
 * Awake binds the child views into ui_, loads the scrollbar and wires the buttons. SetUp then
 * fills the views from a FaithInfo and calls RedrawLevel, which redraws everything that depends on
 * the level. In sample mode a level counter lets the user try other levels, the level starts at
 * TotalMaxLevel, and Close writes the backed-up level back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;


namespace SELLEVIK.Chopin {


    public class FaithDetailPopup : CpApplicationPopupUIBase {

        /// <summary>
        /// Filter for the ability list. The switch button relies on the values ALL 0, COMMAND 1 and
        /// PASSIVE 2 in this order.
        /// </summary>
        public enum ABILITY_VIEW_TYPE {
            ALL,
            COMMAND,
            PASSIVE
        }

        private readonly string scroll_bar_prefab_path_ = "UI/Common/VerticalScrollbar";

        private readonly Components ui_ = new Components();

        /// <summary>
        /// Fires when the cancel button or the background is pressed while the popup is open.
        /// </summary>
        public Subject<Unit> OnClickCancelEvent { get; private set; }

        /// <summary>
        /// Fires with the shown FaithInfo when the limit-break button is pressed while open.
        /// </summary>
        public Subject<FaithInfo> OnClickLimitbreakEvent { get; private set; }

        /// <summary>
        /// Forwards the ability chosen in any cell of the current ability list.
        /// </summary>
        public Subject<FaithInfo.FaithAbility> OnSelectAbilityIconEvent { get; private set; }

        public Subject<ABILITY_VIEW_TYPE> OnChangedAbilityViewEvent { get; private set; }

        /// <summary>
        /// Set by SetUp, and read by the limit-break and ability-view handlers and by RedrawLevel.
        /// </summary>
        public FaithInfo FaithInfo { get; private set; }

        /// <summary>
        /// True when SetUp was asked for sample mode, in which Close restores FaithInfo.Level from
        /// BackupLevel.
        /// </summary>
        public bool IsSample { get; private set; }

        /// <summary>
        /// View references filled by Bind in Awake. faith_icon and scrollbar are replaced in Awake,
        /// level_numbur_counter is created on the first sample SetUp, and ability_cell_list holds
        /// the cells SetAblityView built.
        /// </summary>
        private class Components : ITransformToClassBinder {
            public Text name_text = null;

            public Transform faith_icon_attachpoint = null;

            public CpItemIcon faith_icon = null;
            

            public Transform lv_adjuster = null;

            public Transform number_counter_locator = null;

            public CpUINumberCounter level_numbur_counter = null;

            public Text notice_text = null;

            public Text level_text = null;

            public Transform level_max_badge = null;

            public Text max_level_text = null;

            public Transform limitbreak_level_max_badge = null;


            public ExperienceGage exp_gage = null;

            public Text job_name_text = null;

            public Text type_name_text = null;

            public Text description_text = null;


            public Image hp_gage = null;

            public Image str_gage = null;

            public Image int_gage = null;

            public Image vit_gage = null;

            public Image mnd_gage = null;

            public Image hit_gage = null;

            public Image agi_gage = null;

            public Image dodge_gage = null;

            public Image cri_gage = null;

            public Text middle_number_text = null;


            public ScrollRect scroll = null;

            public ExtendScrollBar scrollbar = null;

            public Transform role_cell_box = null;

            public Transform ability_cell_box = null;

            public Button switch_ability_view_btn = null;
                       
            public Button cancel_btn = null;

            public Transform btn_area = null;

            public Button limitbreak_btn = null;

            public List<FaithDetailAbilityCell> ability_cell_list = new List<FaithDetailAbilityCell>();

        }

        private readonly Color32 default_status_color_ = new Color32(124, 90, 55, 255);
        private readonly Color32 largest_status_color_ = new Color32(0, 131, 184, 255);

        /// <summary>
        /// True between drag begin and drag end on the scroll view; while it is set, the
        /// scrollbar's OnScrolled runs every frame.
        /// </summary>
        bool is_scrolling_ = false;

        void Awake () {
            IsSample = false;

            OnClickCancelEvent = new Subject<Unit>();
            OnClickLimitbreakEvent = new Subject<FaithInfo>();
            OnSelectAbilityIconEvent = new Subject<FaithInfo.FaithAbility>();
            OnChangedAbilityViewEvent = new Subject<ABILITY_VIEW_TYPE>();


            ui_.Bind(transform);
            //レベル調整はサンプル表示時のみ使うので非表示にしておく
            ui_.lv_adjuster.gameObject.SetActive(false);
            ui_.faith_icon = CpItemIcon.Duplicate(ui_.faith_icon_attachpoint);

            //ScrollBarのロード処理
            Scrollbar verticalScrollbar = GameObject.Instantiate<Scrollbar>(Resources.Load<Scrollbar>(scroll_bar_prefab_path_));
            // The scrollbar is parented under the scroll view without keeping its world position,
            // and its ExtendScrollBar is kept for the per-frame drag updates.
            verticalScrollbar.transform.SetParent(ui_.scroll.transform, false);
            ui_.scroll.verticalScrollbar = verticalScrollbar;
            ui_.scrollbar = verticalScrollbar.GetComponent<ExtendScrollBar>();


            // Button clicks are ignored unless the popup is open, and limit-break clicks also need
            // a FaithInfo from SetUp.
            ui_.cancel_btn.OnClickAsObservable().
                Where(_ => IsOpened).
                Subscribe(_ => OnClickCancelEvent.OnNext(Unit.Default));

            ui_.limitbreak_btn.OnClickAsObservable().
                Where(_ => IsOpened && FaithInfo != null).
                Subscribe(_ => OnClickLimitbreakEvent.OnNext(FaithInfo));


            //ScrollRectの挙動でドラッグ開始・終了を検知するのは得策でないのでイベントトリガーで実装
            ui_.scroll.OnBeginDragAsObservable().Subscribe(_ => is_scrolling_ = true);
            ui_.scroll.OnEndDragAsObservable().Subscribe(_ => is_scrolling_ = false);

            this.UpdateAsObservable().Where(_ => is_scrolling_).Subscribe(_ => {
                ui_.scrollbar.OnScrolled();
            });


            // Scan without a seed emits the first 1 unchanged, then adds 1 while below PASSIVE and
            // wraps to 0. Successive clicks therefore give COMMAND 1, PASSIVE 2, ALL 0, COMMAND 1
            // and so on.
            ui_.switch_ability_view_btn.OnClickAsObservable().
                Select(_ => 1). //タイプは　すべて > 0,　コマンド > 1,　パッシブ > 2 となっているので1足して切り替える
                Scan((acc, current) => acc < (int)ABILITY_VIEW_TYPE.PASSIVE ? acc + current : 0).//切り替え用ボタンが３回押されたらサイクルさせるために加算する
                Subscribe(count => {
                    var type = (ABILITY_VIEW_TYPE)count;
                    OnChangedAbilityViewEvent.OnNext(type);
                    // FaithInfo must already be set by SetUp when this runs.
                    SetAblityView(type, FaithInfo.AbilityList);
                });


            // A background press raises the same cancel event, again only while open.
            SetBackgroundButtonEvent(() => {
                if(IsOpened) {
                    OnClickCancelEvent.OnNext(Unit.Default);
                }
            });
        }

        public override void Open() {

            //Openアニメーション中は明らかに見栄えが悪いので止めておく
            if (ui_.scroll != null) {
                ui_.scroll.enabled = false;
            }

            base.Open();

        }

        public override void CompleteOpenAnimation() {
            base.CompleteOpenAnimation();

            if (ui_.scroll != null) {
                ui_.scroll.enabled = true;
            }
        }

        public override void Close() {

            // Scrolling stays off through the close, just as Open turns it off until
            // CompleteOpenAnimation turns it back on.
            if (ui_.scroll != null) {
                ui_.scroll.enabled = false;
            }

            //サンプル表示の場合、Closeするタイミングで元に戻しておく
            if (IsSample) {
                FaithInfo.Level.Value = FaithInfo.BackupLevel;
            }

            base.Close();
        }


        /// <summary>
        /// Default form: the limit-break button area is shown unless the limit-break level is
        /// maxed, and sample mode is off.
        /// </summary>
        public void SetUp(FaithInfo faith_info, CpSceneBaseFsm fsm) {
            SetUp(faith_info, fsm, true, false);
        }

        public void SetUp(FaithInfo faith_info, CpSceneBaseFsm fsm, bool is_active_limitbreak, bool is_sample) {
            FaithInfo = faith_info;
            IsSample = is_sample;
            // The real level is saved first, since sample mode overwrites Level and Close restores
            // it from this backup.
            FaithInfo.BackupLevel = FaithInfo.Level.Value;

            ui_.name_text.text = FaithInfo.FaithData.Name;
            ui_.faith_icon.SetItemImage(EnumDefine.ASSET_CATEGORY.FAITH, FaithInfo.FaithData.ThumbPath, null);


            // Below the level cap the gauge shows progress within the current level; at the cap it
            // shows total Exp against MaxLevelExp.
            if (!FaithInfo.IsLevelMax) {
                ui_.exp_gage.SetUp(FaithInfo.ExpOnLevel, FaithInfo.LevelupExpOnLevel);
            } else {
                ui_.exp_gage.SetUpMaxLevel(FaithInfo.Exp.Value, FaithInfo.MaxLevelExp);
            }
            
            ui_.job_name_text.text = FaithInfo.JobData.JobName;
            ui_.type_name_text.text = FaithInfo.FaithTypeData.Name;
            ui_.description_text.text = FaithInfo.FaithData.Description;

            FaithInfo.RoleList.ForEach(role_data => {
                FaithRoleCell faith_role_cell = FaithRoleCell.Create(ui_.role_cell_box.gameObject, -1);
                faith_role_cell.Setup(role_data, false);
            });

            // A faith at its limit-break cap never shows the limit-break button area, whatever the
            // caller asked.
            if (FaithInfo.IsLimitBreakLevelMax) {
                is_active_limitbreak = false;
            }

            ui_.btn_area.gameObject.SetActive(is_active_limitbreak);

            if (IsSample) {

                ui_.exp_gage.gameObject.SetActive(false);
                ui_.lv_adjuster.gameObject.SetActive(true);

                // The counter is created only on the first sample SetUp of this popup and is kept
                // afterwards. Its button-up callback changes the level and redraws.
                if (ui_.level_numbur_counter == null) {
                    ui_.level_numbur_counter = CpUINumberCounter.Create(ui_.number_counter_locator.gameObject, fsm);
                    ui_.level_numbur_counter.SetUp(FaithInfo.TotalMaxLevel, FaithInfo.TotalMaxLevel, 1, 0, 1);
                    ui_.level_numbur_counter.OnButtonUp = OnLevelAdjusterButtonUp;
                    ui_.level_numbur_counter.ShowNumberLabel(true);
                }
                
                ui_.notice_text.text = TextTablePeer.GetText(TextTablePeer.KEY.FAITH_DETAIL_NOTICE);

                // The sample opens at TotalMaxLevel; the counter then moves Level, and
                // OnLevelAdjusterButtonUp redraws.
                FaithInfo.Level.Value = FaithInfo.TotalMaxLevel;
            }

            RedrawLevel();
        }


        /// <summary>
        /// Redraws every level-dependent view from FaithInfo and resets the ability list to ALL.
        /// </summary>
        private void RedrawLevel() {

            ui_.level_text.text = FaithInfo.Level.Value.ToString();
            // Level text and badge switch on at the level cap; the max-level text and badge do the
            // same at the limit-break cap.
            ui_.level_text.SetColor(FaithInfo.IsLevelMax ? EnumDefine.TEXT_COLOR_TYPE.BLUE : EnumDefine.TEXT_COLOR_TYPE.WHITE);
            ui_.level_max_badge.gameObject.SetActive(FaithInfo.IsLevelMax);


            ui_.max_level_text.text = FaithInfo.MaxLevel.ToString();
            ui_.max_level_text.SetColor(FaithInfo.IsLimitBreakLevelMax ? EnumDefine.TEXT_COLOR_TYPE.BLUE : EnumDefine.TEXT_COLOR_TYPE.WHITE);
            ui_.limitbreak_level_max_badge.gameObject.SetActive(FaithInfo.IsLimitBreakLevelMax);


            // Nine stats are compared against a start of 0 to find the largest, which scales every
            // gauge.
            double largest_value = 0;
            largest_value = Math.Max(FaithInfo.Status.Hp, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Str, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Int, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Agi, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Vit, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Mnd, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Hit, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Dodge, largest_value);
            largest_value = Math.Max(FaithInfo.Status.Cri, largest_value);

            SetStatusGage(ui_.hp_gage, FaithInfo.Status.Hp, largest_value);
            SetStatusGage(ui_.str_gage, FaithInfo.Status.Str, largest_value);
            SetStatusGage(ui_.int_gage, FaithInfo.Status.Int, largest_value);
            SetStatusGage(ui_.vit_gage, FaithInfo.Status.Vit, largest_value);
            SetStatusGage(ui_.mnd_gage, FaithInfo.Status.Mnd, largest_value);
            SetStatusGage(ui_.hit_gage, FaithInfo.Status.Hit, largest_value);
            SetStatusGage(ui_.agi_gage, FaithInfo.Status.Agi, largest_value);
            SetStatusGage(ui_.dodge_gage, FaithInfo.Status.Dodge, largest_value);
            SetStatusGage(ui_.cri_gage, FaithInfo.Status.Cri, largest_value);

            // The middle label is half the largest stat rounded up, so 245 gives 122.5 and shows
            // 123.
            ui_.middle_number_text.text = Math.Ceiling(largest_value * 0.5).ToString();


            SetAblityView(ABILITY_VIEW_TYPE.ALL, FaithInfo.AbilityList);
        }



        /// <summary>
        /// Called by the level counter; an unchanged level causes no redraw.
        /// </summary>
        private void OnLevelAdjusterButtonUp(int lv) {
            if (FaithInfo.Level.Value != lv) {
                FaithInfo.Level.Value = lv;
                RedrawLevel();

            }
        }


        /// <summary>
        /// Fills the gauge in proportion to the largest stat, so 200 against 400 fills half. Every
        /// stat equal to the largest, ties included, gets largest_status_color_.
        /// </summary>
        private void SetStatusGage(Image status_gage, double status_value, double largest_value) {
            status_gage.fillAmount = (float)status_value / (float)largest_value;

            //最大値
            status_gage.color = Math.Abs(status_value - largest_value) < double.Epsilon ? largest_status_color_ : default_status_color_;
        }


        /// <summary>
        /// Filters by asset category, then destroys the previous cells and builds one
        /// FaithDetailAbilityCell per remaining ability.
        /// </summary>
        private void SetAblityView(ABILITY_VIEW_TYPE ability_view_type, List<FaithInfo.FaithAbility> faith_ability_list) {
            

            List<FaithInfo.FaithAbility> view_ability_list = faith_ability_list;

            if(ability_view_type != ABILITY_VIEW_TYPE.ALL) {
               view_ability_list = faith_ability_list.FindAll(faith_ability => {
                   if (ability_view_type == ABILITY_VIEW_TYPE.COMMAND)return faith_ability.AbilityInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
                   if (ability_view_type == ABILITY_VIEW_TYPE.PASSIVE)return faith_ability.AbilityInfo.AssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY;
                   // Reached only for values outside the enum, since ALL never filters and the
                   // other two return above.
                   return true;
               });
            }

            ui_.ability_cell_list.ForEach(cell => GameObject.DestroyObject(cell.gameObject));
            ui_.ability_cell_list.Clear();

            view_ability_list.ForEach(faith_ability => {
                FaithDetailAbilityCell cell = FaithDetailAbilityCell.Create(ui_.ability_cell_box.gameObject, -1);

                // AddTo disposes each selection subscription when the popup's GameObject is
                // destroyed.
                cell.OnSelectEvent.Subscribe(a => OnSelectAbilityIconEvent.OnNext(a)).AddTo(gameObject);
                cell.Setup(faith_ability);
                ui_.ability_cell_list.Add(cell);
            });

        }
    }

}

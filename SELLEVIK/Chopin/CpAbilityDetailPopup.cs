/*
 * A popup that fills its widgets from an AbilityInfoBase. Awake binds the UI and routes the close,
 * level-up and background clicks to the public OnClickCloseEvent and OnClickLevelUpEvent
 * callbacks, but only while IsOpened is true. SetUp needs the bound ui_ and the duplicated item
 * icon, so it must run after Awake. It writes the name, level, type-specific stats, icons, buff
 * list and experience gauge. In sample mode a number counter lets the user pick a level, and
 * releasing it on a different level builds a new info for that level and re-enters SetUp. The
 * job-ability overload runs the general SetUp, then sets the level-up button's label and whether
 * it can be pressed.
 */
using SELLEVIK.Chopin;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
public class CpAbilityDetailPopup : CpApplicationPopupUIBase {
    /// <summary>
    /// Filled by Bind in Awake; every SetUp path writes through these references.
    /// </summary>
    protected readonly UiComponents ui_ = new UiComponents();
    /// <summary>
    /// Kept so SetSampleMode can create the counter and OnButtonUp can re-enter SetUp with the same
    /// fsm.
    /// </summary>
    protected CpSceneBaseFsm fsm_;

    protected AbilityInfoBase ability_info_base_;
    /// <summary>
    /// Remembered from the last SetUp so re-entry from OnButtonUp keeps the same gauge setting.
    /// </summary>
    protected bool show_exp_gage_ = true;
    /// <summary>
    /// Overwritten by every SetUp, whose parameter defaults to 0, so kInvalidLevel only holds
    /// before the first SetUp.
    /// </summary>
    protected int possession_level_ = AbilityInfoBase.kInvalidLevel;
    protected EnumDefine.ASSET_CATEGORY ability_type_ = EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY;
    /// <summary>
    /// Buff actions of the ability currently shown; each cell's DataIndex indexes this list.
    /// </summary>
    protected System.Collections.Generic.List<AbilityInfoBase.AbilityAction> ability_action_;
    /// <summary>
    /// Icon cache keyed by IconPath for the popup's lifetime, so each path is loaded at most once
    /// after a successful load.
    /// </summary>
    protected System.Collections.Generic.Dictionary<string, Sprite> sprite_pair_ = new System.Collections.Generic.Dictionary<string, Sprite>();

    /// <summary>
    /// Both callbacks start as no-ops, so a click before a caller assigns a handler does nothing.
    /// </summary>
    public System.Action OnClickCloseEvent = CpChopinGameUtility.DummyFunction;
    public System.Action OnClickLevelUpEvent = CpChopinGameUtility.DummyFunction;

    #region Awake
    public void Awake() {
        ui_.Bind(transform);
        // SetUp writes to item_icon, so this duplication must happen before any SetUp call.
        ui_.item_icon = CpItemIcon.Duplicate(ui_.item_icon_attachpoint);
        ui_.warning.gameObject.SetActive(false);
        ui_.possession.gameObject.SetActive(false);
        // The Where filter drops clicks that arrive while the popup is not opened.
        ui_.close_btn.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ =>{
            OnClickCloseEvent();
        });
        // Button 1 also closes, although every SetUp in these files hides it.
        ui_.adp_btna_type2_btn_1_var.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ =>{
            OnClickCloseEvent();
        });
        ui_.adp_btna_type2_btn_2_var.OnClickAsObservable().Where(_ => IsOpened).Subscribe(_ =>{
            OnClickLevelUpEvent();
        });

        SetBackgroundButtonEvent(() => {
            if (IsOpened) {
                OnClickCloseEvent();
            }
            return;
        });
    }
    #endregion
    #region Awake
    /// <summary>
    /// Creates the counter only on the first call. Later calls, such as re-entry from OnButtonUp,
    /// keep it and the level range taken from the ability given at that first call.
    /// </summary>
    private void SetSampleMode(int possession_level) {
        if (ui_.numbur_counter == null) {
            ui_.numbur_counter = CpUINumberCounter.Create(ui_.counter_attachpoint.gameObject, fsm_);
            ui_.numbur_counter.gameObject.SetActive(true);
            var image = ui_.numbur_counter.GetComponent<Image>();
            if (image != null) {
                image.enabled = false;
            }
            ui_.numbur_counter.SetUp(ability_info_base_.Level, ability_info_base_.MaxLevel, 1, 0, 1);
            ui_.numbur_counter.OnUpdateCount = OnUpdateCount;
            ui_.numbur_counter.OnButtonUp = OnButtonUp;
            ui_.numbur_counter.ShowNumberLabel(false);
        }

        // Sample mode hides the experience gauge and shows the warning and possession panels
        // instead.
        ui_.locator_exp_gage.gameObject.SetActive(false);
        ui_.warning.gameObject.SetActive(true);
        ui_.warning_text.text = TextTablePeer.GetText(TextTablePeer.KEY.GAME_40051);
        ui_.possession.gameObject.SetActive(true);

        // A level above kInvalidLevel counts as acquired and shows that level; any other value
        // shows the unacquired text and a placeholder.
        if (possession_level > AbilityInfoBase.kInvalidLevel) {
            ui_.possession_text.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_ACQUIRED);
            ui_.possession_level_text.text = possession_level.ToString();
        } else {
            ui_.possession_text.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_UNACQUIRED);
            ui_.possession_level_text.NotSettingString();
        }
    }

    /// <summary>
    /// kInvalidLevel shows the placeholder. Otherwise the number is tinted Max when it reaches
    /// MaxLevel; with MaxLevel 10, 9 is Default and 10 is Max.
    /// </summary>
    private void SetLv(int lv) {
        if (lv == AbilityInfoBase.kInvalidLevel) {
            ui_.ability_level_text_var.NotSettingString();
        } else {
            ui_.ability_level_text_var.text = lv.ToString();

            if (lv < ability_info_base_.MaxLevel) {
                ui_.ability_level_text_var.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            } else {
                ui_.ability_level_text_var.SetColor(EnumDefine.TEXT_COLOR_TYPE.Max);
            }
        }
    }

    /// <summary>
    /// is_sample enables the level counter and the possession view, and is_job_ability shows the
    /// level-up button and merit panel. is_active_level hides the level when false, and
    /// is_active_job_list needs ability_info_base to be an AbilityInfo.
    /// </summary>
    public void SetUp(CpSceneBaseFsm fsm, AbilityInfoBase ability_info_base, bool is_sample, bool is_job_ability, bool is_active_exp_gage, bool is_active_level, bool is_active_job_list, int possession_level = 0) {
        fsm_ = fsm;
        ability_info_base_ = ability_info_base;

        var data = ability_info_base.AbilityData;
        ability_type_ = ability_info_base.AssetCategory;

        ui_.ability_name_text_var.text = data.Name;
        ui_.ability_detail_txt_var.text = ability_info_base.Description;

        show_exp_gage_ = is_active_exp_gage;
        possession_level_ = possession_level;

        // When levels are inactive, kInvalidLevel is passed so the level text becomes the
        // placeholder.
        SetLv(is_active_level ? ability_info_base_.Level : AbilityInfoBase.kInvalidLevel);

        // レベルMAX
        ui_.ability_lv_max_img.gameObject.SetActive(!is_sample && ability_info_base.Level >= ability_info_base.MaxLevel);

        // The target range label comes from a table lookup keyed by the ability's TargetType.
        ui_.range_target_txt_var.text = AbilityTargetTypeTablePeer.GetByPrimaryKey(data.TargetType).Name;

        // Command abilities show the command panel with cost, power, element rate and recast;
        // every other category shows the passive panel with those fields blanked.
        if (ability_info_base.AssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY) {
            ui_.ability_type_c_var.gameObject.SetActive(true);
            ui_.ability_type_p_var.gameObject.SetActive(false);

            // AttackType 2 selects the first label, and any other value selects the second.
            ui_.ability_type_b_txt_var.text = data.AttackType == 2 ? "魔法" : "物理";
            ui_.ability_type_c_txt_var.text = AbilityAttackActionTypeTablePeer.GetByPrimaryKey(data.AttackActionType).Name;

            // A negative cost is shown with a plus sign and its absolute value, untruncated (-2.5
            // gives "+2.5"). A non-negative cost is truncated to int (12.7 gives "12").
            if (ability_info_base.Status.UseTp < 0.0d) {
                ui_.use_tp_txt_var.text = string.Format("+{0}", System.Math.Abs(ability_info_base.Status.UseTp));
            } else {
                ui_.use_tp_txt_var.text = string.Format("{0}", (int)ability_info_base.Status.UseTp);
            }

            // A negative rate means no value and shows the placeholder; the same rule applies to
            // ElementRate below.
            if (ability_info_base.Status.AbilityRate < 0.0d) {
                ui_.power_txt_var.NotSettingString();
            } else {
                ui_.power_txt_var.text = StringUtil.CarryNumberToString(ability_info_base.Status.AbilityRate, 3);
            }

            if (ability_info_base.Status.ElementRate < 0.0d) {
                ui_.element_rate_txt_var.NotSettingString();
            } else {
                ui_.element_rate_txt_var.text = StringUtil.CarryNumberToString(ability_info_base.Status.ElementRate, 3);
            }
           
            SetRecastTime(ability_info_base.Status.RecastTime);
        } else {
            ui_.ability_type_c_var.gameObject.SetActive(false);
            ui_.ability_type_p_var.gameObject.SetActive(true);
            ui_.use_tp_txt_var.NotSettingString();
            ui_.ability_type_c_txt_var.NotSettingString();
            ui_.ability_type_b_txt_var.NotSettingString();
            ui_.power_txt_var.NotSettingString();
            ui_.element_rate_txt_var.NotSettingString();
            
            ui_.ability_recast_txt_var.NotSettingString();
        }

        // アイテムアイコン
        ui_.item_icon.SetItemImage(ability_info_base.AssetCategory, data.ThumbPath, null);
        // The element icon comes from the shared sprite manager by the name derived from
        // data.Element.
        ui_.attr_icon_var.sprite = GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName(data.Element));

        // レベルアップボタン
        ui_.adp_btna_type2_btn_2_var.gameObject.SetActive(is_job_ability);
        // Button 1 is always hidden here, so only the level-up button can be shown.
        ui_.adp_btna_type2_btn_1_var.gameObject.SetActive(false);

        // Merit texts are cleared here; the job-ability overload fills them afterwards.
        ui_.merit_point.gameObject.SetActive(is_job_ability);
        if (is_job_ability) {
            ui_.has_merit_point.text = string.Empty;
            ui_.need_merit_point.text = string.Empty;
        }

        // Outside sample mode, job abilities never show the gauge even when is_active_exp_gage is
        // true.
        if (is_sample) {
            SetSampleMode(possession_level_);
        } else {
            ui_.locator_exp_gage.gameObject.SetActive(is_active_exp_gage && !is_job_ability);
        }

        SetBuff(ability_info_base);

        if (!is_active_job_list) {
            ui_.job_icon_list.gameObject.SetActive(false);
        } else {
            // The as-cast yields null for a non-AbilityInfo, and the Level access below would then
            // throw.
            var ability_status = ability_info_base as AbilityInfo;
            ui_.job_icon_list.SetUp(ability_status);

            // Below max the gauge shows progress within the current level; at max it shows total
            // experience against the max-level total.
            if (ability_status.Level < ability_status.MaxLevel) {
                SetExperience(ability_status.ExpOnLevel, ability_status.LevelupExpOnLevel);
            } else {
                // レベル最大時経験値
                SetMaxLevelExperience(ability_status.Exp, ability_status.MaxLevelExp);
            }
        }
    }

    /// <summary>
    /// Calls the general SetUp as non-sample with level shown and job list hidden. The gauge flag
    /// is true, but the job-ability flag keeps the gauge hidden.
    /// </summary>
    public void SetUp(CpSceneBaseWithTitlePanelFsm fsm, JobInfo job_info, JobAbilityInfo job_ability_info, CpUserInfo user_info) {
        SetUp(fsm, job_ability_info, false, true, true, true, false);

        ui_.adp_btna_type2_btn_1_var.gameObject.SetActive(false);
        ui_.txt_btn_2_lu_var.text = "強化する";

        // The checks run in order and the last failing one sets the label. If both merit points
        // and job level fall short, the job-level message is shown.
        if (job_ability_info.Level >= job_ability_info.JobAbilityData.MaxAbilityLevel) {
            ui_.adp_btna_type2_btn_2_var.interactable = false;
            ui_.txt_btn_2_lu_var.text = "アビリティレベル\nが最大です";
            ui_.need_merit_point.text = "-";
        } else {
            // The cost is looked up for the current level within the ability's consume group.
            int now_level_merit_point = MeripoConsumeTablePeer.GetMeripoConsumeDataByGroupStage(job_ability_info.JobAbilityData.MeripoConsumeGroup, job_ability_info.Level).MeripoNumber;
            if (user_info.UserMeritPoint.Value < now_level_merit_point) {
                ui_.adp_btna_type2_btn_2_var.interactable = false;
                ui_.txt_btn_2_lu_var.text = "メリットポイント\nがたりません";
            }
            if (!job_info.IsMaxLevel) {
                ui_.adp_btna_type2_btn_2_var.interactable = false;
                ui_.txt_btn_2_lu_var.text = "ジョブレベル\nがたりません";
            }
            ui_.need_merit_point.text = now_level_merit_point.ToString();
        }

        // Rewrites the level set by SetLv, judging max against JobAbilityData.MaxAbilityLevel
        // rather than MaxLevel.
        ui_.ability_level_text_var.text = job_ability_info.Level.ToString();

        if (job_ability_info.Level < job_ability_info.JobAbilityData.MaxAbilityLevel) {
            ui_.ability_level_text_var.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
        } else {
            ui_.ability_level_text_var.SetColor(EnumDefine.TEXT_COLOR_TYPE.Max);
        }


        ui_.has_merit_point.text = user_info.UserMeritPoint.Value.ToString();
    }

    private void SetExperience(double now, double max) {
        ui_.experience_gage.SetUp(now, max);
    }

    private void SetMaxLevelExperience(double now, double max) {
        ui_.experience_gage.SetUpMaxLevel(now, max);
    }

    /// <summary>
    /// Truncates toward zero, and values whose int is 0 or less show the placeholder: 2.9 gives
    /// "2", 0.5 gives the placeholder.
    /// </summary>
    private void SetRecastTime(double recast_time) {
        int recast_time_int = (int)recast_time;

        ui_.ability_recast_txt_var.text = (0 < recast_time_int ? recast_time_int.ToString() : CpDefine.NotSettingString);
    }

    /// <summary>
    /// Lists only actions with ActionType 4. The table view is created asynchronously once; later
    /// calls rebuild its cells against the refreshed ability_action_.
    /// </summary>
    private void SetBuff(AbilityInfoBase ability_status) {

        ability_action_ = ability_status.ActionList.FindAll(e => e.ActionType == 4);
        // An empty list hides the buff panel and leaves any existing table untouched.
        if (ability_action_.Count <= 0) {
            ui_.adpp_buff.gameObject.SetActive(false);
            return;
        }
        ui_.adpp_buff.gameObject.SetActive(true);

        // The cells are rebuilt so a later level with a different buff count gets the matching
        // number of cells.
        if (ui_.buff_table_view != null) {
            ui_.buff_table_view.ClearCell();
            ui_.buff_table_view.AddCell(ability_action_.Count, false, 0.0f);
            return;
        }

        // The view is created asynchronously. Its callback reads ability_action_ when it fires, so
        // the cell count matches the list at that moment.
        CpDynamicScrollRectRecycle.Create(ui_.buff_table.gameObject, "UI/EquipmentAbility/AbilityBuffCell", delegate (CpDynamicScrollRectRecycle list)
        {

            ui_.buff_table_view = list;
            ui_.buff_table_view.SetCellInstantiateCallback(OnComplete_CellInstantiate);
            ui_.buff_table_view.SetCellShowCallback(OnShow_Cell);
            ui_.buff_table_view.ClearCell();
            ui_.buff_table_view.AddCell(ability_action_.Count, false, 0.0f);
        }, true);
    }

    private void OnComplete_CellInstantiate(GameObject cell_gameobject) {
    }

    /// <summary>
    /// A cell whose DataIndex falls outside the current list is left as it is; this guards against
    /// indexes left from a longer earlier list.
    /// </summary>
    protected virtual void OnShow_Cell(CpScrollRectRecycleCellBase cell_base) {
        var cell = cell_base as AbilityBuffCell;
        if (ability_action_.Count <= cell.DataIndex || cell.DataIndex < 0) {
            return;
        }
		cell.SetupParamater(ability_type_, ability_action_[cell.DataIndex]);

        string path = ability_action_[cell.DataIndex].IconPath;
        // A cached sprite is applied at once; otherwise the icon is loaded asynchronously.
        if (sprite_pair_.ContainsKey(path)) {

            cell.SetupIcon(sprite_pair_[path]);

        } else {

            // Only a successful load is cached. An empty or null result sets a null icon, and that
            // path is loaded again on the next show.
            LoadSprite(path, delegate (Sprite[] sps)
            {

                if (sps != null && sps.Length > 0) {
                    sprite_pair_[path] = sps[0];
                    cell.SetupIcon(sps[0]);
                } else {
                    cell.SetupIcon(null);
                }
            });
        }
    }

    /// <summary>
    /// The text write is repeated by SetLv for any level other than kInvalidLevel, and SetLv also
    /// applies the max-level color.
    /// </summary>
    private void OnUpdateCount(int lv) {
        ui_.ability_level_text_var.text = lv.ToString();

        SetLv(lv);
    }

    /// <summary>
    /// Releasing on the level already shown does nothing. Otherwise it rebuilds the whole popup for
    /// the new level in sample mode with the job list active, so the created info must be an
    /// AbilityInfo.
    /// </summary>
    private void OnButtonUp(int lv) {
        if (ability_info_base_.Level != lv) {
            SetUp(fsm_, AbilityUtil.CreateLevelAbilityInfo(ability_info_base_.AbilityId, ability_info_base_.AssetCategory, lv), true, false, show_exp_gage_, true, true, possession_level_);
        }
    }

    /// <summary>
    /// Fires the "play" trigger on the strengthen animator.
    /// </summary>
    public void PlayAnim() {
        ui_.strengthen_anim.SetTrigger("play");
    }

    #endregion



    /// <summary>
    /// Holds the widget references Bind fills from the popup's transform. item_icon, numbur_counter
    /// and buff_table_view are also assigned by the popup's own code.
    /// </summary>
    protected class UiComponents : ITransformToClassBinder {
        public Button close_btn;
        public Button adp_btna_type2_btn_1_var;
        public Button adp_btna_type2_btn_2_var;

        public Text ability_name_text_var;
        public Image attr_icon_var;
        public Text ability_level_text_var;
        public Text range_target_txt_var;

        public Text ability_detail_txt_var;

        public Transform item_icon_attachpoint;
        public CpItemIcon item_icon;

		public Text ability_type_c_txt_var;
		public Text ability_type_b_txt_var;
		public Text use_tp_txt_var;

        public Transform merit_point;
        public Text has_merit_point;
        public Text need_merit_point;

        public Text txt_btn_1_lu_var;
        public Text txt_btn_2_lu_var;

        public Transform counter_attachpoint;
        public CpUINumberCounter numbur_counter;


        public Transform ability_lv_max_img;

		public Transform ability_type_c_var;
		public Transform ability_type_p_var;
        public Text ability_recast_txt_var;
        public Text power_txt_var;
        public Text element_rate_txt_var;

        public Transform locator_exp_gage;
        public ExperienceGage experience_gage;

        public EquippedJobIconList job_icon_list;

        public Transform adpp_buff;
        public Transform buff_table;
        public CpDynamicScrollRectRecycle buff_table_view;

        public Transform warning;
        public Text warning_text;
        public Transform possession;
        public Text possession_text;
        public Text possession_level_text;

        public Animator strengthen_anim;
    }
}
}

/*
 * Drives the screen for choosing material equipment to feed into a base item. SetUp removes the
 * base item from the candidate list, binds the table to this screen's selected list, and wires
 * buttons to public events. Tapping a cell toggles it in the selected list up to max_select_cnt,
 * then refreshes table indices and runs CalcResult, which invokes the callback given to SetUp.
 * SetCalcResult displays a cost and exp computed elsewhere, a predicted level, and whether the
 * user's gil covers the cost. Update rotates the skill-up indicators while several rates are
 * shown. SetUp must precede selection calls, since it creates the selected list and finds the
 * table.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;

    public class CpStrengtheningSelectMaterials : CpApplicationAnimatorUIBase
    {
        [Tooltip("ソートボタン")]
        [SerializeField]
        private Button btn_sort_var;

        [Tooltip("ソートボタンラベル")]
        [SerializeField]
        private Text txt_sort_label;

        [Tooltip("昇順/降順ボタン")]
        [SerializeField]
        private Button btn_updown_var;

        [Tooltip("最大所持可能数テキスト")]
        [SerializeField]
        private Text txt_amount_max_var;

        [Tooltip("現在の所持数テキスト")]
        [SerializeField]
        private Text txt_amount_current_var;

        [Tooltip("消費コインテキスト")]
        [SerializeField]
        private Text txt_coin_var;

        [Tooltip("獲得経験値テキスト")]
        [SerializeField]
        private Text txt_exp_var;

        [Tooltip("現在のレベル")]
        [SerializeField]
        private Text txt_before_level_var;

        [Tooltip("合成語レベル（予想）")]
        [SerializeField]
        private Text txt_after_level_var;

        [Tooltip("リセット")]
        [SerializeField]
        private Button btn_reset_var;

        [Tooltip("OKボタン")]
        [SerializeField]
        private Button btn_ok_var;

        [Tooltip("テーブルビューオブジェクト")]
        [SerializeField]
        private GameObject table_view;

        /// <summary>
        /// Selection limit, 10 by default. SelectEquipment checks it on every add, and SetUp passes
        /// it to SetRecord.
        /// </summary>
        private int max_select_cnt = 10;

        [Tooltip("ギルオーバーテキスト")]
        [SerializeField]
        private Text label_short_var;

        [Tooltip("OKボタンラベル")]
        [SerializeField]
        private Text ok_label_var;

        [Tooltip("おまかせ選択")]
        [SerializeField]
        private Button btn_omakase_var;

		/// <summary>
		/// Filled by SetSkillUpRate by index. Rates beyond this list's size are not shown.
		/// </summary>
		[SerializeField]
		private List<Text> ability_level_up_pers;

		/// <summary>
		/// Indicators that SetSkillUpRate pins to the first entry or that Update rotates.
		/// </summary>
		[SerializeField]
		private List<RectTransform> abbility_skill_up_s;

		/// <summary>
		/// Seconds each indicator stays visible during rotation in Update.
		/// </summary>
		[SerializeField]
		private float abbility_skill_up_change_sec_ = 1.0f;
        /// <summary>
        /// Only changes the limit; an existing selection larger than n is not trimmed.
        /// </summary>
        public void ChangeMaxSelectCount(int n) { max_select_cnt = n; }

        private List<CpEquipmentStatusInfo> equip_list_;

        CpSelectEquipTableViewController table_controller;

        /// <summary>
        /// The base item excluded from the list. Its Level, Exp, MaxLevel and RarityId drive
        /// SetCalcResult, and while it is null SetCalcResult does nothing.
        /// </summary>
        CpEquipmentStatusInfo ignore_equip_;

        /// <summary>
        /// The same list instance is given to the table as SelectedList, so both see each change.
        /// The SelectedMaterials getter creates it on first use.
        /// </summary>
        private List<CpEquipmentStatusInfo> selected_equip_list_;

        public event Action SortBtnEvent;

        public event Action UpdownBtnEvent;

        public event Action ResetBtnEvent;

        public event Action OkBtnEvent;

        public event Action<CpEquipmentStatusInfo> OnLongTapEvent;

        public event Action<CpEquipmentStatusInfo> OnTapEvent;

        public event Action OnClickAutoSelectEvent;

        public event Action OnTapChangeViewModeEvent;

        private int current_view_type_index_;

        /// <summary>
        /// Cycles the table's view type 0 → 1 → 2 → 0.
        /// </summary>
        public void ChangeViewType()
        {
            current_view_type_index_ = (current_view_type_index_ + 1) % 3;
            table_controller.SetViewTypeIndex(current_view_type_index_);
        }

        CpUserInfo user_info_;

        /// <summary>
        /// Callback supplied to SetUp and run by CalcResult; it may be null, in which case
        /// CalcResult does nothing.
        /// </summary>
        System.Action calc_strengthen_method_;

        public void SetUp(List<CpEquipmentStatusInfo> equip_list, CpEquipmentStatusInfo ignore_equip, int current_equip_cnt, int max_equip_cnt, System.Action calc_strengthen_method, CpUserInfo user_info, bool omakase)
        {
            user_info_ = user_info;
            calc_strengthen_method_ = calc_strengthen_method;
            // Modifies the caller's list in place, removing only the first matching entry.
            if(equip_list.Contains(ignore_equip))
            {
                equip_list.Remove(ignore_equip);
            }

            equip_list_ = equip_list;
            ignore_equip_ = ignore_equip;
            txt_amount_current_var.text = current_equip_cnt.ToString();
            txt_amount_max_var.text = max_equip_cnt.ToString();
            if (table_controller == null)
            {
                table_controller = table_view.GetComponent<CpSelectEquipTableViewController>();
            }

            table_controller.isSelectable = true;
            // Reading SelectedMaterials creates the list if it is missing. SelectEquipment,
            // RemoveSelected and ResetSelect rely on it being non-null afterwards.
            table_controller.SelectedList = this.SelectedMaterials;

			table_controller.TableView.ContentsSizeBias = 20f;
            table_controller.SetRecord(equip_list_, this.max_select_cnt);
            table_controller.FavoriteGrayOut = true;
            // Runs after the records and selected list are set, so the table's indices reflect the
            // current selection.
            table_controller.SetSelectedIndex();

            table_controller.OnTapCell -= OnTapCell;
            table_controller.OnTapCell += OnTapCell;
            table_controller.OnLongTapCell -= HandleOnLongTapCell;
            table_controller.OnLongTapCell += HandleOnLongTapCell;
            table_controller.OnChangeSprite -= ChangeThumbnail;
            table_controller.OnChangeSprite += ChangeThumbnail;
            table_controller.OnHideSprite -= HideThumbnail;
            table_controller.OnHideSprite += HideThumbnail;

            // Scrolling is turned off before the tutorial is finished, and SetUp never turns it
            // back on.
            if (!user_info.IsFinishedTutorial)
            {
                table_controller.TableView.ScrollRectScript.enabled = false;
            }

            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_sort_var.onClick.AddListener(OnClickSort);

            btn_updown_var.onClick.RemoveListener(OnClickUpdown);
            btn_updown_var.onClick.AddListener(OnClickUpdown);

            btn_reset_var.onClick.RemoveListener(OnClickReset);
            btn_reset_var.onClick.AddListener(OnClickReset);

            btn_ok_var.onClick.RemoveListener(OnClickOk);
            btn_ok_var.onClick.AddListener(OnClickOk);
            btn_omakase_var.onClick.RemoveListener(OnClickOmakase);
            btn_omakase_var.onClick.AddListener(OnClickOmakase);
            btn_omakase_var.interactable = omakase;

            // Resets OK to enabled with the shortage label hidden. SetCalcResult re-checks this
            // against the user's gil.
            btn_ok_var.interactable = true;
            ok_label_var.gameObject.SetActive(true);
            label_short_var.gameObject.SetActive(false);

            CalcResult();
            // Restarts the rotation timer; current_skill_index keeps its value.
            current_sec_ = 0.0f;
        }

		private float current_sec_;
		private int current_skill_index = 0;

		private bool change_skill_level_up_per = false;
        public void SetSortType(SortAndFilterInfo.SORT_TYPE type)
        {
            txt_sort_label.text = TextTablePeer.GetSortTypeText(type);
        }
        private void OnClickOmakase()
        {
            if (OnClickAutoSelectEvent != null)
            {
                OnClickAutoSelectEvent();
            }
        }

        /// <summary>
        /// Each item is toggled, so items already selected become deselected, and additions stop at
        /// the limit. For example, with a limit of 10 and 8 selected, four new items add only the
        /// first two.
        /// </summary>
        public void SelectMaterials(List<CpEquipmentStatusInfo> list)
        {
            foreach(var item in list)
            {
                SelectEquipment(item);
            }
            if(table_controller != null)
            {
                table_controller.SetSelectedIndex();
            }
            CalcResult();
        }
        /// <summary>
        /// The setter replaces the list, but it rebinds the table and recalculates only when the
        /// table exists.
        /// </summary>
        public List<CpEquipmentStatusInfo> SelectedMaterials
        {
            get
            {
                if(this.selected_equip_list_ == null)
                {
                    this.selected_equip_list_ = new List<CpEquipmentStatusInfo>();
                }
                return this.selected_equip_list_;
            }
            set
            {
                this.selected_equip_list_ = value;
                if(table_controller != null)
                {
                    table_controller.SelectedList = (this.selected_equip_list_);
                    table_controller.SetSelectedIndex();
                    CalcResult();
                }
            }
        }

        private void OnClickSort()
        {
            if (SortBtnEvent != null)
            {
                SortBtnEvent();
            }
        }
        private void OnClickUpdown()
        {
            if (UpdownBtnEvent != null)
            {
                UpdownBtnEvent();
            }
        }
        private void OnClickReset()
        {
            if (ResetBtnEvent != null)
            {
                ResetBtnEvent();
            }
        }

        private void OnClickOk()
        {
            if (OkBtnEvent != null)
            {
                OkBtnEvent();
            }
        }

        private void HandleOnLongTapCell(CpSelectEquipColumn obj)
        {
            if (OnLongTapEvent != null)
            {
                OnLongTapEvent(obj.EquipStatus);
            }
        }

        private void OnTapCell(CpSelectEquipColumn info)
        {
            // Items that cannot be materials ignore the tap completely, and no event is raised.
            if(!info.EquipStatus.CanSelectMaterial)
            {
                return;
            }

            // OnTapEvent fires before the toggle, so listeners still see the selection as it was
            // before the tap.
            if(OnTapEvent != null)
            {
                OnTapEvent(info.EquipStatus);
            }

            SelectEquipment(info.EquipStatus);
            table_controller.SetSelectedIndex();
            CalcResult();
        }

        /// <summary>
        /// Toggles eq. Removing it resets its SelectedIndex to -1, while adding leaves numbering to
        /// the SetSelectedIndex call that follows. When the list is full, a tap on an unselected
        /// item does nothing.
        /// </summary>
        private void SelectEquipment(CpEquipmentStatusInfo eq)
        {
            if(selected_equip_list_.Contains(eq))
            {
                selected_equip_list_.Remove(eq);
                eq.SelectedIndex = (-1);
                table_controller.SelectedList = (this.selected_equip_list_);
			}
			else if(selected_equip_list_.Count < this.max_select_cnt)
            {
                selected_equip_list_.Add(eq);
              
                table_controller.SelectedList = (this.selected_equip_list_);
            }
        }

        /// <summary>
        /// The table refresh and recalculation run even when stat was not selected.
        /// </summary>
        public void RemoveSelected(CpEquipmentStatusInfo stat)
        {
            if (this.selected_equip_list_.Contains(stat))
            {
                this.selected_equip_list_.Remove(stat);
                stat.SelectedIndex = (-1);
                table_controller.SelectedList = (this.selected_equip_list_);
            }
            table_controller.SetSelectedIndex();
            CalcResult();
		}

        public void ReLayout()
        {
            table_controller.ReLayout();
        }

        public void SetSkillUpRate(List<CpStrengtheningSceneFsm.AbilityLevelUpRate> rates)
        {
			// Rotation in Update runs only when there is more than one rate.
			change_skill_level_up_per = rates.Count > 1;
			
            for (int i = 0; i < rates.Count; i++)
            {
                if (ability_level_up_pers.Count > i)
                {
					ability_level_up_pers[i].text = rates[i].Rate.ToString();
                }
            }
            // With no rates, the first text shows "0"; this needs at least one text in
            // ability_level_up_pers.
            if(rates.Count <= 0)
            {
				ability_level_up_pers[0].text = "0";
            }

            // With zero or one rate, only the first indicator is shown. With several rates,
            // visibility is left to Update.
            if (!change_skill_level_up_per)
            {
                for (int i = 0; i < abbility_skill_up_s.Count; i++)
                {
                    if (i == 0)
                    {
						abbility_skill_up_s[i].gameObject.SetActive(true);
					}
					else
                    {
						abbility_skill_up_s[i].gameObject.SetActive(false);
					}
                }
            }
        }

        public void SetCalcResult(int cost, int exp)
        {
            if(ignore_equip_ == null)
            {
                return;
            }
            txt_coin_var.text = cost.ToString();
            txt_exp_var.text = exp.ToString();
            txt_before_level_var.text = ignore_equip_.Level.Value.ToString();
            // Items of MW rarity use the legendary experience table; all others use the normal
            // strengthen table.
            EnumDefine.EXPERIENCE_TYPE type = (ignore_equip_.RarityId == (int)EnumDefine.RARITY.MW) ? EnumDefine.EXPERIENCE_TYPE.LEGENDARY_EQUIP_STRENGTHEN : EnumDefine.EXPERIENCE_TYPE.EQUIP_STRENGTHEN;
            // The level is looked up from the current exp plus the gained exp; for example, 900 +
            // 300 looks up 1200. The result is capped at MaxLevel, so a computed 32 with a
            // MaxLevel of 30 shows 30.
            int level = ExperienceTablePeer.CalcLevelByExp(type, ignore_equip_.Exp.Value + exp);

            if(level > ignore_equip_.MaxLevel)
            {
                level = ignore_equip_.MaxLevel;
            }
            txt_after_level_var.text = level.ToString();

            // If the cost is above the user's gil (for example 5000 against 3000), OK is disabled
            // and the shortage label replaces the OK label.
            if(user_info_.UserGil.Value < cost)
            {
                btn_ok_var.interactable = false;
            
                label_short_var.gameObject.SetActive(true);
                ok_label_var.gameObject.SetActive(false);
            }
            else
            {
                btn_ok_var.interactable = true;
                
                label_short_var.gameObject.SetActive(false);
                ok_label_var.gameObject.SetActive(true);
            }

        }
        /// <summary>
        /// Resets each item's SelectedIndex, then empties the same list instance the table holds,
        /// so no new list is created.
        /// </summary>
        public void ResetSelect()
        {
            foreach (var equip in this.selected_equip_list_)
            {
                equip.SelectedIndex = (-1);
            }
            this.selected_equip_list_.Clear();
            table_controller.SelectedList = (this.selected_equip_list_);
            table_controller.SetSelectedIndex();
            CalcResult();
        }
        public void CalcResult()
        {
            if(calc_strengthen_method_ != null)
            {
                calc_strengthen_method_();
            }
        }
        public List<CpEquipmentStatusInfo> EquipmentList
        {
            get
            {
                return equip_list_;
            }
        }

        /// <summary>
        /// With three indicators and a period of 1.0 s, each second hides all of them and shows the
        /// next one: indices 1, 2, then back to 0.
        /// </summary>
        protected override void Update()
        {
			base.Update();
			
			if (change_skill_level_up_per)
			{
                this.current_sec_ += Time.deltaTime;
                if (this.current_sec_ >= this.abbility_skill_up_change_sec_)
                {
                    this.current_sec_ = 0;
                    foreach (RectTransform rect in this.abbility_skill_up_s)
                    {
                        rect.gameObject.SetActive(false);
                    }

                    this.current_skill_index++;
                    if (this.abbility_skill_up_s.Count > this.current_skill_index)
                    {
                        this.abbility_skill_up_s[this.current_skill_index].gameObject.SetActive(true);                       
					}
					else
                    {
                        this.current_skill_index = 0;
                        this.abbility_skill_up_s[this.current_skill_index].gameObject.SetActive(true);
                    }
                }
            }

        }

        /// <summary>
        /// True from Open or Opened until Close or Closed.
        /// </summary>
        public bool OpenedFlg = false;

        public override void Open()
        {
            OpenedFlg = true;
            base.Open();
        }
        public override void Opened()
        {
            OpenedFlg = true;
            base.Opened();
        }
        public override void Close()
        {
            OpenedFlg = false;
            base.Close();
        }
        public override void Closed()
        {
            OpenedFlg = false;
            base.Closed();
        }

        private void HideThumbnail(CpSelectEquipColumn obj)
        {
            if(obj != null && obj.LoadSpriteInfo != null)
            {
                this.CancelLoadSprite(obj.LoadSpriteInfo.url);
            }
        }

        private void ChangeThumbnail(CpSelectEquipColumn obj)
        {
            obj.ItemICon.SetItemImage(EnumDefine.ASSET_CATEGORY.EQUIP, obj.EquipStatus.ThumbnailPath, null);
        }

        /// <summary>
        /// Cancels all pending sprite loads, then unhooks table events only if SetUp obtained the
        /// table.
        /// </summary>
        protected override void OnDestroy()
        {
            this.CancelLoadSpriteAll();
            
            if (table_controller != null)
            {
                table_controller.OnTapCell -= OnTapCell;
                table_controller.OnLongTapCell -= HandleOnLongTapCell;
                table_controller.OnChangeSprite -= ChangeThumbnail;
                table_controller.OnHideSprite -= HideThumbnail;
            }
            btn_sort_var.onClick.RemoveListener(OnClickSort);
            btn_reset_var.onClick.RemoveListener(OnClickReset);
            btn_ok_var.onClick.RemoveListener(OnClickOk);
            btn_omakase_var.onClick.RemoveListener(OnClickOmakase);
            base.OnDestroy();
        }
    }
}

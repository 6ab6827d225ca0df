/*
 * Shows a scrollable popup of the user's abilities, either to browse them or to pick abilities for
 * the current character's command or passive slots. Awake binds the child widgets by object name,
 * and Setup must run after it: Setup loads the saved sort/filter settings for the viewed category,
 * seeds the selection in multiple mode and wires the buttons. UpdateList rebuilds the recycled
 * table, and its cell-show callback binds each row to active_ability_list_ and turns taps into
 * changes of select_slot_pair_, the map from user ability id to slot number. The OK button passes
 * that map to OnTapEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class AbilityListPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// 一度に所持出来るアビリティ枠
		/// </summary>
		private int select_max_ = 10;
		/// <summary>
		/// Ability passed to Setup; in passive view its id is swapped out of the equipped passive
		/// ids when a status preview is computed for a tapped ability.
		/// </summary>
		private AbilityInfo selected_ability_info_ = null;
		private AbilityListPopup.AbilitySelectType ability_select_type_ = AbilitySelectType.Default;
		private Text sort_text_;
		private Text job_name_text_;
		private Text suport_job_detail_;
		/// <summary>
		/// 昇降順
		/// </summary>
		private Button updown_button_;
		/// <summary>
		/// ソート
		/// </summary>
		private Button sort_button_;
		private Button ok_button_;
		/// <summary>
		/// Passed to AddCell as extra size in every mode but AbilityList, the same modes in which
		/// the OK button is shown.
		/// </summary>
		private float ok_button_height_size_ = 46f;
		private Button remove_button_;
		private Text end_btn_remove_txt_;
		private Button help_button_;

		private Transform ascending_order_obj_;
		private Transform descending_order_obj_;
		private Transform content_;
		private CpDynamicScrollRectRecycle table_view_;
		private ScrollRect scroll_rect_;
		private Dictionary<EnumDefine.Element, int> element_pair_ = new Dictionary<EnumDefine.Element, int>(7);
		private CpSceneBaseWithTitlePanelFsm fsm_;
		private AbilityListJobTab job_tab_;
		private SortAndFilterInfo ability_sort_filter_info_;
		/// <summary>
		/// Sorted and filtered rows currently on screen; each cell's DataIndex indexes into this
		/// list, so it is recomputed before cells are re-added.
		/// </summary>
		private List<AbilityInfo> active_ability_list_;
		private bool is_sub_job_;
		/// <summary>
		/// Set only for the passive view in Setup, together with the next field; the passive tap
		/// handler uses both as the baseline for its before/after preview.
		/// </summary>
		private CharacterStatusDouble before_passive_status_;
		private List<ulong> before_equipped_passive_ids_;
		private AbilityStatusView status_view_;
		private Transform status_view_locator_;
		/// <summary>
		/// Maps user ability id to its chosen slot number (1 to select_max_). Outside multiple mode
		/// a tap clears it first, so it holds at most one entry. The OK button hands this same
		/// dictionary instance to OnTapEvent.
		/// </summary>
		private Dictionary<ulong, int> select_slot_pair_ = new Dictionary<ulong, int>(10);
		
		/// <summary>
		/// スキル変更になった時のイベント
		/// </summary>
		public Action<Dictionary<ulong, int>> OnTapEvent { get; set; }

		/// <summary>
		/// 解除ボタン押した時のイベント
		/// </summary>
		public Action OnRemoveEvent { get; set; }

		/// <summary>
		/// アイコンが何かしらタップされた場合呼ばれる
		/// </summary>
		public Action OnCellTapEvent { get; set; }

		public Action<ulong> OnLongTapEvent { get; set; }

		public Action OnTapHelpEvent { get; set; }

		/// <summary>
		/// 今表示してる種類 アクティブ効果かパッシブ効果
		/// </summary>
		public EnumDefine.ASSET_CATEGORY ViewTypeAssetCategory { get; set; }

		/// <summary>
		/// Depth-first walk over every descendant, binding fields by exact object name; for a
		/// repeated name the last match visited wins. Awake and Setup use these fields without null
		/// checks, so every named object must exist in the hierarchy.
		/// </summary>
		private void Traverse(Transform t)
		{
			foreach (Transform child_transform in t)
			{
				switch (child_transform.name)
				{
				case "eal_btn_updown":
					this.updown_button_ = child_transform.GetComponent<Button>();
					break;
				case "eal_btn_sort":
					this.sort_button_ = child_transform.GetComponent<Button>();
					break;
				case "end_btn_ok_var":
					this.ok_button_ = child_transform.GetComponent<Button>();
					break;
				case "end_btn_remove_txt":
					this.end_btn_remove_txt_ = child_transform.GetComponent<Text>();
					break;
				case "end_btn_remove_var":
					this.remove_button_ = child_transform.GetComponent<Button>();
					break;
				case "eal_btn_help":
					this.help_button_ = child_transform.GetComponent<Button>();
					break;
				case "eal_btnsort_tx_var":
					this.sort_text_ = child_transform.GetComponent<Text>();
					break;
				case "job_name_var":
					this.job_name_text_ = child_transform.GetComponent<Text>();
					break;
				case "tximg_label_up_var":
					this.ascending_order_obj_ = child_transform;
					break;
				case "tximg_label_down_var":
					this.descending_order_obj_ = child_transform;
					break;
				case "list":
					this.content_ = child_transform;
					break;
				case "suportjob_tx_var":
					this.suport_job_detail_ = child_transform.GetComponent<Text>();
					break;
				case "toggle_job_group":
					this.job_tab_ = child_transform.GetComponent<AbilityListJobTab>();
					break;
				case "status_view_locator":
					this.status_view_locator_ = child_transform;
					break;
				}
				// Recursing after the switch finds named objects at any depth, not only among
				// direct children.
				this.Traverse(child_transform);
			}
		}

		private void Awake()
		{
			// content_ acts as the marker that binding already happened; when it is set, fields
			// assigned beforehand are kept as they are.
			if (this.content_ == null)
			{
				this.Traverse(base.transform);
			}
			this.element_pair_.Add(EnumDefine.Element.NON, 6);
			this.element_pair_.Add(EnumDefine.Element.FIRE, 0);
			this.element_pair_.Add(EnumDefine.Element.WIND, 1);
			this.element_pair_.Add(EnumDefine.Element.THUNDER, 2);
			this.element_pair_.Add(EnumDefine.Element.ICE, 3);
			this.element_pair_.Add(EnumDefine.Element.SHINE, 4);
			this.element_pair_.Add(EnumDefine.Element.DARK, 5);
			// The detail callback raises OnLongTapEvent with the ability's user id, the same event
			// a long tap on a cell raises.
			this.status_view_ = AbilityStatusView.Create(this.status_view_locator_.gameObject, -1);
			this.status_view_.OnSelectedAbilityDetail = delegate(AbilityInfo ability_info)
			{
				Action<ulong> on_LongTapEvent = this.OnLongTapEvent;
				if (on_LongTapEvent != null)
				{
					on_LongTapEvent(ability_info.UserAbilityId);
				}
			};
			// These start hidden; Setup shows the OK and remove buttons only for modes other than
			// AbilityList.
			this.suport_job_detail_.gameObject.SetActive(false);
			this.ok_button_.gameObject.SetActive(false);
			this.remove_button_.gameObject.SetActive(false);
		}

		public void Setup(CpSceneBaseWithTitlePanelFsm fsm, AbilityInfo selected_ability_info, EnumDefine.ASSET_CATEGORY view_type_asset_category, AbilityListPopup.AbilitySelectType ability_select_type)
		{
			this.fsm_ = fsm;
			this.selected_ability_info_ = selected_ability_info;
			this.ViewTypeAssetCategory = view_type_asset_category;
			// Each category has its own saved sort/filter settings in LocalData; OnComplete writes
			// results back to the same slot chosen by this branch.
			if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY)
			{
				this.ability_sort_filter_info_ = this.fsm_.GetGameMain().LocalData.CommandAbilitySortAndFilterInfo;
			}
			else if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
			{
				this.ability_sort_filter_info_ = this.fsm_.GetGameMain().LocalData.PassiveAbilitySortAndFilterInfo;
			}
			else
			{
				this.ability_sort_filter_info_ = this.fsm_.GetGameMain().LocalData.AbilityListSortAndFilterInfo;
			}
			// In multiple mode the selection starts from the character's current slots for the
			// viewed category, so equipped abilities appear already numbered by slot. Entries with
			// id 0 are skipped, and any category other than COMMAND_ABILITY reads the passive
			// list.
			bool is_multiple_select = ability_select_type == AbilitySelectType.Multiple;
			if (is_multiple_select)
			{
				CharacterAbilityContainer container = fsm.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer;
				List<CharacterAbilityInfo> ability_info_list = (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY) ? container.CommandList : container.PassiveList;
				ability_info_list.ForEach(delegate(CharacterAbilityInfo info)
				{
					if (info.UserAbilityId > 0UL)
					{
						this.select_slot_pair_[info.UserAbilityId] = info.SlotId;
					}
				});
			}
			// The remove button's label depends on whether multiple selection is active.
			this.end_btn_remove_txt_.text = TextTablePeer.GetText((!is_multiple_select) ? TextTablePeer.KEY.SYSTEM_10013 : TextTablePeer.KEY.SYSTEM_10014);
			CpUserInfo user_info = this.fsm_.GetGameMain().UserInfo;
			CpCharaSaveFormat equip_set = new CpCharaSaveFormat(user_info.CurrentCharacter);
			// For passives, the baseline status and equipped passive ids are captured once here.
			// At setup the same baseline is passed as both before and after, so the view shows no
			// change until a cell is tapped.
			if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
			{
				CharacterStatusDouble before_chara_status = CpStatusCalculator.Instance.CalculateStatusDoubleParameter(equip_set);
				CharacterStatusDouble before_passive_status = new CharacterStatusDouble();
				this.before_equipped_passive_ids_ = equip_set.AbilityContainer.PassiveList.ConvertAll<ulong>((CharacterAbilityInfo a) => a.UserAbilityId);
				PassiveCorrectionValueCalculator.Calculate(this.fsm_.GetGameMain().UserInfo, equip_set, out before_passive_status);
				this.before_passive_status_ = before_passive_status;
				this.status_view_.Setup(this.selected_ability_info_, before_chara_status, this.before_passive_status_, this.before_passive_status_);
			}
			else
			{
				this.status_view_.Setup(this.selected_ability_info_, null, null, null);
			}
			// Stored before UpdateList and the button wiring below, because both read this field.
			this.ability_select_type_ = ability_select_type;
			// In selecting modes, the job tab chooses which job's abilities are listed and calls
			// UpdateList when it changes; AbilityList mode hides the tab.
			if (ability_select_type != AbilitySelectType.AbilityList)
			{
				this.job_tab_.SetUp(this.fsm_.GetGameMain().UserInfo.CurrentCharacter, new Action(this.UpdateList));
			}
			else
			{
				this.job_tab_.gameObject.SetActive(false);
			}
			// The first build passes false, so if the popup is not opened yet, scrolling stays off
			// until UseScrollRect turns it back on.
			this.UpdateList(false);
			this.ChangeOrderObject();
			this.job_name_text_.text = fsm.GetGameMain().UserInfo.CurrentCharacter.MainJob.JobData.JobName;
			// Listeners are cleared before adding so that repeated Setup calls do not stack
			// handlers.
			this.sort_button_.onClick.RemoveAllListeners();
			this.sort_button_.onClick.AddListener(delegate()
			{
				this.fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				this.ChangeSortAndFilterScene();
			});
			this.updown_button_.onClick.RemoveAllListeners();
			this.updown_button_.onClick.AddListener(delegate()
			{
				this.fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				// Switches ASC to DESC; DESC or any other value becomes ASC.
				this.ability_sort_filter_info_.OrderType = ((this.ability_sort_filter_info_.OrderType != SortAndFilterInfo.ORDER_TYPE.ASC) ? SortAndFilterInfo.ORDER_TYPE.ASC : SortAndFilterInfo.ORDER_TYPE.DESC);
				if (this.ability_sort_filter_info_.OrderType == SortAndFilterInfo.ORDER_TYPE.DESC)
				{
					this.active_ability_list_.Reverse();
				}
				this.UpdateList();
				this.ChangeOrderObject();
			});
			if (this.ability_select_type_ != AbilitySelectType.AbilityList)
			{
				this.ok_button_.gameObject.SetActive(true);
				this.remove_button_.gameObject.SetActive(true);
				this.ok_button_.onClick.RemoveAllListeners();
				this.ok_button_.onClick.AddListener(delegate()
				{
					Action<Dictionary<ulong, int>> on_TapEvent = this.OnTapEvent;
					if (on_TapEvent == null)
					{
						return;
					}
					on_TapEvent(this.select_slot_pair_);
				});
				this.remove_button_.onClick.RemoveAllListeners();
				this.remove_button_.onClick.AddListener(delegate()
				{
					Action on_RemoveEvent = this.OnRemoveEvent;
					if (on_RemoveEvent == null)
					{
						return;
					}
					on_RemoveEvent();
				});
			}
			this.help_button_.onClick.RemoveAllListeners();
			this.help_button_.onClick.AddListener(delegate()
			{
				Action on_TapHelpEvent = this.OnTapHelpEvent;
				if (on_TapHelpEvent == null)
				{
					return;
				}
				on_TapHelpEvent();
			});
			// OK starts usable only if the seeded selection is non-empty, which means multiple
			// mode with abilities already equipped in the category.
			this.ChangeUseOkButton();
		}

		/// <summary>
		/// Builds the options the sort/filter scene offers: the EQUIPPED sort and the job and
		/// ability-type filters only in AbilityList mode, plus the range and attack-action filters
		/// for AbilityList or command abilities.
		/// </summary>
		private void ChangeSortAndFilterScene()
		{
			List<SortAndFilterInfo.SORT_TYPE> sort_list = new List<SortAndFilterInfo.SORT_TYPE>
			{
				SortAndFilterInfo.SORT_TYPE.LEVEL,
				SortAndFilterInfo.SORT_TYPE.RARITY,
				SortAndFilterInfo.SORT_TYPE.GET_DATE
			};
			if (this.ability_select_type_ == AbilitySelectType.AbilityList)
			{
				sort_list.TryAdd(SortAndFilterInfo.SORT_TYPE.EQUIPPED);
			}
			List<SortAndFilterInfo.FILTER_TYPE> filter_list = new List<SortAndFilterInfo.FILTER_TYPE>
			{
				SortAndFilterInfo.FILTER_TYPE.ELEMENT
			};
			if (this.ability_select_type_ == AbilitySelectType.AbilityList)
			{
				filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.JOB);
				filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_TYPE);
				filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_RANGE_TYPE);
				filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_COMMAND_ATTACK_ACTION_TYPE);
			}
			if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY)
			{
				filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_RANGE_TYPE);
				filter_list.TryAdd(SortAndFilterInfo.FILTER_TYPE.ABILITY_COMMAND_ATTACK_ACTION_TYPE);
			}
			// Input stays off until the pushed scene reports it has initialized, so this popup
			// cannot be tapped during the transition.
			this.fsm_.GetSceneRenderer().EventSystem.enabled = false;
			SortAndFilterScene.SceneStartParameter parameter = new SortAndFilterScene.SceneStartParameter
			{
				SortAndFilterInfo = this.ability_sort_filter_info_,
				EnableSortList = sort_list,
				EnableFilterList = filter_list,
				InitializedCallback = delegate()
				{
					this.fsm_.GetSceneRenderer().EventSystem.enabled = true;
				},
				CompleteCallback = new Action<bool, SortAndFilterInfo>(this.OnComplete)
			};
			this.fsm_.PushScene("SortAndFilter", parameter, false);
		}

		/// <summary>
		/// Cancelled results are ignored. On success the settings go into the category's LocalData
		/// slot, chosen the same way as in Setup, local data is saved, and the list is rebuilt with
		/// scrolling left on.
		/// </summary>
		private void OnComplete(bool is_success, SortAndFilterInfo info)
		{
			if (!is_success)
			{
				return;
			}
			this.ability_sort_filter_info_ = info;
			if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY)
			{
				this.fsm_.GetGameMain().LocalData.CommandAbilitySortAndFilterInfo = this.ability_sort_filter_info_;
			}
			else if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
			{
				this.fsm_.GetGameMain().LocalData.PassiveAbilitySortAndFilterInfo = this.ability_sort_filter_info_;
			}
			else
			{
				this.fsm_.GetGameMain().LocalData.AbilityListSortAndFilterInfo = this.ability_sort_filter_info_;
			}
			this.fsm_.GetGameMain().SaveLocalData();
			this.UpdateList();
		}

		private void UpdateList()
		{
			this.UpdateList(true);
		}

		/// <summary>
		/// Recreates the recycled scroll view under content_ from the cell prefab. The creation
		/// callback rebinds the cell callbacks, recomputes active_ability_list_, removes abilities
		/// of kind 5 before the tutorial is finished, and adds one cell per remaining entry.
		/// </summary>
		private void UpdateList(bool use_scroll)
		{
			this.sort_text_.text = TextTablePeer.GetSortTypeText(this.ability_sort_filter_info_.SortType);
			CpDynamicScrollRectRecycle.Create(this.content_.gameObject, "UI/EquipmentAbility/AbilityListCell", delegate(CpDynamicScrollRectRecycle list)
			{
				this.table_view_ = list;
				this.table_view_.SetCellInstantiateCallback(new Action<GameObject>(this.OnComplete_CellInstantiate));
				this.table_view_.SetCellShowCallback(new Action<CpScrollRectRecycleCellBase>(this.OnShow_Cell));
				this.UpdateAbilityList();
				if (!this.fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
				{
					this.active_ability_list_.RemoveAll((AbilityInfo e) => e.AbilityData.AbilityKind == 5);
				}
				// Scrolling is switched off only for the initial build while the popup has not
				// opened yet.
				if (!use_scroll && !this.IsOpened)
				{
					this.UnuseScrollRect();
				}
				this.table_view_.ClearCell();
				this.table_view_.AddCell(this.active_ability_list_.Count, false, (this.ability_select_type_ != AbilitySelectType.AbilityList) ? this.ok_button_height_size_ : 0f);
			}, true);
		}

		private void ChangeOrderObject()
		{
			if (this.ability_sort_filter_info_.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC)
			{
				this.ascending_order_obj_.gameObject.SetActive(true);
				this.descending_order_obj_.gameObject.SetActive(false);
			}
			else
			{
				this.ascending_order_obj_.gameObject.SetActive(false);
				this.descending_order_obj_.gameObject.SetActive(true);
			}
		}

		/// <summary>
		/// ユーザー所持アビリティリスト取得
		/// </summary>
		private void UpdateAbilityList()
		{
			CpUserInfo user_info = this.fsm_.GetGameMain().UserInfo;
			// AbilityList mode lists every owned ability; other modes ask the container for the
			// viewed category and the job selected in the tab.
			List<AbilityInfo> list = (this.ability_select_type_ == AbilitySelectType.AbilityList) ? user_info.AbilityContainer.List : user_info.AbilityContainer.GetAbilities(this.ViewTypeAssetCategory, this.job_tab_.SelectedJobId, 0);
			this.active_ability_list_ = this.FilterlingAndSorting(list);
		}

		private List<AbilityInfo> FilterlingAndSorting(List<AbilityInfo> list)
		{
			// In a selecting mode with the tab on the character's sub job, use_job_ability is
			// false and ExecSortAndFilter leaves out abilities of kind 2.
			this.is_sub_job_ = (this.job_tab_.SelectedJobId == this.fsm_.GetGameMain().UserInfo.CurrentCharacter.SubJobId.Value);
			bool use_job_ability = this.ability_select_type_ == AbilitySelectType.AbilityList || !this.is_sub_job_;
			return this.ExecSortAndFilter(list, use_job_ability);
		}

		/// <summary>
		/// SrollRect有効化
		/// </summary>
		public void UseScrollRect()
		{
			if (this.table_view_ == null)
			{
				return;
			}
			if (this.scroll_rect_ == null)
			{
				this.scroll_rect_ = this.table_view_.GetComponent<ScrollRect>();
			}
			if (this.fsm_.GetGameMain().UserInfo.IsFinishedTutorial)
			{
				this.scroll_rect_.enabled = true;
			}
		}

		/// <summary>
		/// SrollRect無効化
		/// </summary>
		public void UnuseScrollRect()
		{
			if (this.scroll_rect_ == null)
			{
				this.scroll_rect_ = this.table_view_.GetComponent<ScrollRect>();
			}
			this.scroll_rect_.enabled = false;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

		public override void OpenAnimation(Action complete_open)
		{
			// Moving the popup to the last sibling draws it above its siblings before the open
			// animation plays.
			base.gameObject.GetComponent<Transform>().SetAsLastSibling();
			base.OpenAnimation(complete_open);
		}

		public override void CompleteOpenAnimation()
		{
			base.CompleteOpenAnimation();
		}

		private void OnComplete_CellInstantiate(GameObject cell_gameobject)
		{
		}

		/// <summary>
		/// Binds a recycled cell to the entry at its DataIndex and ignores indexes past the list.
		/// The equipped flag comes from the character's command slots, falling back to the passive
		/// slots. The selection badge comes from select_slot_pair_ and shows the slot number only
		/// in multiple mode.
		/// </summary>
		private void OnShow_Cell(CpScrollRectRecycleCellBase cell_base)
		{
			AbilityListCell cell = cell_base as AbilityListCell;
			if (cell.DataIndex >= this.active_ability_list_.Count)
			{
				return;
			}
			AbilityInfo ability_info = this.active_ability_list_[cell.DataIndex];
			int selected_slot_id = 0;
			bool is_selected = this.fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.TryGetCommandSlotId(ability_info.UserAbilityId, out selected_slot_id);
			if (!is_selected)
			{
				is_selected = this.fsm_.GetGameMain().UserInfo.CurrentCharacter.AbilityContainer.TryGetPassiveSlotId(ability_info.UserAbilityId, out selected_slot_id);
			}
			cell.SetupParamater(ability_info, is_selected);
			cell.ChangeShowType(AbilityListCell.CELL_TYPE.TYPE_A);
			ulong id = this.active_ability_list_[cell.DataIndex].UserAbilityId;
			if (this.select_slot_pair_.ContainsKey(id))
			{
				cell.SetSelect(true, (this.ability_select_type_ == AbilitySelectType.Multiple) ? this.select_slot_pair_[id] : 0);
			}
			else
			{
				cell.SetSelect(false, 0);
			}
			// Tap handler: it refreshes the status preview for the tapped ability, then toggles
			// its entry in select_slot_pair_. Outside multiple mode the map is cleared and every
			// cell repainted first, so a tap always leaves just the tapped ability selected, even
			// when the same ability is tapped again.
			cell.OnTapCell = delegate(CpScrollRectRecycleCellBase cell_b)
			{
				AbilityListCell another_cell = cell_b as AbilityListCell;
				this.fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				AbilityInfo another_ability_info = this.active_ability_list_[cell_b.DataIndex];
				if (this.ViewTypeAssetCategory == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
				{
					CpUserInfo user_info = this.fsm_.GetGameMain().UserInfo;
					CpCharaSaveFormat equip_set = new CpCharaSaveFormat(user_info.CurrentCharacter);
					CharacterStatusDouble before_chara_status = CpStatusCalculator.Instance.CalculateStatusDoubleParameter(equip_set);
					CharacterStatusDouble after_passive_status = new CharacterStatusDouble();
					// Example: equipped passives [a, b] with b passed to Setup and c tapped give
					// [a, c]; if the Setup ability is not equipped, the result is [a, b, c].
					List<ulong> calculate_passive_ids = new List<ulong>(this.before_equipped_passive_ids_);
					calculate_passive_ids.Remove(this.selected_ability_info_.UserAbilityId);
					calculate_passive_ids.Add(another_ability_info.UserAbilityId);
					PassiveCorrectionValueCalculator.Calculate(user_info, equip_set, calculate_passive_ids, out after_passive_status);
					this.status_view_.Setup(another_ability_info, before_chara_status, this.before_passive_status_, after_passive_status);
				}
				else
				{
					this.status_view_.Setup(another_ability_info, null, null, null);
				}
				if (this.ability_select_type_ != AbilitySelectType.Multiple)
				{
					this.select_slot_pair_.Clear();
				}
				// OnCellTapEvent fires after the preview is updated but before the selection
				// changes.
				Action on_CellTapEvent = this.OnCellTapEvent;
				if (on_CellTapEvent != null)
				{
					on_CellTapEvent();
				}
				if (this.ability_select_type_ != AbilitySelectType.Multiple)
				{
					this.select_slot_pair_.Clear();
					this.table_view_.RepaintAllCell();
				}
				ulong another_id = this.active_ability_list_[another_cell.DataIndex].UserAbilityId;
				if (this.select_slot_pair_.ContainsKey(another_id))
				{
					this.select_slot_pair_.Remove(another_id);
					cell.SetSelect(false, 0);
					this.ChangeUseOkButton();
				}
				else
				{
					// Takes the lowest unused slot number from 1 to select_max_; for example, with
					// {1, 3} in use the tapped ability gets 2.
					for (int i = 1; i < 1 + this.select_max_; i++)
					{
						if (!this.select_slot_pair_.ContainsValue(i))
						{
							this.select_slot_pair_.Add(another_id, i);
							cell.SetSelect(true, (this.ability_select_type_ == AbilitySelectType.Multiple) ? i : 0);
							this.ChangeUseOkButton();
							break;
						}
					}
				}
			};
			cell.OnLongTapCell = delegate(CpScrollRectRecycleCellBase cell_b)
			{
				AbilityListCell anoter_cell = cell_b as AbilityListCell;
				Action<ulong> on_LongTapEvent = this.OnLongTapEvent;
				if (on_LongTapEvent == null)
				{
					return;
				}
				on_LongTapEvent(this.active_ability_list_[anoter_cell.DataIndex].UserAbilityId);
			};
			// Turns the thumbnail path into a material asset path, e.g. "AssetBundleS/x.png"
			// becomes "AssetBundle/x.mat".
			string path = ability_info.AbilityData.ThumbPath.Replace("AssetBundleS", "AssetBundle").Replace(".png", ".mat");
			cell.SetItemImage(ability_info.AssetCategory, path);
		}

		private void ChangeUseOkButton()
		{
			// OK is usable only while at least one ability is selected.
			this.ok_button_.interactable = (this.select_slot_pair_.Count > 0);
		}

		/// <summary>
		/// Runs the shared sort/filter over key infos built from the list, then maps each returned
		/// UniqueId back to its AbilityInfo by user ability id, keeping the returned order. Each
		/// lookup scans the whole input list, so the cost grows with the square of its length.
		/// </summary>
		public List<AbilityInfo> ExecSortAndFilter(List<AbilityInfo> ability_list, bool use_job_ability = true)
		{
			List<SortAndFilterKeyInfo> sort_ids = SortAndFilterUtil.ExecSortAndFilter(this.ability_sort_filter_info_, SortAndFilterUtil.ConvertToSortAndFilterKeyInfoList(ability_list, this.fsm_.GetGameMain().UserInfo));
			List<AbilityInfo> list = new List<AbilityInfo>();
			sort_ids.ForEach(delegate(SortAndFilterKeyInfo key_info)
			{
				AbilityInfo item_info = ability_list.Find((AbilityInfo ability_info) => ability_info.UserAbilityId == key_info.UniqueId);
				if (use_job_ability)
				{
					list.Add(item_info);
				}
				else if (item_info.AbilityData.AbilityKind != 2)
				{
					list.Add(item_info);
				}
			});
			return list;
		}

		/// <summary>
		/// Default keeps at most one selection, Multiple fills numbered slots, and AbilityList only
		/// browses, with no job tab, OK button or remove button.
		/// </summary>
		public enum AbilitySelectType
		{
			Default,
			Multiple,
			AbilityList
		}
	}
}

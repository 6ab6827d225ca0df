/*
 * Shows a player's faiths as a scrolling grid of rows, each row holding FaithListCell.kCellCount
 * cells, beside a status panel with flickable status and role pages for the selected faith. Awake
 * binds the UI parts. Setup may be called again with a new list: it stores the lists, clears the
 * old selection, builds or repaints the rows and rewires the buttons. Each repaint goes through
 * FaithCellShow, which fills the cells from faith_info_list_ and reselects the initial faith.
 * After that, clicks move the selection held in selected_faith_cell_, and SetStatusPart or
 * ClearStatusPart keep the panel in step.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class FaithListBase : CpFlickSelector
	{
		/// <summary>
		/// @brief	指定されていない場合のselect_faith_list_index_
		/// </summary>
		protected static readonly int kInvalidSelectFaithListIndex = -1;

		/// <summary>
		/// Set once the user changes the selection: neither the initial reselect nor an automatic pick
		/// applies any more.
		/// </summary>
		protected static readonly int kUserSelectFaithListIndex = -2;

		// 初期化の際に選択状態になるfaithのリストのインデックス
		// selectionReferenceが登録されていない場合はkInvalidSelectFaithListIndex
		protected int init_select_faith_list_index_ = kInvalidSelectFaithListIndex;

		/// <summary>
		/// These start as no-ops so the handlers can call them before any setter has run.
		/// </summary>
		protected System.Action<FaithInfo> OnFaithDetail = CpChopinGameUtility.DummyFunction;
		protected System.Action<string> SoundPlayFunc = CpChopinGameUtility.DummyFunction;
		protected System.Action OnSortAndFilter = CpChopinGameUtility.DummyFunction;
		protected System.Action OnChangeOrder = CpChopinGameUtility.DummyFunction;

		protected class BaseComponent : ITransformToClassBinder
		{
			public Transform list_cell_base;
			public Transform role_cell_base;

			public Transform faith_status;
			public Transform faith_list;
			public Transform faith_select;
			public Transform limit_break;
		}
		
		protected class StatusPart : ITransformToClassBinder
		{
			public Transform status_page;
			public Transform role_page;
			public CpFlickSelectorScroll selector;
			public Transform pager_area;
			public Toggle pager_icon_base;
			
			public Transform level_max;
			public Transform faith_thumbnail;
			public Transform role_list;
			public Transform maxlv_prediction;
			public Text type_text;
			public Text level_n_text;
			public Text level_m_text;
			public Text job_text;
			public Text level_max_text;
			public Text pre_level_m_text;
			public Text name_text;
			public Button arrow_l_var;
			public Button arrow_r_var;
			public Button btn_detail;
		}

		protected class ListPart : ITransformToClassBinder
		{
			public Button order_btn;
			public Transform order_btn_asc_label;
			public Transform order_btn_desc_label;
			
			public Button sort_filter_btn;
			public Text sort_filter_btn_text;

			public Transform TableView;
		}

		protected BaseComponent				base_components_;
		protected StatusPart 				status_part_components_;
		protected ListPart					list_part_components_;
		protected CpDynamicScrollRectRecycle	scroll_list_;
		protected CpItemIcon				faith_icon_;
		protected List<FaithInfo>			faith_info_list_;
		protected List<ulong> 				equip_faith_list_;
		/// <summary>
		/// The highlighted cell, or null when nothing is selected; OnFaithCellClick compares its
		/// GameObject with the clicked one.
		/// </summary>
		protected FaithCell					selected_faith_cell_;

		protected virtual void Awake()
		{
			base_components_	= new BaseComponent();
			status_part_components_	= new StatusPart();
			list_part_components_	= new ListPart();

			// The next two binds read faith_status and faith_list from base_components_, so this
			// bind has to come first.
			UnityExtensionMethod.Bind(base_components_, this.transform);
			UnityExtensionMethod.Bind(status_part_components_, base_components_.faith_status);
			UnityExtensionMethod.Bind(list_part_components_, base_components_.faith_list);

			faith_icon_ = CpItemIcon.Duplicate();
			// Passing false keeps the icon's local layout relative to the thumbnail slot instead
			// of its world position.
			faith_icon_.RectTransform.SetParent(status_part_components_.faith_thumbnail, false);

			// These hand the selector and pager parts to the inherited flick selector members
			// before base.Setup runs in Setup.
			FlickSelectorScroll = status_part_components_.selector;
			PagerArea 			= status_part_components_.pager_area.gameObject;
			PagerBase 			= status_part_components_.pager_icon_base;
		}

		public virtual void Setup(List<FaithInfo> faith_info_list, List<ulong> equip_faith_list, 
			FaithInfo init_select_faith = null,
			SortAndFilterInfo.ORDER_TYPE order_type = SortAndFilterInfo.ORDER_TYPE.DESC, SortAndFilterInfo.SORT_TYPE sort_type = SortAndFilterInfo.SORT_TYPE.NON)
		{
			faith_info_list_ = faith_info_list;
			equip_faith_list_ = equip_faith_list;

			// Removes the highlight from the previous selection, because the row objects are
			// repainted with the new list's data.
			if (selected_faith_cell_ != null)
			{
				selected_faith_cell_.Select(false);
				selected_faith_cell_ = null;
			}

			init_select_faith_list_index_ = kInvalidSelectFaithListIndex;
			ClearStatusPart();

			if (init_select_faith != null)
			{
				// FindIndex gives -1 when no entry has the same UserFaithId, which equals
				// kInvalidSelectFaithListIndex, so no cell is auto-selected.
				init_select_faith_list_index_ = faith_info_list_.FindIndex((info) => info.UserFaithId == init_select_faith.UserFaithId);
			}

			// The list UI is built once; later calls add any missing rows and repaint, and the
			// repaint drives FaithCellShow, which applies the new list and selection.
			if(scroll_list_ == null)
			{
				MakeListUI();
			}else
			{
				// This is ceiling division: 12 faiths at 5 per row give (12 + 4) / 5 = 3 rows.
				// Rows are only ever added here; FaithCellShow hides surplus rows.
				int row = (faith_info_list_.Count + FaithListCell.kCellCount - 1) / FaithListCell.kCellCount;
				if(scroll_list_.CellList.Count < row)
				{
					scroll_list_.AddCell(row - scroll_list_.CellList.Count, true);
				}
				scroll_list_.UpdateScrollBarView();
				scroll_list_.RepaintAllCell();
			}

			// The two pages become the selector's contents only on the first setup, and only those
			// pages that have a RectTransform are added.
			if(!IsSetuped)
			{
				List<RectTransform> new_contents = new List<RectTransform>();

				status_part_components_.status_page.TryGetComponent<RectTransform>((rt) =>
				{
					new_contents.Add(rt);
				});

				status_part_components_.role_page.TryGetComponent<RectTransform>((rt) =>
				{
					new_contents.Add(rt);
				});

				content_rects = new_contents;

				base.Setup(false);
			}

			// ステータス部分の設定
			status_part_components_.arrow_l_var.onClick.RemoveAllListeners();
			// Each listener is removed before it is added, so repeated Setup calls leave only one
			// handler per button.
			status_part_components_.arrow_l_var.onClick.AddListener(OnClickStatusSelectorPrev);
			status_part_components_.arrow_r_var.onClick.RemoveAllListeners();
			status_part_components_.arrow_r_var.onClick.AddListener(OnClickStatusSelectorNext);

			status_part_components_.btn_detail.onClick.RemoveAllListeners();
			status_part_components_.btn_detail.onClick.AddListener(OnClickFaithDetail);

			// リスト部分の設定
			if( order_type == SortAndFilterInfo.ORDER_TYPE.ASC)
			{
				// Any order other than ASC, including the DESC default, shows the descending
				// label.
				list_part_components_.order_btn_asc_label.gameObject.SetActive(true);
				list_part_components_.order_btn_desc_label.gameObject.SetActive(false);
			}else
			{
				list_part_components_.order_btn_asc_label.gameObject.SetActive(false);
				list_part_components_.order_btn_desc_label.gameObject.SetActive(true);
			}
			list_part_components_.order_btn.onClick.RemoveAllListeners();
			list_part_components_.order_btn.onClick.AddListener(OnClick_ChangeOrder);
			
			list_part_components_.sort_filter_btn_text.text = TextTablePeer.GetSortTypeText(sort_type);
			list_part_components_.sort_filter_btn.onClick.RemoveAllListeners();
			list_part_components_.sort_filter_btn.onClick.AddListener(OnClick_SortAndFilter);
		}

		// 選択中Faithの詳細ボタンのデリゲードセット
		public void SetShowFaithDetailCallback(System.Action<FaithInfo> callback)
		{
			// The callback is stored as given, and it receives the faith of the selected or
			// long-pressed cell.
			OnFaithDetail = callback;
		}

		// ソートフィルターボタンのデリゲードセット
		public void SetShowSortAndFilterCallback(System.Action callback)
		{
			OnSortAndFilter = callback ?? CpChopinGameUtility.DummyFunction;
		}

		// オーダーボタンのデリゲードセット
		public void SetChangeOrderCallback(System.Action callback)
		{
			OnChangeOrder = callback ?? CpChopinGameUtility.DummyFunction;
		}

		// 効果音を鳴らす処理のセット
		public void SetSoundPlayFunc(System.Action<string> sound_play_func)
		{
			// The function is stored as given, and each click handler checks it for null before
			// playing a sound.
			SoundPlayFunc = sound_play_func;
		}

		private void MakeListUI()
		{
			// Without a row template the list is never built, so scroll_list_ stays null and each
			// later Setup comes back here.
			if (base_components_.list_cell_base == null)
			{
				return;
			}
			// The list arrives through this callback. The instantiate and show callbacks are
			// registered before AddCell, so new rows are wired and then painted through
			// FaithCellShow.
			CpDynamicScrollRectRecycle.Create(list_part_components_.TableView.gameObject, base_components_.list_cell_base.gameObject, (list) =>
			{
				scroll_list_ = list;
				scroll_list_.SetCellInstantiateCallback(FaithCellInstantiate);
				scroll_list_.SetCellShowCallback(FaithCellShow);

				// Rounds up: 7 faiths give 7 / 5 = 1 row, and the remainder 2 adds a second row.
				int row = faith_info_list_.Count / FaithListCell.kCellCount;
				if(faith_info_list_.Count % FaithListCell.kCellCount > 0)
				{
					row += 1;
				}

				if(scroll_list_.CellList.Count < row) // 足りない分を追加
				{
					scroll_list_.AddCell(row - scroll_list_.CellList.Count, true);
				}

				scroll_list_.UpdateScrollBarView();
				scroll_list_.RepaintAllCell();
			}, faith_info_list_.Count > 0);
		}

		// リスト用UIのインスタンス生成
		private void FaithCellInstantiate(GameObject go)
		{
			// The children are the cells made in FaithListCell.Awake. Setting each event to null
			// first drops earlier subscribers, so a cell raises only these handlers.
			go.TryGetComponent<FaithListCell>((cell) =>
			{
				int child_count = cell.transform.childCount;
				for (int i = 0; i < child_count; i++)
				{
					var child = cell.transform.GetChild(i).GetComponent<FaithCell>();
					child.OnFaithCellClick = null;
					child.OnFaithCellClick += OnFaithCellClick;
					child.OnFaithCellLongPress = null;
					child.OnFaithCellLongPress += OnFaithCellLongPress;
				}
			});
		}

		// UIにデータをセットして表示する
		protected virtual void FaithCellShow(CpScrollRectRecycleCellBase cellbase)
		{
			// Uses the same round-up as Setup, so it agrees with the number of rows that were
			// added.
			var row = faith_info_list_.Count / FaithListCell.kCellCount;
			
			if(faith_info_list_.Count % FaithListCell.kCellCount > 0)
			{
				row += 1;
			}

			// Rows past the data are hidden, such as rows left over from a longer earlier list.
			if (cellbase.DataIndex >= row)
			{
				cellbase.gameObject.SetActive(false);
				return;
			}
			cellbase.gameObject.SetActive(true);

			cellbase.gameObject.TryGetComponent<FaithListCell>((cell) =>
			{
				int child_count = cell.transform.childCount;
				// Every slot is hidden first, so a partly filled last row shows no stale cells.
				for (int i = 0; i < child_count; i++)
				{
					cell.transform.GetChild(i).gameObject.SetActive(false);
				}
				
				for (int j = 0; j < child_count; j++)
				{
					// Row DataIndex 2 covers keys 10 to 14. With 12 faiths, keys 10 and 11 are
					// shown and the loop stops at 12.
					var faith_list_key = cellbase.DataIndex * FaithListCell.kCellCount + j;
					if (faith_list_key >= faith_info_list_.Count)
					{
						break;
					}

					var item = cell.transform.GetChild(j).GetComponent<FaithCell>();
					var faith = faith_info_list_[faith_list_key];

					item.Setup(faith);

					if (equip_faith_list_ != null && equip_faith_list_.Contains(faith.UserFaithId))
					{
						item.ActiveEquip(true);
					}

					item.gameObject.SetActive(true);

					// Compared by reference to the list entry. This runs each time the row is
					// shown, so it reselects when the row scrolls back into view until the user
					// changes the selection.
					if (init_select_faith_list_index_ >= 0 
						&& faith_info_list_[init_select_faith_list_index_] == faith)
					{
						SelectInitFaithCell(item.gameObject);
					}
				}
			});
		}

		// 上位クラスで初期化したい場合は、こちらでoverride
		protected virtual void SelectInitFaithCell(GameObject ob)
		{
			// Unlike a click, this leaves init_select_faith_list_index_ unchanged, so the reselect
			// can repeat on later repaints.
			selected_faith_cell_ = ob.GetComponent<FaithCell>();
			selected_faith_cell_.Select(true);
			SetStatusPart(selected_faith_cell_.GetFaithInfo());
		}

		// ListCellからの選択状態変更の依頼
		protected virtual void OnFaithCellClick(GameObject ob)
		{
			if(SoundPlayFunc != null)
			{
				SoundPlayFunc(CpSoundEnum.kOkSoundId);
			}

			// Sets the index below zero so that FaithCellShow's check fails and the initial faith
			// is no longer reselected.
			init_select_faith_list_index_ = kUserSelectFaithListIndex;

			// There are three cases: with nothing selected, the clicked cell is selected; clicking
			// the selected cell deselects it and clears the panel; clicking another cell moves the
			// highlight to it.
			if (selected_faith_cell_ == null)
			{
				selected_faith_cell_ = ob.GetComponent<FaithCell>();
				selected_faith_cell_.Select(true);
				SetStatusPart(selected_faith_cell_.GetFaithInfo());
			}
			else if (selected_faith_cell_.gameObject == ob)
			{
				selected_faith_cell_.Select(false);
				selected_faith_cell_ = null;

				ClearStatusPart();
			}
			else
			{
				selected_faith_cell_.Select(false);
				selected_faith_cell_ = ob.GetComponent<FaithCell>();
				selected_faith_cell_.Select(true);
				SetStatusPart(selected_faith_cell_.GetFaithInfo());
			}
		}

		private void OnFaithCellLongPress(GameObject ob)
		{
			var faith_cell = ob.GetComponent<FaithCell>();
			// Reports the pressed cell's faith without changing the selection.
			OnFaithDetail(faith_cell.GetFaithInfo());
		}

		protected void SetStatusPart(FaithInfo info)
		{
			// A null info leaves the panel as it was.
			if (info == null)
			{
				return;
			}
			// 信仰サムネイル
			faith_icon_.SetItemImage(EnumDefine.ASSET_CATEGORY.FAITH, info.FaithId);
			// 名前
			status_part_components_.name_text.text = info.FaithData.Name;
			// 職業
			var job_data = JobTablePeer.GetByPrimaryKey(info.FaithData.JobId);
			var job_text = job_data.JobName;
			status_part_components_.job_text.text = job_text;

			// At max level only the level_max block is shown; otherwise the current and maximum
			// levels are written instead.
			if (info.IsLevelMax)
			{
				status_part_components_.level_max.gameObject.SetActive(true);
				status_part_components_.level_max_text.text = info.MaxLevel.ToString();
			}
			else
			{
				status_part_components_.level_max.gameObject.SetActive(false);
				status_part_components_.level_n_text.text = info.Level.ToString();
				status_part_components_.level_m_text.text = info.MaxLevel.ToString();
			}

			status_part_components_.type_text.text = info.FaithTypeData.Name;

			// The pool of role cells only grows. With 3 roles and 1 existing child, 2 copies of
			// role_cell_base are added; a negative count adds none.
			int add_role_count = info.RoleList.Count - status_part_components_.role_list.childCount;
			for (int i = 0; i < add_role_count; i++)
			{
				GameObject obj = GameObject.Instantiate(base_components_.role_cell_base.gameObject);
				obj.transform.SetParent(status_part_components_.role_list);
				obj.transform.localScale = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
			}

			// Every pooled role cell is hidden first, so cells left from a faith with more roles
			// do not stay visible.
			for (int i = 0; i < status_part_components_.role_list.childCount; i++){
				status_part_components_.role_list.GetChild(i).gameObject.SetActive(false);
			}
			for (int i = 0; i < info.RoleList.Count; i++)
			{
				// An entry with FaithRoleId 0 keeps its slot hidden, so each role that is shown
				// stays at the child index matching its list position.
				if (info.RoleList[i].FaithRoleId == 0)
				{
					continue;
				}
				var bonus_cell = status_part_components_.role_list.GetChild(i).GetComponent<FaithRoleCell>();
				bonus_cell.Setup(info.RoleList[i], false);
				bonus_cell.gameObject.SetActive(true);
			}
		}

		// レベル上限プレビュー可否状態の設定
		protected void SetMaxLevelPreview(bool active, int after_max_lv)
		{
			// The text is written even when the preview is hidden.
			status_part_components_.maxlv_prediction.gameObject.SetActive(active);
			status_part_components_.pre_level_m_text.text = after_max_lv.ToString();
		}

		protected void ClearStatusPart()
		{
			faith_icon_.Reset();
			status_part_components_.name_text.text = string.Empty;
			status_part_components_.job_text.text = string.Empty;
			status_part_components_.level_n_text.text = string.Empty;
			status_part_components_.level_m_text.text = string.Empty;
			status_part_components_.type_text.text = string.Empty;
			status_part_components_.level_max_text.text = string.Empty;
			status_part_components_.level_max.gameObject.SetActive(false);
			status_part_components_.maxlv_prediction.gameObject.SetActive(false);

			// Role cells are hidden, not destroyed, so SetStatusPart can reuse them.
			for (int i = 0; i < status_part_components_.role_list.childCount; i++)
			{
				status_part_components_.role_list.GetChild(i).gameObject.SetActive(false);
			}
		}

		private void OnClickStatusSelectorPrev()
		{
			if(SoundPlayFunc != null)
			{
				SoundPlayFunc(CpSoundEnum.kOkSoundId);
			}
			// Moves the flick selector one entry back from CurrentIndex. Its entries are the
			// status and role pages registered in Setup.
			SetIndex(CurrentIndex - 1, 0.25f);
		}
		private void OnClickStatusSelectorNext()
		{
			if(SoundPlayFunc != null)
			{
				SoundPlayFunc(CpSoundEnum.kOkSoundId);
			}
			// Moves the flick selector one entry forward from CurrentIndex.
			SetIndex(CurrentIndex + 1, 0.25f);
		}

		private void OnClickFaithDetail()
		{
			// With nothing selected, the detail button does nothing.
			if (selected_faith_cell_ == null || OnFaithDetail == null)
			{
				return;
			}

			OnFaithDetail(selected_faith_cell_.GetFaithInfo());
		}

		// 絞り込みボタンからの信仰ソートリスト変更依頼の処理
		private void OnClick_SortAndFilter()
		{
			if(SoundPlayFunc != null)
			{
				SoundPlayFunc(CpSoundEnum.kOkSoundId);
			}
			// Hands the request to the callback set by SetShowSortAndFilterCallback, which is a
			// no-op by default.
			OnSortAndFilter();
		}

		// オーダーボタンからの信仰ソートリスト変更依頼の処理
		private void OnClick_ChangeOrder()
		{
			if(SoundPlayFunc != null)
			{
				SoundPlayFunc(CpSoundEnum.kOkSoundId);
			}
			// Hands the request to the callback set by SetChangeOrderCallback, which is a no-op by
			// default.
			OnChangeOrder();
		}
	}
}

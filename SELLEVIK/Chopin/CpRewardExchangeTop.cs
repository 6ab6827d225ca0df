/*
 * Presents the reward-exchange top screen and passes user actions from its category list, item
 * table view and four buttons to outside listeners through UniRx subjects. Awake binds the UI
 * fields and subscribes the buttons. Open creates a fresh set of subjects tied to the game
 * object's lifetime, and Close completes them. SetUp rebuilds the lists and re-subscribes to the
 * child controls only when the selected category id differs from the stored one; otherwise it
 * refreshes the cells. The order button only flips its label and emits the new order, and the
 * stored sort info changes only when SetUp or ReloadCellList passes in new info.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class CpRewardExchangeTop : CpApplicationUIBase 
	{
		/// <summary>
		/// These subjects stay null until Open runs. Each private handler checks for null before
		/// calling OnNext, so events that arrive before Open are dropped.
		/// </summary>
		public Subject<CpExchangeItemCategoryDetailInfo> OnChangeCategory { get; private set; }
		public Subject<CpExchangeItemDetailInfo> OnSelectedExchangeItem { get; private set; }
		public Subject<CpExchangeItemDetailInfo> OnShowExchangeItemDetail { get; private set; }
		public Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo> OnShowExchangeItemMaterialDetail { get; private set; }
		public Subject<SortAndFilterInfo.ORDER_TYPE> OnChangeOrder { get; private set; }
		public Subject<Unit> OnShowSortAndFilter { get; private set; }
		public Subject<Unit> OnShowMaterialList { get; private set; }
		public Subject<Unit> OnShowHelp { get; private set; }

		/// <summary>
		/// This is replaced only when SetUp receives a different category id. SetUp and
		/// OnChange_Category compare against it to ignore repeated selections.
		/// </summary>
		public CpExchangeItemCategoryDetailInfo CurrentCategoryInfo { get; private set; }
		/// <summary>
		/// The order button computes its toggle from this stored value rather than from the visible
		/// label.
		/// </summary>
		public SortAndFilterInfo CurrentSortAndFilterInfo { get; private set; }

		/// <summary>
		/// These handles let SetUp dispose the previous subscription before subscribing to the
		/// child controls again, so each child event reaches one handler.
		/// </summary>
		private IDisposable disposable_OnChangeCategory_;
		private IDisposable disposable_OnSelectedCell_;
		private IDisposable disposable_OnSelectedItemThumb_;
		private IDisposable disposable_OnSelectedMaterialThumb_;

		/// <summary>
		/// UnityExtensionMethod.Bind fills these fields in Awake, and every API method reads them,
		/// so none of those methods may be called before Awake.
		/// </summary>
		private class Components : ITransformToClassBinder
		{
			public CpRewardExchangeCategoryList		category_icon_list;
			public Text							   	item_list_title;
			public CpRewardExchangeItemTableViewController item_list_table_view_ctrl;
			public Button 							order_button;
			public Transform						order_button_asc_label;
			public Transform						order_button_desc_label;
			public Button 							sort_and_filter_button;
			public Text								sort_and_filter_button_label;
			public Button							material_list_button;
			public Button							help_button;
		}
		
		private Components ui_ = new Components();

		void Awake()
		{
			// Binding must happen first because the button subscriptions below read the bound
			// fields. The button subscriptions are not stored and last for the life of the
			// component.
			UnityExtensionMethod.Bind(ui_, this.transform);

			ui_.order_button.OnClickAsObservable().Subscribe(OnClick_OrderButton);
			ui_.sort_and_filter_button.OnClickAsObservable().Subscribe(OnClick_SortAndFilterButton);
			ui_.material_list_button.OnClickAsObservable().Subscribe(OnClick_MateriaListButton);
			ui_.help_button.OnClickAsObservable().Subscribe(OnClick_HelpButton);
		}

		protected override void OnDestroy()
		{
			// Pending sprite loads are cancelled before the base teardown runs.
			CancelLoadSpriteAll();

			base.OnDestroy();
		}

		#region Open/Close
		public override void Open()
		{
			// base.Open runs only when the screen is not already open, but all eight subjects are
			// replaced on every call. Listeners must therefore subscribe after each Open. AddTo
			// disposes the subjects when the game object is destroyed.
			if (IsOpened == false) base.Open();

			OnChangeCategory = new Subject<CpExchangeItemCategoryDetailInfo>();
			OnChangeCategory.AddTo(this.gameObject);
			
			OnSelectedExchangeItem = new Subject<CpExchangeItemDetailInfo>();
			OnSelectedExchangeItem.AddTo(this.gameObject);

			OnShowExchangeItemDetail = new Subject<CpExchangeItemDetailInfo>();
			OnShowExchangeItemDetail.AddTo(this.gameObject);

			OnShowExchangeItemMaterialDetail = new Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo>();
			OnShowExchangeItemMaterialDetail.AddTo(this.gameObject);

			OnChangeOrder = new Subject<SortAndFilterInfo.ORDER_TYPE>();
			OnChangeOrder.AddTo(this.gameObject);

			OnShowSortAndFilter = new Subject<Unit>();
			OnShowSortAndFilter.AddTo(this.gameObject);

			OnShowMaterialList = new Subject<Unit>();
			OnShowMaterialList.AddTo(this.gameObject);

			OnShowHelp = new Subject<Unit>();
			OnShowHelp.AddTo(this.gameObject);
		}

		public override void Close()
		{
			// Completing each subject ends its subscribers' streams. The references remain
			// non-null until the next Open replaces them.
			base.Close();

			if (OnChangeCategory != null) OnChangeCategory.OnCompleted();
			if (OnSelectedExchangeItem != null) OnSelectedExchangeItem.OnCompleted();
			if (OnShowExchangeItemDetail != null) OnShowExchangeItemDetail.OnCompleted();
			if (OnShowExchangeItemMaterialDetail != null) OnShowExchangeItemMaterialDetail.OnCompleted();
			if (OnChangeOrder != null) OnChangeOrder.OnCompleted();
			if (OnShowSortAndFilter != null) OnShowSortAndFilter.OnCompleted();
			if (OnShowMaterialList != null) OnShowMaterialList.OnCompleted();
			if (OnShowHelp != null) OnShowHelp.OnCompleted();
		}
		#endregion // Open/Close

		#region API
		/// <summary>
		/// Suppose the stored category id is 3. If the selected id is also 3, only the cells are
		/// updated from exchange_item_info_list, and category_info_list and sort_and_filter_info
		/// are ignored. For any other id, or on the first call, the category list, the table, the
		/// title and both button labels are rebuilt.
		/// </summary>
		public void SetUp(List<CpExchangeItemCategoryDetailInfo> category_info_list,
						  CpExchangeItemCategoryDetailInfo selected_category_info,
						  List<CpExchangeItemDetailInfo> exchange_item_info_list,
						  SortAndFilterInfo sort_and_filter_info)
		{
			if (CurrentCategoryInfo != null &&
				CurrentCategoryInfo.CategoryId == selected_category_info.CategoryId)
			{
				// Not change.
				UpdateCellInfo(exchange_item_info_list);
			}
			else
			{
				CurrentCategoryInfo = selected_category_info;
				CurrentSortAndFilterInfo = sort_and_filter_info;

				ui_.category_icon_list.SetUp(this, category_info_list, selected_category_info);

				// The old subscription is disposed before the new one is made, so repeated
				// category changes do not stack handlers on the category list.
				if (disposable_OnChangeCategory_ != null) disposable_OnChangeCategory_.Dispose();
				disposable_OnChangeCategory_ = ui_.category_icon_list.OnChangeCategory.Subscribe(OnChange_Category);

				ui_.item_list_title.text = selected_category_info.TitleText;
				ui_.item_list_table_view_ctrl.SetUp(this, exchange_item_info_list);
				// All three table subscriptions are dropped before they are re-subscribed, for the
				// same reason as the category list.
				if (disposable_OnSelectedCell_ != null) disposable_OnSelectedCell_.Dispose();
				if (disposable_OnSelectedItemThumb_ != null) disposable_OnSelectedItemThumb_.Dispose();
				if (disposable_OnSelectedMaterialThumb_ != null) disposable_OnSelectedMaterialThumb_.Dispose();
				disposable_OnSelectedCell_          = ui_.item_list_table_view_ctrl.OnSelectedCell.Subscribe(OnSelected_ItemListCell);
				disposable_OnSelectedItemThumb_		= ui_.item_list_table_view_ctrl.OnSelectedItemThumb.Subscribe(OnSelected_ItemListCellThumb);
				disposable_OnSelectedMaterialThumb_	= ui_.item_list_table_view_ctrl.OnSelectedMaterialThumb.Subscribe(OnSelected_ItemListCellMaterialThumb);

				// Both button labels are taken from the newly stored sort info, not from any
				// earlier toggle.
				ChangeOrderButtonLabel(CurrentSortAndFilterInfo.OrderType);
				ui_.sort_and_filter_button_label.text = TextTablePeer.GetSortTypeText(CurrentSortAndFilterInfo.SortType);
			}
		}

		public void SetTutorialMode(bool is_tutorial_mode)
		{
			// While tutorial mode is on, scrolling is disabled.
			ui_.item_list_table_view_ctrl.SetEnableScroll(is_tutorial_mode == false);
		}

		public void UpdateCellInfo(List<CpExchangeItemDetailInfo> exchange_item_info_list)
		{
			ui_.item_list_table_view_ctrl.UpdateCellInfo(exchange_item_info_list);
		}

		public void ShowLoadingText()
		{
			ui_.item_list_table_view_ctrl.ShowLoadingText();
		}

		public void HideLoadingText()
		{
			ui_.item_list_table_view_ctrl.HideLoadingText();
		}

		/// <summary>
		/// The table is rebuilt and the sort label refreshed, but the category, the child
		/// subscriptions and the order button label are left as they are.
		/// </summary>
		public void ReloadCellList(List<CpExchangeItemDetailInfo> exchange_item_info_list, SortAndFilterInfo sort_and_filter_info)
		{
			CurrentSortAndFilterInfo = sort_and_filter_info;

			ui_.item_list_table_view_ctrl.SetUp(this, exchange_item_info_list);
			ui_.sort_and_filter_button_label.text = TextTablePeer.GetSortTypeText(CurrentSortAndFilterInfo.SortType);
		}
		#endregion // API

		/// <summary>
		/// Exactly one of the two labels is active. Any order type other than DESC shows the
		/// ascending label.
		/// </summary>
		private void ChangeOrderButtonLabel(SortAndFilterInfo.ORDER_TYPE order_type)
		{
			bool is_desc = order_type == SortAndFilterInfo.ORDER_TYPE.DESC;
			ui_.order_button_asc_label.gameObject.SetActive(!is_desc);
			ui_.order_button_desc_label.gameObject.SetActive(is_desc);
		}

		/// <summary>
		/// The scroll position is reset and the cells are cleared before listeners are notified.
		/// CurrentCategoryInfo is not changed here; it keeps the old value until SetUp is called
		/// with the new category.
		/// </summary>
		private void OnChange_Category(CpExchangeItemCategoryDetailInfo category_info)
		{
			// Not change check.
			if (CurrentCategoryInfo != null && CurrentCategoryInfo.CategoryId == category_info.CategoryId) return;

			ui_.item_list_table_view_ctrl.ResetScrollPosition();
			ui_.item_list_table_view_ctrl.ClearCell();
			if (OnChangeCategory != null) OnChangeCategory.OnNext(category_info);
		}

		private void OnSelected_ItemListCell(CpExchangeItemDetailInfo exchange_item_info)
		{
			if (OnSelectedExchangeItem != null) OnSelectedExchangeItem.OnNext(exchange_item_info);
		}

		private void OnSelected_ItemListCellThumb(CpExchangeItemDetailInfo exchange_item_info)
		{
			if (OnShowExchangeItemDetail != null) OnShowExchangeItemDetail.OnNext(exchange_item_info);
		}

		private void OnSelected_ItemListCellMaterialThumb(CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info)
		{
			if (OnShowExchangeItemMaterialDetail != null) OnShowExchangeItemMaterialDetail.OnNext(exchange_material_info);
		}

		/// <summary>
		/// ASC becomes DESC, and any other value becomes ASC. Because CurrentSortAndFilterInfo is
		/// not changed here, clicking again before new info arrives emits the same value a second
		/// time.
		/// </summary>
		private void OnClick_OrderButton(Unit unit)
		{
			if (CurrentSortAndFilterInfo == null) return;

			var toggle_order_type = CurrentSortAndFilterInfo.OrderType == SortAndFilterInfo.ORDER_TYPE.ASC ? SortAndFilterInfo.ORDER_TYPE.DESC : SortAndFilterInfo.ORDER_TYPE.ASC;

			ChangeOrderButtonLabel(toggle_order_type);
			if (OnChangeOrder != null) OnChangeOrder.OnNext(toggle_order_type);
		}

		/// <summary>
		/// The three buttons below carry no data. Each sends Unit.Default on its subject, if that
		/// subject exists.
		/// </summary>
		private void OnClick_SortAndFilterButton(Unit unit)
		{
			if (OnShowSortAndFilter != null) OnShowSortAndFilter.OnNext(Unit.Default);
		}

		private void OnClick_MateriaListButton(Unit unit)
		{
			if (OnShowMaterialList != null) OnShowMaterialList.OnNext(Unit.Default);
		}

		private void OnClick_HelpButton(Unit unit)
		{
			if (OnShowHelp != null) OnShowHelp.OnNext(Unit.Default);
		}
	}
}

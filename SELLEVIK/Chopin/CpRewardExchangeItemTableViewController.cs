/*
 * Drives the list of exchangeable items. SetUp stores the owner and the item infos, then
 * asynchronously creates a recycling scroll list; each cell's subscriptions are wired once when it
 * is instantiated, and the cell is filled through Show whenever it is displayed. Taps from any
 * cell are relayed through the controller's own three subjects. UpdateCellInfo swaps in a new list
 * and redraws only the cells that exist, and one notice text serves as both the loading message
 * and the empty-list message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// 交換可能アイテムリストの制御
	/// </summary>
	public class CpRewardExchangeItemTableViewController : MonoBehaviour {
		/// <summary>
		/// item_list_table stays null until the Create callback runs, so the methods that use it
		/// check for null first.
		/// </summary>
		private readonly Components ui_ = new Components();
		private List<CpExchangeItemDetailInfo> exchange_item_info_list_;
		private CpApplicationUIBase owner_;

		public UniRx.Subject<CpExchangeItemDetailInfo> OnSelectedCell { get; private set; }
		public UniRx.Subject<CpExchangeItemDetailInfo> OnSelectedItemThumb { get; private set; }
		public UniRx.Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo> OnSelectedMaterialThumb { get; private set; }

		void Awake() {
			// Binding must come before ShowLoadingText, which reads notice_text.
			transform.Bind(ui_);

			OnSelectedCell = new UniRx.Subject<CpExchangeItemDetailInfo>();
			OnSelectedCell.AddTo(this.gameObject);
			OnSelectedItemThumb = new UniRx.Subject<CpExchangeItemDetailInfo>();
			OnSelectedItemThumb.AddTo(this.gameObject);
			OnSelectedMaterialThumb = new UniRx.Subject<CpExchangeItemDetailInfo.ExchangeMaterialInfo>();
			OnSelectedMaterialThumb.AddTo(this.gameObject);

			ShowLoadingText();
		}

		public void SetUp(CpApplicationUIBase owner, List<CpExchangeItemDetailInfo> exchange_item_info_list) {
			this.owner_ = owner;
			this.exchange_item_info_list_ = exchange_item_info_list;

			ui_.notice_text.text = TextTablePeer.GetText(TextTablePeer.KEY.REWARD_EXCHANGE_20012);
			// The notice switches from loading to the empty message and shows only when the list
			// has no items; the list must not be null.
			ui_.notice_text.gameObject.SetActive(this.exchange_item_info_list_.Count <= 0);

			CpDynamicScrollRectRecycle.Create(ui_.table_attachpoint.gameObject, "UI/RewardExchange/ExchangeItemCell", (CpDynamicScrollRectRecycle list) => {
				ui_.item_list_table = list;

				// Cellを削除
				ui_.item_list_table.ClearCell();

				// Cellの生成、表示構築時の処理を割り当て
				ui_.item_list_table.SetCellInstantiateCallback(OnComplete_CellInstantiate);
				ui_.item_list_table.SetCellShowCallback(OnShow_Cell);

				// Celllの作成
				ui_.item_list_table.AddCell(this.exchange_item_info_list_.Count, false);
			});
		}

		public void UpdateCellInfo(List<CpExchangeItemDetailInfo> exchange_item_info_list) {
			// A null or empty list is ignored and the previous list kept, so an update cannot
			// empty the view.
			if (exchange_item_info_list == null || exchange_item_info_list.Count <= 0) {
				return;
			}
			this.exchange_item_info_list_ = exchange_item_info_list;

			// Before Create completes, only the stored list changes; cells built later read from
			// it.
			if (ui_.item_list_table == null) {
				return;
			}

			// 現在表示されているセルを更新する
			int count = ui_.item_list_table.CellList.Count;
			for (int i = 0; i < count; i++) {
				// CellList holds only the instantiated cells, and each is redrawn from its
				// DataIndex, so the new list must cover every index in use.
				CpRewardExchangeItemTableViewCell cell = (CpRewardExchangeItemTableViewCell)ui_.item_list_table.CellList[i];
				cell.Show(this.owner_, this.exchange_item_info_list_[cell.DataIndex]);
			}
		}

		/// <summary>
		/// リストのスクロール位置を先頭に戻す
		/// </summary>
		public void ResetScrollPosition() {
			// This stops scrolling momentum and moves the list back to the top.
			if (ui_.item_list_table_scroll_rect == null) {
				return;
			}
			ui_.item_list_table_scroll_rect.StopMovement();
			ui_.item_list_table_scroll_rect.verticalNormalizedPosition = 1f;
		}

		/// <summary>
		/// 表示されているリストを削除する
		/// </summary>
		public void ClearCell() {
			if (ui_.item_list_table == null) {
				return;
			}
			ui_.item_list_table.ClearCell();
		}

		public void ShowLoadingText() {
			ui_.notice_text.gameObject.SetActive(true);
			ui_.notice_text.text = TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_LOADING);
		}

		public void HideLoadingText() {
			ui_.notice_text.gameObject.SetActive(false);
		}

		/// <summary>
		/// Disabling the ScrollRect component stops drag scrolling; the call does nothing when the
		/// ScrollRect is not bound.
		/// </summary>
		public void SetEnableScroll(bool is_enabled) {
			if (ui_.item_list_table_scroll_rect == null) {
				return;
			}
			ui_.item_list_table_scroll_rect.enabled = is_enabled;
		}

		/// <summary>
		/// Cellの生成完了
		/// </summary>
		private void OnComplete_CellInstantiate(GameObject cell_gameobject) {
			// Cell生成時に一度だけ行う処理を書く
			CpRewardExchangeItemTableViewCell cell_view = cell_gameobject.GetComponent<CpRewardExchangeItemTableViewCell>();

			// These subscriptions are made once per cell instance and survive recycling, so a cell
			// relays whatever info its latest Show stored.
			cell_view.OnSelectedCell.Subscribe((CpExchangeItemDetailInfo exchange_item_info) => {
				OnSelectedCell.OnNext(exchange_item_info);
			});

			cell_view.OnSelectedItemThumb.Subscribe((CpExchangeItemDetailInfo exchange_item_info) => {
				OnSelectedItemThumb.OnNext(exchange_item_info);
			});

			cell_view.OnSelectedMaterialThumb.Subscribe((CpExchangeItemDetailInfo.ExchangeMaterialInfo exchange_material_info) => {
				OnSelectedMaterialThumb.OnNext(exchange_material_info);
			});
		}

		/// <summary>
		/// Cellの表示構築
		/// </summary>
		private void OnShow_Cell(CpScrollRectRecycleCellBase cell) {
			// The as cast yields null for any other cell type, so the cell prefab must carry
			// CpRewardExchangeItemTableViewCell.
			CpRewardExchangeItemTableViewCell cp_cell = cell as CpRewardExchangeItemTableViewCell;
			CpExchangeItemDetailInfo exchange_item_info = exchange_item_info_list_[cp_cell.DataIndex];
			cp_cell.Show(this.owner_, exchange_item_info);
		}

		private class Components : ITransformToClassBinder {
			public Transform table_attachpoint;
			public CpDynamicScrollRectRecycle item_list_table;
			public ScrollRect item_list_table_scroll_rect;
			public Text notice_text;
		}
	}
}

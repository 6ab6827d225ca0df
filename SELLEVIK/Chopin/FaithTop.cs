/*
 * Drives a flick selector over faith sets. Setup makes one cell per set from a template, gives the
 * cells to the base selector on the first call, fills each cell from the set container and wires
 * the arrow, help, limit-break and collection buttons. Each user action becomes an Event carrying
 * an EventId and an optional integer, which is passed to the single callback given to Setup. Setup
 * can be called again: it rebinds the button listeners and adds only missing cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/**
	 * @brief	戦友トップ
	 */
	public class FaithTop : CpFlickSelector
	{
		// セレクター用スクロールサイズ補正値
		protected static readonly float kSelectorScrollSizeCorrectionValue = 0.5f;

		// Selector Event
		public class Event
		{
			/// <summary>
			/// The EventId that tells the callback which action occurred.
			/// </summary>
			public EventId	id_;
			/// <summary>
			/// Carries a 1-based set id for Change_Set and the cell's slot id for slot events;
			/// other events leave it at 0.
			/// </summary>
			public int		param_;
		}

		// Selector Event Id
		public enum EventId
		{
			Change_Set,					// 戦友セット切り替え
			Click_Slot,					// スロットタップ
			LongTab_Slot,				// スロットロングタップ
			Click_Role,					// スロットポジションタップ
			Click_Edit_Set_Name,		// セット名前編集タップ
			Click_Limit_Break,			// 戦友限界突破
			Click_Help,					// ヘルプボタン
			Click_Collection,			// 戦友コレクション
		}

		//--------------------------------------------------------------
		// Field Member
		//--------------------------------------------------------------
		// スロットオブジェクトのベース
		[SerializeField]
		private GameObject		faith_set_cell_base_;
		// スロットオブジェクトの親
		[SerializeField]
		private Transform		cell_transform_;

		[SerializeField]
		public Button			arrow_r_var;

		[SerializeField]
		public Button			arrow_l_var;

		[SerializeField]
		private Button			btn_limit_break;

		[SerializeField]
		private Button			btn_collection;

		// 限界突破用のバッチ表示
		[SerializeField]
		private GameObject		lb_badge;

        [SerializeField]
        private Button 			btn_help;

        // 戦友セット一覧
        private FaithSetContainer		faith_set_container_;

        // 戦友一覧
        private FaithContainer			faith_container_;

		// Callback
		private Action<Event> EventCallback;

		//--------------------------------------------------------------
		// 生成
		//--------------------------------------------------------------
        // コンストラクタ
		public FaithTop()
		{
		}

		public void Setup( FaithSetContainer faith_set_container,
							FaithContainer faith_container,
							Action<Event> event_callback,
							bool first_setup,
							bool enable_lb)
		{
			// The cell parent must end up with at least this many children, since the slot loop
			// below reads child i for each set.
			int faith_set_count = faith_set_container.List.Count;

			// セルを生成
			MakeFaithSetCell(faith_set_count);

			// セレクターのコンテンツを構成
			if(first_setup == true)
			{
				List<RectTransform> new_contents = new List<RectTransform>();
				for(int i = 0; i < cell_transform_.childCount; ++i)
				{
					GameObject obj = cell_transform_.GetChild(i).gameObject;
					obj.TryGetComponent<RectTransform>(
							(RectTransform rt) =>
							{
								new_contents.Add(rt);
							}
					);
				}

				this.content_rects = new_contents;
				base.Setup(false);
			}

			//----- SETUP　-----//

			// データ
			faith_set_container_ = faith_set_container;
            faith_container_ = faith_container;

			// Callback
			EventCallback = event_callback;

			// スロット配置
			for (int i = 0; i < faith_set_count; ++i)
			{
				GameObject obj = cell_transform_.GetChild(i).gameObject;
				obj.TryGetComponent<FaithSetCell>( 
					(FaithSetCell fs_cell) =>
					{
						// Cell i shows the set with id i + 1; a cell whose set the container does
						// not return is left unchanged.
						FaithSetInfo fss_info = faith_set_container_.GetFaithSetInfo(i + 1);
						if(fss_info != null)
						{
							// セットの名前
							fs_cell.Setup(fss_info, faith_container_, OnEditSetName, OnClickSlot, OnLongTabSlot, OnClickRole);
						}
					}
				);
			}

			// 限界突破のバッジ
			lb_badge.SetActive(enable_lb);

			// 戦友切り替え
			arrow_r_var.onClick.RemoveAllListeners();
			arrow_l_var.onClick.RemoveAllListeners();
			arrow_r_var.onClick.AddListener(OnClickNext);
			arrow_l_var.onClick.AddListener(OnClickPrev);

			// ヘルプ
			btn_help.onClick.RemoveAllListeners();
			btn_help.onClick.AddListener(OnClickHelp);

			// 限界突破
			btn_limit_break.onClick.RemoveAllListeners();
			btn_limit_break.onClick.AddListener(OnClickLimitBreak);

			// The collection button is shown and wired only while the FAITH_COLLECTION function is
			// active; otherwise it is hidden.
			if(RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FAITH_COLLECTION))
			{
                // 戦友コレクションボタン
		        btn_collection.gameObject.SetActive(true);

				btn_collection.onClick.RemoveAllListeners();
				btn_collection.onClick.AddListener(OnClickCollection);
            }
            else {
                btn_collection.gameObject.SetActive(false);

            }
		}

		// 戦友セットのセルを生成
		private void MakeFaithSetCell(int faith_set_count)
		{
			if(faith_set_cell_base_ == null) return;

			// Creates only the shortfall: with 3 cells present and 5 sets, 2 are made. When cells
			// already outnumber sets, the count is negative and none are made or removed.
			int make_cell_count = faith_set_count - cell_transform_.childCount;
			// The template is deactivated so it stays hidden; each clone is switched on after it
			// is parented.
			faith_set_cell_base_.gameObject.SetActive(false);

			for(int i = 0; i < make_cell_count; ++i)
			{
				GameObject obj = GameObject.Instantiate(faith_set_cell_base_);
				obj.transform.SetParent(cell_transform_);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);
			}
		}

		//=====================================================================================
		//	セット切り替え
		//=====================================================================================
		/**
		 * @brief	戦友の前の一つへ切り替える
		 */
		private void OnClickPrev()
		{
			// Bounds on the index are left to the base SetIndex.
			SetIndex(CurrentIndex - 1, 0.25f);
		}

		/**
		 * @brief	戦友の次の一つに切り替える
		 */
		private void OnClickNext()
		{
			SetIndex(CurrentIndex + 1, 0.25f);
		}

		/**
		 * @brief	戦友の切り替えコールバック
		 */
		protected override void OnChangeIndex(int index)
		{
			// Until Setup has supplied a callback, events are dropped silently.
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Change_Set;
				// Converts the selector's 0-based index to the 1-based set id used in Setup, so
				// index 0 reports set 1.
				event_data.param_ = index + 1;
				EventCallback(event_data);
			}
		}

		/**
		 * @brief	セット名を編集リクエスト
		 */
		private void OnEditSetName()
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Click_Edit_Set_Name;
				EventCallback(event_data);
			}
		}
		//=====================================================================================
		//	ヘルプ
		//=====================================================================================
		/**
		 * @brief	ヘルプを開く
		 */
		private void OnClickHelp()
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Click_Help;
				EventCallback(event_data);
			}
		}

		//=====================================================================================
		//	キャラUI
		//=====================================================================================
		/**
		 * @brief	戦友スロットがタップされた
		 */
		private void OnClickSlot(int slot_id)
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Click_Slot;
				event_data.param_ = slot_id;
				EventCallback(event_data);
			}
		}

		private void OnLongTabSlot(int slot_id)
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.LongTab_Slot;
				event_data.param_ = slot_id;
				EventCallback(event_data);
			}
		}

		/**
		 * @brief	キャラタップ
		 */
		private void OnClickRole(int slot_id)
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Click_Role;
				event_data.param_ = slot_id;
				EventCallback(event_data);
			}
		}

		/**
		 * @brief	限界突破
		 */
		private void OnClickLimitBreak()
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Click_Limit_Break;
				EventCallback(event_data);
			}
		}

		private void OnClickCollection()
		{
			if(EventCallback != null)
			{
				Event event_data = new Event();
				event_data.id_ = EventId.Click_Collection;
				EventCallback(event_data);
			}
		}
	}
}

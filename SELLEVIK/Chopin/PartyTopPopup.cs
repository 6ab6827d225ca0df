/*
 * Lists party summaries in a recycled scroll list, shows the player's own party in a separate
 * cell, and passes each button press on to the public Action fields the caller sets. SetList must
 * supply a cell prefab before the list can exist, and creation finishes through a callback, so
 * until then the add, repaint and clear methods return without doing anything. Cells read the
 * shared summary list by DataIndex each time they are shown. When the list reports its maximum
 * pull-up, the scroll-down callback runs, and the caller can then extend the list and call
 * AddPartyCell.
 */
namespace SELLEVIK.Chopin {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyTopPopup : CpApplicationPopupUIBase {
		private Components			components_;
		private CpDynamicScrollRectRecycle scroll_list_ = null;
		private List<GroupSummary>	party_summry_list_;
		private GameObject			list_cell_object_			= null;
		private Action				scroll_down_callback_;
		private Action<GameObject>	cell_select_callback_;
		public Action				OnCreateNewPartyCallback	= null;
		public Action				OnCloseCallback				= null;
		public Action				OnSortAndFilterCallback		= null;
		public Action<PartySortAndFilterInfo.Order_Type>
									OnUpDownCallback			= null;
		public Action				OnMyPartyCallback			= null;
		public Action				OnHelpCallback				= null;
		/// <summary>
		/// Starts descending, which must match the down arrow that Awake shows; OnUpDown keeps the
		/// flag and the arrows in step.
		/// </summary>
		PartySortAndFilterInfo.Order_Type now_order_type_ = PartySortAndFilterInfo.Order_Type.DESC;

		private void Awake() {
			components_ = new Components();
			components_.Bind( this.transform );

			// The own-party cell stays hidden until SetMyPartyInfo fills it.
			components_.MyPartyCell.gameObject.SetActive( false );

			components_.tximg_label_up_var.gameObject.SetActive( false );
			components_.tximg_label_down_var.gameObject.SetActive( true );

			// Clearing first leaves each button with only this popup's handler.
			components_.btn_new.onClick.RemoveAllListeners();
			components_.btn_new.onClick.AddListener( OnCreateNewParty );
			
			components_.btn_close.onClick.RemoveAllListeners();
			components_.btn_close.onClick.AddListener( OnClose );
			
			components_.btn_sort.onClick.RemoveAllListeners();
			components_.btn_sort.onClick.AddListener( OnSortAndFilter );
		
			components_.btn_updown.onClick.RemoveAllListeners();
			components_.btn_updown.onClick.AddListener( OnUpDown );

			components_.btn_help.onClick.RemoveAllListeners();
			components_.btn_help.onClick.AddListener( OnHelp );
		}

		/// <summary>
		/// Having a party disables creating a new one until ClearMyParty.
		/// </summary>
		public void SetMyPartyInfo(GroupSummary info) {
	
			components_.MyPartyCell.gameObject.SetActive( true );
			components_.MyPartyCell.Set( info );

			// The listener is replaced on every call, so calling SetMyPartyInfo again does not
			// stack handlers.
			Button btn = components_.MyPartyCell.gameObject.GetComponent<Button>();
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener( OnMyParty );

			// Blocks creating a second party while one is shown; ClearMyParty turns it back on.
			components_.btn_new.interactable = false;
		}
		
		public void ClearMyParty() {
			components_.MyPartyCell.gameObject.SetActive( false );

			components_.btn_new.interactable = true;
		}
		/// <summary>
		/// The list object is kept by reference, so later changes to it show on the next repaint.
		/// </summary>
		public void SetList(List<GroupSummary> list, GameObject cell_object, Action scroll_down_callback, Action<GameObject> cell_select_callback) {
			list_cell_object_		= cell_object;
			party_summry_list_		= list;
			scroll_down_callback_	= scroll_down_callback;
			cell_select_callback_ = cell_select_callback;

			// The scroll list is built only once; later calls just swap the data and callbacks.
			if(scroll_list_ == null) {
				// If there is no prefab yet, scroll_list_ stays null and a later SetList call
				// tries again.
				MakeListUI();
			}
		}

		/// <summary>
		/// Each list call quietly does nothing while the scroll list is still being created.
		/// </summary>
		public void AddPartyCell(int count) {
			if(scroll_list_ == null) {
				return;
			}
			// The repaint makes every visible cell refill from the current summary list.
			scroll_list_.AddCell( count );
			scroll_list_.RepaintAllCell();
		}

		public void RepaintPartyList() {
			if(scroll_list_ == null) {
				return;
			}
			scroll_list_.RepaintAllCell();
		}

		public void ClearPartyList() {
			if(scroll_list_ == null) {
				return;
			}
			scroll_list_.ClearCell();
			scroll_list_.RepaintAllCell();
		}
		public void SetSortButtonText(string text)
		{
			components_.btn_sort_text.text = text;
		}

		private void MakeListUI() {
			// Without a prefab no list is built, so every list method stays a no-op.
			if(list_cell_object_ == null) {
				return;
			}

			CpDynamicScrollRectRecycle.Create( components_.TableView.gameObject, list_cell_object_, (CpDynamicScrollRectRecycle list) => {
				scroll_list_ = list;
				scroll_list_.SetCellInstantiateCallback( PartyCellInstantiate );
				scroll_list_.SetCellShowCallback( PartyCellShow );
				scroll_list_.SetMaxPullUpCallback( OnScrollMaxDown );
				// Starts empty; cells are added later through AddPartyCell.
				scroll_list_.ClearCell();
			} );
		}

		private void PartyCellShow(CpScrollRectRecycleCellBase cellbase) {
            
			// Recycled cells beyond the data count are hidden.
			if(cellbase.DataIndex >= party_summry_list_.Count) {
				// A recycled cell past the end of the data is hidden rather than filled. For
				// example, with 20 summaries the valid indexes are 0 to 19, so the cell at
				// DataIndex 20 is hidden.
				cellbase.gameObject.SetActive( false );
				return;
			}

			cellbase.gameObject.SetActive( true );
			cellbase.gameObject.TryGetComponent<PartyListCell>(
				(PartyListCell cell) => {
					// Reads the summary at show time, so entries the caller changed in the list
					// appear on the next repaint.
					cell.Set( party_summry_list_[cellbase.DataIndex] );
				});
		}

		private void OnScrollMaxDown() {
			if(scroll_down_callback_ != null) {
				scroll_down_callback_();
			}
		}

		/// <summary>
		/// The callback gets the cell object, and the caller reads the party from it.
		/// </summary>
		private void PartyCellInstantiate(GameObject go) {
			// Runs once per pooled object. The handler reads cell_select_callback_ when it is
			// clicked, so a callback replaced by a later SetList also reaches cells that already
			// exist.
			Button btn = go.GetComponent<Button>();
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener( () => {
				if(cell_select_callback_ != null) {
					cell_select_callback_( go );
				}
			} );
		}

		private void OnMyParty() {
			if(OnMyPartyCallback != null) {
				OnMyPartyCallback();
			}
		}

		private void OnCreateNewParty() {
			if(OnCreateNewPartyCallback != null) {
				OnCreateNewPartyCallback();
			}
		}

		private void OnClose() {
			if(OnCloseCallback != null) {
				OnCloseCallback();
			}
		}

		private void OnSortAndFilter() {
			if(OnSortAndFilterCallback != null) {
				OnSortAndFilterCallback();
			}
		}

		/// <summary>
		/// Flips between ascending and descending, updates the arrow, then reports the new order.
		/// </summary>
		private void OnUpDown() {
			// Starting from DESC, the first press sets ASC and shows the up arrow, and the second
			// press returns to DESC. The callback always receives the order after the flip.
			if (now_order_type_ == PartySortAndFilterInfo.Order_Type.ASC)
			{
				now_order_type_ = PartySortAndFilterInfo.Order_Type.DESC;
				components_.tximg_label_up_var.gameObject.SetActive(false);
				components_.tximg_label_down_var.gameObject.SetActive(true);
			}
			else {
				now_order_type_ = PartySortAndFilterInfo.Order_Type.ASC;
				components_.tximg_label_up_var.gameObject.SetActive(true);
				components_.tximg_label_down_var.gameObject.SetActive(false);
			}
			if (OnUpDownCallback != null)
			{
				OnUpDownCallback(now_order_type_);
			}
		}
		private void OnHelp() {
			if(OnHelpCallback != null) {
				OnHelpCallback();
			}
		}

		private class Components : ITransformToClassBinder {
			public PartyListCell		MyPartyCell				= null;
			public Button				btn_new					= null;
			public Button				btn_close				= null;
			public Button				btn_sort				= null;
			public Button				btn_updown				= null;
			public Button				btn_help				= null;
			public Text					btn_sort_text			= null;
			public Transform			tximg_label_up_var		= null;
			public Transform			tximg_label_down_var	= null;
			public Transform			TableView				= null;
		}
	}
}

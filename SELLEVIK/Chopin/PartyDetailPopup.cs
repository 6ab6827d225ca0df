/*
 * Shows one party's details and lists its members in a recycled scroll list. Call Setup first: it
 * stores the scene FSM and the cell template and creates the list through
 * CpDynamicScrollRectRecycle.Create. SetPartyInfo then fills the header text, configures the
 * leader and join/leave buttons, and rebuilds the list with one cell per member. Cell callbacks
 * fill each row and, for a leader, track which member is selected. Every button only forwards to
 * one of the public Action callbacks, so the caller does the actual join, leave, kick, transfer or
 * edit work.
 */
namespace SELLEVIK.Chopin {
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class PartyDetailPopup : CpApplicationPopupUIBase {
		private Components								components_;
		private CpSceneBaseWithTitlePanelFsm			fsm_;
		private GameObject								list_cell_object_			= null;
		private GroupDetailResponse						party_detail_info_			= null;
		private CpDynamicScrollRectRecycle				scroll_list_				= null;
		private GroupMember								selected_member_			= null;
		private bool									enable_show_memeber_detail	= true;
		public Action									OnJoinCallback				= null;
		public Action									OnSecedeCallback			= null;
		public Action									OnUpdatePartyCallback		= null;
		public Action<GroupMember>						OnMemberKickCallback		= null;
		public Action<GroupMember>						OnTransferLeaderCallback	= null;
		public Action									OnCloseCallback				= null;

		private void Awake() {
			components_ = new Components();
			components_.Bind( this.transform );

			components_.btn_close.onClick.RemoveAllListeners();
			components_.btn_close.onClick.AddListener( OnClose );
		}

		/// <summary>
		/// Call this before SetPartyInfo: scroll_list_ is assigned only inside the Create callback,
		/// and the list methods below use it.
		/// </summary>
		public void Setup(CpSceneBaseWithTitlePanelFsm fsm, GameObject list_cell_ob, bool show_member_detail) {
			fsm_						= fsm;
			list_cell_object_			= list_cell_ob;
			enable_show_memeber_detail	= show_member_detail;

			MakeListUI();
		}
		
		public void SetPartyInfo(GroupDetailResponse party_detail_info, bool is_my_party) {
			
			components_.tx_party_name.text		= party_detail_info.name;
			components_.tx_member_1.text		= party_detail_info.member_cnt.ToString();
			components_.tx_member_2.text		= party_detail_info.max_member_cnt.ToString();
		
			// Only BOSS, EVENT and ETC set tx_type; NONE or any other value leaves the previous
			// text in place.
			switch((PartyDefine.Category)party_detail_info.category) {
				case PartyDefine.Category.BOSS:	components_.tx_type.text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90000);	break;
				case PartyDefine.Category.EVENT:	components_.tx_type.text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90001);	break;
				case PartyDefine.Category.ETC:		components_.tx_type.text = TextTablePeer.GetText(TextTablePeer.KEY.PARTY_90002);	break;
			}

			// Kick and host change start non-interactable; clicking a member other than the leader
			// in the list enables them.
			if(party_detail_info.own_authority_level == (int)PartyDefine.Authority.LEADER) {
				components_.btn_host_edit.gameObject.SetActive( true );
				components_.btn_host_edit.onClick.RemoveAllListeners();
				components_.btn_host_edit.onClick.AddListener( OnUpdateParty );

				components_.btn_hostchange.interactable	= false;

				components_.btns_host.gameObject.SetActive( true );
				components_.btn_kick.onClick.RemoveAllListeners();
				components_.btn_kick.onClick.AddListener( OnMemberKick );

				components_.btn_kick.interactable		= false;
				components_.btn_hostchange.onClick.RemoveAllListeners();
				components_.btn_hostchange.onClick.AddListener( OnTransferLeader );
			}
			else {
				components_.btn_host_edit.gameObject.SetActive( false );
				components_.btns_host.gameObject.SetActive( false );
				
			}

			// For the player's own party, only the leave button is shown. Otherwise no_member is
			// shown, btn_enter is wired to OnJoin and the leave button is hidden.
			if(is_my_party) {
				components_.no_member.gameObject.SetActive( false );
				components_.btn_esc.gameObject.SetActive( true );
				components_.btn_esc.onClick.RemoveAllListeners();
				components_.btn_esc.onClick.AddListener( OnSecede );
			}
			else {
				components_.no_member.gameObject.SetActive( true );
				components_.btn_enter.onClick.RemoveAllListeners();
				components_.btn_enter.onClick.AddListener( OnJoin );
				
				components_.btn_esc.gameObject.SetActive( false );
			}


			// Stored before the list is rebuilt because the cell callbacks read
			// party_detail_info_; e.g. 4 members produce 4 cells.
			party_detail_info_ = party_detail_info;
			ClearPartyList();
			AddPartyCell( party_detail_info_.member_list.Count );
		}

		private void MakeListUI() {
			if(list_cell_object_ == null) {
				return;
			}

			// The callback stores the created list and registers the instantiate and show
			// callbacks, so each cell is wired when it is created and filled each time it is
			// shown.
			CpDynamicScrollRectRecycle.Create( components_.TableView.gameObject, list_cell_object_, (CpDynamicScrollRectRecycle list) => {
				scroll_list_ = list;
				scroll_list_.SetCellInstantiateCallback( MemberCellInstantiate );
				scroll_list_.SetCellShowCallback( MemberCellShow );
			} );
		}

		private void MemberCellShow(CpScrollRectRecycleCellBase cellbase) {
            
			// Recycled cells past the member count are hidden; with 3 members, a cell whose
			// DataIndex is 3 is deactivated.
			if(cellbase.DataIndex >= party_detail_info_.member_list.Count) {
				cellbase.gameObject.SetActive( false );
				return;
			}

			cellbase.gameObject.SetActive( true );
			cellbase.gameObject.TryGetComponent<PartyMemberListCell>(
				(PartyMemberListCell member_cell) => {
					// The leader mark is decided by matching user_id against the party's leader.
					bool is_leader = party_detail_info_.leader.user_id == party_detail_info_.member_list[cellbase.DataIndex].user_id;
					member_cell.Set( fsm_, party_detail_info_.member_list[cellbase.DataIndex], is_leader, enable_show_memeber_detail );
				});
		}

		/// <summary>
		/// Runs once per created cell object, so it uses the authority held in party_detail_info_
		/// when the cell was created, not when it is later shown.
		/// </summary>
		private void MemberCellInstantiate(GameObject go) {

			// リーダーのみリーダー移行と強制Kickのボタンを有効化する
			if(party_detail_info_.own_authority_level == (int)PartyDefine.Authority.LEADER) {
				Button btn 		= go.GetComponent<Button>();
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener( () => {
					go.TryGetComponent<PartyMemberListCell>(
						(PartyMemberListCell member_cell) => {
							// Clears every cell's frame before marking the clicked one, so at most
							// one member appears selected.
							scroll_list_.TraverseCells( (CpScrollRectRecycleCellBase c) => {
								c.GetComponent<PartyMemberListCell>().Deselect();
							} );
							member_cell.Selected();

							// OnTransferLeader and OnMemberKick pass this member to their
							// callbacks.
							selected_member_ = member_cell.Member;

							// 自分を選んだ場合はリーダー移行と強制Kickを無効化する
							if(selected_member_.user_id == party_detail_info_.leader.user_id) {
								components_.btn_hostchange.interactable		= false;
								components_.btn_kick.interactable			= false;
							}
							else {
								components_.btn_hostchange.interactable		= true;
								components_.btn_kick.interactable			= true;
							}
						});
				} );
			}


			if(enable_show_memeber_detail == true) {
				CpApplicationUIBase.LongPressHandler handler = null;

				// すでに存在していたらそれを使う
				handler = go.GetComponent<CpApplicationUIBase.LongPressHandler>();
				if (handler == null) handler = go.AddComponent<CpApplicationUIBase.LongPressHandler>();
				// Holding the cell (threshold 0.5f) calls LongTab, which opens the member's user
				// detail.
				handler.SetUp( (GameObject target) => {
					go.GetComponent<PartyMemberListCell>().LongTab();
				}, 0.5f );
			}
		}

		/// <summary>
		/// Appends count cells and then repaints so the show callback refills the visible ones.
		/// </summary>
		public void AddPartyCell(int count) {
			scroll_list_.AddCell( count );
			scroll_list_.RepaintAllCell();
		}

		public void RepaintPartyList() {
			scroll_list_.RepaintAllCell();
		}

		public void ClearPartyList() {
			scroll_list_.ClearCell();
			scroll_list_.RepaintAllCell();
		}

		/// <summary>
		/// Resets the selection fully: it clears every frame, drops selected_member_ and disables
		/// both leader actions until a new member is clicked.
		/// </summary>
		public void DeselectMember() {
			scroll_list_.TraverseCells( (CpScrollRectRecycleCellBase c) => {
				c.GetComponent<PartyMemberListCell>().Deselect();
			} );

			selected_member_							= null;
			components_.btn_hostchange.interactable		= false;
			components_.btn_kick.interactable			= false;
		}

		private void OnJoin() {
			if(OnJoinCallback != null) {
				OnJoinCallback();
			}
		}

		private void OnSecede() {
			if(OnSecedeCallback != null) {
				OnSecedeCallback();
			}
		}

		/// <summary>
		/// Kick and transfer need a selected member, so with nothing selected their buttons do
		/// nothing.
		/// </summary>
		private void OnTransferLeader() {
			if(OnTransferLeaderCallback != null && selected_member_ != null) {
				OnTransferLeaderCallback( selected_member_ );
			}
		}

		private void OnMemberKick() {
			if(OnMemberKickCallback != null && selected_member_ != null) {
				OnMemberKickCallback( selected_member_ );
			}
		}

		private void OnUpdateParty() {
			if(OnUpdatePartyCallback != null) {
				OnUpdatePartyCallback();
			}
		}

		private void OnClose() {
			if(OnCloseCallback != null) {
				OnCloseCallback();
			}
		}

		/// <summary>
		/// Filled by Bind from the popup's transform in Awake; these references back every UI
		/// update above.
		/// </summary>
		private class Components : ITransformToClassBinder {
			public Text			tx_party_name		= null;
			public Text			tx_member_1			= null;
			public Text			tx_member_2			= null;
			public Text			tx_type				= null;
			public Button		btn_esc				= null;
			public Transform	TableView			= null;
			public Button		btn_host_edit		= null;
			public Transform	btns_host			= null;
			public Button		btn_kick			= null;
			public Button		btn_hostchange		= null;
			public Transform	no_member			= null;
			public Button		btn_enter			= null;
			public Button		btn_close			= null;
		}
	}
}

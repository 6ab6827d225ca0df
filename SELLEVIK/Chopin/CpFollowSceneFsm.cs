/*
 * Runs the follow-list scene as a small state machine whose states are nested classes sharing data
 * through the outer scene's properties. Initialize builds the popup and list UI once, then hands
 * control to Main, which every other state also returns to. Main subscribes to the list and
 * back-button events on Enter and unsubscribes on Exit, rebuilds the list only when the game-wide
 * FollowUpdateListFlg is set, and fetches users from the server when a tab is selected. SortPopup
 * cycles the sort order, UserDetail shows the SelectedUser, and ExitScene fades out before
 * changing scene.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpFollowSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		private enum StateEvent
		{
			/// <summary>
			/// Being zero keeps the remaining events numbered from 1: Main is 1, ListSort 2 and
			/// UserDetail 3.
			/// </summary>
			Finished = 0, // Don't delete this.
			Main,
			ListSort,
			UserDetail
		}

		/// <summary>
		/// Being negative keeps this event outside the StateEvent values, so it cannot collide with
		/// them.
		/// </summary>
		private const int kExitSceneEvent = -100;
			
		/// <summary>
		/// SortPopup advances this value and Main passes it to the list's SetUp; it starts at the
		/// enum's zero value.
		/// </summary>
		private CpFollowSortPopup.SORT_TYPE sort_type_;

		[Tooltip("フォローリストUI")]
		[SerializeField]
		private CpFollowList follow_list_ui_base_;
	
		#region Public Properties

		/// <summary>
		/// Stored as an int and cast to CpFollowList.FOLLOW_TAB_INDEX wherever it is used;
		/// Initialize resets it to 0.
		/// </summary>
		public int CurrentFeatureTabIndex { get; set; }

		public CpFollowSortPopup.SORT_TYPE SortType
		{
			get { return sort_type_; } 
			set { sort_type_ = value; }
		}

		/// <summary>
		/// Written by Main when a cell is tapped and read by UserDetail.Enter, so it must be set
		/// before the UserDetail event is sent.
		/// </summary>
		public FollowerInfo SelectedUser { get; set; }

		/// <summary>
		/// フォローリストUIのベースプレファブです
		/// </summary>
		public CpFollowList FollowListUIBase { get { return follow_list_ui_base_;} }

		/// <summary>
		/// フォローリストUI
		/// </summary>
		public CpFollowList FollowListUi{ get; set; }

		public CpCommonPopS1Btn CommonPopupS1UI{ get; set; }


		#endregion

		#region Statemachine Methods

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The flag lives on the game main object, so it outlives this scene and makes Main
			// rebuild the list the next time the scene opens.
			GetGameMain().FollowUpdateListFlg = true;
			follow_list_ui_base_ = null;
		}

		/// <summary>
		/// Main is the hub: only Main can move on to SortPopup, UserDetail or ExitScene, and each
		/// of the first two returns to it on the Main event.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<Initialize, Main>
				((int)StateEvent.Main);

			state_machine_.AddTransition<Main, SortPopup>
				((int)StateEvent.ListSort);

			state_machine_.AddTransition<SortPopup, Main>
				((int)StateEvent.Main);

			state_machine_.AddTransition<Main, UserDetail>
				((int)StateEvent.UserDetail);

			state_machine_.AddTransition<UserDetail, Main>
				((int)StateEvent.Main);

			state_machine_.AddTransition<Main, ExitScene>
				(kExitSceneEvent);

			state_machine_.SetStartState<Initialize>();
		}

		#endregion

		#region Protected Methods

		protected override float GetCanvasDepth()
		{
			return 5;
		}

		#endregion

	

		#region State Classes

		/// <summary>
		/// The scene change runs in the fade-out callback, so the switch to "Other" happens only
		/// after the fade finishes.
		/// </summary>
		protected class ExitScene : StateBase
		{
			public override void Enter()
			{
				var fsm = (Owner as CpFollowSceneFsm);
				fsm.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm.SceneTitleBinderScript.Close();
				fsm.FadeOut(() => {
					fsm.ChangeScene("Other");
				});
			}
			public override void Exit()
			{
			}
		}


		/// <summary>
		/// Both UI objects are created only when still null, so entering this state again reuses
		/// them. The title is closed here so that Main's IsOpened check opens it, and the Main
		/// event is sent last, once setup is done.
		/// </summary>
		protected class Initialize : StateBase
		{
			public override void Enter()
			{
				CpFollowSceneFsm fsm = (Owner as CpFollowSceneFsm);

				if(fsm.CommonPopupS1UI == null)
				{
					fsm.CommonPopupS1UI = GameObject.Instantiate(fsm.GetCommonPopS1Btn());
					fsm.AddForeGroundCanvas(fsm.CommonPopupS1UI);
					// The popup is created hidden and stays closed until something opens it.
					fsm.CommonPopupS1UI.Closed();
				}

				if(fsm.FollowListUi == null)
				{
					fsm.FollowListUi = GameObject.Instantiate(fsm.FollowListUIBase);
					fsm.Canvas.AddUI(fsm.FollowListUi.gameObject);
				}

				fsm.InstantiateTitlePanel();
				fsm.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.OTHER_FOLLOW_LIST));

				fsm.SceneTitleBinderScript.Closed();

				fsm.CurrentFeatureTabIndex = 0;

				Fsm.SendEvent((int)StateEvent.Main);
			}

			public override void Exit()
			{
			}
		}

		protected class Main : StateBase
		{
			CpFollowSceneFsm fsm_;
			CpGameMain game_main_;
			CpUserInfo user_info_;
			CpServerTimeUpdater server_time_updater_;

			public override void Enter()
			{
				fsm_ = (Owner as CpFollowSceneFsm);
				game_main_ = fsm_.GetGameMain();
				user_info_ = game_main_.UserInfo;
				server_time_updater_ =  game_main_.GetComponent<CpServerTimeUpdater>();


				if (!fsm_.SceneTitleBinderScript.IsOpened)
				{
					fsm_.SceneTitleBinderScript.Open();
				}

				// These subscriptions pair with the removals in Exit; without that pairing, each
				// return from SortPopup or UserDetail would add the handlers again and fire them
				// repeatedly.
				fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClick_BackButton;
				fsm_.FollowListUi.OnSelectedUserCellEvent += OnTap_UserCell;
				fsm_.FollowListUi.OnSortChangeEvent += OnSortPopup;
				fsm_.FollowListUi.OnSelectedFeatureTabEvent += OnSelected_FeatureTab;


				// ソートなどが変更されていた場合
				if(game_main_.FollowUpdateListFlg)
				{
					// The flag is cleared before SetUp, so later re-entries skip the rebuild until
					// SortPopup or OnDestroy sets it again.
					game_main_.FollowUpdateListFlg = false;
					fsm_.FollowListUi.SetUp(fsm_.SortType, (CpFollowList.FOLLOW_TAB_INDEX)fsm_.CurrentFeatureTabIndex);
				}

				if(!fsm_.FollowListUi.activeSelf)
				{
					fsm_.FollowListUi.Open();
				}

				fsm_.FadeIn();
			}

			public override void Exit()
			{
				fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackButton;
				fsm_.FollowListUi.OnSelectedUserCellEvent -= OnTap_UserCell;
				fsm_.FollowListUi.OnSortChangeEvent -= OnSortPopup;
				fsm_.FollowListUi.OnSelectedFeatureTabEvent -= OnSelected_FeatureTab;
			}

			/// <summary>
			/// Fetches pages of 200 users. The page index is multiplied by 200, so offset 2
			/// requests from position 400. Each non-empty page is appended to users_list and the
			/// method calls itself for the next page. When a page comes back with userCnt 0, the
			/// collected list replaces response.userList and is imported and shown. A nonzero
			/// result only hides the loading display and leaves the list as it was. Tabs other than
			/// FOLLOW and FOLLOW_HISTORY leave relationshipType unset.
			/// </summary>
			void GetFollowList(int offset, CpFollowList.FOLLOW_TAB_INDEX tab_index, List<ResponseUsersList> users_list)
			{
				fsm_.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				GenericClient<GetFollowerOrBlackUserRequest, GetFollowerOrBlackUserResponse>.DoRequest (
					(request) => 
					{
						if(tab_index == CpFollowList.FOLLOW_TAB_INDEX.FOLLOW)
						{
							request.relationshipType = 1;
						}
						else if (tab_index == CpFollowList.FOLLOW_TAB_INDEX.FOLLOW_HISTORY)
						{
							request.relationshipType = 4;
						}

						// 結果取得一覧 //
						request.offset   = offset * 200;
						request.limit    = 200;
					}, 
					(response) => 
					{
						fsm_.GetCommonLoading().Hide();

						if(response.result != 0)
						{
							return;
						}

						if(response.userCnt == 0)
						{
							// データ返却終わり
							response.userList = users_list;
							user_info_.ImportFollowList(response);
							fsm_.FollowListUi.SetRecord(
								(CpFollowList.FOLLOW_TAB_INDEX)fsm_.CurrentFeatureTabIndex, 
								user_info_.FollowList, 
								server_time_updater_.ServerTime, 
								user_info_.MaxFollowLimitCount);
						}
						else
						{
							// 残りも取る 再度取得
							users_list.AddRange(response.userList);
							GetFollowList(offset + 1, tab_index, users_list);
						}
					});
			}

			/// <summary>
			/// Follow and follow-history tabs start a paged fetch at page 0 with a fresh list. The
			/// follower tab makes one request, and its response is imported without checking
			/// result.
			/// </summary>
			void DoRequestFeatureInfo(CpFollowList.FOLLOW_TAB_INDEX tab_index)
			{
				fsm_.GetCommonLoading().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				if(tab_index == CpFollowList.FOLLOW_TAB_INDEX.FOLLOW || 
					tab_index ==  CpFollowList.FOLLOW_TAB_INDEX.FOLLOW_HISTORY)
				{
					List<ResponseUsersList> users_list = new List<ResponseUsersList>();
					GetFollowList(0, tab_index, users_list);
				}
				else if(tab_index == CpFollowList.FOLLOW_TAB_INDEX.FOLLOWER)
				{
					GenericClient<GetFollowerOrBlackUserRequest, GetFollowerOrBlackUserResponse>.DoRequest (
						(request) => 
						{
							request.relationshipType = 3;
						}, 
						(response) => 
						{
							fsm_.GetCommonLoading().Hide();
							user_info_.ImportFollowerList(response);
							fsm_.FollowListUi.SetRecord(
								(CpFollowList.FOLLOW_TAB_INDEX)fsm_.CurrentFeatureTabIndex, 
								user_info_.FollowerList, 
								server_time_updater_.ServerTime, 
								user_info_.FollowerListMaxCount);
						});
				}
			}

			#region Event Listeners

			private void OnSelected_FeatureTab(CpFollowList.FOLLOW_TAB_INDEX tab_index)
			{
				// The sound plays only when the tab changes, but the data is fetched again even
				// when the same tab is selected.
				if (fsm_.CurrentFeatureTabIndex != (int)tab_index)
				{
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				}
				fsm_.CurrentFeatureTabIndex = (int)tab_index;

				DoRequestFeatureInfo(tab_index);
			}


			private void ShowNetworkErrPopup()
			{
				fsm_.ShowCommonPopS1Btn(fsm_.GetNetworkErrMsg(), null, "ＯＫ");
			}

			private void OnTap_UserCell(FollowerInfo target)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.SelectedUser = target;
				Fsm.SendEvent((int)StateEvent.UserDetail);
			}


			private void OnSortPopup()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				Fsm.SendEvent((int)StateEvent.ListSort);
			}


			/// <summary>
			/// Main is the only state with a transition on this event.
			/// </summary>
			private void OnClick_BackButton(GameObject item)
			{
				Fsm.SendEvent(kExitSceneEvent);
			}


			#endregion
		}



		/// <summary>
		/// No popup is shown here. On entry the state picks the entry after the current SortType in
		/// type_list_ and wraps around at the end. With two entries, LAST_LOGIN becomes TOTAL_POW,
		/// and TOTAL_POW (i + 1 = 2, not less than the length) wraps to LAST_LOGIN. A SortType
		/// missing from the list becomes LAST_LOGIN. The flag is set so that Main rebuilds the list
		/// with the new order.
		/// </summary>
		protected class SortPopup : StateBase
		{
			private CpFollowSortPopup.SORT_TYPE[] type_list_ =
			{
				CpFollowSortPopup.SORT_TYPE.LAST_LOGIN,
				CpFollowSortPopup.SORT_TYPE.TOTAL_POW,
			};

			public override void Enter()
			{
				CpFollowSceneFsm fsm = (Owner as CpFollowSceneFsm);
				CpFollowSortPopup.SORT_TYPE temp_sort = CpFollowSortPopup.SORT_TYPE.LAST_LOGIN;

				for(int i = 0; i < type_list_.Length; ++i )
				{
					if(type_list_[i] == fsm.SortType)
					{
						if(type_list_.Length <= (i + 1))
						{
							temp_sort = type_list_[0];
						}
						else
						{
							temp_sort = type_list_[(i + 1)];
						}
						break;
					}
				}

				fsm.GetGameMain().FollowUpdateListFlg = true;
				fsm.SortType = temp_sort;
				Fsm.SendEvent((int)StateEvent.Main);
			}

			public override void Exit()
			{
			}
		}


		protected class UserDetail : StateBase
		{
			#region Member Variables

			private CpFollowSceneFsm fsm_;

			#endregion

			public override void Enter()
			{
				fsm_ = (Owner as CpFollowSceneFsm);
				// Closing the detail view calls OnClickClose, which returns to Main.
				fsm_.ShowUserDetail(fsm_.SelectedUser.UserId, null, false, true, true, OnClickClose);
			}

			public override void Exit()
			{

			}

			void OnClickClose()
			{
				fsm_.SendEvent((int)StateEvent.Main);
			}
		}
		#endregion

	}
}

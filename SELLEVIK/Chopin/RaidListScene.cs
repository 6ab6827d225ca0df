/*
 * Runs the raid list screen as a state machine whose states share data through properties on the
 * scene. Initialize creates the list and sort popups and then fetches the list.
 * GetEmergingRaidList requests raids using the current RaidId and sort type, converts each record
 * into a RaidInfo, and marks the list as updated. OpenList pushes new data into the popup,
 * subscribes to its buttons, and turns each click into an event. These events lead to sort, help,
 * quest detail or reload, and each of these flows returns to OpenList or to a fresh fetch. Exit
 * waits until this scene is on top of the scene stack, pops it, and then calls the completion
 * callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System;
using UniRx;
using System.Linq;

namespace SELLEVIK.Chopin
{
	public class RaidListScene : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// Both callbacks start as DummyFunction, so they can be called without a null check. Each
		/// is called once and then reset to the dummy.
		/// </summary>
		public class SceneParameter
		{
			public SceneParameter ()
			{
				this.InitializedCallback = CpChopinGameUtility.DummyFunction;
				this.CompleteCallback = CpChopinGameUtility.DummyFunction;
			}

			public int RaidId { get; set; }	// 0以下 -> 最新のレイドを自動検出
			public Action InitializedCallback { get; set; }
			public Action CompleteCallback { get; set; }
		}

		public SceneParameter		SceneParam	{ get; set; }
		public RaidListPopup		RaidListPopupUi	{ get; set; }
		public RaidListSortPopup	RaidListSortPopupUi	{ get; set; }

		/// <summary>
		/// Replaced as a whole on every successful fetch and read by OpenList when it rebuilds the
		/// popup.
		/// </summary>
		public List<RaidInfo> RaidInfoList	{ get; set; }	// レイド情報一覧
		/// <summary>
		/// Set to true after a fetch and cleared by OpenList once the popup has been set up. A
		/// return from help, from a cancelled sort or from quest detail therefore does not rebuild
		/// the popup.
		/// </summary>
		public bool					IsUpdatedDataList	{ get; set; }	// レイド情報リストが更新された
		/// <summary>
		/// Starts from SceneParam.RaidId and is overwritten by the id returned in the response, so
		/// later reloads ask for the raid the server chose.
		/// </summary>
		public int					RaidId				{ get; set; }	// 0以下 -> ソートを反映して最新のレイド
		/// <summary>
		/// Written when a raid is selected in OpenList and read by OpenQuestDetail to build the
		/// detail scene's parameters.
		/// </summary>
		public RaidInfo				SelectedRaidInfo	{ get; set; }	///< 選択したレイド情報
		public EnumDefine.QUEST_RAID_LIST_SORT_TYPE	SelectedRaidListSortType	{ get; set; }	// 選択したレイド一覧のソートタイプ

		//--------------------------------------------------------------------------
		/// 生成時処理
		//--------------------------------------------------------------------------
        public RaidListScene()
        {
        }

        /// イベント定義
        enum StateEvent
        {
            Finished,	//!< 成功（次へ）
            CheckSubTutorial,		//!< サブチュートリアスチェック
            ReloadRaidList,	//!< レイド一覧のリロード
            OpenSort,	//!< レイド一覧のソート
            OpenQuestDetail,	//!< クエスト詳細を開く
            OpenHelp,	//!< ヘルプを開く
            Error,		//!< 失敗（元に戻る）
        }
		//--------------------------------------------------------------------------
		protected override void InitStateTableImpl_ ()
		{
			//							開始ステート					終了ステート						条件指定(enum)
			this.AddTransition<Initialize, GetEmergingRaidList>( (int)StateEvent.Finished );
			// The list is fetched after Initialize, after the reload button, after an executed
			// sort, and after quest detail is left through a button that leads to another screen.
			this.AddTransition<GetEmergingRaidList, OpenList>( (int)StateEvent.Finished );
			this.AddTransition<GetEmergingRaidList, Exit>( (int)StateEvent.Error );
			this.AddTransition<OpenList, CloseList>( (int)StateEvent.Finished );
			// Reached only from the popup's Open callback, which runs only when the popup was not
			// already open. The tutorial check therefore happens on the first display.
			this.AddTransition<OpenList, CheckSubTutorial>( (int)StateEvent.CheckSubTutorial );
			this.AddTransition<OpenList, GetEmergingRaidList>( (int)StateEvent.ReloadRaidList );
			this.AddTransition<OpenList, OpenSort>( (int)StateEvent.OpenSort );
			this.AddTransition<OpenList, OpenHelp>( (int)StateEvent.OpenHelp );
			this.AddTransition<OpenList, OpenQuestDetail>( (int)StateEvent.OpenQuestDetail );
			this.AddTransition<CheckSubTutorial, OpenList>( (int)StateEvent.Finished );
			this.AddTransition<OpenQuestDetail, OpenList>( (int)StateEvent.Finished );
			this.AddTransition<OpenQuestDetail, GetEmergingRaidList>( (int)StateEvent.ReloadRaidList );
			this.AddTransition<OpenSort, CloseSort>( (int)StateEvent.Finished );
			this.AddTransition<OpenHelp, OpenList>( (int)StateEvent.Finished );
			this.AddTransition<CloseSort, GetEmergingRaidList>( (int)StateEvent.ReloadRaidList );
			this.AddTransition<CloseSort, OpenList>( (int)StateEvent.Finished );
			this.AddTransition<CloseList, Exit>( (int)StateEvent.Finished );

			// A ChangeScene event closes whichever popup is showing, following the same path as
			// Finished.
			this.AddTransition<OpenList, CloseList>( (int)CpSceneBaseFsm.StateEvent.ChangeScene );
			this.AddTransition<OpenSort, CloseSort>( (int)CpSceneBaseFsm.StateEvent.ChangeScene );

			// AnyState
			this.AddAnyTransition<SceneDestroy>( (int)CpSceneBaseFsm.StateEvent.Destroy );

			//...初期状態の指定
			this.SetStartState< Initialize >();
		}

		//--------------------------------------------------------------------------
		// レイドリスト開始
		protected class Initialize : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				RaidListScene owner = this.Owner as RaidListScene;
				// If StartParameter is missing or of another type, a default parameter is used.
				// Its RaidId is 0, which selects the latest raid.
				owner.SceneParam = owner.StartParameter as RaidListScene.SceneParameter ?? new RaidListScene.SceneParameter ();

				owner.RaidId = owner.SceneParam.RaidId;
				owner.SelectedRaidListSortType = EnumDefine.QUEST_RAID_LIST_SORT_TYPE.TIME_LEFT;
				// Both popups are created once for the scene and set closed straight away, so the
				// IsOpened checks in OpenList and OpenSort open them on first entry.
				owner.RaidListPopupUi = UnityEngine.Object.Instantiate<RaidListPopup>( Resources.Load<RaidListPopup>( RaidListPopup.kPrefabPath ) );
				owner.AddForeGroundCanvas( owner.RaidListPopupUi );
				owner.RaidListPopupUi.Closed();

				owner.RaidListSortPopupUi = UnityEngine.Object.Instantiate<RaidListSortPopup>( Resources.Load<RaidListSortPopup>( RaidListSortPopup.kPrefabPath ) );
				owner.AddForeGroundCanvas( owner.RaidListSortPopupUi );
				owner.RaidListSortPopupUi.Closed();

				owner.RaidInfoList = new List<RaidInfo>();
				owner.IsUpdatedDataList = false;

				// The callback is called and then replaced with the dummy, so the caller is
				// notified only once.
				owner.SceneParam.InitializedCallback();
				owner.SceneParam.InitializedCallback = CpChopinGameUtility.DummyFunction;

				this.Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}

		// レイド情報リストを取得
		private class GetEmergingRaidList : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				RaidListScene owner = this.Owner as RaidListScene;
				// The loading overlay is hidden at the start of the response handler, before
				// either branch runs.
				owner.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating );

				GenericClient<GetEmergingRaidListRequest, GetEmergingRaidListResponse>
				.DoRequest( ( request ) =>
				{
					// The sort type is sent as its int value, together with the current RaidId.
					request.raidId = owner.RaidId;
					request.type = (int)owner.SelectedRaidListSortType;
				}
				, ( response ) =>
				{
					owner.GetCommonLoading().Hide();
					// A non-zero result is treated as an error. The server's detail text is shown,
					// and after OK the Error event leads to Exit and leaves the scene.
					if( response.result != 0 )
					{
						owner.ShowCommonPopS1Btn( response.detail, () =>
						{
							this.Fsm.SendEvent( (int)StateEvent.Error );
						}, "ＯＫ" );
					}
					else
					{
						owner.RaidId = response.raidId;
						// Each element of the response list is converted by reflection into a new
						// RaidInfo. The game's UserInfo must be available so that IsArrivalMyself
						// can be worked out.
						owner.RaidInfoList = response.raidList.Select( ( data ) => { return new RaidInfo().ImportReflection( data, owner.GetGameMain().UserInfo ); } ).ToList();
						owner.IsUpdatedDataList = true;
						this.Fsm.SendEvent((int)StateEvent.Finished );
					}
				}, true );
			}
		}

		// レイド一覧の表示
		protected class OpenList : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			/// <summary>
			/// The subscriptions are stored so that Exit can dispose of them. Enter subscribes
			/// again on every entry, so without the disposal in Exit the handlers would pile up and
			/// one click would send several events.
			/// </summary>
			RaidListScene scene_;
			IDisposable disposable_OnClickCancelEvent_;
			IDisposable disposable_OnClickListSortEvent_;
			IDisposable disposable_OnClickListUpdateEvent_;
			IDisposable disposable_OnClickHelpEvent_;
			IDisposable disposable_OnSelectedRaidEvent_;

			public override void Enter ()
			{
				this.scene_ = this.Owner as RaidListScene;

				this.disposable_OnClickCancelEvent_ = this.scene_.RaidListPopupUi.OnClickCancelEvent.Subscribe( _ => this.OnClick_Cancel() );
				this.disposable_OnClickListSortEvent_ = this.scene_.RaidListPopupUi.OnClickListSortEvent.Subscribe( _ => this.OnClick_ListSort() );
				this.disposable_OnClickListUpdateEvent_ = this.scene_.RaidListPopupUi.OnClickListUpdateEvent.Subscribe( _ => this.OnClick_ListUpdate() );
				this.disposable_OnClickHelpEvent_ = this.scene_.RaidListPopupUi.OnClickHelpEvent.Subscribe( _ => this.OnClick_Help() );
				this.disposable_OnSelectedRaidEvent_ = this.scene_.RaidListPopupUi.OnSelectedRaidEvent.Subscribe( info => this.OnSelected_Raid( info ) );

				if( this.scene_.IsUpdatedDataList )
				{
					this.scene_.IsUpdatedDataList = false;
					this.scene_.RaidListPopupUi.Setup( this.scene_.RaidInfoList, this.scene_.SelectedRaidListSortType );
				}

				// On a return to this state the popup is already open, so neither Open nor the
				// tutorial check runs again.
				if( !this.scene_.RaidListPopupUi.IsOpened )
				{
					this.scene_.RaidListPopupUi.Open( () =>
					{
						this.Fsm.SendEvent( (int)StateEvent.CheckSubTutorial );
					}
					);
				}
			}

			public override void Exit ()
			{
				this.disposable_OnClickCancelEvent_.Dispose();
				this.disposable_OnClickListSortEvent_.Dispose();
				this.disposable_OnClickListUpdateEvent_.Dispose();
				this.disposable_OnClickHelpEvent_.Dispose();
				this.disposable_OnSelectedRaidEvent_.Dispose();
			}

			/// <summary>
			/// Finished leads to CloseList and then to Exit, which leaves the scene.
			/// </summary>
			private void OnClick_Cancel ()
			{
				// 「いいえ」ボタンが押されたら終了させる
				this.Fsm.SendEvent( (int)StateEvent.Finished );
			}

			private void OnClick_ListSort ()
			{
				// 決定音
				this.scene_.PlaySE( CpSoundEnum.kOkSoundId );

				// ソートイベント
				this.Fsm.SendEvent( (int)StateEvent.OpenSort );
			}

			private void OnClick_ListUpdate ()
			{
				// 決定音
				this.scene_.PlaySE( CpSoundEnum.kOkSoundId );

				// リストリロードイベント
				this.Fsm.SendEvent( (int)StateEvent.ReloadRaidList );
			}

			private void OnClick_Help ()
			{
				this.Fsm.SendEvent( (int)StateEvent.OpenHelp );
			}

			/// <summary>
			/// The chosen entry is stored before the event, because OpenQuestDetail reads it as
			/// soon as it is entered.
			/// </summary>
			private void OnSelected_Raid ( RaidInfo raid_info )
			{
				// 決定音
				this.scene_.PlaySE( CpSoundEnum.kOkSoundId );

				this.scene_.SelectedRaidInfo = raid_info;

				// クエスト詳細へ
				this.Fsm.SendEvent( (int)StateEvent.OpenQuestDetail );
			}
		}
		//--------------------------------------------------------------------------
		// サブチュートリアルのチェック
		protected class CheckSubTutorial : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			RaidListScene scene_;
			/// <summary>
			/// The event flag key marks whether the tutorial has been seen, and the popup key
			/// selects the tutorial popup that is shown.
			/// </summary>
			private readonly string	kEventFlagSearchKey	= "TUTORIAL_HNM";
			private readonly string	kPopupSearchKey		= "HNM_HOWTO_000";

			public override void Enter ()
			{
				this.scene_ = this.Owner as RaidListScene;

				///< すでに遷移済み処理
				if( CpGameEventFlagAccessor.GetFlag( this.kEventFlagSearchKey ) == true )
				{
					// The flag is already set, so the tutorial was shown before and the state
					// returns to the list at once.
					this.Fsm.SendEvent( (int)StateEvent.Finished );
					return;
				}

				///< サブチュートリアルフラグを立てる
				CpGameEventFlagAccessor.SetFlag( this.kEventFlagSearchKey, true );

				///< サブチュートリアルフラグの保存
				this.SaveEventFlg( () =>
				{
					///< サブチュートリアスの表示
					this.scene_.ShowTutorialPopup( this.kPopupSearchKey, () =>
					{
						this.Fsm.SendEvent( (int)StateEvent.Finished );
					}, false, null );
				} );
			}

			/// <summary>
			/// The flag has already been set locally before this runs. On a server error the
			/// message is shown, and after OK the save is tried again with the same callback, as
			/// many times as needed. The tutorial popup appears only after a successful save.
			/// </summary>
			public void SaveEventFlg ( Action complete_callback )
			{
				this.scene_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating );

				this.scene_.RequestEventFlgSave( ( bool result, string result_message ) => {
					this.scene_.GetCommonLoading().Hide();

					if( result ) {
						complete_callback();
					} else {
						// サーバーでエラーが起きた場合は、保存をやり直す
						this.scene_.ShowCommonPopS1Btn( result_message, () =>
						{
							this.SaveEventFlg( complete_callback );
						}, "ＯＫ" );
					}
				} );
			}
		}
		//--------------------------------------------------------------------------
		// レイド一覧を閉じる
		protected class CloseList : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				RaidListScene owner = this.Owner as RaidListScene;
				// The cancel sound plays here, so the cancel button and a scene change both sound
				// the same. The popup close callback then sends Finished, which leads to Exit.
				owner.PlaySE( CpSoundEnum.kCancelSoundId );

				owner.RaidListPopupUi.Close( () =>
				{
					this.Fsm.SendEvent( (int)StateEvent.Finished );
				}
				);
			}
		}
		//--------------------------------------------------------------------------
		// レイド一覧ソート＆絞込の表示
		protected class OpenSort : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			RaidListScene scene_;
			IDisposable disposable_OnCancelEvent_;
			IDisposable disposable_OnExecuteEvent_;
			IDisposable disposable_OnSelectedSortEvent_;

			public override void Enter ()
			{
				this.scene_ = this.Owner as RaidListScene;

				this.disposable_OnCancelEvent_ = this.scene_.RaidListSortPopupUi.OnCancelEvent.Subscribe( OnCancel_Sort );
				this.disposable_OnExecuteEvent_ = this.scene_.RaidListSortPopupUi.OnExecuteEvent.Subscribe( OnExecute_Sort );
				// A sort selection only plays a sound. The chosen sort type is stored on the scene
				// only when the sort is executed.
				this.disposable_OnSelectedSortEvent_ = this.scene_.RaidListSortPopupUi.OnSelectedEvent.Subscribe( _ => this.scene_.PlaySE( CpSoundEnum.kOkSoundId ) );

				// The popup is set up with the current sort type only when it is not already open.
				if( !this.scene_.RaidListSortPopupUi.IsOpened )
				{
					this.scene_.RaidListSortPopupUi.Setup( this.scene_.SelectedRaidListSortType );
					this.scene_.RaidListSortPopupUi.Open( CpChopinGameUtility.DummyFunction );
				}
			}

			public override void Exit ()
			{
				this.disposable_OnCancelEvent_.Dispose();
				this.disposable_OnExecuteEvent_.Dispose();
				this.disposable_OnSelectedSortEvent_.Dispose();
			}

			private void OnExecute_Sort ( EnumDefine.QUEST_RAID_LIST_SORT_TYPE sort_type )
			{
				// クローズ時にリストの更新をかける
				this.scene_.SelectedRaidListSortType = sort_type;
				// true is passed as the transition parameter, and CloseSort reads it to decide
				// whether to reload.
				this.Fsm.SendEvent( (int)StateEvent.Finished, true );
			}

			private void OnCancel_Sort ( UniRx.Unit unit )
			{
				// 決定は押されなかった
				this.Fsm.SendEvent( (int)StateEvent.Finished, false );
			}
		}
		//--------------------------------------------------------------------------
		// レイド一覧ソート＆絞込を閉じる
		protected class CloseSort : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				RaidListScene owner = this.Owner as RaidListScene;
				// True when the sort was executed and false after a cancel. Convert.ToBoolean
				// gives false for a null parameter.
				bool is_execute = Convert.ToBoolean( owner.state_machine_.TransitionParameter );	// 決定が押されたか

				owner.PlaySE( is_execute ? CpSoundEnum.kOkSoundId : CpSoundEnum.kCancelSoundId );
				
				if( is_execute )
				{
					// Starts the update button's interval timer, because an executed sort triggers
					// a reload just as the update button does.
					owner.RaidListPopupUi.StartUpdateBtnIntervalTimer();
				}

				owner.RaidListSortPopupUi.Close( () =>
				{
					// After an executed sort the list is fetched again with the new sort type;
					// otherwise the state returns to the unchanged list.
					this.Fsm.SendEvent( is_execute ? (int)StateEvent.ReloadRaidList : (int)StateEvent.Finished );	// 決定が押されたらリロード
				}
				);
			}
		}
		//--------------------------------------------------------------------------
		// クエスト詳細へ遷移
		protected class OpenQuestDetail : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				var owner = this.Owner as RaidListScene;
				// Input is blocked while the detail scene loads and is enabled again by that
				// scene's InitializedCallback.
				owner.GetSceneRenderer().EventSystem.enabled = false;
				owner.PushScene( "QuestDetail", new CpQuestDetailScene.SceneParameter () {
					SelectedRaidInfo = owner.SelectedRaidInfo,
					SelectedDungeonId = owner.SelectedRaidInfo.WorldDungeonData.WorldDungeonId,
					IsConnectPhotonErrorExit = true,
					InitializedCallback = () => owner.GetSceneRenderer().EventSystem.enabled = true,
					CancelCallback = ( result ) =>
					{
						// true means the back button was used, so the state returns to the list
						// unchanged. false means another screen was opened from the detail view,
						// so the list is fetched again on return.
						if( result )
						{
							this.Fsm.SendEvent( (int)StateEvent.Finished );	// 戻るボタンから
						}
						else
						{
							this.Fsm.SendEvent( (int)StateEvent.ReloadRaidList );	// 他画面へ遷移するボタンから
						}
					}
				}, false );
			}
		}
		//--------------------------------------------------------------------------
		// ヘルプを開く
		protected class OpenHelp : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				RaidListScene owner = this.Owner as RaidListScene;
				// The help screen opens on the what-is-raid entry, and closing it sends Finished
				// to return to the list.
				owner.ShowHelpDetail( HelpTablePeer.KEY.WHAT_IS_RAID, () =>
				{
					this.Fsm.SendEvent( (int)StateEvent.Finished );
				}, false );
			}
		}
		//--------------------------------------------------------------------------
		// 戻るボタンが押されたので終了
		protected class Exit : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			RaidListScene scene_;

			public override void Enter ()
			{
				this.scene_ = this.Owner as RaidListScene;
				// The coroutine waits one frame at a time until this scene is the top scene, for
				// example while a pushed scene is still closing, and only then pops it.
				this.scene_.StartCoroutineCall( this.PopSceneCoroutine() );
			}

			private IEnumerator PopSceneCoroutine ()
			{
				while( !( this.scene_.GetGameMain().TopScene is RaidListScene ) ) yield return null;
				this.scene_.PopScene();

				// The completion callback runs after PopScene and is then reset, so the caller is
				// notified once.
				this.scene_.SceneParam.CompleteCallback();
				this.scene_.SceneParam.CompleteCallback = CpChopinGameUtility.DummyFunction;
			}
		}
		//--------------------------------------------------------------------------
		private class SceneDestroy : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter ()
			{
				// Only logs the destruction.
				Debug.LogFormat( "<color=cyan>[ {0} ] SceneDestroy ###############################</color>", this );
			}
		}
    }
}

/*
 * Runs the raid history scene as a state machine. Initialize builds the hidden list UI and title
 * panel, GetRaidHistory fetches history from the server, Idle shows the list and waits, OpenDetail
 * pushes the RaidResult scene, and Exit fades out to the Other scene. Scene properties carry data
 * between states: RaidInfoList goes from the fetch to Idle, and SelectedRaidInfo goes from Idle to
 * OpenDetail. Idle attaches its handlers in Enter and removes them in Exit, so returning from the
 * detail scene attaches them again.
 */
using System.Collections.Generic;
using System.Linq;
using SELLEVIK.Chopin.Core;
using UniRx;
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// レイド履歴リストシーン
	/// </summary>
	public class RaidHistoryScene : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// レイド履歴リストUI
		/// </summary>
		public RaidHistoryList RaidHistoryListUi { get; set; }

		/// <summary>
		/// レイド情報
		/// </summary>
		public List<RaidInfo> RaidInfoList { get; set; }

		/// <summary>
		/// Set by Idle when an entry is selected, and read by OpenDetail to build the RaidResult
		/// parameters.
		/// </summary>
		public RaidInfo SelectedRaidInfo { get; set; }

		/// <summary>
		/// 遷移状態の登録
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			//初期化状態、次はレイド履歴リスト取得状態。
			AddTransition<Initialize, GetRaidHistory>((int)StateEvent.Finished);

			//レイド履歴リスト取得状態、次はレイド履歴リスト表示状態。
			AddTransition<GetRaidHistory, Idle>((int)StateEvent.Finished);
			// A failed request goes straight to Exit once the player dismisses the error popup.
			AddTransition<GetRaidHistory, Exit>((int)StateEvent.Error);

			//レイド履歴リスト表示状態、次は退場状態。
			AddTransition<Idle, OpenDetail>((int)StateEvent.OpenDetail);
			// Finished from Idle comes from the title panel's back button.
			AddTransition<Idle, Exit>((int)StateEvent.Finished);

			//レイド詳細を開状態、次はレイド履歴リスト表示状態。
			AddTransition<OpenDetail, Idle>((int)StateEvent.Finished);
			
			// 戻る音再生後、退場状態。
			AddTransition<Idle, Exit>((int)CpSceneBaseFsm.StateEvent.kPressedBackKey);

			//開始状態
			SetStartState<Initialize>();
		}

		/// <summary>
		/// 状態：初期化
		/// </summary>
		protected class Initialize : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as RaidHistoryScene;

				// ポップアップ生成.
				fsm.RaidHistoryListUi = UnityEngine.Object.Instantiate (Resources.Load<RaidHistoryList>(RaidHistoryList.kPrefabPath));
				fsm.Canvas.AddUI (fsm.RaidHistoryListUi.gameObject);
				// Created closed; Idle sets it up and opens it on first entry.
				fsm.RaidHistoryListUi.Close();

				fsm.InstantiateTitlePanel();
				fsm.SceneTitleBinderScript.Closed ();

				fsm.ChangeBGM(CpSoundEnum.kHomeBgmId, 0f, 1f);

				// An empty placeholder until GetRaidHistory replaces it with the server data.
				fsm.RaidInfoList = new List<RaidInfo>();

				// 次の状態
				Fsm.SendEvent ((int)StateEvent.Finished);
			}
		}
		
		/// <summary>
		/// 状態：レイドリスト取得データ
		/// </summary>
		protected class GetRaidHistory : StateBase
		{
			public override void Enter()
			{
				var scene = Owner as RaidHistoryScene;
				
				// 通信中
				scene.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				
				//リクエスト送出処理
				GenericClient<GetRaidHistoryRequest, GetRaidHistoryResponse>.DoRequest(
					(request) =>
					{ },
					response =>
					{
						// The loading indicator is hidden before branching, so both the error path
						// and the success path clear it.
						scene.GetCommonLoading().Hide();
						
						//APIリクエストの処理としてのエラー
						if (response.result != 0)
						{
							//リクエスト失敗,メッセージボックスを表示して、前の状態へ戻ることにする
							scene.ShowCommonPopS1Btn(response.detail, ()=>{
								Fsm.SendEvent ((int)StateEvent.Error);
							},"ＯＫ");
						}
						else
						{
							// Each server entry is converted into a RaidInfo together with the
							// current user's info.
							scene.RaidInfoList = response.resultRaidList.Select(
								data => new RaidInfo().ImportReflection (data, scene.GetGameMain().UserInfo)
							).ToList ();
							
							//正常にリクエストを終えたので、次の状態へ遷移
							Fsm.SendEvent ((int)StateEvent.Finished);
						}
					}
				);
			}
		};
		
		/// <summary>
		/// 状態：Look
		/// メインイベント監視
		/// </summary>
		protected class Idle : StateBase
		{
			private RaidHistoryScene scene_;
			private IDisposable disposable_OnSelectedRaidEvent_;
			public override void Enter()
			{
				scene_ = Owner as RaidHistoryScene;

				scene_.ChangeTitlePanel(TextTablePeer.GetText(TextTablePeer.KEY.OTHER_RAID_HISTORY));

				// Idle is entered again after each detail view, so the title panel and the list
				// are opened, and SetUp is run, only on the first entry.
				if( scene_.SceneTitleBinderScript.IsOpened == false )
				{
					scene_.SceneTitleBinderScript.Open();
				}
				
				// Added here and removed in Exit, so repeated entries into Idle do not stack
				// handlers.
				scene_.ButtonEventBinderTitle.onclick_delegater_ += OnClickBackScene;

				// 選択するとクリエーションされるイベントをSubscribeしておく
				disposable_OnSelectedRaidEvent_ = scene_.RaidHistoryListUi.OnSelectedRaidEvent.Subscribe(info => OnSelected_Raid(info));

				if( scene_.RaidHistoryListUi.IsOpened == false )
				{
					// 表示設定と表示ポップアップ
					scene_.RaidHistoryListUi.SetUp(scene_.RaidInfoList);
					scene_.RaidHistoryListUi.Open();
				}

				// 画面ロード終了
				scene_.FadeIn (null, false);
			}

			public override void Exit()
			{
				scene_.ButtonEventBinderTitle.onclick_delegater_ -= OnClickBackScene;

				// Disposing stops selections from triggering transitions while the detail scene is
				// open.
				disposable_OnSelectedRaidEvent_.Dispose();
			}

			private void OnClickBackScene( GameObject item )
			{
				Fsm.SendEvent ((int)StateEvent.Finished);
			}

			/// <summary>
			/// イベント：リストでボスが選択された
			/// </summary>
			/// <param name="raid_info"></param>
			private void OnSelected_Raid(RaidInfo raid_info)
			{
				// 決定SEを鳴らす.
				scene_.PlaySE(CpSoundEnum.kOkSoundId);
				scene_.SelectedRaidInfo = raid_info;
				Fsm.SendEvent ((int)StateEvent.OpenDetail);
			}
		}
		
		/// <summary>
		/// 状態：RaidResult
		/// RaidResult
		/// </summary>
		protected class OpenDetail : StateBase
		{
			public override void Enter()
			{
				var scene = Owner as RaidHistoryScene;
				// The RaidResult end_callback sends Finished, which returns this machine to Idle.
				scene.PushScene("RaidResult", new RaidResultFsm.RaidResultParam
				{
				                	userRaidBossConditionId = scene.SelectedRaidInfo.UserRaidBossConditionId,
				                	end_callback            = (_) => Fsm.SendEvent((int)StateEvent.Finished),
				}, false);
			}
		}

		/// <summary>
		/// 状態：レイドリスト終了.
		/// </summary>
		protected class Exit : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as RaidHistoryScene;
				// The cancel sound plays on every route into Exit: the back button, the back key,
				// and the error popup.
				fsm.PlaySE(CpSoundEnum.kCancelSoundId);

				//BGMはここで明示的に消さなくても遷移時にチェックして消される

				fsm.FadeOut( () =>
				            {
					// The canvas is released only after the fade-out completes, and then the Other
					// scene starts with no parameter.
					fsm.ReleaseCanvas();
					//その他シーンへ
					fsm.StartScene( "Other", null);
				}, false );
				
			}
		}
		
		/// <summary>
		/// レイド履歴リストシーンから出る理由を示すイベント定義.
		/// </summary>
		private enum StateEvent
		{
			/// <summary>
			/// Finished advances the normal flow, OpenDetail shows a selected raid, and Error
			/// leaves after a failed request.
			/// </summary>
			Finished,
			OpenDetail,
			Error,
		}
	}
}

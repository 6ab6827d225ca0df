/*
 * Drives game login as a state machine: it checks the scheduled service state, calls the init,
 * token, bridge and game-start APIs in turn, saves the user id, and initialises game data. Each
 * nested state does its work in Enter and moves on by sending a StateEvent, often from a network
 * callback. The states share data through this object: the stored API responses, the temporary id,
 * and the advertising fields. Errors send Suspended with a CpSuspendedType parameter, which raises
 * OnSuspended. Callers then call ResumeSuspendedProcess to retry. Reaching Complete raises
 * OnComplete.
 */
using System;
using UnityEngine;
using Debug = UnityEngine.Debug;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
	using CpStateBase = SELLEVIK.Chopin.Core.CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase;

	/// <summary>
	/// ログイン処理のFSM
	/// </summary>
	public class CpGameLogin : CpStateMachineBehaviourBase
	{
		/// <summary>
		/// このシートのアセットパス
		/// </summary>
		public static readonly string AssetPath = "Resources://System/ScheduledData/ScheduleEventDataTable.asset";

		/// <summary>
		/// 中断された時のイベント
		/// </summary>
		public event SuspendedEventHandler OnSuspended;
		/// <summary>
		/// 完了されたときのイベント
		/// </summary>
		public event CompleteEventHandler OnComplete;

		/// <summary>
		/// 中断中かどうか
		/// </summary>
		public bool IsSuspended
		{
			get;
			set;
		}

		/// <summary>
		/// 完了中かどうか
		/// </summary>
		public bool IsComplete
		{
			get;
			set;
		}
		
		/// <summary>
		/// 中断タイプ
		/// </summary>
		public CpSuspendedType SuspendedType
		{
			get;
			set;
		}

		/// <summary>
		/// ゲーム初期化レスポンス
		/// </summary>
		public SELLEVIK.Chopin.GameInitResponse GameInitResponse
		{
			get;
			set;
		}
		/// <summary>
		/// ゲームスタートレスポンス
		/// </summary>
		public SELLEVIK.Chopin.GameStartResponse GameStartResponse
		{
			get;
			set;
		}

		/// <summary>
		/// 認証レスポンス
		/// </summary>
		public SELLEVIK.Chopin.GetAuthenticationTokenResponse AuthCTokenResponse
		{
			get;
			set;
		}
		/// <summary>
		/// SQEXブリッジレスポンス
		/// </summary>
		public SELLEVIK.Chopin.DaltalorBridgeResponse DaltalorBridgeResponse
		{
			get;
			set;
		}

		/// <summary>
		/// 一時ユーザーID
		/// </summary>
		public string TmpUserId
		{
			get
			{
				// The id is created once per instance and then reused. Every ApiInit retry for an
				// unregistered user therefore sends the same 32-hex-digit "N" format string.
				if (string.IsNullOrEmpty(tmp_user_id_))
				{
					tmp_user_id_ = System.Guid.NewGuid().ToString("N");
				}
				return tmp_user_id_;
			}
		}

		/// <summary>
		/// チュートリアル終了の番号を返す
		/// </summary>
		public int TutorialEndNo
		{
			get
			{
				return tutorial_end_no_;
			}
		}

		#region UnityEvent

		/// <summary>
		/// 破棄
		/// </summary>
		protected override void OnDestroy()
		{
			// Drops the event subscribers and the stored responses before base teardown, so this
			// object keeps nothing alive after it is destroyed.
			OnSuspended = null;
			OnComplete = null;
			GameInitResponse = null;
			GameStartResponse = null;
			AuthCTokenResponse = null;
			DaltalorBridgeResponse = null;
			base.OnDestroy();
		}

		#endregion

		#region CpStateMachineBehaviour

		/// <summary>
		/// 状態遷移初期化
		/// </summary>
		protected override void InitStateTable()
		{
			///----------------------------------------------------------------
			// Transion( FROM, TO, numberOfEvent )
			///----------------------------------------------------------------

			AddTransition<Initialize, DateEvent>((int)StateEvent.DateEvent);
			// Only these FROM/TO pairs are declared. For example, Suspended can lead to ApiInit,
			// ApiGetAuthCToken, ApiNewlyStart, SaveUserID or OverwriteUserID, but not to ApiLogin
			// or ResetUserID. ResumeSuspendedProcess must only send events in that set.
			AddTransition<DateEvent, ApiInit>((int)StateEvent.ApiInit);
			AddTransition<DateEvent, Complete>((int)StateEvent.Complete);
			AddTransition<ApiInit, ApiGetAuthCToken>((int)StateEvent.ApiGetAuthCToken);
			AddTransition<ApiInit, Suspended>((int)StateEvent.Suspended);
			AddTransition<ApiGetAuthCToken, DaltalorBridge>((int)StateEvent.DaltalorBridge);
			AddTransition<ApiGetAuthCToken, Suspended>((int)StateEvent.Suspended);
			AddTransition<DaltalorBridge, ApiLogin>((int)StateEvent.ApiLogin);
			AddTransition<DaltalorBridge, Suspended>((int)StateEvent.Suspended);
			// The ApiSendSecurityKey event leads to the ApiInitializeGameData state, not to a
			// state of the same name.
			AddTransition<ApiLogin, ApiInitializeGameData>((int)StateEvent.ApiSendSecurityKey);
			AddTransition<ApiLogin, SaveUserID>((int)StateEvent.SaveUserID);
			AddTransition<ApiLogin, ResetUserID>((int)StateEvent.ResetUserID);
			AddTransition<ApiLogin, Suspended>((int)StateEvent.Suspended);
			// ApiNewlyStart is entered only from Suspended, after a TakeoverData resume with
			// IsNewlyGameLogin set.
			AddTransition<ApiNewlyStart, SaveUserID>((int)StateEvent.SaveUserID);
			AddTransition<ApiNewlyStart, Suspended>((int)StateEvent.Suspended);
			AddTransition<SaveUserID, ApiInitializeGameData>((int)StateEvent.ApiSendSecurityKey);
			AddTransition<SaveUserID, Suspended>((int)StateEvent.Suspended);
			AddTransition<OverwriteUserID, ApiInit>((int)StateEvent.ApiInit);
			AddTransition<OverwriteUserID, Suspended>((int)StateEvent.Suspended);
			AddTransition<ResetUserID, ApiInit>((int)StateEvent.ApiInit);
			AddTransition<ApiInitializeGameData, Complete>((int)StateEvent.Complete);
			AddTransition<ApiInitializeGameData, Suspended>((int)StateEvent.Suspended);
			AddTransition<Suspended, ApiInit>((int)StateEvent.ApiInit);
			AddTransition<Suspended, ApiGetAuthCToken>((int)StateEvent.ApiGetAuthCToken);
			AddTransition<Suspended, ApiNewlyStart>((int)StateEvent.ApiNewlyStart);
			AddTransition<Suspended, SaveUserID>((int)StateEvent.SaveUserID);
			AddTransition<Suspended, OverwriteUserID>((int)StateEvent.OverwriteUserID);

			///----------------------------------------------------------------
			// StartPoint
			///----------------------------------------------------------------
			
			SetStartState<Initialize>();
		}

		#endregion

		#region 定義

		/// <summary>
		/// イベント一覧
		/// </summary>
		public enum StateEvent
		{
			Complete,					//完了: アプリ側メインへ
			Suspended,					//中断: 中断状態へ
			ApiInit,					//応答API: 購入状態確認API
			ApiGetAuthCToken,			//応答API: ワンタイムトークン取得API
			DaltalorBridge,					//応答API: SQEXブリッジ認証API
			ApiLogin,					//応答API: ゲーム開始(ログイン)API
			/// <summary>
			/// Sent by ApiLogin and SaveUserID. Its registered target is ApiInitializeGameData.
			/// </summary>
			ApiSendSecurityKey,			//応答API: セキュリティキー送信API
			ApiNewlyStart,				//応答API: ゲーム開始(新規)API
			SaveUserID,					//ユーザーID保存
			OverwriteUserID,			//ユーザーID上書き
			ResetUserID,				//ユーザーIDリセット
			DateEvent,					//日時イベント
		}

		/// <summary>
		/// 中断タイプ
		/// </summary>
		public enum CpSuspendedType
		{
			/// <summary>
			/// The Suspended state casts the transition parameter to this type. Every
			/// SendEvent(Suspended, ...) must therefore pass one of these values.
			/// </summary>
			None = 0,
			/// <summary>
			/// 1_00_API_31: 購入状態確認APIでエラー
			/// </summary>
			ApiInitError,
			/// <summary>
			/// 1_03_API_40: ワンタイムトークン取得APIでエラー
			/// </summary>
			ApiGetAuthCTokenError,
			/// <summary>
			/// 1_04_API_41: SQEXブリッジ認証APIでエラー
			/// </summary>
			DaltalorBridgeError,
			/// <summary>
			/// 1_05_API_32: ゲーム開始(ログイン)APIでエラー
			/// </summary>
			ApiLoginError,
			/// <summary>
			/// 1_06_API_50: ゲームデータ初期化APIでエラー
			/// </summary>
			ApiInitializeGameDataError,
			/// <summary>
			/// 1_05_API_30: ゲーム開始(新規)APIでエラー
			/// </summary>
			ApiNewlyStartError,
			/// <summary>
			/// ユーザーID保存エラー
			/// </summary>
			CapacityShortageError,
			/// <summary>
			/// 1_02_API_51: アプリ更新必須の中断画面
			/// </summary>
			RequiringAppUpdate,
			/// <summary>
			/// 1_02_API_52: メンテナンス中断画面
			/// </summary>
			Maintenance,
			/// <summary>
			/// 1_02_API_53: 制限人数オーバー画面
			/// </summary>
			UserCapacityOver,
			/// <summary>
			/// 1_05_API_30: 引き継ぎ確認画面
			/// </summary>
			TakeoverData,
			/// <summary>
			/// 1_05_API_32: ユーザーID上書き確認画面
			/// </summary>
			SalvageData,
		}

		#endregion
		
		#region Helper

		/// <summary>
		/// ユーザーUUIDを作成する
		/// </summary>
		public string CreateUserUuid()
		{
			// Uses the default "D" format, 36 characters with hyphens. TmpUserId uses "N", which
			// has no hyphens.
			return Guid.NewGuid().ToString();
		}
		
		#endregion
		
		#region DeBug
		
		/// <summary>
		/// デバッグメッセージの出力
		/// </summary>
		/// <param name="debug_str">デバッグ用文言.</param>
		[System.Diagnostics.Conditional("DEBUG_VIEW")] // Releaseビルド段階でリソース削除.
		public static void DebugStr(string debug_str)
		{
		}
		#endregion


		#region 中断からの再開

		/// <summary>
		/// 中断から再開
		/// </summary>
		public void ResumeSuspendedProcess(CpResumeInfo data = null)
		{
			// Calls made while not suspended do nothing. A null argument becomes a CpResumeInfo
			// whose IsNewlyGameLogin is false.
			if (IsSuspended == false) { return; }
			if (data == null) { data = new CpResumeInfo(); }

			// Picks the state to retry from. API failures after ApiInit restart at the token
			// request, so a new temporary token is fetched. Server-status screens go back to
			// ApiInit. None matches no case and sends no event, but the flags below are still
			// cleared.
			switch (SuspendedType)
			{
				case CpSuspendedType.ApiInitError:
					//1_00_API_31: 購入状態確認APIでエラー
					state_machine_.SendEvent((int)StateEvent.ApiInit);
					break;
				case CpSuspendedType.ApiGetAuthCTokenError:
					//1_03_API_40: ワンタイムトークン取得APIでエラー
					state_machine_.SendEvent((int)StateEvent.ApiGetAuthCToken);
					break;
				// A bridge failure resumes at the token request rather than at the bridge itself.
				// The bridge call needs AuthCTokenResponse.temporaryToken, which this refetches.
				case CpSuspendedType.DaltalorBridgeError:
					//1_04_API_41: SQEXブリッジ認証APIでエラー
					state_machine_.SendEvent((int)StateEvent.ApiGetAuthCToken);
					break;
				case CpSuspendedType.ApiLoginError:
					//1_05_API_32: ゲーム開始(ログイン)APIでエラー
					state_machine_.SendEvent((int)StateEvent.ApiGetAuthCToken);
					break;
				case CpSuspendedType.ApiInitializeGameDataError:
					//1_06_API_50: ゲームデータ初期化APIでエラー
					state_machine_.SendEvent((int)StateEvent.ApiGetAuthCToken);
					break;
				case CpSuspendedType.ApiNewlyStartError:
					//1_05_API_30: ゲーム開始(新規)APIでエラー
					state_machine_.SendEvent((int)StateEvent.ApiGetAuthCToken);
					break;
				case CpSuspendedType.RequiringAppUpdate:
					//1_02_API_51: アプリ更新必須の中断画面
					state_machine_.SendEvent((int)StateEvent.ApiInit);
					break;
				case CpSuspendedType.Maintenance:
					//1_02_API_52: メンテナンス中断画面
					state_machine_.SendEvent((int)StateEvent.ApiInit);
					break;
				case CpSuspendedType.UserCapacityOver:
					//1_02_API_53: 制限人数オーバー画面
					state_machine_.SendEvent((int)StateEvent.ApiInit);
					break;
				// Re-enters SaveUserID. That state writes GameStartResponse.userId again and
				// retries SaveUserId(false).
				case CpSuspendedType.CapacityShortageError:
					//ユーザーID保存でエラー
					state_machine_.SendEvent((int)StateEvent.SaveUserID);
					break;
				// With IsNewlyGameLogin true, the new-user start runs using the existing bridge
				// session. Otherwise login restarts from ApiInit. A null or default resume info
				// takes the ApiInit branch.
				case CpSuspendedType.TakeoverData:
					//1_05_API_30: 引き継ぎ確認画面
					if (data.IsNewlyGameLogin == true)
					{
						state_machine_.SendEvent((int)StateEvent.ApiNewlyStart);
					}
					else
					{
						state_machine_.SendEvent((int)StateEvent.ApiInit);
					}
					break;
				// OverwriteUserID reads fsm.GameStartResponse. ApiLogin stores that response
				// before suspending with SalvageData.
				case CpSuspendedType.SalvageData:
					//1_05_API_32: ユーザーID上書き確認画面
					state_machine_.SendEvent((int)StateEvent.OverwriteUserID);
					break;
			}
			IsSuspended = false;
			SuspendedType = CpSuspendedType.None;
		}

		/// <summary>
		/// 中断から再開用クラス
		/// </summary>
		public class CpResumeInfo
		{
			/// <summary>
			/// 新規ユーザー起動か
			/// </summary>
			public bool IsNewlyGameLogin
			{
				get;
				set;
			}
		}
		#endregion


		#region 中断時イベント

		/// <summary>
		/// 中断時のイベントハンドラ
		/// </summary>
		public void DispatchSuspendedEvent()
		{
			// Passes the current SuspendedType. With no subscribers, the suspension is only
			// recorded in IsSuspended and SuspendedType.
			if (OnSuspended != null)
			{
				OnSuspended(this, SuspendedType);
			}
		}

		/// <summary>
		/// デリゲート初期化
		/// </summary>
		public delegate void SuspendedEventHandler(object sender, CpSuspendedType suspended_type);

		#endregion

		#region 完了時イベント

		/// <summary>
		/// 完了時イベント処理
		/// </summary>
		public void DispatchCompleteEvent()
		{
			// IsComplete is set before handlers run, so a handler that checks it sees true.
			IsComplete = true;
			if (OnComplete != null)
			{
				OnComplete(this);
			}
		}


		/// <summary>
		/// 完了時のイベントハンドラ
		/// </summary>
		/// <param name="sender"></param>
		public delegate void CompleteEventHandler(object sender);

		#endregion

		#region State
		/// <summary>
		/// Shared by the states. Initialize fills advertisingId_ and tracking_enabled_flg_ from an
		/// async callback, and ApiLogin and ApiNewlyStart read them. If the callback has not run
		/// yet, they send the empty string and false.
		/// </summary>
		private string tmp_user_id_;
		private string advertisingId_ = string.Empty;
		private bool tracking_enabled_flg_ = false;

		/// <summary>
		/// Threshold for IsFinishedTutorial. For example, a tutorialEnd of 1 gives false, while 2
		/// or 3 gives true.
		/// </summary>
		private readonly int tutorial_end_no_ = 2;   // チュートリアル終了フラグ第2ステップまで(現在は使い分けできていないため2で固定)

		/// <summary>
		/// 初期化
		/// </summary>
		private class Initialize : CpStateBase
		{
			/// <summary>
			/// Resets the suspend and complete flags, so a restarted machine does not report an old
			/// suspension.
			/// </summary>
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;
				var game_main = fsm.GetGameMain();

				fsm.IsSuspended = false;
				fsm.SuspendedType = CpSuspendedType.None;
				fsm.IsComplete = false;

				// Loads the stored user id first. A UUID is generated only when none was loaded,
				// so an existing UUID is kept across launches.
				game_main.LoadUserId();
				if (string.IsNullOrEmpty(game_main.UserInfo.UserUuid) == true)
				{
					game_main.UserInfo.UserUuid = fsm.CreateUserUuid();
				}
				// The callback may run after this state has been left. Only the two fields change
				// when it runs.
				UnityEngine.Application.RequestAdvertisingIdentifierAsync((advertisingId, trackingEnabled, errorMsg) =>
				{
					fsm.tracking_enabled_flg_ = trackingEnabled;
					fsm.advertisingId_ = advertisingId;
				}
				);

				// Moves on immediately, without waiting for the advertising id callback.
				Fsm.SendEvent((int)StateEvent.DateEvent);
			}

		}

		private class Suspended : CpStateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;

				// The suspended type arrives as the parameter given with the Suspended event. For
				// example, SendEvent(Suspended, CpSuspendedType.Maintenance) gives SuspendedType
				// Maintenance.
				var suspended_type = (CpSuspendedType)fsm.state_machine_.TransitionParameter;

				fsm.IsSuspended = true;
				fsm.SuspendedType = suspended_type;

				fsm.DispatchSuspendedEvent();
			}
		}

		/// <summary>
		/// 日時イベント
		/// </summary>
		private class DateEvent : CpStateBase, ICpTimeReaderClientListener
		{
			private CpGameLogin fsm_;
			private CpGameMain game_main_;

			/// <summary>
			/// Replaced by the time reader's response before it is used.
			/// </summary>
			private DateTime current_date_ = DateTime.Now;

			/// <summary>
			/// Two async operations meet in OnComplete: the time request sets complete_, and the
			/// asset load sets event_data_list_. Each callback calls OnComplete, and only the
			/// second arrival passes both checks, whichever finishes first.
			/// </summary>
			private bool complete_ = false;

			private CpTimeReaderClient time_reader_client_;
			private CpScheduleEvent event_data_list_;

			public override void Enter()
			{
				fsm_ = Owner as CpGameLogin;
				game_main_ = fsm_.GetGameMain();

				var user_info = game_main_.UserInfo;

				time_reader_client_ = new CpTimeReaderClient();
				time_reader_client_.AddListener(this);

				complete_ = false;
				time_reader_client_.DoRequest();

				var resource_manager = GetResourceManager();
				// With no CpResourceManager in the scene, event_data_list_ stays null. OnComplete
				// then returns early and this state sends no event.
				if (resource_manager != null)
				{
					resource_manager.LoadAsync<CpScheduleEvent>(CpGameLogin.AssetPath, null, OnLoadSuccess, OnLoadFailed);
				}
			}

			public override void Exit()
			{
				fsm_ = null;
				game_main_ = null;

				// Detaches from the client so a late time response no longer reaches this state.
				time_reader_client_.RemoveListener(this);
				time_reader_client_ = null;
			}

			/// <summary>
			/// current_date_ takes the response value whatever result_type is.
			/// </summary>
			public void OnTimeReaderResponse(CpWWWResponse.RESULT_TYPE result_type, System.DateTime response)
			{
				current_date_ = response;

				complete_ = true;
				OnComplete();
			}

			/// <summary>
			/// リソースマネージャーを返す.
			/// </summary>
			/// <returns>リソースマネージャー.</returns>
			private CpResourceManager GetResourceManager()
			{
				return GameObject.FindObjectOfType<CpResourceManager>();
			}

			private void OnLoadSuccess(object resource, object user_data)
			{
				// ロードしたシートを保存.
				event_data_list_ = resource as CpScheduleEvent;

				OnComplete();
			}


			private void OnLoadFailed(string uri, object user_data)
			{
			}

			private void OnComplete()
			{
				if (!complete_)
				{
					return;
				}

				if (event_data_list_ == null)
				{
					return;
				}

				// FindAll returns the entries whose ticks are at or before current_date_. The last
				// match in list order wins. For example, entries [A InService at t1, B Finish at
				// t2] with t1 < t2 <= now give B and end in Complete. If now < t2, only A matches
				// and the state continues to ApiInit.
				var event_datas = event_data_list_.FindAll(current_date_);
				CpScheduleEvent.EventData event_data = null;
				if (event_datas.Count > 0)
				{
					event_data = event_datas[event_datas.Count - 1];
				}

				// Defaults to InService when no entry has started yet.
				game_main_.UserInfo.ServiceState = CpScheduleEvent.ServiceState.InService;
				if (event_data != null)
				{
					game_main_.UserInfo.ServiceState = event_data.state_;
				}


				// Only Finish skips the server and completes. InService and After both continue to
				// ApiInit.
				if (game_main_.UserInfo.ServiceState == CpScheduleEvent.ServiceState.Finish)
				{
					//利用者メンテ
					Fsm.SendEvent((int)StateEvent.Complete);
				}
				else
				{
					//サーバー接続
					Fsm.SendEvent((int)StateEvent.ApiInit);
				}
			}
		}

		#endregion

		#region 応答API

		/// <summary>
		/// ゲーム初期化API
		/// </summary>
		private class ApiInit : CpStateBase, ICpGameInitClientListener
		{
			private CpGameLogin fsm_;
			private CpGameMain game_main_;

			private CpGameInitClient game_init_client_;

			public override void Enter()
			{
				fsm_ = Owner as CpGameLogin;
				game_main_ = fsm_.GetGameMain();

				var user_info = game_main_.UserInfo;

				game_init_client_ = new CpGameInitClient();
				game_init_client_.AddListener(this);

				string user_id = string.Empty;
				string advertisingId = string.Empty;
				// A registered user (UserId not 0) sends its numeric id with an empty advertising
				// id. Otherwise it sends TmpUserId plus the advertising id from
				// CpChopinGameUtility.
				if (user_info.UserId != 0)
				{
					user_id = user_info.UserId.ToString();
					advertisingId = string.Empty;
				}
				else
				{
					user_id = fsm_.TmpUserId;
					advertisingId = CpChopinGameUtility.GetAdvertisingId();
				}
				game_init_client_.DoRequest(user_id, advertisingId);
			}


			public override void Exit()
			{
				fsm_ = null;
				game_main_ = null;

				game_init_client_.RemoveListener(this);
				game_init_client_ = null;
			}

			public void OnGameInitResponse(CpWWWResponse.RESULT_TYPE result_type, GameInitResponse response)
			{
				// On time-out, the response is not stored. Resuming from ApiInitError returns to
				// ApiInit.
				if (result_type == CpWWWResponse.RESULT_TYPE.TIME_OUT)
				{
					//1_00_API_31: 購入状態確認APIでエラー
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiInitError);
					return;
				}
				// errorCode 56 maps to UserCapacityOver and 57 to RequiringAppUpdate. Other codes,
				// or a null response, map to ApiInitError. All three resume at ApiInit.
				if (result_type == CpWWWResponse.RESULT_TYPE.ERROR)
				{
					fsm_.GameInitResponse = response;
					if (response != null)
					{
						if (response.errorCode == 56)
						{
							Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.UserCapacityOver);
						}
						else if (response.errorCode == 57)
						{
							Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.RequiringAppUpdate);
						}
						else
						{
							Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiInitError);
						}
					}
					else
					{
						Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiInitError);
					}
					return;
				}

				//レスポンスをメンバに保持しておく
				fsm_.GameInitResponse = response;

				// From here the response is dereferenced without a null check. Success and any
				// server-side result code both come through this path.
				GameInitResponseDetail detail = response.response;

				//初期化レスポンスから取得する情報
				//アセットサーバーの設定
				var asset_download_manager = UnityEngine.Object.FindObjectOfType<CpAssetDownloadManager>();
				// The asset server is reinitialised only while no download is running.
				if (asset_download_manager.IsDownloading == false)
				{
					asset_download_manager.Initialize(detail.asset_server_domain);
				}
				//API設定
				GenericClientSettings.GameApiURL = detail.https_url;

				//ゲーム起動直後に必要な情報をメインクラスで保持しておく
				var game_login_info = game_main_.GameLoginInfo;
				game_login_info.ServerInitTime = detail.server_time;
				game_login_info.DaltalorBridgeSessionUrl = detail.session_url;
				game_login_info.DaltalorBridgeRegisterUrl = detail.register_url;
				game_login_info.DaltalorBridgeTakeoverUrl = detail.takeover_url;
				game_login_info.ForumUrl = detail.forum_url;
				// Any nonzero force_terminate counts as true. For example, 0 gives false, and 1 or
				// 2 gives true.
				game_login_info.IsForcePurchaseClear = (detail.force_terminate == 0) ? false : true;
				
				GenericClientSettings.Initialize();

				//サーバーステータス
				if (detail.result == 0)
				{
					{
						var user_info = fsm_.GetGameMain().UserInfo;
					}
					{
						// Only result 0 initialises the web API error handler before requesting
						// the token.
						var web_api_error_handler = GameObject.FindObjectOfType<CpWebApiErrorHandler>();
						web_api_error_handler.Initialize();
					}
					Fsm.SendEvent((int)StateEvent.ApiGetAuthCToken);
				}
				else if (detail.result == 10)    //メンテナンス時間中エラー
				{
					//メンテナンスDialog
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.Maintenance);
				}
				else
				{
					//1_00_API_31: 購入状態確認APIでエラー
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiInitError);
				}
			}
		}

		/// <summary>
		/// ワンタイムトークン取得API
		/// </summary>
		private class ApiGetAuthCToken : CpStateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;

				// Sends the request with no fields set. A nonzero result suspends the machine. On
				// 0, the response is stored, because DaltalorBridge reads its temporaryToken.
				GenericClient<GetAuthenticationTokenRequest, GetAuthenticationTokenResponse>.DoRequest(
					(request) =>
					{
					}
					, (response) =>
					{
						if (response.result != 0)
						{
							Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiGetAuthCTokenError);
						}
						else
						{
							//レスポンスをメンバに保持しておく
							fsm.AuthCTokenResponse = response;

							Fsm.SendEvent((int)StateEvent.DaltalorBridge);
						}
					}
				, true);
			}
		}

		/// <summary>
		/// SQEXブリッジ認証API
		/// </summary>
		private class DaltalorBridge : CpStateBase, ICpDaltalorBridgeClientListener
		{
			private CpGameLogin fsm_;
			private CpGameMain game_main_;

			private CpDaltalorBridgeClient daltalor_bridge_client_;
			public override void Enter()
			{
				fsm_ = Owner as CpGameLogin;
				game_main_ = fsm_.GetGameMain();

				daltalor_bridge_client_ = new CpDaltalorBridgeClient();
				daltalor_bridge_client_.RemoveListener(this);
				daltalor_bridge_client_.AddListener(this);
				// Needs the session URL stored by ApiInit, the UUID set in Initialize or
				// ResetUserID, and the token from ApiGetAuthCToken. This is why the state comes
				// after those three.
				daltalor_bridge_client_.DoReqest(game_main_.GameLoginInfo.DaltalorBridgeSessionUrl,
					game_main_.UserInfo.UserUuid,
					fsm_.AuthCTokenResponse.temporaryToken);
			}
			public override void Exit()
			{
				fsm_ = null;
				game_main_ = null;

				daltalor_bridge_client_.RemoveListener(this);
				daltalor_bridge_client_ = null;
			}
			public void OnDaltalorBridgeResponse(CpWWWResponse.RESULT_TYPE result_type, DaltalorBridgeResponse response)
			{
				// Time-out and error are handled the same way. Any other result counts as success.
				if (result_type == CpWWWResponse.RESULT_TYPE.TIME_OUT || result_type == CpWWWResponse.RESULT_TYPE.ERROR)
				{
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.DaltalorBridgeError);
				}
				else
				{
					//レスポンスをメンバに保持しておく
					fsm_.DaltalorBridgeResponse = response;

					// ApiLogin and ApiNewlyStart later read nativeSessionId and sharedSecurityKey
					// from this response.
					Fsm.SendEvent((int)StateEvent.ApiLogin);
				}
			}
		}

		/// <summary>
		/// ゲーム開始(ログイン)API
		/// </summary>
		private class ApiLogin : CpStateBase
		{
			private CpGameLogin fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpGameLogin;

				// Sends the Login start type, the bridge session id and the advertising fields.
				// The reply comes back through OnGameStartResponse.
				new CpGameStartClient().DoRequest(
					CpGameStartClient.GameStartType.Login
					, fsm_.DaltalorBridgeResponse.nativeSessionId
					, fsm_.advertisingId_
					, fsm_.tracking_enabled_flg_
					, OnGameStartResponse
					);
			}
			public void OnGameStartResponse(GameStartResponse response)
			{
				// Result 113 stores the response before suspending, because the SalvageData resume
				// runs OverwriteUserID, which reads GameStartResponse.userId. Result 114 resets
				// the UUID and restarts at ApiInit. Any other nonzero result gives ApiLoginError.
				if (response.result != 0)
				{
					if (response.result == 113)
					{
						//1_05_API_32: ユーザーID上書き確認画面
						fsm_.GameStartResponse = response;
						Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.SalvageData);
						return;
					}
					else if (response.result == 114)
					{
						//ユーザーIDとオーナーを新規ユーザーオーナーで作り直して(ユーザーIDをリセットして)再試行
						Fsm.SendEvent((int)StateEvent.ResetUserID);
						return;
					}
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiLoginError);
				}
				else
				{
					//暗号化セキュリティキー保存
					GenericClientSettings.SharedSecurityKey = fsm_.DaltalorBridgeResponse.sharedSecurityKey;

					// Keeps at least one download worker. For example, 0 or -1 gives 1, and 4
					// stays 4.
					GenericClientSettings.DownloadWorkerMaxCnt = (response.download_worker_cnt > 0) ? response.download_worker_cnt : 1;

					var user_info = fsm_.GetGameMain().UserInfo;
					// With no server user id, login suspends with TakeoverData and this response
					// is not stored. A newly-start resume fetches its own.
					if (response.userId == 0)
					{
						// ユーザーIDなし
						user_info.UserId = response.userId;
						Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.TakeoverData);
					}
					else
					{
						// ユーザーIDあり
						user_info.UserStatus = (CpUserInfo.DALTALOR_USER_STATUS)response.userStatus;
						user_info.TutorialStepNo = response.tutorialStep;
						user_info.IsFinishedTutorial = (response.tutorialEnd >= fsm_.TutorialEndNo ? true : false);
						// Only the exact value 1 marks an existing user.
						user_info.IsExistingUsers = (response.existingUsers == 1) ? true : false;

						//Venus-APIのセッションキー
						user_info.VenusApiSessionKey = response.key;

						//レスポンスを保持
						fsm_.GameStartResponse = response;

						// The server has an id but none is stored locally, so SaveUserID persists
						// it. That state reads the response stored just above, so the assignment
						// must stay before this event.
						if (user_info.UserId == 0)
						{
							//プレイヤーデータ新規作成
							Fsm.SendEvent((int)StateEvent.SaveUserID);
						}
						else
						{
							Fsm.SendEvent((int)StateEvent.ApiSendSecurityKey);
						}
					}
				}
			}
        }

        /// <summary>
        /// ゲーム開始(新規)API
        /// </summary>
        private class ApiNewlyStart : CpStateBase
        {
			private CpGameLogin fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpGameLogin;

				// Reuses DaltalorBridgeResponse from the earlier bridge pass, with the Newly start
				// type.
				new CpGameStartClient().DoRequest(
					CpGameStartClient.GameStartType.Newly
					, fsm_.DaltalorBridgeResponse.nativeSessionId
					, fsm_.advertisingId_
					, fsm_.tracking_enabled_flg_
					, OnGameStartResponse
					);
			}
			public void OnGameStartResponse(GameStartResponse response)
			{
				// Any nonzero result gives ApiNewlyStartError. Resuming from that type goes to the
				// token request, so the next attempt takes the Login path.
				if (response.result != 0)
				{
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiNewlyStartError);
				}
				else
				{
					//レスポンスを保持
					fsm_.GameStartResponse = response;


					GenericClientSettings.DownloadWorkerMaxCnt = (response.download_worker_cnt > 0) ? response.download_worker_cnt : 1;

					var user_info = fsm_.GetGameMain().UserInfo;
					user_info.UserStatus = (CpUserInfo.DALTALOR_USER_STATUS)response.userStatus;
					user_info.TutorialStepNo = response.tutorialStep;
					user_info.IsFinishedTutorial = (response.tutorialEnd >= fsm_.TutorialEndNo);

					//Venus-APIのセッションキー
					user_info.VenusApiSessionKey = response.key;

					//空データ新規作成
					Fsm.SendEvent((int)StateEvent.SaveUserID);
				}
			}
		}

		/// <summary>
		/// ユーザーID保存
		/// </summary>
		private class SaveUserID : CpStateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;
				var game_main = fsm.GetGameMain();
				// Takes the id from the last stored GameStartResponse and saves it with false.
				// OverwriteUserID uses true for the same call.
				game_main.UserInfo.UserId = fsm.GameStartResponse.userId;
				if (game_main.SaveUserId(false) == false)
				{
					//容量不足エラー時
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.CapacityShortageError);
					return;
				}
				Fsm.SendEvent((int)StateEvent.ApiSendSecurityKey);
			}
		}

		/// <summary>
		/// ユーザーID上書き
		/// </summary>
		private class OverwriteUserID : CpStateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;

				var game_main = fsm.GetGameMain();
				game_main.UserInfo.UserId = fsm.GameStartResponse.userId;
				// After overwriting, login restarts from ApiInit, which now sends the saved
				// numeric id.
				if (game_main.SaveUserId(true) == false)
				{
					//容量不足エラー時
					Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.CapacityShortageError);
					return;
				}
				Fsm.SendEvent((int)StateEvent.ApiInit);
			}

		}

		/// <summary>
		/// ユーザーIDリセット
		/// </summary>
		private class ResetUserID : CpStateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;

				var game_main = fsm.GetGameMain();
				// The stored id is deleted and a new UUID is set before ApiInit. The bridge call
				// that follows then uses the new UUID.
				game_main.DeleteUserId();
				game_main.UserInfo.UserUuid = fsm.CreateUserUuid();

				Fsm.SendEvent((int)StateEvent.ApiInit);
			}
		}

		/// <summary>
		/// ゲームデータ初期化API
		/// </summary>
		private class ApiInitializeGameData : CpStateBase
		{
			public override void Enter()
			{
				GenericClient<InitializeGameDataRequest, InitializeGameDataResponse>.DoRequest(
					(request) =>
					{
					}
					, (response) =>
					{
						// Nonzero results suspend the machine. Resuming from that type restarts at
						// the token request, not at this call.
						if (response.result != 0)
						{
							Fsm.SendEvent((int)StateEvent.Suspended, CpSuspendedType.ApiInitializeGameDataError);
						}
						else
						{
							Fsm.SendEvent((int)StateEvent.Complete);
						}
					}
				, true);
			}
		}

		/// <summary>
		/// 完了
		/// </summary>
		private class Complete : CpStateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpGameLogin;

				// DispatchCompleteEvent sets IsComplete as well, then raises OnComplete.
				fsm.IsComplete = true;
				fsm.DispatchCompleteEvent();
			}
		}

		#endregion
	}
}

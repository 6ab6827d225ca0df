/*
 * Runs the startup scene as a state machine. Initialize creates the splash UI once and hides it;
 * Main fades the scene in, plays the splash and fades out when it ends. GameLoginWait then waits
 * on the CpGameLogin component on Temp_Facilitator. Success or a TakeoverData suspension leads to
 * NextScene, which starts "Title". Any other suspension reason maps to an error state that shows a
 * popup. All error states except RequiringAppUpdate later resume the suspended login and return to
 * GameLoginWait, which checks the login state again. The splash instance lives in SplashUI so
 * every state shares it.
 */
using System.Diagnostics;
using System.Collections;
using UnityEngine;

namespace SELLEVIK.Chopin {
	// =============================================================================
	// Splash(起動シーン)の管理
	// =============================================================================
	public class CpSplashSceneFsm : CpSceneBaseWithTitlePanelFsm {
		// =============================================================================
		// メンバ変数
		// =============================================================================
		[SerializeField, Tooltip("splash_ui_base_")]
		CpSplash	splash_ui_base_	; // Splashのベース
		/// <summary>
		/// Clone of splash_ui_base_ made in Initialize; null until then and reused afterwards.
		/// </summary>
		CpSplash	splash_ui		; // Splash

		// =============================================================================
		// State定義
		// =============================================================================
		// ステートイベント用
		enum StateEvent {
			/// <summary>
			/// Values are cast to int for Fsm.SendEvent and matched against the table built in
			/// InitStateTableImpl_.
			/// </summary>
			Finished					,	// 次のステップに進む
			Main						,	// 初期化
			GameLoginWait				,	// ゲームログイン認証
			Maintenance					,	// メンテナンス中
			RequiringAppUpdate			,	// アプリアップデート必須
			UserCapacityOver			,	// ユーザー容量オーバー
			SalvageData					,	// データ復旧
			CapacityShortageError		,	// 容量不足エラー
			ApiError					,	// Apiエラー
			NextScene					,	// 次のシーンに移る
		}

		// 初期化
		protected class Initialize: StateBase {
			/// <summary>
			/// The clone is only made when SplashUI is null, so entering again does not add a
			/// second splash to the canvas. Close keeps it hidden until Main opens it.
			/// </summary>
			public override void Enter() {
				var splash_fsm = this.Owner as CpSplashSceneFsm;
				
				if (splash_fsm.SplashUI == null) {
					splash_fsm.SplashUI = UnityEngine.Object.Instantiate(splash_fsm.SplashUIBase.gameObject).GetComponent<CpSplash>();
					splash_fsm.Canvas.AddUI(splash_fsm.SplashUI.gameObject);
				}
				splash_fsm.SplashUI.Close();

				// Moves straight on to Main within the same Enter call.
				this.Fsm.SendEvent((int)StateEvent.Main);
			}
		}

		// メイン(起動画面)
		protected class Main : StateBase {
			// 画面制御
			CpSplashSceneFsm	fsm_;

			/// <summary>
			/// The end handler is attached before SetUp wires the skip button, so a skip can never
			/// be missed. Exec runs only from the FadeIn callback, so the logo fade does not begin
			/// until the scene fade-in is done.
			/// </summary>
			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;

				fsm_.SplashUI.OnEndEvent += OnEndEvent;
						
				fsm_.SplashUI.SetUp();

				fsm_.SplashUI.Open();
				fsm_.FadeIn(OnComplete_FadeIn);
			}

			/// <summary>
			/// Also removed here in case the state is left before the splash ends.
			/// </summary>
			public override void Exit() {
				fsm_.SplashUI.OnEndEvent -= OnEndEvent;
			}

			private void OnEndEvent() {
				// Detaching on the first call means a later raise of OnEndEvent, such as a skip
				// press after the fade ended, does not start a second fade-out.
				fsm_.SplashUI.OnEndEvent -= OnEndEvent;

				// 親元のフェードアウト
				fsm_.FadeOut(OnComplete_FadeOut);
			}

			// フェードインの完了
			void OnComplete_FadeIn() {
				// SplashUI can be null if Initialize never created it; Exec is then skipped and
				// this state never leaves on its own.
				if (fsm_.SplashUI == null) return;

				fsm_.SplashUI.Exec();
			}

			// フェードアウトの完了
			void OnComplete_FadeOut() {
				// GameLoginWait へ
				this.Fsm.SendEvent((int)StateEvent.GameLoginWait);
			}
		}

		// ゲームログイン認証完了を待つ
		protected class GameLoginWait : StateBase {
			// 画面制御
			CpSplashSceneFsm	fsm_;
			
			// ゲームログイン
			CpGameLogin			game_login_;

			/// <summary>
			/// Handles three cases. A login that is already complete goes straight to completion.
			/// One already suspended is dispatched at once. Otherwise the loading indicator is
			/// shown and the OnComplete or OnSuspended events drive the next step.
			/// </summary>
			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;
				game_login_ = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				if (game_login_.IsComplete) {
					// スプラッシュを抜ける前にログインが完了している場合
					// (これはありえないと思う)
					DoGameLoginCompleteProcess();
				} else {
					// スプラッシュを抜けた後にログインが完了する場合
					game_login_.OnSuspended -= OnSuspended_GameLogin;
					// Removing before adding keeps one subscription per handler when this state is
					// entered again from an error state.
					game_login_.OnComplete -= OnComplete_GameLogin;
					game_login_.OnSuspended += OnSuspended_GameLogin;
					game_login_.OnComplete += OnComplete_GameLogin;
				
					// Checked after subscribing, so a suspension that happened while an error
					// popup was up is handled here.
					if (game_login_.IsSuspended) {
						// ログイン中断の場合
						DoGameLoginSuspendedProcess(game_login_.SuspendedType);
					} else {
						// ローディングの表示
						fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					}
				}
			}

			/// <summary>
			/// game_login_ can still be null if this state was never entered.
			/// </summary>
			public override void Exit() {
				if (game_login_ != null) {
					game_login_.OnSuspended -= OnSuspended_GameLogin;
					game_login_.OnComplete -= OnComplete_GameLogin;
				}
			}

			// ゲームログインの完了処理
			private void DoGameLoginCompleteProcess() {
				// The login component is removed once it has succeeded, before the scene change.
				UnityEngine.Object.Destroy(game_login_);
				this.Fsm.SendEvent((int)StateEvent.NextScene);
			}

			// ゲームログインの中断処理
			private void DoGameLoginSuspendedProcess(CpGameLogin.CpSuspendedType suspended_type) {
				// The loading indicator is hidden before any popup state takes over the screen.
				fsm_.GetCommonLoading().Hide();

				// Each suspension reason selects one target state. TakeoverData proceeds like a
				// successful login, and any reason not listed falls back to ApiError.
				if (suspended_type == CpGameLogin.CpSuspendedType.RequiringAppUpdate) {
					this.Fsm.SendEvent((int)StateEvent.RequiringAppUpdate);
				} else if (suspended_type == CpGameLogin.CpSuspendedType.Maintenance) {
					this.Fsm.SendEvent((int)StateEvent.Maintenance);
				} else if (suspended_type == CpGameLogin.CpSuspendedType.UserCapacityOver) {
					this.Fsm.SendEvent((int)StateEvent.UserCapacityOver);
				} else if (suspended_type == CpGameLogin.CpSuspendedType.TakeoverData) {
					this.Fsm.SendEvent((int)StateEvent.NextScene);
				} else if (suspended_type == CpGameLogin.CpSuspendedType.SalvageData) {
					this.Fsm.SendEvent((int)StateEvent.SalvageData);
				} else if (suspended_type == CpGameLogin.CpSuspendedType.CapacityShortageError) {
					this.Fsm.SendEvent((int)StateEvent.CapacityShortageError);
				} else {
					this.Fsm.SendEvent((int)StateEvent.ApiError);
				}
			}

			// ゲームログイン: サーバメンテなどで中断した時のイベントハンドラ
			private void OnSuspended_GameLogin(object sender, CpGameLogin.CpSuspendedType suspended_type) {
				DoGameLoginSuspendedProcess(suspended_type);
			}

			// ゲームログイン: 中断再開が成功し、ログイン処理が完了した時のイベントハンドラ
			private void OnComplete_GameLogin(object sender) {
				// 当画面のイベントハンドラを削除
				game_login_.OnSuspended -= OnSuspended_GameLogin;
				// Handlers are removed before DoGameLoginCompleteProcess destroys game_login_.
				game_login_.OnComplete -= OnComplete_GameLogin;

				// ローディングを消す
				fsm_.GetCommonLoading().Hide();
				
				// ゲームログインの完了処理
				DoGameLoginCompleteProcess();
			}
		}

		// メンテナンス中
		protected class Maintenance: StateBase {
			/// <summary>
			/// Popup title and the label used on the popup's cancel button, which opens the details
			/// page.
			/// </summary>
			private readonly string kMaintenanceTitle = "メンテナンス中";
			private readonly string kCancelBtnLabel   = "詳細へ";

			// 画面制御
			CpSplashSceneFsm		fsm_;
			
			// ゲームログイン
			CpGameLogin				game_login_;

			// ゲームメイン
			CpGameMain				game_main_;

			// WebView
			CpWebViewController		webview_controller_;

			// エラーポップアップ
			CpCommonPopS2Btn		maintenance_error_popup_;

			/// <summary>
			/// Stops the chat client if it is still running, caches the web view controller and
			/// shows the popup. The popup text comes from GameInitResponse.response.detail.
			/// </summary>
			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;
				game_login_ = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				game_main_ = fsm_.GetGameMain();

				// チャットクライアントがまだ動いていたら停める
				var chat_client = game_main_.ChatClient;
				if (chat_client != null && !chat_client.IsStoped()) {
					chat_client.Stop();
				}

				// WebView
				webview_controller_ = fsm_.GetWebViewController();

				OpenMaintenancePopup();
			}

			/// <summary>
			/// Destroys the popup, so the next entry into Maintenance builds a new one.
			/// </summary>
			public override void Exit() {
				if (maintenance_error_popup_ != null) {
					maintenance_error_popup_.OnClickOkEvent     -= OnClick_MaintenanceOkEvent;
					maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;

					UnityEngine.Object.Destroy(maintenance_error_popup_.gameObject);
					maintenance_error_popup_ = null;
				}
			}

			/// <summary>
			/// Reuses the popup if it exists; OnClose_WebView calls this again to bring the popup
			/// back after the details page.
			/// </summary>
			private void OpenMaintenancePopup() {
				if (maintenance_error_popup_ == null) {
					maintenance_error_popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS2Btn());
					fsm_.AddForeGroundCanvas(maintenance_error_popup_);
				}

				maintenance_error_popup_.SetUp(kMaintenanceTitle, game_login_.GameInitResponse.response.detail, "ＯＫ", kCancelBtnLabel, false);
				// Every path that hides the popup removes both handlers first, so these additions
				// do not stack across reopenings.
				maintenance_error_popup_.OnClickOkEvent     += OnClick_MaintenanceOkEvent;
				maintenance_error_popup_.OnClickCancelEvent += OnClick_MaintenanceDetailEvent;
				maintenance_error_popup_.Open();
			}

			/// <summary>
			/// Closes without a callback and keeps the instance for OpenMaintenancePopup to reuse.
			/// </summary>
			private void CloseMaintenancePopup() {
				maintenance_error_popup_.OnClickOkEvent -= OnClick_MaintenanceOkEvent;
				maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;
				maintenance_error_popup_.Close();
			}

			/// <summary>
			/// Handlers are removed before the close starts, so further taps do nothing. The state
			/// change waits for the close to finish in OnComplete_Close.
			/// </summary>
			private void OnClick_MaintenanceOkEvent() {
				maintenance_error_popup_.OnClickOkEvent -= OnClick_MaintenanceOkEvent;
				maintenance_error_popup_.OnClickCancelEvent -= OnClick_MaintenanceDetailEvent;
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				maintenance_error_popup_.Close(OnComplete_Close);
			}

			/// <summary>
			/// The cancel button, labelled with kCancelBtnLabel, hides the popup and opens ForumUrl
			/// in the web view. Closing the web view reopens the popup.
			/// </summary>
			private void OnClick_MaintenanceDetailEvent() {
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				CloseMaintenancePopup();

				// WebViewを開く
				{
					webview_controller_.OnBackPage += OnBackPage_WebView;
					webview_controller_.OnClose    += OnClose_WebView;

					webview_controller_.Open(game_main_.GameLoginInfo.ForumUrl);
				}
			}

			// 完了処理
			private void OnComplete_Close() {
				// Resumes the suspended login and returns to GameLoginWait. If maintenance is
				// still reported, its suspension leads back here.
				game_login_.ResumeSuspendedProcess(null);
				this.Fsm.SendEvent((int)StateEvent.GameLoginWait);
			}

			// WebView戻る
			private void OnBackPage_WebView() {
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			}

			// WebView閉じる
			private void OnClose_WebView() {
				// Detached so the next details visit does not register a second pair of handlers.
				webview_controller_.OnBackPage -= OnBackPage_WebView;
				webview_controller_.OnClose    -= OnClose_WebView;

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

				OpenMaintenancePopup();
			}
		}

		// アプリアップデート必須
		protected class RequiringAppUpdate: StateBase {
			// 画面制御
			CpSplashSceneFsm		fsm_;

			// エラーポップアップ
			CpCommonPopS1Btn		popup_;

			/// <summary>
			/// No transition out of this state is registered. OK only opens the store URL and the
			/// popup stays, so the user cannot continue from here.
			/// </summary>
			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;
				
				CpGameLogin game_login = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				if (popup_ == null) {
					popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}

				popup_.SetUp(game_login.GameInitResponse.errorMsg, "ＯＫ");
				// Removing first keeps a single handler if Enter runs again on an existing popup.
				popup_.OnClickOkEvent -= OnClickOkBtn;
				popup_.OnClickOkEvent += OnClickOkBtn;
				popup_.Open();
			}

			public override void Exit() {
				if (popup_ != null) {
					popup_.OnClickOkEvent -= OnClickOkBtn;
					UnityEngine.Object.Destroy(popup_.gameObject);
					popup_ = null;
				}
			}

			private void OnClickOkBtn() {
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				
				UnityEngine.Application.OpenURL(CpDefine.AppStoreUrl);
			}
		}

		// ユーザー容量オーバー
		protected class UserCapacityOver: StateBase {
			// 待ち時間
			private const long kResumeWaitTime      = 3 * 60 * 1000;    // 3分(ミリ秒)
			private const long kNextProcessWaitTime = 2 * 1000;        // 2秒(ミリ秒)

			// 画面制御
			CpSplashSceneFsm		fsm_;
			
			// ゲームログイン
			CpGameLogin				game_login_;

			// 再開処理を待つ時間を計るタイマー
			Stopwatch				resume_wait_timer_;

			// エラーポップアップ
			CpCommonPopS1Btn		popup_;

			/// <summary>
			/// The stopwatch starts on entry and is not restarted when the popup is shown again.
			/// Elapsed time therefore builds up across repeated OK presses until it passes
			/// kResumeWaitTime.
			/// </summary>
			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;
				game_login_ = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				// タイマー開始
				resume_wait_timer_ = Stopwatch.StartNew();

				OpenUserCapacityOverPopup();
			}

			public override void Exit() {
				if (popup_ != null) {
					popup_.OnClickOkEvent -= OnClickOkBtn;
					UnityEngine.Object.Destroy(popup_.gameObject);
					popup_ = null;
				}
			}

			private void OpenUserCapacityOverPopup() {
				if (popup_ == null) {
					popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				popup_.SetUp(game_login_.GameInitResponse.errorMsg, "ＯＫ");
				popup_.OnClickOkEvent -= OnClickOkBtn;
				popup_.OnClickOkEvent += OnClickOkBtn;
				popup_.Open();
			}

			/// <summary>
			/// Detached before closing; OpenUserCapacityOverPopup adds it back if the popup
			/// returns.
			/// </summary>
			private void OnClickOkBtn() {
				popup_.OnClickOkEvent -= OnClickOkBtn;
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close(OnComplete_Close);
			}

			// 完了処理
			private void OnComplete_Close() {
				// ローディングを開く
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// 待ち時間は2秒
				float wait_time = 2.0f;

				// 長時間放置されてて(3分以上)は明示的にログイン認証の再開処理開始
				if (resume_wait_timer_.ElapsedMilliseconds >= kResumeWaitTime) {
					// For example, OK pressed 200 s after entry (200000 ms ≥ 180000 ms): after 2 s
					// the login is resumed and the state goes back to GameLoginWait with the
					// loading indicator still shown.
					fsm_.StartCoroutineCall(Wait(wait_time, () => {
						game_login_.ResumeSuspendedProcess(null);
						this.Fsm.SendEvent((int)StateEvent.GameLoginWait);
					}));
				}
				// 再開処理開始から3分以内の場合
				else {
					// For example, OK pressed 60 s after entry: after 2 s the loading indicator is
					// hidden and the same popup is shown again.
					fsm_.StartCoroutineCall(Wait(wait_time, () => {
						// ローディングを閉じる
						fsm_.GetCommonLoading().Hide();

						// ユーザー容量オーバーのポップアップを再表示
						OpenUserCapacityOverPopup();
					}));
				}
			}

			// 待ち
			private IEnumerator Wait(float seconds, System.Action callback) {
				// The wait is counted in scaled game time because WaitForSeconds is used; a null
				// callback is skipped.
				yield return new WaitForSeconds(seconds);

				if (callback != null) {
					callback();
				}
			}
		}

		// データ救済
		protected class SalvageData: StateBase {
			/// <summary>
			/// A fixed message, unlike the other popups, which take their text from the login
			/// response or CpDefine.
			/// </summary>
			private readonly string kSalvageDataMsg = "データ復旧の準備が完了しました\nOKボタンを押してください";

			// 画面制御
			CpSplashSceneFsm		fsm_;

			// ゲームログイン
			CpGameLogin				game_login_;

			// エラーポップアップ
			CpCommonPopS1Btn		popup_;

			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;
				game_login_ = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				if (popup_ == null) {
					popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}

				popup_.SetUp(kSalvageDataMsg, "ＯＫ");
				popup_.OnClickOkEvent -= OnClickOkBtn;
				popup_.OnClickOkEvent += OnClickOkBtn;
				popup_.Open();
			}

			/// <summary>
			/// Only detaches the handler; the popup is closed in OnClickOkBtn but not destroyed.
			/// </summary>
			public override void Exit() {
				popup_.OnClickOkEvent -= OnClickOkBtn;
			}

			/// <summary>
			/// Closes without waiting for a callback and resumes the login straight away.
			/// </summary>
			private void OnClickOkBtn() {
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close();
				game_login_.ResumeSuspendedProcess(null);
				this.Fsm.SendEvent((int)StateEvent.GameLoginWait);
			}
		}

		// 容量不足エラー
		protected class CapacityShortageError: StateBase {
			// 画面制御
			CpSplashSceneFsm		fsm_;

			// ゲームログイン
			CpGameLogin				game_login_;

			// エラーポップアップ
			CpCommonPopS1Btn		popup_;

			public override void Enter() {
				 fsm_ = this.Owner as CpSplashSceneFsm;
				 game_login_ = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				if (popup_ == null) {
					popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				// The message is a constant rather than text from the login response.
				popup_.SetUp(CpDefine.CapacityShortageErrMsg, "ＯＫ");
				popup_.OnClickOkEvent -= OnClickOkBtn;
				popup_.OnClickOkEvent += OnClickOkBtn;
				popup_.Open();
			}

			/// <summary>
			/// Like SalvageData, leaves the popup object in place.
			/// </summary>
			public override void Exit() {
				popup_.OnClickOkEvent -= OnClickOkBtn;
			}

			private void OnClickOkBtn() {
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close();
				game_login_.ResumeSuspendedProcess(null);
				this.Fsm.SendEvent((int)StateEvent.GameLoginWait);
			}
		}

		// Apiエラー
		protected class ApiError: StateBase {
			// 画面制御
			CpSplashSceneFsm		fsm_;

			// ゲームログイン
			CpGameLogin				game_login_;

			// エラーポップアップ
			CpCommonPopS1Btn		popup_;

			public override void Enter() {
				fsm_ = this.Owner as CpSplashSceneFsm;
				game_login_ = this.Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

				if (popup_ == null) {
					popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}

				// For example, errorCode 12 turns the message into the network error text plus
				// "\n[ Error : 12 ]". A null response or a code of 0 or less leaves the text
				// unchanged.
				string popup_msg = fsm_.GetNetworkErrMsg();
				if (game_login_.GameInitResponse != null && game_login_.GameInitResponse.errorCode > 0) {
					popup_msg += string.Format("\n[ Error : {0} ]", game_login_.GameInitResponse.errorCode);
				}

				popup_.SetUp(popup_msg, "ＯＫ");
				popup_.OnClickOkEvent -= OnClickOkBtn;
				popup_.OnClickOkEvent += OnClickOkBtn;
				popup_.Open();
			}

			public override void Exit() {
				if (popup_ != null) {
					popup_.OnClickOkEvent -= OnClickOkBtn;
					UnityEngine.Object.Destroy(popup_.gameObject);
					popup_ = null;
				}
			}

			/// <summary>
			/// Resuming waits for the close to finish, via OnComplete_Close.
			/// </summary>
			private void OnClickOkBtn() {
				popup_.OnClickOkEvent -= OnClickOkBtn;
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				popup_.Close(OnComplete_Close);
			}

			// 完了処理
			private void OnComplete_Close() {
				game_login_.ResumeSuspendedProcess(null);
				this.Fsm.SendEvent((int)StateEvent.GameLoginWait);
			}
		}

		// 次のシーンへ
		protected class NextScene: StateBase {
			/// <summary>
			/// Releases this scene's canvas before starting the "Title" scene.
			/// </summary>
			public override void Enter() {
				var splash_fsm = this.Owner as CpSplashSceneFsm;
				splash_fsm.ReleaseCanvas();
				splash_fsm.StartScene("Title", null);
			}
		}

		// コンテンツ破棄
		protected class DestroyState: StateBase {
			/// <summary>
			/// Does nothing on entry; it is the target of the Destroy transition that any state can
			/// take.
			/// </summary>
			public override void Enter() {}
		}
		
		// ========================================================================
		// ステートの追加定義
		// ========================================================================
		// ステートの初期化用
		protected override void InitStateTableImpl_() {
			// GameLoginWait is the hub: six error states and NextScene branch from it, and five of
			// those error states lead back to it. RequiringAppUpdate and NextScene have only the
			// Destroy transition out.
			base.AddTransition<Initialize, Main>((int)StateEvent.Main);
			base.AddTransition<Main, GameLoginWait>((int)StateEvent.GameLoginWait);
			base.AddTransition<GameLoginWait, Maintenance>((int)StateEvent.Maintenance);
			base.AddTransition<GameLoginWait, RequiringAppUpdate>((int)StateEvent.RequiringAppUpdate);
			base.AddTransition<GameLoginWait, UserCapacityOver>((int)StateEvent.UserCapacityOver);
			base.AddTransition<GameLoginWait, SalvageData>((int)StateEvent.SalvageData);
			base.AddTransition<GameLoginWait, CapacityShortageError>((int)StateEvent.CapacityShortageError);
			base.AddTransition<GameLoginWait, ApiError>((int)StateEvent.ApiError);
			base.AddTransition<GameLoginWait, NextScene>((int)StateEvent.NextScene);
			
			base.AddTransition<Maintenance, GameLoginWait>((int)StateEvent.GameLoginWait);
			base.AddTransition<UserCapacityOver, GameLoginWait>((int)StateEvent.GameLoginWait);
			base.AddTransition<CapacityShortageError, GameLoginWait>((int)StateEvent.GameLoginWait);
			base.AddTransition<SalvageData, GameLoginWait>((int)StateEvent.GameLoginWait);
			base.AddTransition<ApiError, GameLoginWait>((int)StateEvent.GameLoginWait);

			base.AddAnyTransition<DestroyState>((int)CpSceneBaseFsm.StateEvent.Destroy);

			// 開始位置を設定
			base.SetStartState<Initialize>();
		}


		// =============================================================================
		// アクセサ
		// =============================================================================
		// Splash(Object)
		public CpSplash SplashUIBase {get{ return splash_ui_base_; }}

		// Splash
		public CpSplash	SplashUI { get { return splash_ui; } set { splash_ui = value; } }
	}
}

/*
 * Runs the invite and campaign registration as a state machine. The Initialize state stores the
 * URL scheme catcher, and StartRegister moves it to Idle. Idle builds a CpCampaignInfo from the
 * catcher's query parameters, either at once or when the catcher raises OnUpdate. Execute sends
 * those values in a RegisterInviteRequest. The response handler clears the catcher and returns to
 * Idle, ready for the next launch URL.
 */
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// 友だち招待・アクセス経由登録ステートマシン
	/// </summary>
	public class CpInviteRegisterFsm : CpStateMachineBehaviourBase {

		public enum StateEvent {
			Finished,
			StartIdle,
			Execute
		}

		// UrlSchemeCatcher
		public CpUrlSchemeCatcher UrlSchemeCatcher { get; set; }
		// アクセス経由招待情報
		public CpCampaignInfo CampaignInfo { get; set; }

		/// <summary>
		/// ステートマシン初期化
		/// </summary>
		protected override void InitStateTable() {

			// There is no way back to Initialize, so Initialize's Enter runs at most once per
			// machine.
			state_machine_.AddTransition<Initialize,Idle>((int)StateEvent.StartIdle);
			state_machine_.AddTransition<Idle,Execute>((int)StateEvent.Execute);
			state_machine_.AddTransition<Execute,Idle>((int)StateEvent.Finished);
			state_machine_.SetStartState<Initialize>();
		}

		/// <summary>
		/// 登録開始
		/// </summary>
		public void StartRegister() {
			// Calls made while in any other state are ignored, so repeated calls are harmless.
			if (state_machine_.CurrentState is Initialize) {
				state_machine_.SendEvent((int)StateEvent.StartIdle);
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private class Initialize : StateBase {
			public override void Enter() {
				CpInviteRegisterFsm fsm = Owner as CpInviteRegisterFsm;
				// Idle and Execute both read this reference. The catcher component is looked up on
				// the same GameObject as the machine.
				fsm.UrlSchemeCatcher = fsm.GetComponent<CpUrlSchemeCatcher>();
			}
		}

		/// <summary>
		/// UrlScheme起動なら登録する
		/// </summary>
		private class Idle : StateBase {
			private CpInviteRegisterFsm fsm_;

			public override void Enter() {
				fsm_ = Owner as CpInviteRegisterFsm;

				// 起動経路の判定
				if (fsm_.UrlSchemeCatcher.IsUrlSchemeAction) {
					// A fresh instance is made on each attempt, so values from an earlier import
					// are not carried over.
					fsm_.CampaignInfo = new CpCampaignInfo();
					if (fsm_.CampaignInfo.Import(fsm_.UrlSchemeCatcher.QueryParam)) {
						Fsm.SendEvent((int)StateEvent.Execute);
					} else {
						// The parameters were present but incomplete, so Idle waits for the
						// catcher to report new ones.
						fsm_.UrlSchemeCatcher.OnUpdate += OnUpdate_UrlScheme;
					}
				} else {
					// クエリパラメータが存在しているとは限らないシーケンスの場合はイベントの登録だけしておく
					fsm_.UrlSchemeCatcher.OnUpdate += OnUpdate_UrlScheme;
				}
			}

			public override void Exit() {
				// SceneChangeBackManage が削除されている場合、UrlSchemeCatcherも消えている
				if (fsm_.UrlSchemeCatcher != null) {
					// Unsubscribing on exit stops a later catcher update from re-entering Execute
					// while a request is in flight.
					fsm_.UrlSchemeCatcher.OnUpdate -= OnUpdate_UrlScheme;
				}
			}

			/// <summary>
			/// A failed import here keeps the subscription, so each further update is tried again.
			/// </summary>
			private void OnUpdate_UrlScheme(object sender) {
				fsm_.CampaignInfo = new CpCampaignInfo();
				if (fsm_.CampaignInfo.Import(fsm_.UrlSchemeCatcher.QueryParam)) {
					Fsm.SendEvent((int)StateEvent.Execute);
				}
			}
		}

		/// <summary>
		/// 登録リクエスト
		/// </summary>
		private class Execute : StateBase {

			// レスポンスの状態値
			private enum RESULT_TYPE {
				// 成功
				SUCCESS = 0,
				// 登録できない時期
				NOT_OPEN = 600,
				// 存在しないコード
				INVALID_CODE = 605,
				// 登録済み
				REGISTERED = 606,
				// 送信履歴が無い
				NO_SEND_HISTORY = 607,
			}

			private CpInviteRegisterFsm fsm_;
			private CpWebApiErrorHandler web_api_error_handler_;

			public override void Enter() {
				fsm_ = Owner as CpInviteRegisterFsm;

				// Login authentication errors for this command are ignored until the response
				// arrives, where they are re-enabled.
				web_api_error_handler_ = fsm_.GetGameMain().gameObject.GetComponent<CpWebApiErrorHandler>();

				//ログイン認証エラーは無視する
				web_api_error_handler_.AddIgnoreErrorCommand (RegisterInviteRequest.CommandID,null);

				GenericClient<RegisterInviteRequest, RegisterInviteResponse>.DoRequest(
					delegate (RegisterInviteRequest request) {
						// Each request field has the same name as the matching query-parameter
						// key.
						request.ct = fsm_.CampaignInfo.CampaignType; 
						request.id = fsm_.CampaignInfo.CampaignId;
						request.cc = fsm_.CampaignInfo.CampaignCode;
						request.st = fsm_.CampaignInfo.SnsType;
						request.t = fsm_.CampaignInfo.SendTime;
					},
					OnRegisterInviteResponse, true);
			}

			/// <summary>
			/// リクエストに対する応答を受信
			/// </summary>
			/// <param name="response">Response.</param>
			private void OnRegisterInviteResponse(RegisterInviteResponse response) {

				//ログイン認証エラーの無視を解除
				web_api_error_handler_.RemoveIgnoreErrorCommand (RegisterInviteRequest.CommandID);

				// CMからのアクセス経由で起動したかを判定するクエリパラメータを削除
				fsm_.UrlSchemeCatcher.Clear();

				// Idle's Enter runs again here and re-checks the catcher.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
	}
}

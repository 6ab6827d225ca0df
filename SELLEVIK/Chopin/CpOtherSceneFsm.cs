/*
 * Runs the multi-level menu screen as a state machine. Initialize builds a flat list of
 * CpOtherInfo entries, each linked to its parent by ParentIndex, and Idle shows the entries whose
 * parent is the static Currentindex. Tapping an entry either moves Currentindex down to that
 * entry's Index or sends a StateEvent, which InitStateTableImpl_ maps to a state. Popup states
 * reuse lazily created windows stored on the scene and go back to Idle with Finished; the other
 * states either fade out and start another scene, or push a scene and wait for its callback.
 * Currentindex and BadgeInfo are static, so they outlive this scene object.
 */
using Valvador;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using UniRx;

namespace SELLEVIK.Chopin
{
    public class CpOtherSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
		/// <summary>
		/// Prefab for the list UI; Initialize instantiates it into OtherUI each time the machine
		/// starts.
		/// </summary>
		[SerializeField]
		private CpOther other_prefab_;
		[SerializeField]
		private CpCommonAgreementPopup common_agreement_window_prefab_;
		/// <summary>
		/// Instantiated into CrystalPossessionWindowUI only on the first entry to the
		/// CrystalPossession state, then reused.
		/// </summary>
		[SerializeField]
		private CpOtherCrystalPossession crystal_possession_window_prefab_;
		/// <summary>
		/// Prefab for the code popup shared by ForumUserId and UserIdCheck; whichever runs first
		/// instantiates it into ContactCordPop.
		/// </summary>
		[SerializeField]
		private CpOtherContactCordPop contact_cord_pop_base_;

		/// <summary>
		/// Static, so flags stored here survive scene changes. Initialize reads a missing key as
		/// false, and CheckBadge lights the footer badge if any value is true.
		/// </summary>
		private static Dictionary<Badge, bool> badge_dict_ = new Dictionary<Badge, bool>();

		/// <summary>
		/// Index of the entry whose children are listed; 0 means the top list. Because it is static
		/// it keeps its value when the scene is left and reloaded, so the menu reopens at the last
		/// sublist unless the back key reset it to 0.
		/// </summary>
		public static int Currentindex = 0;

		public static Dictionary<Badge, bool> BadgeInfo
		{
			get { return badge_dict_; }
		}

		/// <summary>
		/// Raised by OnApplicationPause; a state subscribes only while it needs to react to the app
		/// being paused or resumed.
		/// </summary>
		private event System.Action<bool> OnApplicationPauseEvent;

		public CpOther OtherUI { get; set; }
		public CpOtherCrystalPossession CrystalPossessionWindowUI { get; set; }
		public CpCommonAgreementPopup CpCommonAgreementUI { get; set; }
		public CpOtherContactCordPop ContactCordPop { get; set; }
		/// <summary>
		/// Flat menu built by Initialize. GetParentIndex and GetOtherTitle look entries up by Index
		/// and take the first match, so with duplicate Index values the first in list order wins.
		/// </summary>
		public List<CpOtherInfo> OtherList { get; set; }

		/// <summary>List index of the menu pages (Currentindex); 0 is the top list.</summary>
		public enum MenusIndex
		{
			Top = 0,
		}

		/// <summary>
		/// Keys of BadgeInfo; Initialize reads all three to decide the badge on the communication
		/// entries.
		/// </summary>
		public enum Badge
		{
			Friend,
			Follow,
			Follower
		}

		/// <summary>
		/// Kind of a menu entry; Idle.OnClickCellBtn switches on it. NextList means the entry opens
		/// a sublist of entries whose ParentIndex equals its Index, instead of running an action.
		/// </summary>
		public enum OtherType
		{
			Invalid,
			LoginBonus,
			FollowList,
			UserSearch,
			BlackList,
			Option,
			Help,
			CrystalPossession,
			UserIdCheck,
			UserNameChange,
			Agreement,
			Copyright,
			Credit,
			FamiApp,
			Forum,
			ForumUserId,
			ForumPasswordEdit,
			Support,
			Gmpolicy,
			Line,
			DataBackup,
			Omakase,
			RaidHistory,
			GachaHistory,
			AppQuit,
			Scout,
			OpenWebView,
			OpenBrowser,
			NextList
		}

		// Stateから通知されるイベント用enum.
		private enum StateEvent
		{
			// 完了.
			Finished,

			// 起動.
			Initialize,

			// 待機.
			Idle,

			// 利用規約.
			Agreement,

			// 著作権.
			Copyright,

			// クレジット.
			Credit,

			// サポート.
			Support,

			// GMポリシー
			Gmpolicy,

			// クリスタル所持
			CrystalPossession,

			// フォーラム
			Forum,

			// ユーザーIDチェック
			UserIdCheck,

			// ユーザー名変更
			UserNameChange,

			// フォーラムユーザID確認
			ForumUserId,

			// フォーラムパスワード編集
			ForumPasswordEdit,

			// アプリ終了
			AppQuit,

			// オプション
			Option,
			/// <summary>
			/// Sent for OtherType.Omakase entries; leads to the OptionOmakase state, which pushes
			/// the Omakase scene.
			/// </summary>
			OptionOmakase,

			// ヘルプ
			Help,

			// ファミ通アプリ
			FamiApp,

			// LINE
			Line,

			// フォローリスト
			FollowList,

			// ユーザー検索
			UserSearch,

			// ブラックリスト
			BlackList,

			// スカウト
			Scout,

			// ログインボーナス
			LoginBonusList,

			// レイド履歴
			RaidHistory,

			// ガチャ履歴
			GachaHistory,

			DataBackupWebView,
			/// <summary>
			/// Sent for DataBackup entries; the state opens the registration page in the external
			/// browser and waits for the app to resume.
			/// </summary>
			DataBackupOpenURL,
		}

		/// <summary>
		/// Each transition is keyed by the current state plus an event id, so Finished means
		/// different things: from Idle it leads to ExitScene, and from a popup state it leads back
		/// to Idle. Help, FollowList, UserSearch, BlackList, Scout, LoginBonusList and RaidHistory
		/// have no outgoing transition because their states start another scene. Initialize is the
		/// start state and sends Finished at the end of its Enter.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			AddTransition<Initialize, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Agreement>((int)StateEvent.Agreement);
			AddTransition<Agreement, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Credit>((int)StateEvent.Credit);
			AddTransition<Credit, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Gmpolicy>((int)StateEvent.Gmpolicy);
			AddTransition<Gmpolicy, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, GachaHistory>((int)StateEvent.GachaHistory);
			AddTransition<GachaHistory, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Copyright>((int)StateEvent.Copyright);
			AddTransition<Copyright, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, CrystalPossession>((int)StateEvent.CrystalPossession);
			AddTransition<CrystalPossession, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, FamiApp>((int)StateEvent.FamiApp);
			AddTransition<FamiApp, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Line>((int)StateEvent.Line);
			AddTransition<Line, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Support>((int)StateEvent.Support);
			AddTransition<Support, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Forum>((int)StateEvent.Forum);
			AddTransition<Forum, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, ForumPasswordEdit>((int)StateEvent.ForumPasswordEdit);
			AddTransition<ForumPasswordEdit, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, ForumUserId>((int)StateEvent.ForumUserId);
			AddTransition<ForumUserId, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, UserIdCheck>((int)StateEvent.UserIdCheck);
			AddTransition<UserIdCheck, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, UserNameChange>((int)StateEvent.UserNameChange);
			AddTransition<UserNameChange, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Option>((int)StateEvent.Option);
			AddTransition<Option, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, OptionOmakase>((int)StateEvent.OptionOmakase);
			AddTransition<OptionOmakase, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, Help>((int)StateEvent.Help);
			AddTransition<Idle, FollowList>((int)StateEvent.FollowList);
			AddTransition<Idle, UserSearch>((int)StateEvent.UserSearch);
			AddTransition<Idle, BlackList>((int)StateEvent.BlackList);
			AddTransition<Idle, Scout>((int)StateEvent.Scout);
			AddTransition<Idle, LoginBonusList>((int)StateEvent.LoginBonusList);
			AddTransition<Idle, RaidHistory>((int)StateEvent.RaidHistory);
			AddTransition<Idle, DataBackupWebView>((int)StateEvent.DataBackupWebView);
			AddTransition<Idle, DataBackupOpenURL>((int)StateEvent.DataBackupOpenURL);
			AddTransition<DataBackupWebView, Idle>((int)StateEvent.Finished);
			AddTransition<DataBackupOpenURL, Idle>((int)StateEvent.Finished);
			AddTransition<Idle, ExitScene>((int)StateEvent.Finished);
			AddTransition<Idle, Quit>((int)StateEvent.AppQuit);
			AddTransition<Quit, Idle>((int)StateEvent.Finished);
			SetStartState<Initialize>();
		}

		/// <summary>
		/// Unity calls this with true when the app is paused and with false when it resumes; the
		/// call is passed on only if some state has subscribed.
		/// </summary>
		private void OnApplicationPause(bool pauseStatus)
		{
			if (OnApplicationPauseEvent != null)
			{
				OnApplicationPauseEvent(pauseStatus);
			}
		}

		/// <summary>
		/// 親のインデックス取得.
		/// </summary>
		public int GetParentIndex(int current_indx)
		{
			// Expects OtherList to have been built by Initialize. For example, Currentindex 403
			// finds the GM policy entry and returns 400, and 400 returns 0. An Index that is not
			// in the list also returns 0, so the back key then lands on the top list.
			IEnumerable<CpOtherInfo> infos = OtherList.Where(n => n.Index == current_indx).OrderBy(n => n.Index);
			if (infos.Count() > 0)
			{
				return infos.First().ParentIndex;
			}
			return 0;
		}

		/// <summary>
		/// 現在のリストのタイトル取得.
		/// </summary>
		public string GetOtherTitle()
		{
			// Default title, used for the top list (Currentindex 0) and whenever no entry has an
			// Index equal to Currentindex.
			string title = "その他";
			if (Currentindex == 0)
			{
				return title;
			}

			// For a sublist the title is the parent entry's own title; for example, Currentindex
			// 500 gives the communication entry's title.
			IEnumerable<CpOtherInfo> infos = OtherList.Where(n => n.Index == Currentindex).OrderBy(n => n.Index);
			if (infos.Count() > 0)
			{
				title = infos.First().Title;
			}
			return title;
		}

		/// <summary>
		/// 現在表示するリスト取得.
		/// </summary>
		public List<CpOtherInfo> GetCurrentList()
		{
			// Guard so a caller running before Initialize has set OtherList gets an empty list.
			if (OtherList == null)
			{
				return new List<CpOtherInfo>();
			}

			// Children of the current entry, sorted by Index. For example, Currentindex 800 gives
			// 801, 803 and 804, plus 805 and 806 when those were added; Currentindex 0 gives every
			// top-level entry.
			return OtherList.Where(n => n.ParentIndex == Currentindex).OrderBy(n => n.Index).ToList();
		}

		/// <summary>
		/// フッターのバッジ更新.
		/// </summary>
		protected void CheckBadge()
		{
			// Any single true flag turns the footer badge on; an empty dictionary or all-false
			// values turn it off.
			bool is_badge = false;
			foreach (KeyValuePair<Badge, bool> badge in BadgeInfo)
			{
				if (badge.Value)
				{
					is_badge = true;
					break;
				}
			}

			// When GetFooter returns null the badge update is skipped.
			CpFooter footer = GetFooter();
			if (footer != null)
			{
				footer.EnableEtcBadge(is_badge);
			}
		}

		/// <summary>
		/// Refreshes the footer badge while the scene is destroyed, after the base cleanup has run.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();
			CheckBadge();
		}

		/// <summary>
		/// Shows the terms text in the shared CpCommonAgreementUI and returns to Idle when it is
		/// closed by the button or the back key.
		/// </summary>
		protected class Agreement : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				if (fsm_.CpCommonAgreementUI == null)
				{
					fsm_.CpCommonAgreementUI = GameObject.Instantiate(fsm_.common_agreement_window_prefab_);
					fsm_.AddForeGroundCanvas(fsm_.CpCommonAgreementUI);
				}

				// Exit removes this handler, so the shared popup stops notifying this state once
				// it is no longer active.
				fsm_.CpCommonAgreementUI.OnClickCloseEvent += OnClickClose;
				fsm_.CpCommonAgreementUI.SetUp(AgreementTablePeer.GetByDevice().AgreementTitle, AgreementTablePeer.GetBodyByDevite());
				fsm_.CpCommonAgreementUI.Open();

				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				fsm_.SetOnPressBackKeyCallback(null);

				if (fsm_.CpCommonAgreementUI != null)
				{
					fsm_.CpCommonAgreementUI.OnClickCloseEvent -= OnClickClose;
				}
			}

			/// <summary>
			/// 閉じる.
			/// </summary>
			private void OnClickClose()
			{
				// Both the close button and the back key call this method; calls made while the
				// popup reports it is not open do nothing, so no Finished is sent for them.
				if (!fsm_.CpCommonAgreementUI.IsOpened)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CpCommonAgreementUI.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// The canvas is released and BlackList started only after the fade-out finishes; no
		/// transition leads back from this state.
		/// </summary>
		protected class BlackList : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() => {
					scene.ReleaseCanvas();
					scene.StartScene("BlackList");
				});
			}
		}

		protected class Copyright : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				if (fsm_.CpCommonAgreementUI == null)
				{
					fsm_.CpCommonAgreementUI = GameObject.Instantiate(fsm_.common_agreement_window_prefab_);
					fsm_.AddForeGroundCanvas(fsm_.CpCommonAgreementUI);
				}

				fsm_.CpCommonAgreementUI.OnClickCloseEvent += OnClickClose;
				fsm_.CpCommonAgreementUI.SetUp(CopyrightTablePeer.GetByDevice().CopyrightTitle, CopyrightTablePeer.GetBodyByDevite());
				fsm_.CpCommonAgreementUI.Open();

				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				fsm_.SetOnPressBackKeyCallback(null);

				if (fsm_.CpCommonAgreementUI != null)
				{
					fsm_.CpCommonAgreementUI.OnClickCloseEvent -= OnClickClose;
				}
			}

			/// <summary>
			/// 閉じる.
			/// </summary>
			private void OnClickClose()
			{
				if (!fsm_.CpCommonAgreementUI.IsOpened)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CpCommonAgreementUI.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Same flow as Agreement, using the credit table's text.
		/// </summary>
		protected class Credit : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				if (fsm_.CpCommonAgreementUI == null)
				{
					fsm_.CpCommonAgreementUI = GameObject.Instantiate(fsm_.common_agreement_window_prefab_);
					fsm_.AddForeGroundCanvas(fsm_.CpCommonAgreementUI);
				}

				fsm_.CpCommonAgreementUI.OnClickCloseEvent += OnClickClose;
				fsm_.CpCommonAgreementUI.SetUp(CreditTablePeer.GetByDevice().CreditTitle, CreditTablePeer.GetBodyByDevite());
				// This is the only state that calls SetCenter on the shared popup.
				fsm_.CpCommonAgreementUI.SetCenter(true);
				fsm_.CpCommonAgreementUI.Open();

				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				fsm_.SetOnPressBackKeyCallback(null);

				if (fsm_.CpCommonAgreementUI != null)
				{
					fsm_.CpCommonAgreementUI.OnClickCloseEvent -= OnClickClose;
				}
			}

			/// <summary>
			/// 閉じる.
			/// </summary>
			private void OnClickClose()
			{
				if (!fsm_.CpCommonAgreementUI.IsOpened)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CpCommonAgreementUI.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Fetches crystal counts from the server and shows them in a reused window; returns to
		/// Idle when the window is closed, or after a network error popup.
		/// </summary>
		protected class CrystalPossession : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				// インジケータ出す.
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				// APIリクエスト開始.
				GenericClient<CrystalInfoRequest, CrystalInfoResponse>.DoRequest(
					(CrystalInfoRequest request) => {
				  },
				  (CrystalInfoResponse result) => {
				    // Also runs for a null response, which OnResnponceApi treats as a network
				    // failure.
				    OnResnponceApi(result);
				  }, true
				);

				// The request has already started before this point; the window is created here
				// only the first time this state is entered.
				if (fsm_.CrystalPossessionWindowUI == null)
				{
					fsm_.CrystalPossessionWindowUI = GameObject.Instantiate(fsm_.crystal_possession_window_prefab_);
					fsm_.AddForeGroundCanvas(fsm_.CrystalPossessionWindowUI);
				}

				// Reset before the response arrives; the window is opened only in OnResnponceApi.
				fsm_.CrystalPossessionWindowUI.Closed();
				// Removing the handler before adding it leaves exactly one copy, even if the
				// shared window still holds one from an earlier entry.
				fsm_.CrystalPossessionWindowUI.OnClickCloseEvent -= OnClickClose;
				fsm_.CrystalPossessionWindowUI.OnClickCloseEvent += OnClickClose;
			}

			public override void Exit()
			{
				fsm_.SetOnPressBackKeyCallback(null);

				if (fsm_.CrystalPossessionWindowUI != null)
				{
					fsm_.CrystalPossessionWindowUI.OnClickCloseEvent -= OnClickClose;
				}
			}

			/// <summary>
			/// APIレスポンス.
			/// </summary>
			/// <param name="result">Result.</param>
			private void OnResnponceApi(CrystalInfoResponse result)
			{
				// The loading indicator is hidden on every response, whether it succeeded or
				// failed.
				fsm_.GetCommonLoading().Hide();

				if (result == null)
				{
					// On failure the window is never opened; its OK button sends Finished, which
					// leads back to Idle.
					fsm_.ShowCommonPopS1Btn(fsm_.GetNetworkErrMsg(), () => { fsm_.SendEvent((int)StateEvent.Finished); }, "ＯＫ");
					return;
				}

				// Back key を有効化.
				fsm_.SetOnPressBackKeyCallback(OnClickClose);

				// Fills the window with the total, free and paid counts from the response.
				fsm_.CrystalPossessionWindowUI.SetUp(
					result.info.total,
					result.info.free,
					result.info.pay
				);
				fsm_.CrystalPossessionWindowUI.Open();
			}

			/// <summary>
			/// 閉じる.
			/// </summary>
			private void OnClickClose()
			{
				// The back key is bound only after a successful response, and this check ignores
				// presses while the window is not open.
				if (!fsm_.CrystalPossessionWindowUI.IsOpened)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CrystalPossessionWindowUI.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Opens the data backup registration page in the external browser and stays in this state
		/// until the app comes back to the foreground.
		/// </summary>
		protected class DataBackupOpenURL : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				CpGameMain game_manager = fsm_.GetGameMain();
				// Builds the query from the login info's base URL, the user UUID and the platform
				// enum as an integer. For example, base B, UUID U and platform value 2 give
				// "B?UUID=U&type=2".
				string url = string.Format("{0}?UUID={1}&type={2}", game_manager.GameLoginInfo.DaltalorBridgeRegisterUrl, game_manager.UserInfo.UserUuid, (int)CpChopinGameUtility.GetPlatForm());

				// Subscribed before OpenURL, so the pause and resume caused by switching to the
				// browser are both caught.
				fsm_.OnApplicationPauseEvent += OnApplicationPause;

				// URLを外部ブラウザにて開く.
				Application.OpenURL(url);
			}

			public override void Exit()
			{
				fsm_.OnApplicationPauseEvent -= OnApplicationPause;
			}

			/// <summary>
			/// OnApplicationPause.
			/// </summary>
			private void OnApplicationPause(bool state)
			{
				// NOTE: 復帰時のみ動かす
				if (!state)
				{
					// Only the resume call (false) leads back to Idle; the pause call on leaving
					// is ignored, and Exit unsubscribes so later pauses have no effect.
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}
		}

		/// <summary>
		/// Builds the same URL as DataBackupOpenURL but shows it in the in-app web view controller,
		/// and returns to Idle when that view is closed.
		/// </summary>
		protected class DataBackupWebView : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				CpGameMain game_manager = fsm_.GetGameMain();
				string url = string.Format("{0}?UUID={1}&type={2}", game_manager.GameLoginInfo.DaltalorBridgeRegisterUrl, game_manager.UserInfo.UserUuid, (int)CpChopinGameUtility.GetPlatForm());

				// Both handlers are removed again in Exit, so the controller stops calling into
				// this state after it is left.
				fsm_.GetWebViewController().OnBackPage += OnBackPage_WebView;
				fsm_.GetWebViewController().OnClose += OnClose_WebView;
				fsm_.GetWebViewController().Open(url);
			}

			public override void Exit()
			{
				fsm_.GetWebViewController().OnBackPage -= OnBackPage_WebView;
				fsm_.GetWebViewController().OnClose -= OnClose_WebView;
			}

			/// <summary>
			/// 前ページへ 戻るボタンリスナー.
			/// </summary>
			private void OnBackPage_WebView()
			{
				// Back navigation inside the page only plays a sound; the state is not left.
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			}

			/// <summary>
			/// WebView 閉じるボタンリスナー.
			/// </summary>
			private void OnClose_WebView()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Reached from Idle through Finished when the back key is pressed on the top list; closes
		/// the title panel, fades out, releases the canvas and then starts Home.
		/// </summary>
		protected class ExitScene : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm fsm = Owner as CpOtherSceneFsm;
				fsm.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm.SceneTitleBinderScript.Close();
				fsm.FadeOut(() => {
					fsm.ReleaseCanvas();
					fsm.StartScene("Home");
				});
			}
		}

		/// <summary>
		/// Asks the server for a link of one CpSupportUrlClient.KIND, opens it in the external
		/// browser, and returns to Idle whatever the response.
		/// </summary>
		protected class FamiApp : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				CpSupportUrlClient support_url_client = new CpSupportUrlClient();
				support_url_client.DoRequest(OnResponse, CpSupportUrlClient.KIND.FAMITSU);
			}

			/// <summary>
			/// API通信レスポンス.
			/// </summary>
			private void OnResponse(SupportUrlResponse result)
			{
				fsm_.GetCommonLoading().Hide();

				// A null response skips the browser without any error popup, unlike
				// CrystalPossession and ForumUserId.
				if (result != null)
				{
					// URLを外部ブラウザにて開く.
					Application.OpenURL(result.url);
				}

				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Leaves for the Follow scene after the fade-out; no transition leads back from this
		/// state.
		/// </summary>
		protected class FollowList : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() => {
					scene.ReleaseCanvas();
					scene.StartScene("Follow");
				});
			}
		}

		/// <summary>
		/// Requests the forum user response, opens its url in the external browser, and then
		/// returns to Idle.
		/// </summary>
		protected class Forum : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				// インジケータ出す.
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// APIリクエスト開始.
				CpGetForumUserIdClient forumUserIdClient = new CpGetForumUserIdClient();
				forumUserIdClient.DoRequest(OnResponse);
			}

			public override void Exit()
			{
				fsm_.GetWebViewController().OnBackPage -= OnBackPageWebView;
				fsm_.GetWebViewController().OnClose -= OnCloseWebView;
			}

			/// <summary>
			/// レスポンス.
			/// </summary>
			/// <param name="result">Result.</param>
			private void OnResponse(GetForumUserIdResponse result)
			{
				fsm_.GetCommonLoading().Hide();

				// Both branches finish; a null response simply returns to Idle with no message.
				if (result == null)
				{
					Finish();
				}
				else
				{
					// URLを外部ブラウザにて開く.
					Application.OpenURL(result.url);
					Finish();
				}
			}
					
			/// <summary>
			/// 前ページへ 戻るボタンリスナー.
			/// </summary>
			private void OnBackPageWebView()
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			}

			/// <summary>
			/// WebView 閉じるボタンリスナー.
			/// </summary>
			private void OnCloseWebView()
			{
				// 閉じる音.
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				Finish();
			}

			private void Finish()
			{
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Pushes the ForumPasswordEdit scene with a callback that returns this machine to Idle
		/// when that scene reports it has closed.
		/// </summary>
		protected class ForumPasswordEdit : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;
				CpForumPasswordEditSceneFsm.CpForumPasswordEditParam param = new CpForumPasswordEditSceneFsm.CpForumPasswordEditParam();
				param.callback = OnCloseFPEdit;
				fsm_.PushScene("ForumPasswordEdit", param);
			}

			/// <summary>
			/// フォーラムパスワード編集終了リスナー.
			/// </summary>
			private void OnCloseFPEdit()
			{
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Fetches the inquiry code, shows it in the shared code popup with a copy button, and
		/// returns to Idle when the popup is closed.
		/// </summary>
		protected class ForumUserId : StateBase
		{
			private CpOtherSceneFsm fsm_;
			private CpCommonPopS1Btn res_pop_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				// インジケータ出す.
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

				// APIリクエスト開始.
				CpGetForumUserIdClient forumUserIdClient = new CpGetForumUserIdClient();
				forumUserIdClient.DoRequest(OnResnponceApi);

				// Created only once and reused by UserIdCheck; handlers are removed before being
				// added so that each is registered only once.
				if (fsm_.ContactCordPop == null)
				{
					fsm_.ContactCordPop = GameObject.Instantiate(fsm_.contact_cord_pop_base_);
					fsm_.AddForeGroundCanvas(fsm_.ContactCordPop);
				}

				// Reset now; the popup is filled and opened only when the response arrives.
				fsm_.ContactCordPop.Closed();
				fsm_.ContactCordPop.OnClickCloseEvent -= OnClickClose;
				fsm_.ContactCordPop.OnClickCloseEvent += OnClickClose;
				fsm_.ContactCordPop.OnClickCopyEvent -= OnClickCopy;
				fsm_.ContactCordPop.OnClickCopyEvent += OnClickCopy;

				// Back key を有効化.
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				fsm_.ContactCordPop.OnClickCloseEvent -= OnClickClose;
				fsm_.ContactCordPop.OnClickCopyEvent -= OnClickCopy;
				fsm_.SetOnPressBackKeyCallback(null);
			}

			/// <summary>
			/// コピー.
			/// クリックリスナー.
			/// </summary>
			private void OnClickCopy()
			{
				// 戻るキー無効化.
				fsm_.SetOnPressBackKeyCallback(null);

				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// Back key を有効化.
				fsm_.SetOnPressBackKeyCallback(OnClickCloseCopyResult);

				// The confirmation popup is created on the first copy and reused afterwards;
				// OnClickCloseCopyResult removes the OK handler each time, so adding it again here
				// keeps a single copy.
				if(res_pop_ == null)
				{
					res_pop_ = fsm_.GetNewCommonPopS1Btn("クリップボードにコピーしました。", "ＯＫ");
				}

				res_pop_.OnClickOkEvent += OnClickCloseCopyResult;

				// Copies the code currently shown in the popup, which is the inquiryCode from the
				// response.
				NpClipBoard.Save(fsm_.ContactCordPop.Code);
				res_pop_.Open();
			}

			private void OnClickCloseCopyResult()
			{
				res_pop_.OnClickOkEvent -= OnClickCloseCopyResult;

				// 戻るキー無効化.
				fsm_.SetOnPressBackKeyCallback(null);

				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// The back key goes back to OnClickClose only after the confirmation popup has
				// finished closing, so a press during that close does nothing.
				res_pop_.Close(() => { fsm_.SetOnPressBackKeyCallback(OnClickClose); });
			}


			/// <summary>
			/// 閉じる.
			/// クリックリスナー.
			/// </summary>
			private void OnClickClose()
			{
				// The back key is bound in Enter before the response arrives; this check makes a
				// press before the popup opens do nothing.
				if (!fsm_.ContactCordPop.IsOpened)
				{
					return;
				}

				// 戻るキー無効化.
				fsm_.SetOnPressBackKeyCallback(null);

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.ContactCordPop.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// APIレスポンス.
			/// コード付きポップの生成、Open.
			/// </summary>
			/// <param name="result">Result.</param>
			private void OnResnponceApi(GetForumUserIdResponse result)
			{
				fsm_.GetCommonLoading().Hide();

				if (result == null)
				{
					// On failure the code popup stays closed, and OK returns to Idle.
					fsm_.ShowCommonPopS1Btn(fsm_.GetNetworkErrMsg(), () => { fsm_.SendEvent((int)StateEvent.Finished); }, "ＯＫ");
					return;
				}

				// プロパティからポップテキストをセットし、Open.
				string popText = "お問い合わせやフォーラムのご利用時に\n以下のコードが必要になります";
				fsm_.ContactCordPop.SetUp(result.inquiryCode, "お問い合わせコード", popText);
				fsm_.ContactCordPop.Open();
			}
		}

		/// <summary>
		/// Pushes the GachaHistory scene; its callback sends Finished, which leads back to Idle.
		/// </summary>
		protected class GachaHistory : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.PushScene("GachaHistory", new CpGachaHistorySceneFsm.CpGachaHistoryParam
				{
					callback = () =>
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				});
			}
		}

		/// <summary>
		/// Same flow as Agreement, using the GM policy table's text.
		/// </summary>
		protected class Gmpolicy : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				if (fsm_.CpCommonAgreementUI == null)
				{
					fsm_.CpCommonAgreementUI = GameObject.Instantiate(fsm_.common_agreement_window_prefab_);
					fsm_.AddForeGroundCanvas(fsm_.CpCommonAgreementUI);
				}

				fsm_.CpCommonAgreementUI.OnClickCloseEvent += OnClickClose;
				fsm_.CpCommonAgreementUI.SetUp(GmpolicyTablePeer.GetByDevice().GmpolicyTitle, GmpolicyTablePeer.GetBodyByDevite());
				fsm_.CpCommonAgreementUI.Open();

				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				fsm_.SetOnPressBackKeyCallback(null);

				if (fsm_.CpCommonAgreementUI != null)
				{
					fsm_.CpCommonAgreementUI.OnClickCloseEvent -= OnClickClose;
				}
			}

			/// <summary>
			/// 閉じる.
			/// </summary>
			private void OnClickClose()
			{
				if (!fsm_.CpCommonAgreementUI.IsOpened)
				{
					return;
				}

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.CpCommonAgreementUI.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Leaves for the Help scene after the fade-out; no transition leads back from this state.
		/// </summary>
		protected class Help : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() => {
					scene.ReleaseCanvas();
					scene.StartScene("Help");
				});
			}
		}

		/// <summary>
		/// The resting state of the menu. It shows the sublist for Currentindex, listens for taps
		/// and the back key, and sends the events that lead to every other state.
		/// </summary>
		protected class Idle : StateBase
		{
			private CpOtherSceneFsm scene_;
			private System.IDisposable disposable_OnSelectedOtherEvent_;

			public override void Enter()
			{
				scene_ = Owner as CpOtherSceneFsm;

				// Runs on every entry, including returns from popup states, and resets the title
				// to match Currentindex.
				scene_.InstantiateTitlePanel();
				scene_.SceneTitleBinderScript.ChangeSceneTitle(scene_.GetOtherTitle());
				// 画面に表示するリスト取得.
				List<CpOtherInfo> list = scene_.GetCurrentList();

				if (!scene_.SceneTitleBinderScript.IsOpened)
				{
					scene_.SceneTitleBinderScript.Open();
				}

				// Stored so Exit can dispose it; each Enter subscribes again, so taps reach only
				// the active Idle.
				disposable_OnSelectedOtherEvent_ = scene_.OtherUI.OnSelectedOtherEvent.Subscribe((CpOtherInfo other_info) => { OnClickCellBtn(other_info); });
				scene_.OtherUI.SetUp(list);
				scene_.OtherUI.Open();

				// The back key is bound only after the fade-in completes, so presses during the
				// fade are ignored.
				scene_.FadeIn(() => { scene_.SetOnPressBackKeyCallback(OnClickBackKey); });
				// Updates the footer badge from BadgeInfo every time the list is shown.
				scene_.CheckBadge();
			}

			public override void Exit()
			{
				scene_.SetOnPressBackKeyCallback(null);

				// Stops tap handling while another state is running.
				disposable_OnSelectedOtherEvent_.Dispose();
			}

			/// <summary>
			/// 次のリストへ遷移.
			/// </summary>
			/// <param name="next_index"></param>
			private void NextList(int next_index)
			{
				// 次のリストへカレントインデックスを切り替え.
				CpOtherSceneFsm.Currentindex = next_index;

				// フェードアウト後、リストを再度読み込み.
				scene_.FadeOut(() => {
					// Runs after Currentindex has been set to the tapped entry's Index. For
					// example, tapping 700 rebuilds the list from 701 and 702 and uses the 700
					// entry's title.
					scene_.ChangeTitlePanel(scene_.GetOtherTitle());
					List<CpOtherInfo> list = scene_.GetCurrentList();
					scene_.OtherUI.SetUp(list);

					FadeIn();
				});
			}

			/// <summary>
			/// 戻るボタンクリックリスナー.
			/// </summary>
			private void OnClickBackKey()
			{
				// 戻るボタンを無効にする
				scene_.SetOnPressBackKeyCallback(null);

				// On the top list, or at any index of zero or less, the index is set to 0 and
				// Finished leads to ExitScene.
				if (CpOtherSceneFsm.Currentindex <= 0)
				{
					// 親がないので前の画面に戻る.
					CpOtherSceneFsm.Currentindex = 0;
					Fsm.SendEvent((int)StateEvent.Finished);
				}
				else
				{
					// 戻るSE.
					scene_.PlaySE(CpSoundEnum.kCancelSoundId);

					// 親のリストへカレントインデックスを切り替え.
					// フェードアウト後、リストを再度読み込み.
					CpOtherSceneFsm.Currentindex = scene_.GetParentIndex(CpOtherSceneFsm.Currentindex);
					// For example, from 800 GetParentIndex gives 0, so the top list is rebuilt
					// after the fade-out and the back key is bound again before fading in.
					scene_.FadeOut(() => {
						scene_.ChangeTitlePanel(scene_.GetOtherTitle());
						List<CpOtherInfo> list = scene_.GetCurrentList();
						scene_.OtherUI.SetUp(list);

						// 戻るボタンを有効にする
						scene_.SetOnPressBackKeyCallback(OnClickBackKey);

						FadeIn();
					});
				}
			}

			/// <summary>
			/// フェードイン.
			/// </summary>
			private void FadeIn()
			{
				// Starts the fade-in through Wait with a zero delay instead of calling FadeIn
				// directly inside the fade-out callback.
				scene_.Wait(0f, () => {

					scene_.FadeIn();
				});
			}

			/// <summary>
			/// The OK sound plays on every tap, including kinds that have no case below and so do
			/// nothing more.
			/// </summary>
			private void OnClickCellBtn(CpOtherInfo other_info)
			{
				// OK SE.
				scene_.PlaySE(CpSoundEnum.kOkSoundId);

				switch (other_info.OtherType)
				{
					// Stays in Idle and changes Currentindex instead of sending an event.
					case OtherType.NextList:
						// 次画面へ遷移.
						NextList(other_info.Index);
						break;
					// 利用規約.
					case OtherType.Agreement:
						Fsm.SendEvent((int)StateEvent.Agreement);
						break;
					// 著作権.
					case OtherType.Copyright:
						Fsm.SendEvent((int)StateEvent.Copyright);
						break;
					// クレジット.
					case OtherType.Credit:
						Fsm.SendEvent((int)StateEvent.Credit);
						break;
					// データバックアップ.
					case OtherType.DataBackup:
						// DataBackup entries go to the external-browser variant.
						Fsm.SendEvent((int)StateEvent.DataBackupOpenURL);
						break;
					// ヘルプ.
					case OtherType.Help:
						Fsm.SendEvent((int)StateEvent.Help);
						break;
					// サポート.
					case OtherType.Support:
						Fsm.SendEvent((int)StateEvent.Support);
						break;
					// GMポリシー.
					case OtherType.Gmpolicy:
						Fsm.SendEvent((int)StateEvent.Gmpolicy);
						break;
					// クリスタル所持.
					case OtherType.CrystalPossession:
						Fsm.SendEvent((int)StateEvent.CrystalPossession);
						break;
					// フォーラム.
					case OtherType.Forum:
						Fsm.SendEvent((int)StateEvent.Forum);
						break;
					// フォーラムユーザID確認.
					case OtherType.ForumUserId:
						Fsm.SendEvent((int)StateEvent.ForumUserId);
						break;
					// フォーラムパスワード編集.
					case OtherType.ForumPasswordEdit:
						Fsm.SendEvent((int)StateEvent.ForumPasswordEdit);
						break;
					// ユーザーIDチェック.
					case OtherType.UserIdCheck:
						Fsm.SendEvent((int)StateEvent.UserIdCheck);
						break;
					// ユーザー名変更.
					case OtherType.UserNameChange:
						Fsm.SendEvent((int)StateEvent.UserNameChange);
						break;
					// フォロー関連.
					case OtherType.FollowList:
						Fsm.SendEvent((int)StateEvent.FollowList);
						break;
					case OtherType.UserSearch:
						Fsm.SendEvent((int)StateEvent.UserSearch);
						break;
					case OtherType.BlackList:
						Fsm.SendEvent((int)StateEvent.BlackList);
						break;
					case OtherType.Scout:
						Fsm.SendEvent((int)StateEvent.Scout);
						break;
					// オプション.
					case OtherType.Option:
						Fsm.SendEvent((int)StateEvent.Option);
						break;
					// ファミ通アプリ.
					case OtherType.FamiApp:
						Fsm.SendEvent((int)StateEvent.FamiApp);
						break;
					// LINE.
					case OtherType.Line:
						Fsm.SendEvent((int)StateEvent.Line);
						break;
					case OtherType.LoginBonus:
						Fsm.SendEvent((int)StateEvent.LoginBonusList);
						break;
					case OtherType.Omakase:
						Fsm.SendEvent((int)StateEvent.OptionOmakase);
						break;
					case OtherType.RaidHistory:
						Fsm.SendEvent((int)StateEvent.RaidHistory);
						break;
					case OtherType.GachaHistory:
						Fsm.SendEvent((int)StateEvent.GachaHistory);
						break;
         case OtherType.AppQuit:
						Fsm.SendEvent((int)StateEvent.AppQuit);
						break;
         case OtherType.OpenWebView:
						// Handled in place with the entry's Value, which for banner entries is the
						// banner's SceneName; Idle is not left.
						scene_.OpenWebView(other_info.Value);
						break;
					case OtherType.OpenBrowser:
						// Value holds the address to open; the privacy policy entry carries
						// kPrivacyPolicyURL here.
						Application.OpenURL(other_info.Value);
						break;
				}
			}
		}

		/// <summary>
		/// Builds the whole menu on each scene start, instantiates the list UI, and then moves to
		/// Idle.
		/// </summary>
		protected class Initialize : StateBase
		{
			// アイコンのAssetBundleパス.
			private readonly string kIconAssetBundlePathFormat = "AssetBundleS://2016-ver180_otherlist/Package/2016-ver180/Sprite/Icon/OtherList/{0}";
			private readonly string kPrivacyPolicyURL = "http://www.publisher.example/privacy/index2.html";

			/// <summary>
			/// スタートアップ.
			/// </summary>
			public override void Enter()
			{
				CpOtherSceneFsm fsm = Owner as CpOtherSceneFsm;

				fsm.OtherUI = GameObject.Instantiate(fsm.other_prefab_);
				fsm.Canvas.AddUI(fsm.OtherUI.gameObject);

				// タイトルパネル表示.
				fsm.InstantiateTitlePanel();

				// Numbering scheme: top-level entries have ParentIndex 0 and are listed in Index
				// order. A child takes its parent's Index as its ParentIndex, so entries 401 to
				// 403 sit under 400.
				List<CpOtherInfo> list = new List<CpOtherInfo>();

				//キャンペーンボタン
				list.Add(new CpOtherInfo(100, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_CAMPAIGN), string.Format(kIconAssetBundlePathFormat, "other_4.png"), OtherType.NextList, 0, string.Empty, false));

				//ログインボーナス
				//なにも表示させない
				list.Add(new CpOtherInfo(101, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_LOGIN_BONUS), string.Empty, OtherType.LoginBonus, 100, string.Empty, false));

				// WebViewバナー.
				int index = 105;
				// Each banner whose action is WEB_VIEW becomes a top-level OpenWebView entry,
				// numbered 105, 106 and so on in table order, with its SceneName as the Value.
				foreach (BannerTable.BannerData banner_data in BannerTablePeer.GetTable().AllData)
				{
					if (banner_data.ActionType == EnumDefine.BANNER_ACTION_TYPE.WEB_VIEW)
					{
						list.Add(new CpOtherInfo(index, banner_data.Name, string.Format(kIconAssetBundlePathFormat, "other_4.png"), OtherType.OpenWebView, 0, banner_data.SceneName, false));
						index++;
					}
				}

				// フォーラム.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FORUM))
				{
					// Added only when the FORUM restriction is active; the same key also gates the
					// password edit entry 806.
					list.Add(new CpOtherInfo(200, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_FORUM), string.Format(kIconAssetBundlePathFormat, "other_11.png"), OtherType.Forum, 0, string.Empty, false));
				}

				// ファミ通.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FAMITSU_SITE))
				{
					list.Add(new CpOtherInfo(300, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_FAMITSU_SITE), string.Format(kIconAssetBundlePathFormat, "other_15.png"), OtherType.FamiApp, 0, string.Empty, false));
				}

				// サポート.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.SUPPORT))
				{
					// Support sublist 400; its GM policy child is added only when both SUPPORT and
					// GM_POLICY are active.
					list.Add(new CpOtherInfo(400, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_SUPPORT), string.Format(kIconAssetBundlePathFormat, "other_10.png"), OtherType.NextList, 0, string.Empty, false));
					list.Add(new CpOtherInfo(401, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_FORUM_USERID), string.Empty, OtherType.ForumUserId, 400, string.Empty, false));
					list.Add(new CpOtherInfo(402, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_CONTACT), string.Empty, OtherType.Support, 400, string.Empty, false));

					// GMポリシー.
					if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.GM_POLICY))
					{
						list.Add(new CpOtherInfo(403, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_GM_POLICY), string.Empty, OtherType.Gmpolicy, 400, string.Empty, false));
					}
				}

				// LINE 公式アカウント.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.LINE_ACCOUNT))
				{
					list.Add(new CpOtherInfo(450, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_LINE), string.Format(kIconAssetBundlePathFormat, "other_16.png"), OtherType.Line, 0, string.Empty, false));
				}

				// コミュニケーション.
				//バッジチェック用フラグ
				bool is_friend_badge = false;
				bool is_follow_badge = false;
				bool is_follower_badge = false;

				// A flag missing from BadgeInfo counts as false.
				if (CpOtherSceneFsm.BadgeInfo.ContainsKey(Badge.Friend))
				{
					is_friend_badge = CpOtherSceneFsm.BadgeInfo[Badge.Friend];
				}
				if (CpOtherSceneFsm.BadgeInfo.ContainsKey(Badge.Follow))
				{
					is_follow_badge = CpOtherSceneFsm.BadgeInfo[Badge.Follow];
				}
				if (CpOtherSceneFsm.BadgeInfo.ContainsKey(Badge.Follower))
				{
					is_follower_badge = CpOtherSceneFsm.BadgeInfo[Badge.Follower];
				}

				//3つのいずれかがtrueだったらtrueに設定する。
				var is_badge = is_friend_badge || is_follow_badge || is_follower_badge;

				// The combined flag marks both the communication entry and its follow list child;
				// the search and block entries never show a badge.
				list.Add(new CpOtherInfo(500, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_COMMUNICATION), string.Format(kIconAssetBundlePathFormat, "other_2.png"), OtherType.NextList, 0, string.Empty, is_badge));
				// フォロー管理.
				list.Add(new CpOtherInfo(501, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_FOLLOW_LIST), string.Empty, OtherType.FollowList, 500, string.Empty, is_badge));
				// ユーザー検索.
				list.Add(new CpOtherInfo(502, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_USER_SEARCH), string.Empty, OtherType.UserSearch, 500, string.Empty, false));
				// ブロック管理.
				list.Add(new CpOtherInfo(503, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_BLACK_LIST), string.Empty, OtherType.BlackList, 500, string.Empty, false));
				// スカウト.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FRIEND_SCOUT))
				{
					list.Add(new CpOtherInfo(504, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_SCOUT), string.Empty, OtherType.Scout, 500, string.Empty, false));
				}

				//ヘルプ.
				list.Add(new CpOtherInfo(600, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_HELP), string.Format(kIconAssetBundlePathFormat, "other_6.png"), OtherType.Help, 0, string.Empty, false));

				// オプション.
				list.Add(new CpOtherInfo(700, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_OPTION_AND_SETTING), string.Format(kIconAssetBundlePathFormat, "other_8.png"), OtherType.NextList, 0, string.Empty, false));
				// オプション.
				list.Add(new CpOtherInfo(701, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_OPTION), string.Empty, OtherType.Option, 700, string.Empty, false));
				// おまかせオプション.
				list.Add(new CpOtherInfo(702, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_OMAKASE), string.Empty, OtherType.Omakase, 700, string.Empty, false));

				//ユーザー情報
				list.Add(new CpOtherInfo(800, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_USER_INFO), string.Format(kIconAssetBundlePathFormat, "other_12.png"), OtherType.NextList, 0, string.Empty, false));
				// ユーザーID確認.
				list.Add(new CpOtherInfo(801, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_USERID_CHECK), string.Empty, OtherType.UserIdCheck, 800, string.Empty, false));
				// クリスタル所持.
				list.Add(new CpOtherInfo(803, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_GEM_POSSESSION), string.Empty, OtherType.CrystalPossession, 800, string.Empty, false));
				
				// ガチャ履歴.
				list.Add(new CpOtherInfo(804, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_GACHA_HISTORY), string.Empty, OtherType.GachaHistory, 800, string.Empty, false));

				// データバックアップ.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.DATA_BACKUP))
				{
					// Gated by DATA_BACKUP; tapping this entry starts the external-browser backup
					// flow.
					list.Add(new CpOtherInfo(805, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_DATA_BACKUP), string.Empty, OtherType.DataBackup, 800, string.Empty, false));
				}

				// フォーラムパスワード編集.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.FORUM))
				{
					list.Add(new CpOtherInfo(806, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_FORUM_PASSWORD_EDIT), string.Empty, OtherType.ForumPasswordEdit, 800, string.Empty, false));
				}

				//法的文章
				list.Add(new CpOtherInfo(900, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_LEGAL_NOTICE), string.Format(kIconAssetBundlePathFormat, "other_1.png"), OtherType.NextList, 0, string.Empty, false));
				// 利用規約.
				list.Add(new CpOtherInfo(901, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_AGREEMENT), string.Empty, OtherType.Agreement, 900, string.Empty, false));
				// 著作権.
				list.Add(new CpOtherInfo(902, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_COPYRIGHT), string.Empty, OtherType.Copyright, 900, string.Empty, false));
				// クレジット.
				if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.CREDIT))
				{
					list.Add(new CpOtherInfo(903, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_CREDIT), string.Empty, OtherType.Credit, 900, string.Empty, false));
				}
				// プライバシーポリシー.
				list.Add(new CpOtherInfo(904, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_PRIVACY_POLICY), string.Empty, OtherType.OpenBrowser, 900, kPrivacyPolicyURL, false));

				// レイド履歴
				list.Add(new CpOtherInfo(1000, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_RAID_HISTORY), string.Format(kIconAssetBundlePathFormat, "other_17.png"), OtherType.RaidHistory, 0, string.Empty, false));

				// アプリ終了.
				list.Add(new CpOtherInfo(10000, TextTablePeer.GetText(TextTablePeer.KEY.OTHER_APP_QUIT), string.Format(kIconAssetBundlePathFormat, "other_14.png"), OtherType.AppQuit, 0, string.Empty, false));

				// 一覧生成.
				fsm.OtherList = list;

				// BGMを再生.
				fsm.ChangeBGM(CpSoundEnum.kHomeBgmId, 0, 1);

				// Finished from Initialize leads to Idle, which shows the list built here.
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Same flow as FamiApp, requesting a different CpSupportUrlClient.KIND.
		/// </summary>
		protected class Line : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				CpSupportUrlClient support_url_client = new CpSupportUrlClient();
				support_url_client.DoRequest(OnResponse, CpSupportUrlClient.KIND.LINE);
			}

			/// <summary>
			/// API通信レスポンス.
			/// </summary>
			private void OnResponse(SupportUrlResponse result)
			{
				fsm_.GetCommonLoading().Hide();

				if (result != null)
				{
					// URLを外部ブラウザにて開く.
					Application.OpenURL(result.url);
				}

				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Leaves for the LoginBonusList scene after the fade-out; no transition leads back from
		/// this state.
		/// </summary>
		protected class LoginBonusList : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() => {
					scene.ReleaseCanvas();
					scene.StartScene("LoginBonusList");
				});
			}
		}

		/// <summary>
		/// Pushes the Option scene with a close callback; that callback pops the scene itself
		/// before returning to Idle.
		/// </summary>
		protected class Option : StateBase
		{
			private CpOtherSceneFsm fsm_;
			private System.Action close_callback_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;
				close_callback_ = OnClose_Option;
				fsm_.PushScene("Option", close_callback_);
			}

			private void OnClose_Option()
			{
				close_callback_ = null;

				// The pop comes before Finished, so the pushed scene is removed before Idle is
				// entered again.
				fsm_.PopScene();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Pushes the Omakase scene; its closed_callback returns this machine to Idle.
		/// </summary>
		protected class OptionOmakase : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.PushScene("Omakase", new CpOmakaseSceneFsm.CpOmakaseSceneParam
				{
					closed_callback = () => {
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				});
			}
		}

		/// <summary>
		/// Asks for confirmation before quitting the app: Yes fades out and quits, No returns to
		/// Idle.
		/// </summary>
		protected class Quit : StateBase
		{
			private CpOtherSceneFsm scene_;
			private CpCommonPopS2Btn popup_;

			public override void Enter()
			{
				scene_ = Owner as CpOtherSceneFsm;

				// 終了.
				popup_ = scene_.ShowCommonPopS2Btn("アプリ終了", "ゲームを終了しますか？", OnClickOk, OnClickCancel, "はい", "いいえ");
				// OnClicked is added to both button events alongside the OK and Cancel callbacks,
				// so either button also clears the back key.
				popup_.OnClickCancelEvent += OnClicked;
				popup_.OnClickOkEvent += OnClicked;

				// BackKey を有効化.
				scene_.SetOnPressBackKeyCallback(OnClickBack);
			}

			public override void Exit()
			{
				if(popup_ != null)
				{
					//Onよりも後に処理する
					popup_.OnClickCancelEvent -= OnClicked;
					popup_.OnClickOkEvent -= OnClicked;
				}
			}

			void OnClicked()
			{
				// BackKey を無効化.
				scene_.SetOnPressBackKeyCallback(null);
			}

			/// <summary>
			/// The back key removes the extra handlers, clears its own binding and closes the popup
			/// through the scene; it does not send Finished.
			/// </summary>
			private void OnClickBack()
			{
				if (popup_ != null)
				{
					//Onよりも後に処理する
					popup_.OnClickCancelEvent -= OnClicked;
					popup_.OnClickOkEvent -= OnClicked;
				}

				// BackKey を無効化.
				scene_.SetOnPressBackKeyCallback(null);
				scene_.ShowedCommonPopS2BtnClose();
			}

			private void OnClickOk()
			{
				// The app quits only after the fade-out completes.
				scene_.FadeOut(() => {
					Application.Quit();
				});
			}

			private void OnClickCancel()
			{
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Leaves for the RaidHistory scene after the fade-out; no transition leads back from this
		/// state.
		/// </summary>
		protected class RaidHistory : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() =>
				{
					scene.ReleaseCanvas();
					scene.StartScene("RaidHistory");
				});
			}
		}

		/// <summary>
		/// Leaves for the Scout scene after the fade-out; no transition leads back from this state.
		/// </summary>
		protected class Scout : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() => {
					scene.ReleaseCanvas();
					scene.StartScene("Scout");
				});
			}
		}

		/// <summary>
		/// Same flow as FamiApp, requesting a different CpSupportUrlClient.KIND.
		/// </summary>
		protected class Support : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				CpSupportUrlClient support_url_client = new CpSupportUrlClient();
				support_url_client.DoRequest(OnResponse, CpSupportUrlClient.KIND.COMPAS);
			}

			/// <summary>
			/// API通信レスポンス.
			/// </summary>
			/// <param name="result">Result.</param>
			private void OnResponse(SupportUrlResponse result)
			{
				fsm_.GetCommonLoading().Hide();

				if (result != null)
				{
					// URLを外部ブラウザにて開く.
					Application.OpenURL(result.url);
				}

				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Shows the player's own user id in the shared code popup with a copy button, and returns
		/// to Idle when the popup is closed.
		/// </summary>
		protected class UserIdCheck : StateBase
		{
			private CpOtherSceneFsm fsm_;
			CpCommonPopS1Btn alert_pop_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;

				if (fsm_.ContactCordPop == null)
				{
					fsm_.ContactCordPop = GameObject.Instantiate(fsm_.contact_cord_pop_base_);
					fsm_.AddForeGroundCanvas(fsm_.ContactCordPop);
				}

				fsm_.ContactCordPop.Closed();
				fsm_.ContactCordPop.OnClickCloseEvent -= OnClickClose;
				fsm_.ContactCordPop.OnClickCloseEvent += OnClickClose;
				fsm_.ContactCordPop.OnClickCopyEvent -= OnClickCopy;
				fsm_.ContactCordPop.OnClickCopyEvent += OnClickCopy;

				// Unlike ForumUserId there is no request: the code is the numeric UserId as a
				// string, and the body text is empty.
				fsm_.ContactCordPop.SetUp(fsm_.GetGameMain().UserInfo.UserId.ToString(), TextTablePeer.GetText(TextTablePeer.KEY.OTHER_USERID_CHECK), string.Empty);
				fsm_.ContactCordPop.Open();

				// Back key を有効化.
				fsm_.SetOnPressBackKeyCallback(OnClickClose);
			}

			public override void Exit()
			{
				fsm_.ContactCordPop.OnClickCloseEvent -= OnClickClose;
				fsm_.ContactCordPop.OnClickCopyEvent -= OnClickCopy;
			}

			/// <summary>
			/// 共有.
			/// クリックリスナー.
			/// </summary>
			private void OnClickCopy()
			{
				// 戻るキー無効化.
				fsm_.SetOnPressBackKeyCallback(null);

				fsm_.PlaySE(CpSoundEnum.kOkSoundId);

				// 共有.
				NpClipBoard.Save(fsm_.ContactCordPop.Code);

				// The alert popup is created on the first copy and reused afterwards.
				if(alert_pop_ == null)
				{
					alert_pop_ = fsm_.GetNewCommonPopS1Btn(TextTablePeer.GetText(TextTablePeer.KEY.USER_SEARCH_70102), "ＯＫ");
				}

				alert_pop_.Open();
				// Added after each Open; OnClickOk removes it, so only one copy is registered per
				// open.
				alert_pop_.OnClickOkEvent += OnClickOk;
				// Back key を有効化.
				fsm_.SetOnPressBackKeyCallback(OnClickOk);
			}

			private void OnClickOk()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.SetOnPressBackKeyCallback(null);
				alert_pop_.OnClickOkEvent -= OnClickOk;
				// The back key goes back to OnClickClose only after the alert has finished
				// closing.
				alert_pop_.Close(() => { fsm_.SetOnPressBackKeyCallback(OnClickClose); });
			}

			/// <summary>
			/// 閉じる.
			/// クリックリスナー.
			/// </summary>
			private void OnClickClose()
			{
				if (!fsm_.ContactCordPop.IsOpened)
				{
					return;
				}

				// 戻るキー無効化.
				fsm_.SetOnPressBackKeyCallback(null);

				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.ContactCordPop.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Pushes InputUserName in change mode; its completion callback returns this machine to
		/// Idle.
		/// </summary>
		protected class UserNameChange : StateBase
		{
			private CpOtherSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = Owner as CpOtherSceneFsm;
				CpInputUserNameSceneFsm.CpInputUserNameSceneParam param = new CpInputUserNameSceneFsm.CpInputUserNameSceneParam();
				param.ViewType = CpInputUserNameSceneFsm.CpInputUserNameSceneParam.VIEW_TYPE.CHANGE;
				param.CompleteCallback = OnCloseInputUserName;
				fsm_.PushScene("InputUserName", param);
			}

			/// <summary>
			/// ユーザー名変更終了リスナー.
			/// </summary>
			private void OnCloseInputUserName()
			{
				fsm_.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// Leaves for the UserSearch scene after the fade-out; no transition leads back from this
		/// state.
		/// </summary>
		protected class UserSearch : StateBase
		{
			public override void Enter()
			{
				CpOtherSceneFsm scene = Owner as CpOtherSceneFsm;
				scene.FadeOut(() => {
					scene.ReleaseCanvas();
					scene.StartScene("UserSearch");
				});
			}
		}
	}
}

/*
 * Runs the friend-invitation scene as a state machine. Initialize builds the UI once and fetches
 * today's invite counts. Idle shows the panel and turns clicks into copy, mail, Twitter, Facebook
 * or LINE sharing. LINE goes through a confirmation popup and a server report before the app
 * opens. The states share data through the scene's properties: InviteCount and InviteCountMax from
 * the server, PopupStr for the Result popup, and SelectSnsType for the last chosen channel. Each
 * state subscribes to UI events in Enter and removes them in Exit, so handlers do not pile up when
 * a state is re-entered.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Valvador;

namespace SELLEVIK.Chopin {
	public class CpFriendInvitationSceneFsm : CpSceneBaseWithTitlePanelFsm {

		// =========================================================
		// =========================================================
		#region ステートイベント定義
		private enum StateEvent {
			Finished,
			Initialize,
			Idle,
			LineSendConfirm,
			LineSend,
			Result,
		}
		#endregion

		/// <summary>
		/// The same Finished event leads to a different state depending on the current one.
		/// Initialize goes to Idle, LineSendConfirm returns to Idle on cancel, LineSend goes back
		/// to Initialize so the counts are fetched again, and Result returns to Idle. Idle is the
		/// hub and leaves only through LineSendConfirm or Result.
		/// </summary>
		protected override void InitStateTableImpl_(){
			state_machine_.AddTransition<Initialize,Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<Idle,LineSendConfirm>((int)StateEvent.LineSendConfirm);
			state_machine_.AddTransition<LineSendConfirm,Idle>((int)StateEvent.Finished);
			state_machine_.AddTransition<LineSendConfirm,LineSend>((int)StateEvent.LineSend);
			state_machine_.AddTransition<LineSend,Initialize>((int)StateEvent.Finished);
			state_machine_.AddTransition<Idle,Result>((int)StateEvent.Result);
			state_machine_.AddTransition<Result,Idle>((int)StateEvent.Finished);
			state_machine_.SetStartState<Initialize>();
		}
		#region ステート
		/*!
		 * @brief 初期化
		 */
		protected class Initialize : StateBase
		{
			private CpFriendInvitationSceneFsm fsm_;
			private GameObject obj_;
			private CpGetInviteCountClient client_;
			public override void Enter()
			{
				fsm_ = Owner as CpFriendInvitationSceneFsm;
				// The panel and the scene title are created together, and only on the first entry.
				// Coming back from LineSend reuses them and repeats just the count request.
				if (fsm_.FriendInvitationUI == null)
				{
					obj_ = GameObject.Instantiate(fsm_.FriendInvitationPrefab.gameObject);
					fsm_.FriendInvitationUI = obj_.GetComponent<CpFriendInvitation>();
					fsm_.Canvas.AddUI(obj_);

					GameObject t_ui = GameObject.Instantiate(fsm_.SceneTitleBase.gameObject);
					fsm_.SceneTitle = t_ui.GetComponent<CpCommonSceneTitleBinder>();
					fsm_.Canvas.AddUI(t_ui);
				}

				if (client_ == null) {
					client_ = new CpGetInviteCountClient();
				}

				// The loading overlay stays up until OnResponse hides it, whether or not the
				// request returned data.
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);


                
                // ServerTime is read as seconds since the Unix epoch and turned into a local
                // calendar date for the request. For example, 0 is 1970-01-01 UTC. After
                // ToLocalTime it stays 1970-01-01 in a zone ahead of UTC but becomes 1969-12-31 in
                // a zone behind it, so the date sent follows the device's time zone.
                var server_time = fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>().ServerTime;

                DateTime epoch_ = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				DateTime serverTime_ = epoch_.AddSeconds (server_time).ToLocalTime();
				string nowTime = serverTime_.ToString("yyyy-MM-dd");

				client_.DoRequest(nowTime, OnResponse);
			}

			void OnResponse(GetInviteCountResponse res) {
				fsm_.GetCommonLoading().Hide();

				// On a null response the counts keep their previous values, and before any
				// successful response InviteCountMax is its field default. The state moves on to
				// Idle either way.
				if (res != null)
				{
					fsm_.InviteCount = res.inviteNumber;
					fsm_.InviteCountMax = res.onedayLimitTimes;
				}

				NextState();
			}

			private void NextState(){
				Fsm.SendEvent((int)StateEvent.Finished);
			}

			/// <summary>
			/// The client is destructed and set to null, so the next Enter creates a fresh
			/// instance.
			/// </summary>
			public override void Exit(){
				if (client_ != null) {
					client_.Destruct();
					client_ = null;
				}
			}
		}

		/*!
		 * @brief 待機
		 */
		protected class Idle : StateBase
		{
			private CpFriendInvitationSceneFsm fsm_;
			/// <summary>
			/// Placeholder in the share descriptions that each share handler replaces with the
			/// user's invite code.
			/// </summary>
			private string replace_invite_code_string_ = "{invite_code}";

			public override void Enter()
			{
				fsm_ = Owner as CpFriendInvitationSceneFsm;

				//このタイミングで設定
				fsm_.SceneTitle.ChangeSceneTitle("友だち紹介");
	            
				// Subscribed here and removed in Exit. Idle is entered again after every popup, so
				// without the removal one back tap would run OnClickBackScene several times.
				fsm_.SceneTitle.GetComponent<CpUIButtonEventBinder>().onclick_delegater_ += OnClickBackScene;
                CpServerTimeUpdater timer = fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>();

                // The banner path and notice come from the table row chosen by the current server
                // time. Without a row both stay null, and a null message clears the notice.
                FriendInviteTable.FriendInviteData data = FriendInviteTablePeer.GetRecord(timer.ServerTime);

                string url = null;
                string message = null;

                if (data != null)
                {
                    url = data.TitleImgPath;
                    message = data.Message;
                }
				
				fsm_.FriendInvitationUI.SetUp(string.Empty, fsm_.InviteCount, fsm_.InviteCountMax, url, message);
				fsm_.FriendInvitationUI.Open();
				fsm_.SceneTitle.Open();
				fsm_.FadeIn(null,false);

				fsm_.FriendInvitationUI.OnClickCopyEvent += OnClickCopyBtn;
				fsm_.FriendInvitationUI.OnClickMailEvent += OnClickMailBtn;
				fsm_.FriendInvitationUI.OnClickLineEvent += OnClickLineBtn;
				fsm_.FriendInvitationUI.OnClickTwitterEvent += OnClickTwitterBtn;
				fsm_.FriendInvitationUI.OnClickFacebookEvent += OnClickFacebookBtn;
				fsm_.FriendInvitationUI.OnClickConfirmEvent += OnClickConfirmBtn;

                // The device back key is routed to SetBackKey only while Idle is active, and Exit
                // resets it to null.
                fsm_.SetOnPressBackKeyCallback(SetBackKey);
			}

			public override void Exit()
			{
                if(fsm_.SceneTitle != null)
				{
					fsm_.SceneTitle.GetComponent<CpUIButtonEventBinder>().onclick_delegater_ -= OnClickBackScene;
				}

				fsm_.FriendInvitationUI.OnClickCopyEvent -= OnClickCopyBtn;
				fsm_.FriendInvitationUI.OnClickMailEvent -= OnClickMailBtn;
				fsm_.FriendInvitationUI.OnClickLineEvent -= OnClickLineBtn;
				fsm_.FriendInvitationUI.OnClickTwitterEvent -= OnClickTwitterBtn;
				fsm_.FriendInvitationUI.OnClickFacebookEvent -= OnClickFacebookBtn;
				fsm_.FriendInvitationUI.OnClickConfirmEvent -= OnClickConfirmBtn;
                fsm_.SetOnPressBackKeyCallback(null);
			}

            private void SetBackKey()
            {
                // The callback is cleared first, so a second back press during the fade-out does
                // not start another exit.
                fsm_.SetOnPressBackKeyCallback(null);
                OnClickBackScene(null);
            }

			//終了
			private void OnClickBackScene(GameObject item)
			{
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.SceneTitle.Close();
				// The canvas is released and the Other scene is started only after the fade-out
				// finishes.
				fsm_.FadeOut(()=>{
					fsm_.ReleaseCanvas();
					fsm_.StartScene("Other");
				},false);
			}
            //コピー
			private void OnClickCopyBtn()
			{
				fsm_.SelectSnsType = EnumDefine.SnsType.None;
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Copy stores the invite code, sets the text that Result will show, and moves to
                // Result, whose OK returns to Idle.
                NpClipBoard.Save(fsm_.GetGameMain().UserInfo.InviteCode);
                fsm_.PopupStr = "クリップボードにコピーしました。";
				fsm_.SendEvent((int)StateEvent.Result);
			}

            //メール
			private void OnClickMailBtn()
			{
				fsm_.SelectSnsType = EnumDefine.SnsType.None;
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Mail uses the message row for SnsType.None. Without a row, the subject and body
                // stay empty.
                SnsShareMessageTable.SnsShareMessageData messageData = SnsShareMessageTablePeer.GetBySnsType(EnumDefine.SnsType.None);
                string title = string.Empty;
                string description = string.Empty;
                if (messageData != null)
                {
                    title = messageData.Title;
                    description = messageData.Description.Replace(replace_invite_code_string_, fsm_.GetGameMain().UserInfo.InviteCode.ToString());
                }

                string strInvitationCode = string.Empty;
                // Both parts are percent-escaped so that spaces, ampersands and line breaks cannot
                // split the mailto query. For example, "a & b" becomes "a%20%26%20b".
                title = System.Uri.EscapeDataString(title);
                description = System.Uri.EscapeDataString(description);

                Application.OpenURL("mailto:" + strInvitationCode + "?subject=" + title +"&body=" + description);
			}
            //line
			private void OnClickLineBtn()
			{
				// LINE is the only channel that goes through confirmation and a server report.
				// Mail, Twitter and Facebook open directly from Idle.
				fsm_.SelectSnsType = EnumDefine.SnsType.Line;
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                fsm_.SendEvent((int)StateEvent.LineSendConfirm);
            }

            //twitter
			private void OnClickTwitterBtn()
			{
				fsm_.SelectSnsType = EnumDefine.SnsType.Twitter;
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                SnsShareMessageTable.SnsShareMessageData messageData = SnsShareMessageTablePeer.GetBySnsType(EnumDefine.SnsType.Twitter);
                string setText = string.Empty;
                if (messageData != null)
                {
                    // The tweet is the title, the description with the invite code substituted, a
                    // blank line and the link, each ending in a newline. The whole text is
                    // URL-escaped as one query value, and without a row an empty tweet is opened.
                    setText = messageData.Title + "\n";
                    setText += messageData.Description.Replace(replace_invite_code_string_, fsm_.GetGameMain().UserInfo.InviteCode.ToString()) + "\n\n";
                    setText += messageData.LinkUrl + "\n";
                }
                Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(setText));

			}
            //facebook
			private void OnClickFacebookBtn()
			{
				fsm_.SelectSnsType = EnumDefine.SnsType.Facebook;
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                // The Facebook SDK is initialised on first use, and feed then runs from
                // OnCompleteInit. On later clicks feed runs at once.
                if (!FB.IsInitialized)
                {
                    // Initialize the Facebook SDK
                    FB.Init(OnCompleteInit, OnHideUnity);
                }
                else
                {
                    feed();
                }

			}

            void feed()
            {
                SnsShareMessageTable.SnsShareMessageData messageData = SnsShareMessageTablePeer.GetBySnsType(EnumDefine.SnsType.Facebook);
                // Without a Facebook message row nothing is shared. AUTOMATIC lets the SDK pick
                // which share dialog to show.
                if (messageData != null)
                {
                    FB.Mobile.ShareDialogMode = NativeDialogModes.ShareDialogMode.AUTOMATIC;
                    FB.ShareLink(messageData.LinkUrl,
								 messageData.Title,
								 messageData.Description.Replace (replace_invite_code_string_, fsm_.GetGameMain().UserInfo.InviteCode.ToString()),
								 messageData.ImgUrl4Fb,
								 LogCallback);
                }
            }

			private void OnCompleteLoginWithPublishPermissions(FBResult response)
			{
			}

			private void LogCallback(FBResult result)
			{
			}

			private void OnCompleteInit()
			{
				feed();
			}

			private void OnHideUnity(bool isGameShown)
			{
			    if (!isGameShown)
			    {
			        // Pause the game - we will need to hide
			        Time.timeScale = 0;
			    }
			    else
			    {
			        // Resume the game - we're getting focus again
			        Time.timeScale = 1;
			    }
			}

            //詳しくはこちらを押す
			private void OnClickConfirmBtn()
			{
				// The confirm button only plays a sound and causes no state change.
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
		}
		protected class Confirm : StateBase
		{
			private CpFriendInvitationSceneFsm fsm_;
			public override void Enter()
			{
				fsm_ = Owner as CpFriendInvitationSceneFsm;

				if (fsm_.ConfirmWindowUI == null)
				{
					fsm_.ConfirmWindowUI = GameObject.Instantiate(fsm_.ConfirmWindowPrefab.gameObject).GetComponent<CpFriendInvitationConfirm>();
					fsm_.AddForeGroundCanvas(fsm_.ConfirmWindowUI);
				}
				fsm_.ConfirmWindowUI.SetUp(fsm_.InviteCount);
				fsm_.ConfirmWindowUI.Open();
				fsm_.ConfirmWindowUI.OnClickOkEvent += OnClickClose;
				fsm_.ConfirmWindowUI.OnClickCloseEvent += OnClickClose;

			}


			private void OnClickClose(){
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.ConfirmWindowUI.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit(){
				fsm_.ConfirmWindowUI.OnClickOkEvent -= OnClickClose;
				fsm_.ConfirmWindowUI.OnClickCloseEvent -= OnClickClose;
			}

		}

		/*!
		 * @brief LINE起動確認
		 */
		protected class LineSendConfirm : StateBase
		{
			private CpFriendInvitationSceneFsm scene;
			private CpCommonPopS2Btn pop_;

			public override void Enter()
			{
				scene = Owner as CpFriendInvitationSceneFsm;
				// The popup is created on the first entry and reused afterwards. It is opened
				// again only if it is not already open.
				if (pop_ == null)
				{
					pop_ = scene.GetNewCommonPopS2Btn("確認", "LINEを起動します", "起動する", "キャンセル");
				}
				if (!pop_.IsOpened)
				{
					// Handlers are removed before they are added inside the open callback, so
					// reopening never leaves a button with two subscriptions.
					pop_.Open(() => {
						pop_.OnClickOkEvent -= OnClickOk;
						pop_.OnClickCancelEvent -= OnClickCancel;
						pop_.OnClickOkEvent += OnClickOk;
						pop_.OnClickCancelEvent += OnClickCancel;
					});
				}
				// While the popup is up, the back key acts as Cancel.
				scene.SetOnPressBackKeyCallback(OnClickCancel);
			}

			private void OnClickOk()
			{
				// Handlers and the back key are detached before the close animation starts, so a
				// second tap or back press cannot send a second event. The transition waits for
				// the close callback.
				scene.SetOnPressBackKeyCallback(null);
				pop_.OnClickOkEvent -= OnClickOk;
				pop_.OnClickCancelEvent -= OnClickCancel;
				scene.PlaySE(CpSoundEnum.kOkSoundId);
				pop_.Close(() => {
					Fsm.SendEvent((int)StateEvent.LineSend);
				});
			}

			private void OnClickCancel()
			{
				// Follows the same order as OnClickOk, but the close ends with Finished, returning
				// to Idle without contacting the server.
				scene.SetOnPressBackKeyCallback(null);
				pop_.OnClickOkEvent -= OnClickOk;
				pop_.OnClickCancelEvent -= OnClickCancel;
				scene.PlaySE(CpSoundEnum.kCancelSoundId);
				pop_.Close(() => {
					Fsm.SendEvent((int)StateEvent.Finished);
				});
			}

			public override void Exit()
			{
				// Exit repeats the detach, so the handlers are gone even if the state is left
				// without either button being pressed.
				if (pop_ != null)
				{
					pop_.OnClickOkEvent -= OnClickOk;
					pop_.OnClickCancelEvent -= OnClickCancel;
				}
				scene.SetOnPressBackKeyCallback(null);
			}
		}

		protected class LineSend : StateBase
		{
			private CpFriendInvitationSceneFsm fsm_;

			private CpSendedInviteClient client_;

			public override void Enter()
			{
				fsm_ = Owner as CpFriendInvitationSceneFsm;
				if (client_ == null)
				{
					client_ = new CpSendedInviteClient();
				}
				// The loading overlay covers the screen until the server answers.
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);

				client_.DoRequest(EnumDefine.SnsType.Line, OnCompleteSend);
			}

			private void OnCompleteSend(SendedInviteResponse res)
			{
				fsm_.GetCommonLoading().Hide();

				// A null response shows the network error popup. Its OK calls Finish, so the flow
				// still returns to Initialize, without opening LINE.
				if (res == null) {
					fsm_.ShowCommonPopS1Btn(CpDefine.NetworkErrMsg, Finish, "ＯＫ");
					return;
				}

				// Like mail, Twitter and Facebook, the LINE text gets the invite code
				// substituted.
				SnsShareMessageTable.SnsShareMessageData messageData = SnsShareMessageTablePeer.GetBySnsType(EnumDefine.SnsType.Line);
				string setText = string.Empty;
				if (messageData != null)
				{
					// The text is built like the tweet: title, description, blank line, then link.
					// It is escaped as UTF-8 before being appended to the message URL.
					setText = messageData.Title + "\n";
					setText += messageData.Description.Replace("{invite_code}", fsm_.GetGameMain().UserInfo.InviteCode.ToString()) + "\n\n";
					setText += messageData.LinkUrl + "\n";
				}
				Application.OpenURL("http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(setText, System.Text.Encoding.UTF8));

				// Finish leads back to Initialize, which requests the counts again so the panel
				// reflects the report just sent.
				Finish();
			}

			private void Finish() {
				fsm_.SendEvent((int)StateEvent.Finished);
			}

			public override void Exit()
			{
				if (client_ != null) {
					client_.Destruct();
					client_ = null;
				}
			}
		}

		protected class Result : StateBase
		{
			private CpFriendInvitationSceneFsm fsm_;
			public override void Enter()
			{
				fsm_ = Owner as CpFriendInvitationSceneFsm;

				// The popup is instantiated from CommonPopupBase only once and then reused. Its
				// text comes from PopupStr, which the Idle handler sets before moving here.
				if (fsm_.CommonPopup == null)
				{
					fsm_.CommonPopup = GameObject.Instantiate(fsm_.CommonPopupBase);
					fsm_.AddForeGroundCanvas(fsm_.CommonPopup);
				}
				fsm_.CommonPopup.SetUp(fsm_.PopupStr, "ＯＫ");
				fsm_.CommonPopup.Open();

				// Subscribed on every Enter and removed in Exit, so OK is handled once per visit.
				fsm_.CommonPopup.OnClickOkEvent += OnClickOkBtn;
			}

			public override void Exit()
			{
				fsm_.CommonPopup.OnClickOkEvent -= OnClickOkBtn;
			}

			private void OnClickOkBtn()
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				fsm_.CommonPopup.Close();
				fsm_.SendEvent((int)StateEvent.Finished);
				if(fsm_.SelectSnsType == EnumDefine.SnsType.Facebook)
				{
					Application.OpenURL("https://www.facebook.com/");
				}
			}
		}

		#endregion  ステート

        #region パブリック変数
        [SerializeField]
        [Tooltip("FriendInvitationPrefab")]
        private GameObject friend_invitation_prefab_;

        [SerializeField]
        [Tooltip("ConfirmWindowPrefab")]
        private GameObject confirm_window_prefab_;
        #endregion Unityエディタで設定

        #region プロパティ
        private CpFriendInvitation friend_invitation_ui_;
        private CpFriendInvitationConfirm confirm_window_ui_;

        [SerializeField]
		[Tooltip("シーンタイトルUI")]
		private CpCommonSceneTitleBinder scene_title_ui_base_;
        private CpCommonSceneTitleBinder scene_title_ui_;

        /// <summary>
        /// Filled by Initialize from a successful server response and shown by Idle on the panel.
        /// </summary>
        private int invite_count_;
		private string popup_str_;

		[SerializeField]
		private CpCommonPopS1Btn common_popup_base_;
		private CpCommonPopS1Btn common_popup_;

		/// <summary>
		/// Each Idle share handler sets this, and Result reads it.
		/// </summary>
		private EnumDefine.SnsType select_sns_type_;

		/// <summary>
		/// 招待可能整数取得
		/// </summary>
		private int invite_count_max_ = 10;
		#endregion プロパティ

		#region プロパティアクセッサ

		public CpCommonSceneTitleBinder SceneTitleBase
        {
            get { return scene_title_ui_base_; }
        }
        public CpCommonSceneTitleBinder SceneTitle
        {
            get { return scene_title_ui_; }
            set { scene_title_ui_ = value; }
        }
        public GameObject FriendInvitationPrefab
        {
            get { return friend_invitation_prefab_; }
        }
        public CpFriendInvitation FriendInvitationUI
        {
            get { return friend_invitation_ui_; }
            set { friend_invitation_ui_ = value; }
        }
        public GameObject ConfirmWindowPrefab
        {
            get { return confirm_window_prefab_; }
        }
        public CpFriendInvitationConfirm ConfirmWindowUI
        {
            get { return confirm_window_ui_; }
            set { confirm_window_ui_ = value; }
        }

		public string PopupStr {
			get { return popup_str_; }
			set { popup_str_ = value; }
		}
		public CpCommonPopS1Btn CommonPopupBase {
			get { return common_popup_base_; }
		}
		public CpCommonPopS1Btn CommonPopup {
			get { return common_popup_; }
			set { common_popup_ = value; }
		}

		public int InviteCount {
			get { return invite_count_; }
			set { invite_count_ = value; }
		}
		public int InviteCountMax {
			get { return invite_count_max_; }
			set { invite_count_max_ = value; }
		}

		public EnumDefine.SnsType SelectSnsType {
			get { return select_sns_type_; }
			set { select_sns_type_ = value; }
		}

		#endregion プロパティアクセッサ

		protected override float GetCanvasDepth ()
		{
			return 5f;
		}
	}

}

/*
 * Runs the title scene as a state machine on top of CpSceneBaseWithTitlePanelFsm.
 * InitStateTableImpl_ maps each (state, integer event) pair to a next state, and each nested
 * StateBase subclass does its work in Enter, sends the next event from a callback or click
 * handler, and detaches its handlers in Exit. At startup, Initialize goes through asset download,
 * the no-login master data scene, character motion setup and shader setup to the title; it goes
 * straight to FinishMain when the service state is Finish. Tapping the title leads through terms
 * agreement, an optional data takeover and game login, save data load, name input, and push,
 * purchase and invite registration, then on to the MasterDataApi scene. The states share the title
 * UI and popups held on the owner; these are created lazily and destroyed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using Valvador.OpenApp;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Holds the inspector prefabs and the instantiated UI that the nested states share. Every
    /// state reaches them by casting Owner to this type, so these members are the only state that
    /// survives from one state to the next.
    /// </summary>
    public class CpTitleSceneFsm : CpSceneBaseWithTitlePanelFsm
    {
        #region state table

        /// <summary>
        /// Event ids passed as ints to AddTransition and Fsm.SendEvent. An id only has meaning
        /// together with the current state. Main, for example, moves ReadyCharacterMotionManager to
        /// ShaderSetUp, ShaderSetUp to Main, and AssetDeleteClose back to Main.
        /// </summary>
        private enum StateEvent
        {
            Finished = 0,
            AssetDownloadWait,
            MasterDataApiWait,
            ReadyCharacterMotionManager,
            Main,
            GameLoginWait,
            DataTakeOver,
            DataTakeOverWebView,
            DataTakeOverOpenURL,
            AgreementCheck,
            AgreementDetail,
            AgreementDetailClose,
            AssetDelete,
            AssetDeleteClose,
            CapacityShortageError,
            ApiError,
            LoadSaveData,
            SaveDataLoadError,
            InputUserName,
            PushNotificationRegister,
            PurchaseInit,
            InviteRegister,
            AfterMain,
            RepayPop,
            FinishMain,
            NextScene,
        }

        protected override void InitStateTableImpl_()
        {
            // Initialize leaves on one of two events: FinishMain when the service state is Finish,
            // otherwise AssetDownloadWait.
            AddTransition<Initialize, AssetDownloadWait>((int)StateEvent.AssetDownloadWait);
            AddTransition<Initialize, FinishMain>((int)StateEvent.FinishMain);
            AddTransition<AssetDownloadWait, NoLoginMasterDataApiWait>((int)StateEvent.MasterDataApiWait);
            AddTransition<NoLoginMasterDataApiWait, ReadyCharacterMotionManager>((int)StateEvent.ReadyCharacterMotionManager);
            // The same Main event first moves the motion setup on to ShaderSetUp, then moves
            // ShaderSetUp on to the title. ShaderSetUp sends AfterMain instead when the service
            // state is After.
            AddTransition<ReadyCharacterMotionManager, ShaderSetUp>((int)StateEvent.Main);
            AddTransition<ShaderSetUp, Main>((int)StateEvent.Main);
            AddTransition<ShaderSetUp, AfterMain>((int)StateEvent.AfterMain);
            AddTransition<Main, AgreementCheck>((int)StateEvent.AgreementCheck);
            AddTransition<Main, AssetDelete>((int)StateEvent.AssetDelete);
            AddTransition<AssetDelete, AssetDeleteClose>((int)StateEvent.AssetDeleteClose);
            AddTransition<AssetDeleteClose, Main>((int)StateEvent.Main);
            // AgreementCheck has three exits: straight to save data for a known user id, to the
            // takeover prompt when the user id is 0, or to the terms detail popup.
            AddTransition<AgreementCheck, SaveDataLoad>((int)StateEvent.LoadSaveData);
            AddTransition<AgreementCheck, DataTakeOver>((int)StateEvent.DataTakeOver);
            AddTransition<AgreementCheck, AgreementDetail>((int)StateEvent.AgreementDetail);
            AddTransition<AgreementDetail, AgreementDetailClose>((int)StateEvent.AgreementDetailClose);
            AddTransition<AgreementDetailClose, AgreementCheck>((int)StateEvent.AgreementCheck);
            // All takeover routes converge on GameLoginWait, as do both error popups and the
            // prompt's new-play choice. GameLoginWait re-reads the login object's state on each
            // entry.
            AddTransition<DataTakeOver, GameLoginWait>((int)StateEvent.GameLoginWait);
            AddTransition<DataTakeOver, DataTakeOverWebView>((int)StateEvent.DataTakeOverWebView);
            AddTransition<DataTakeOver, DataTakeOverOpenURL>((int)StateEvent.DataTakeOverOpenURL);
            AddTransition<DataTakeOverWebView, GameLoginWait>((int)StateEvent.GameLoginWait);
            AddTransition<DataTakeOverOpenURL, GameLoginWait>((int)StateEvent.GameLoginWait);
            // GameLoginWait can also send the flow back to DataTakeOver when login is suspended
            // for a takeover, so the prompt can appear more than once.
            AddTransition<GameLoginWait, SaveDataLoad>((int)StateEvent.LoadSaveData);
            AddTransition<GameLoginWait, DataTakeOver>((int)StateEvent.DataTakeOver);
            AddTransition<GameLoginWait, CapacityShortageError>((int)StateEvent.CapacityShortageError);
            AddTransition<GameLoginWait, ApiError>((int)StateEvent.ApiError);
            AddTransition<CapacityShortageError, GameLoginWait>((int)StateEvent.GameLoginWait);
            AddTransition<ApiError, GameLoginWait>((int)StateEvent.GameLoginWait);
            AddTransition<SaveDataLoad, InputUserName>((int)StateEvent.InputUserName);
            AddTransition<SaveDataLoad, PushNotificationRegister>((int)StateEvent.PushNotificationRegister);
            AddTransition<SaveDataLoad, SaveDataLoadError>((int)StateEvent.SaveDataLoadError);
            AddTransition<SaveDataLoadError, SaveDataLoad>((int)StateEvent.LoadSaveData);
            // InputUserName sends no event of its own. It leaves on the base class's Resume event,
            // which arrives after the pushed InputUserName scene has run.
            AddTransition<InputUserName, PushNotificationRegister>((int)CpSceneBaseFsm.StateEvent.Resume);
            AddTransition<PushNotificationRegister, PurchaseInit>((int)StateEvent.PurchaseInit);
            AddTransition<PurchaseInit, InviteRegister>((int)StateEvent.InviteRegister);
            AddTransition<InviteRegister, NextScene>((int)StateEvent.NextScene);

            // The base class's Destroy_Close event gives each popup state a second route to its
            // closing state, alongside the click events sent from inside AgreementDetail and
            // AssetDelete.
            AddTransition<AgreementDetail, AgreementDetailClose>((int)CpSceneBaseWithTitlePanelFsm.StateEvent.Destroy_Close);
            AddTransition<AssetDelete, AssetDeleteClose>((int)CpSceneBaseWithTitlePanelFsm.StateEvent.Destroy_Close);

            // The base Finished event moves any state to DestroyState, whichever state is current.
            AddAnyTransition<DestroyState>((int)CpSceneBaseFsm.StateEvent.Finished);
            SetStartState<Initialize>();
        }

        #endregion // state table

        #region CpTitleSceneFsm condition

        /// <summary>
        /// Created once by Initialize and reused by Main, AfterMain, FinishMain and GameLoginWait.
        /// OnDestroy destroys its game object.
        /// </summary>
        public CpTitle TitleUI { get; set; }

        /// <summary>
        /// Created by AgreementCheck the first time the terms are not yet agreed.
        /// </summary>
        public CpAgreementBeginPopup AgreementBeginUI { get; set; }

        /// <summary>
        /// Shared between AgreementDetail and AfterMain's notice popup. Whichever state runs first
        /// creates it; the other reuses it.
        /// </summary>
        public CpCommonAgreementPopup CommonAgreementUI { get; set; }

        /// <summary>
        /// Created by AssetDelete on its first entry and closed by AssetDeleteClose.
        /// </summary>
        public CpAssetDeletePopup AssetDeletePopupUI { get; set; }

        #endregion // CpTitleSceneFsm condition

        #region [SerializeField] variable

        /*----- [SerializeField] variable Start */

        [Tooltip("title_ui_base_")]
        [SerializeField]
        private CpTitle title_ui_base_;

        /// <summary>
        /// The inspector prefabs are instantiated lazily behind a null check on the matching
        /// property, so each popup is built once and then reopened.
        /// </summary>
        [Tooltip("利用規約同意Prefab")]
        [SerializeField]
        private CpAgreementBeginPopup agreement_begin_prefab_;

        [Tooltip("コモン利用規約Prefab")]
        [SerializeField]
        private CpCommonAgreementPopup common_agreement_prefab_;

        [Tooltip("キャッシュ削除確認")]
        [SerializeField]
        private CpAssetDeletePopup asset_delete_popup_prefab_;

        /*----- [SerializeField] variable End */

        #endregion // [SerializeField] variable

        #region private variable

        /*----- private variable Start */

        private CpAssetDownloadManager download_manager_;

        /// <summary>
        /// Passed to ChangeDownloaderWorkerCnt when the no-login master data request starts.
        /// </summary>
        private readonly int kMaxDownloaderWorkerCnt = 1;

        /*----- private variable End */

        #endregion // private variable

        #region MonoBehaviour functions

        public CpTitleSceneFsm()
            : base()
        {

        }

        /// <summary>
        /// Relays Unity's OnApplicationPause to whichever state subscribes. In this file only
        /// DataTakeOverOpenURL subscribes, to notice when the app comes back from the external
        /// browser.
        /// </summary>
        private event System.Action<bool> OnApplicationPauseEvent;

        /// <summary>
        /// Unity calls this with true when the app goes to the background and with false when it
        /// returns.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (OnApplicationPauseEvent != null)
            {
                OnApplicationPauseEvent(pauseStatus);
            }
        }


        /// <summary>
        /// Drops the prefab references and destroys each UI object the states created, then lets
        /// the base class clean up. Resources.UnloadUnusedAssets runs last, after the destroyed
        /// objects no longer hold their assets.
        /// </summary>
        protected override void OnDestroy()
        {

            title_ui_base_ = null;
            agreement_begin_prefab_ = null;
            common_agreement_prefab_ = null;
            asset_delete_popup_prefab_ = null;

            if (TitleUI != null)
            {
                // Only objects this scene instantiated are destroyed; the prefab fields above were
                // only cleared.
                Object.DestroyObject(TitleUI.gameObject);
            }

            TitleUI = null;

            if (AgreementBeginUI != null)
            {
                Object.DestroyObject(AgreementBeginUI.gameObject);
            }

            AgreementBeginUI = null;

            if (CommonAgreementUI != null)
            {
                Object.DestroyObject(CommonAgreementUI.gameObject);
            }

            CommonAgreementUI = null;

            if (AssetDeletePopupUI != null)
            {
                Object.DestroyObject(AssetDeletePopupUI.gameObject);
            }

            AssetDeletePopupUI = null;

            base.OnDestroy();

            Resources.UnloadUnusedAssets();
        }

        #endregion // MonoBehaviour functions

        #region public functions
        #endregion // public functions

        #region protected functions
        #endregion // protected functions

        #region private functions

        /// <summary>
        /// @brief Canvasの前後関係を決めます（大きいほど手前）.
        /// </summary>
        protected override float GetCanvasDepth()
        {
            return 5.0f;
        }

        /// <summary>
        /// Caches the CpAssetDownloadManager found on the game main object on first use; later
        /// calls return the cached reference.
        /// </summary>
        private CpAssetDownloadManager GetDownloadManager()
        {
            if (download_manager_ == null)
            {
                download_manager_ = GetGameMain().GetComponent<CpAssetDownloadManager>();
            }

            return download_manager_;
        }

        #endregion // private functions

        #region States

        /// <summary>
        /// Initialize
        /// </summary>
        protected class Initialize : StateBase
        {
            /// <summary>
            /// Builds the title UI only if no earlier entry did, then adds it to the scene canvas.
            /// </summary>
            public override void Enter()
            {
                CpTitleSceneFsm fsm = Owner as CpTitleSceneFsm;

                if (fsm.TitleUI == null)
                {
                    fsm.TitleUI = Object.Instantiate<CpTitle>(fsm.title_ui_base_);
                    fsm.Canvas.AddUI(fsm.TitleUI.gameObject);
                }

                // 画面DPIに応じてドラッグ判定のピクセル数を調整
                float dpi = Screen.dpi;
                // Screen.dpi reports 0 when the platform cannot tell, and 326 is used in its
                // place.
                if (dpi == 0)
                {
                    // HDPI
                    dpi = 326f;
                }

                // Dividing by 2.54 gives pixels per centimetre and dividing by 10 gives pixels per
                // millimetre, so the drag threshold is about 3 mm on any screen. With the
                // fallback: 326 / 2.54 / 10 ≈ 12.83, times 3 ≈ 38.5, floored to 38 pixels.
                float worldInch = dpi / 2.54f / 10;
                fsm.EventSystem.pixelDragThreshold = (int)Mathf.Floor(worldInch * 3f);

                // A finished service skips download and login entirely. The return stops
                // AssetDownloadWait from also being sent.
                if (fsm.GetGameMain().UserInfo.ServiceState == CpScheduleEvent.ServiceState.Finish)
                {
                    Fsm.SendEvent((int)StateEvent.FinishMain);
                    return;
                }
                Fsm.SendEvent((int)StateEvent.AssetDownloadWait);
            }
        }

        /// <summary>
        /// AssetDownload/Wait
        /// </summary>
        protected class AssetDownloadWait : StateBase
        {
            /// <summary>
            /// Kept between Enter and Exit so that Exit and the completion callback can reach the
            /// owner and the parameter object.
            /// </summary>
            private CpTitleSceneFsm fsm_;
            private CpAssetDownloadSceneFsm.CpSceneStartParameter param_;

            /// <summary>
            /// Pushes the AssetDownload scene, which reports back through CompleteCallback. The
            /// state waits until that callback fires.
            /// </summary>
            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                param_ = new CpAssetDownloadSceneFsm.CpSceneStartParameter();
                param_.CompleteCallback = OnComplete_AssetDownload;

                fsm_.PushScene("AssetDownload", param_, false);
            }

            /// <summary>
            /// The type check makes sure only the AssetDownload scene this state pushed is popped,
            /// never some other scene now on top.
            /// </summary>
            public override void Exit()
            {
                // シーン切替え時にシーンの生存チェックで失敗しないように先にSceneBase.cs側のデータをPopSceneする
                if (fsm_.GetGameMain().TopScene is CpAssetDownloadSceneFsm)
                {
                    fsm_.PopScene();
                }
                fsm_ = null;
                param_ = null;
            }

            /// <summary>
            /// Runs when the pushed download scene reports completion.
            /// </summary>
            private void OnComplete_AssetDownload()
            {
                // Unhooks the callback from the parameter object before moving on.
                param_.CompleteCallback = null;

                // Both Lua environments are set up here, after the download scene reports
                // completion and before master data is requested.
                CpEquipmentBuilder.Instance.SetupLuaEnvironment();
                CpStatusCalculator.Instance.SetupLuaEnvironment();

                Fsm.SendEvent((int)StateEvent.MasterDataApiWait);
            }
        }

        /// <summary>
        /// NoLoginMasterDataApiWait
        /// </summary>
        protected class NoLoginMasterDataApiWait : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpNoLoginMasterDataApiScene.CpSceneStartParameter param_;

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                // Sets the worker count on the download manager before the master data scene is
                // pushed.
                fsm_.GetDownloadManager().ChangeDownloaderWorkerCnt(fsm_.kMaxDownloaderWorkerCnt);
                // The loading overlay stays up until OnComplete_MasterDataApi hides it.
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                param_ = new CpNoLoginMasterDataApiScene.CpSceneStartParameter();
                param_.CompleteCallback = OnComplete_MasterDataApi;

                fsm_.PushScene("NoLoginMasterDataApi", param_, false);
            }

            /// <summary>
            /// Pops the master data scene only while it is still the top scene, then drops the
            /// references.
            /// </summary>
            public override void Exit()
            {
                // シーン切替え時にシーンの生存チェックで失敗しないように先にSceneBase.cs側のデータをPopSceneする
                if (fsm_.GetGameMain().TopScene is CpNoLoginMasterDataApiScene)
                {
                    fsm_.PopScene();
                }
                fsm_ = null;
                param_ = null;
            }

            /// <summary>
            /// 通信完了時のコールバック
            /// </summary>
            private void OnComplete_MasterDataApi()
            {
                // Unhooks the callback, hides the overlay shown in Enter, then advances.
                param_.CompleteCallback = null;
                fsm_.GetCommonLoading().Hide();
                Fsm.SendEvent((int)StateEvent.ReadyCharacterMotionManager);
            }
        }

        /// <summary>
        /// Starts the scene's CpCharacterMotionManager setup and sends Main once it reports ready.
        /// The wait runs as a coroutine on the owner, so the frame is not blocked.
        /// </summary>
        protected class ReadyCharacterMotionManager : StateBase
        {

            public override void Enter()
            {
                CpTitleSceneFsm fsm = (Owner as CpTitleSceneFsm);

                fsm.StartCoroutineCall(ReadyCharacterMotionManagerCoroutine(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Main);
                }));

            }

            /// <summary>
            /// Finds the motion manager by type, requests setup, then yields one frame at a time
            /// until IsReady is true before invoking the callback.
            /// </summary>
            IEnumerator ReadyCharacterMotionManagerCoroutine(System.Action callback)
            {
                CpCharacterMotionManager motion_manager = Object.FindObjectOfType<CpCharacterMotionManager>();

                // 初期化開始させます。
                motion_manager.RequestSetup();

                // 初期化が完了するまで待機.
                while (!motion_manager.IsReady())
                {
                    yield return null;
                }

                // callback.
                if (callback != null)
                {
                    callback();
                }
            }
        }

        /// <summary>
        /// AfterMain
        /// </summary>
        protected class AfterMain : StateBase
        {
            /*----- private variable Start */

            private CpTitleSceneFsm fsm_;

            /// <summary>
            /// Set by OnUserInfoResponse and read by OnResponceApi. The value 0 means no player was
            /// found and selects the no-data text.
            /// </summary>
            private long user_id_;

            /// <summary>
            /// Opened only by OnOkClick, which is wired up only when the paid count is above 0.
            /// </summary>
            private static readonly string kURL = "https://support.example/refund-form";

            /// <summary>
            /// The format argument {0} receives the player id or the no-data text, and {1} receives
            /// CrystalInfoResponse.info.pay.
            /// </summary>
            private static readonly string kPopText = "<プレイヤーID>\n{0}\n\n<ジェム>\n未使用有償ジェム：{1}";

            private static readonly string kNoticeTitle = "プレイヤー情報";

            private static readonly string kFormText = "返金フォーム";

            private static readonly string kNoticeText = "お知らせ";

            /*----- private variable End */

            /// <summary>
            /// 開始
            /// </summary>
            public override void Enter()
            {
                // Title setup happens in the load callbacks, not here. If GetResourceManager
                // returns null, Enter does nothing further.
                fsm_ = Owner as CpTitleSceneFsm;

                // 表示データのロード
                CpResourceManager resource_manager = fsm_.GetResourceManager();
                if (resource_manager != null)
                {
                    // The title is opened from the load callbacks. If the load fails, the title
                    // opens without the event message.
                    resource_manager.LoadAsync<CpScheduleEvent>(CpGameLogin.AssetPath, null, OnLoadSuccess, OnLoadFailed);
                }
            }

            /// <summary>
            /// 終了
            /// </summary>
            public override void Exit()
            {
                // Removes the tap handler that the load callbacks added.
                if (fsm_.TitleUI != null)
                {
                    fsm_.TitleUI.OnClickStartEvent -= OnClick_StartEvent;
                }

                fsm_ = null;
            }

            /// <summary>
            /// 画面タッチでAfterNotice表示
            /// </summary>
            private void OnClick_StartEvent()
            {
                // Looks up the player before asking for the gem count. A non-positive local user
                // id skips the network call and feeds an empty response into the same handler.
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);

                CpUserInfo user = fsm_.GetGameMain().UserInfo;
                if (user.UserId <= 0)
                {
                    OnUserInfoResponse(new UserDetailResponse());
                }
                else
                {
                    // Requests details for just this user's id. The third argument is passed
                    // through to GenericClient as true.
                    GenericClient<UserDetailRequest, UserDetailResponse>.DoRequest(
                        (request) =>
                        {
                            request.userIdList = new List<long>() { user.UserId };
                        },
                        OnUserInfoResponse,
                        true
                    );

                }
            }

            /// <summary>
            /// userInfoレスポンス
            /// </summary>
            /// <param name="response"></param>
            private void OnUserInfoResponse(UserDetailResponse response)
            {
                // Reset first, so an id from an earlier tap cannot carry into this popup when the
                // response lists no users.
                user_id_ = 0;
                if (response.userList.Count > 0)
                {
                    user_id_ = response.userList[0].user_id;
                }

                // The gem request is made only for a found player. Otherwise an empty
                // CrystalInfoResponse goes straight to the handler, so the popup still appears.
                if (user_id_ > 0)
                {
                    //プレイヤーIDがあった場合のみAPIで個数取りに行く
                    GenericClient<CrystalInfoRequest, CrystalInfoResponse>.DoRequest(
                        (reqest) =>
                        {
                        },
                        OnResponceApi,
                        true
                    );
                }
                else
                {
                    OnResponceApi(new CrystalInfoResponse());
                    return;
                }
            }

            /// <summary>
            /// Api結果が戻ってきた時のリスナー
            /// </summary>
            /// <param name="response"></param>
            private void OnResponceApi(CrystalInfoResponse response)
            {
                // Example: for user id 5 with pay 120, the text gets "5" and 120, the OK handler
                // is set and the button is enabled. For user id 0 with pay 0, the text gets the
                // no-data string, and no OK handler is set.
                var num = response.info.pay;
                string popText = string.Format(kPopText, (user_id_ == 0) ? "データ無し" : user_id_.ToString(), num);

                CpCommonPopS2Btn pops2btn = null;
                // With nothing paid, a null OK handler is passed, so the form cannot be reached
                // from this popup.
                if (num <= 0)
                {
                    //有償個数が０だったら返金フォームアドレスは出さない
                    pops2btn = fsm_.ShowCommonPopS2Btn(kNoticeTitle,
                        popText, null, OnCancelClick,
                        kFormText, kNoticeText);
                }
                else
                {
                    pops2btn = fsm_.ShowCommonPopS2Btn(kNoticeTitle,
                        popText, OnOkClick, OnCancelClick,
                        kFormText, kNoticeText);
                }

                //有償個数が０だったら返金フォームURLのOKボタンは押せなくしておく
                if (pops2btn != null)
                {
                    // Enables the OK button only for a positive paid count, matching the handler
                    // choice above.
                    pops2btn.SetBtnInteractive(num > 0);
                }
            }

            /// <summary>
            /// 表示用のデータのロードに成功した時に呼ばれます.
            /// </summary>
            /// <param name="resource">Resource.</param>
            /// <param name="user_data">User data.</param>
            private void OnLoadSuccess(object resource, object user_data)
            {
                // A resource that is not a CpScheduleEvent only triggers the fade-in. In that case
                // no tap handler is attached and the title is not set up.
                CpScheduleEvent event_sched = resource as CpScheduleEvent;

                if (event_sched == null)
                {
                    fsm_.FadeIn(null, false);
                    return;
                }

                // init the title
                fsm_.TitleUI.OnClickStartEvent += new System.Action(OnClick_StartEvent);
                // Passes false for all four feature flags that Main fills from the restriction
                // table, plus the schedule's title_message_.
                fsm_.TitleUI.SetUp(CpChopinGameUtility.GetAppBuildVersion(), fsm_.GetGameMain().UserInfo.UserId, false, false, false, false, event_sched.title_message_);
                if (!fsm_.TitleUI.IsOpened)
                {
                    fsm_.TitleUI.Open();
                }

                fsm_.FadeIn(null, false);
            }

            /// <summary>
            /// 表示用のデータのロードに失敗した時に呼ばれます.
            /// </summary>
            /// <param name="uri">URI.</param>
            /// <param name="user_data">User data.</param>
            private void OnLoadFailed(string uri, object user_data)
            {
                // Same setup as on success but without the message argument, so the title still
                // opens after a failed load.
                fsm_.TitleUI.OnClickStartEvent += new System.Action(OnClick_StartEvent);
                fsm_.TitleUI.SetUp(CpChopinGameUtility.GetAppBuildVersion(), fsm_.GetGameMain().UserInfo.UserId, false, false, false, false);
                if (!fsm_.TitleUI.IsOpened)
                {
                    fsm_.TitleUI.Open();
                }

                fsm_.FadeIn(null, false);
            }

            /// <summary>
            /// OK押下
            /// </summary>
            private void OnOkClick()
            {
                //返金フォームにアクセス
                Application.OpenURL(kURL);
            }

            /// <summary>
            /// キャンセル押下
            /// </summary>
            private void OnCancelClick()
            {
                // Builds the shared notice popup on first use and puts it on the foreground
                // canvas.
                if (fsm_.CommonAgreementUI == null)
                {
                    fsm_.CommonAgreementUI = Object.Instantiate<CpCommonAgreementPopup>(fsm_.common_agreement_prefab_);
                    fsm_.AddForeGroundCanvas(fsm_.CommonAgreementUI);
                }

                // A handler is added on each open and removed again in OnClick_AgreementClose, so
                // opens and closes pair one to one.
                fsm_.CommonAgreementUI.OnClickCloseEvent += new System.Action(OnClick_AgreementClose);
                // The title comes from the first AfterNoticeTable row; the body comes from
                // GetBody.
                AfterNoticeTable.AfterNoticeData notice = AfterNoticeTablePeer.GetFirst();

                fsm_.CommonAgreementUI.SetUp(notice.NoticeTitle, AfterNoticeTablePeer.GetBody());
                fsm_.CommonAgreementUI.Open();
            }

            /// <summary>
            /// AfterNoticeClose
            /// </summary>
            private void OnClick_AgreementClose()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                // Unsubscribes before closing, so the next OnCancelClick starts from no handler.
                fsm_.CommonAgreementUI.OnClickCloseEvent -= OnClick_AgreementClose;
                fsm_.CommonAgreementUI.Close();
            }
        }

        /// <summary>
        /// AgreementCheck
        /// </summary>
        protected class AgreementCheck : StateBase
        {
            /*----- private variable Start */

            private const string kInitApiServerTime = "InitApiServerTime";

            private CpTitleSceneFsm fsm_;

            private CpGameMain game_main_;

            /*----- private variable End */

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                game_main_ = fsm_.GetGameMain();

                // GetIsAgreed decides whether the terms popup is needed at all.
                if (!GetIsAgreed())
                {
                    if (fsm_.AgreementBeginUI == null)
                    {
                        // The popup is built once, added to the scene canvas and put into its
                        // closed state. The open check below can then call Open.
                        fsm_.AgreementBeginUI = Object.Instantiate<CpAgreementBeginPopup>(fsm_.agreement_begin_prefab_);
                        fsm_.Canvas.AddUI(fsm_.AgreementBeginUI.gameObject);
                        fsm_.AgreementBeginUI.Closed();
                    }

                    fsm_.AgreementBeginUI.SetUp();
                    if (!fsm_.AgreementBeginUI.IsOpened)
                    {
                        fsm_.AgreementBeginUI.Open();
                    }
                    // Handlers are added on every Enter and removed in Exit. Re-entry from
                    // AgreementDetailClose therefore leaves one handler of each kind.
                    fsm_.AgreementBeginUI.OnClickAgreementEvent += new System.Action(OnClick_Agreement);
                    fsm_.AgreementBeginUI.OnClickAgreeEvent += new System.Action(OnClick_Agree);
                }
                else
                {
                    // Already agreed: no popup is shown and the flow continues at once.
                    GotoNextState();
                }
            }

            public override void Exit()
            {
                // Guarded, because the popup exists only if an earlier Enter needed it.
                if (fsm_.AgreementBeginUI != null)
                {
                    fsm_.AgreementBeginUI.OnClickAgreementEvent -= OnClick_Agreement;
                    fsm_.AgreementBeginUI.OnClickAgreeEvent -= OnClick_Agree;
                }

                fsm_ = null;
                game_main_ = null;
            }

            private void GotoNextState()
            {
                // A user id of 0 means no account exists yet, so the takeover prompt comes before
                // login. Any other id goes straight to save data.
                if (game_main_.UserInfo.UserId == 0)
                {
                    Fsm.SendEvent((int)StateEvent.DataTakeOver);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.LoadSaveData);
                }
            }

            /// <summary>
            /// 利用規約への同意判定を行います.
            /// </summary>
            /// <returns></returns>
            private bool GetIsAgreed()
            {
                // The key holds the server init time saved at the last agreement. If it is missing
                // or empty, the terms are treated as never agreed.
                string agree_time_str = PlayerPrefs.GetString(kInitApiServerTime, string.Empty);
                if (string.IsNullOrEmpty(agree_time_str))
                {
                    //初回起動判定
                    return false;
                }

                // The stored time must be strictly newer than the BEGIN agreement's UpdateTime.
                // Example: stored 1000 with update 1000 shows the popup again; stored 1001 counts
                // as agreed.
                long agree_time = System.Convert.ToInt64(agree_time_str);
                long update_time = AgreementTablePeer.GetByPk((int)AgreementTablePeer.AGREEMENT_TYPE.BEGIN).UpdateTime;
                if (agree_time > update_time)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 利用規約への同意時刻を更新します.
            /// </summary>
            private void SaveAgreeTime()
            {
                // Stores the login's ServerInitTime as a string, and PlayerPrefs.Save writes it to
                // disk immediately.
                PlayerPrefs.SetString(kInitApiServerTime, game_main_.GameLoginInfo.ServerInitTime.ToString());
                PlayerPrefs.Save();
            }

            /// <summary>
            /// 同意button
            /// </summary>
            private void OnClick_Agree()
            {
                // The agreement time is saved before GotoNextState sends its event, so the record
                // exists whichever path follows.
                fsm_.AgreementBeginUI.Close();
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                SaveAgreeTime();
                GotoNextState();
            }

            /// <summary>
            /// 利用規約表示(プライバシーポリシー)
            /// </summary>
            private void OnClick_Agreement()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Leaving for AgreementDetail runs Exit, which unhooks this state's handlers while
                // the detail popup is up.
                Fsm.SendEvent((int)StateEvent.AgreementDetail);
            }
        }

        /// <summary>
        /// AgreementDetail
        /// </summary>
        protected class AgreementDetail : StateBase
        {
            private CpTitleSceneFsm fsm_;

            public override void Enter()
            {
                // The shared agreement popup may already exist from AfterMain; otherwise it is
                // built here on the foreground canvas.
                fsm_ = Owner as CpTitleSceneFsm;
                if (fsm_.CommonAgreementUI == null)
                {
                    fsm_.CommonAgreementUI = Object.Instantiate<CpCommonAgreementPopup>(fsm_.common_agreement_prefab_);
                    fsm_.AddForeGroundCanvas(fsm_.CommonAgreementUI);
                }

                fsm_.CommonAgreementUI.OnClickCloseEvent += new System.Action(OnClick_AgreementClose);
                // The title comes from AgreementTablePeer.GetByDevice and the body from
                // GetBodyByDevite, so the text depends on the device.
                AgreementTable.AgreementData data = AgreementTablePeer.GetByDevice();
                fsm_.CommonAgreementUI.SetUp(data.AgreementTitle, AgreementTablePeer.GetBodyByDevite());
                fsm_.CommonAgreementUI.Open();
            }

            public override void Exit()
            {
                // Removing a freshly constructed delegate still works, because delegate equality
                // compares the target and the method.
                fsm_.CommonAgreementUI.OnClickCloseEvent -= new System.Action(OnClick_AgreementClose);
                fsm_ = null;
            }

            /// <summary>
            /// 利用規約クローズボタン  
            /// </summary>
            private void OnClick_AgreementClose()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                // AgreementCheckに戻る
                Fsm.SendEvent((int)StateEvent.AgreementDetailClose);
            }
        }

        protected class AgreementDetailClose : StateBase
        {
            public override void Enter()
            {
                CpTitleSceneFsm fsm = Owner as CpTitleSceneFsm;

                // AgreementCheck is re-entered only when Close invokes its callback, so the terms
                // popup returns after the detail popup has closed.
                fsm.CommonAgreementUI.Close(new System.Action(() =>
                {
                    Fsm.SendEvent((int)StateEvent.AgreementCheck);
                }));
            }
        }

        /// <summary>
        /// データ引き継ぎ確認ポップアップ
        /// </summary>
        protected class DataTakeOver : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpGameLogin game_login_;

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                // The login object is found by type; NewlyNext resumes it later.
                game_login_ = Object.FindObjectOfType<CpGameLogin>();

                // When TAKE_OVER_DATA is active, the prompt offers both choices. Otherwise the
                // flow continues as a new player without asking.
                if (RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.TAKE_OVER_DATA))
                {
                    // OnClick_NewlyPlayEvent is passed in the first handler slot and
                    // OnClick_DataTakeOverEvent in the second, each paired with its table text for
                    // the button labels.
                    fsm_.ShowCommonPopS2Btn(TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATA_TAKE_OVER_TITLE), TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATA_TAKE_OVER_BODY), OnClick_NewlyPlayEvent, OnClick_DataTakeOverEvent, TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATA_TAKE_OVER_NEWLY_BUTTON), TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATA_TAKE_OVER_BUTTON));
                }
                else
                {
                    //強制メンテナンス中は引き継げません
                    NewlyNext();
                }
            }

            /// <summary>
            /// データ引き継ぎを行うボタン
            /// </summary>
            private void OnClick_DataTakeOverEvent()
            {
                // 外部ブラウザでデータ引き継ぎページを開きます.
                Fsm.SendEvent((int)StateEvent.DataTakeOverOpenURL);
            }

            /// <summary>
            /// 新規ではじめるボタン
            /// </summary>
            private void OnClick_NewlyPlayEvent()
            {
                NewlyNext();
            }

            private void NewlyNext()
            {
                // Resumes the suspended login as a new player, then waits in GameLoginWait for it
                // to complete or suspend again.
                game_login_.ResumeSuspendedProcess(new CpGameLogin.CpResumeInfo() { IsNewlyGameLogin = true });
                Fsm.SendEvent((int)StateEvent.GameLoginWait);
            }
        }

        /// <summary>
        /// データ引き継ぎのお問い合わせURL表示
        /// </summary>
        protected class DataTakeOverOpenURL : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpGameMain game_main_;
            private CpGameLogin game_login_;

            /// <summary>
            /// Example with base B, UUID u and platform value 2: "B?UUID=u&amp;type=2".
            /// </summary>
            private readonly string kUrlFormat = "{0}?UUID={1}&type={2}";

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                game_main_ = fsm_.GetGameMain();
                game_login_ = Object.FindObjectOfType<CpGameLogin>();

                // Subscribes before opening the browser, so the pause-and-return that follows
                // reaches this state.
                fsm_.OnApplicationPauseEvent += OnApplicationPause;

                // The platform enum is written as its integer value in the type parameter.
                string url = string.Format(kUrlFormat, game_main_.GameLoginInfo.DaltalorBridgeTakeoverUrl, game_main_.UserInfo.UserUuid, (int)CpChopinGameUtility.GetPlatForm());
                Application.OpenURL(url);
            }

            public override void Exit()
            {
                // Unsubscribes, so later pauses in other states do not resume the login again.
                fsm_.OnApplicationPauseEvent -= OnApplicationPause;

                fsm_ = null;
                game_main_ = null;
                game_login_ = null;
            }

            private void OnApplicationPause(bool state)
            {
                // Acts only on return to the foreground (false). Login then resumes as a takeover,
                // with IsNewlyGameLogin false.
                if (!state)
                {                    
                    CpGameLogin.CpResumeInfo resume_info = new CpGameLogin.CpResumeInfo();
                    resume_info.IsNewlyGameLogin = false;

                    game_login_.ResumeSuspendedProcess(resume_info);
                    Fsm.SendEvent((int)StateEvent.GameLoginWait);
                }
            }
        }

        /// <summary>
        /// データ引き継ぎのお問い合わせURL表示
        /// </summary>
        protected class DataTakeOverWebView : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpGameMain game_main_;
            private CpGameLogin game_login_;

            private readonly string kUrlFormat = "{0}?UUID={1}&type={2}";

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                game_main_ = fsm_.GetGameMain();
                game_login_ = Object.FindObjectOfType<CpGameLogin>();

                // Builds the same query string as DataTakeOverOpenURL but shows it in the in-app
                // web view.
                string url = string.Format(kUrlFormat, game_main_.GameLoginInfo.DaltalorBridgeTakeoverUrl, game_main_.UserInfo.UserUuid, (int)CpChopinGameUtility.GetPlatForm());

                // Both handlers are attached before Open, and Exit removes them.
                fsm_.GetWebViewController().OnBackPage += OnBackPage_WebView;
                fsm_.GetWebViewController().OnClose += OnClose_WebView;
                fsm_.GetWebViewController().Open(url);
            }

            public override void Exit()
            {
                fsm_.GetWebViewController().OnBackPage -= OnBackPage_WebView;
                fsm_.GetWebViewController().OnClose -= OnClose_WebView;
                fsm_ = null;
                game_main_ = null;
                game_login_ = null;
            }

            private void OnBackPage_WebView()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
            }

            /// <summary>
            /// Closing the web view plays the cancel sound and resumes the login as a takeover,
            /// then waits for the outcome in GameLoginWait.
            /// </summary>
            private void OnClose_WebView()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);

                CpGameLogin.CpResumeInfo resume_info = new CpGameLogin.CpResumeInfo();
                resume_info.IsNewlyGameLogin = false;

                game_login_.ResumeSuspendedProcess(resume_info);
                Fsm.SendEvent((int)StateEvent.GameLoginWait);
            }
        }

        /// <summary>
        /// CapacityShortageError
        /// </summary>
        protected class CapacityShortageError : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpGameLogin game_login_;

            private CpCommonPopS1Btn popup_;

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                // The login component is taken from the base class's Temp_Facilitator object, not
                // found by type as in the takeover states.
                game_login_ = Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

                // Exit destroys the popup and nulls this field, so each entry builds a fresh one.
                if (popup_ == null)
                {
                    popup_ = Object.Instantiate<CpCommonPopS1Btn>(fsm_.GetCommonPopS1Btn());
                    fsm_.AddForeGroundCanvas(popup_);
                }

                // Uses the fixed capacity-shortage message from CpDefine.
                popup_.SetUp(CpDefine.CapacityShortageErrMsg, "ＯＫ");
                // Removing before adding keeps exactly one OK handler.
                popup_.OnClickOkEvent -= OnClickOkBtn;
                popup_.OnClickOkEvent += OnClickOkBtn;
                popup_.Open();
            }

            public override void Exit()
            {
                popup_.OnClickOkEvent -= OnClickOkBtn;
                Object.DestroyObject(popup_.gameObject);
                popup_ = null;
                fsm_ = null;
                game_login_ = null;
            }

            private void OnClickOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                popup_.Close();
                // The login resumes with null resume info, then GameLoginWait picks up whatever
                // happens next.
                game_login_.ResumeSuspendedProcess(null);
                Fsm.SendEvent((int)StateEvent.GameLoginWait);
            }
        }

        /// <summary>
        /// ApiError
        /// </summary>
        protected class ApiError : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpGameLogin game_login_;

            private CpCommonPopS1Btn popup_;

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                // Same login lookup as CapacityShortageError.
                game_login_ = Owner.Temp_Facilitator.gameObject.GetComponent<CpGameLogin>();

                if (popup_ == null)
                {
                    popup_ = Object.Instantiate<CpCommonPopS1Btn>(fsm_.GetCommonPopS1Btn());
                    fsm_.AddForeGroundCanvas(popup_);
                }

                // Uses the owner's network error message. The popup is new on each entry, because
                // Exit destroys it.
                popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");

                popup_.OnClickOkEvent += OnClick_PopupOkBtn;
                popup_.Open();
            }

            public override void Exit()
            {
                popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
                Object.DestroyObject(popup_.gameObject);
                popup_ = null;
                game_login_ = null;
                fsm_ = null;
            }

            private void OnClick_PopupOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                popup_.Close();
                // After OK, the login resumes with no resume info and the state returns to
                // waiting.
                game_login_.ResumeSuspendedProcess(null);
                Fsm.SendEvent((int)StateEvent.GameLoginWait);
            }
        }

        /// <summary>
        /// ShaderSetUp
        /// </summary>
        protected class ShaderSetUp : StateBase
        {
            /// <summary>
            /// Shader asset names loaded from under kShaderPath.
            /// </summary>
            private string[] check_support_shader_list_ = new string[] {
            "DepthPass",
            "GlowBloom",
            "GlowBlur",
            "GlowComposite",
	        };

            private static readonly string kShaderPath = "Shader/Support/";

            public override void Enter()
            {
                // Glow shaders load only when all three hold: the device supports post glow,
                // POST_GLOW is active in the restriction table, and the player's config has glow
                // on.
                if (ShaderUtility.CheckPostGlowShaderSupportDevice() && RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.POST_GLOW) && Object.FindObjectOfType<CpGameMain>().LocalData.GameConfigration.IsGlowEffectOn)
                {
                    ShaderLoad();
                }

                CpTitleSceneFsm fsm = Owner as CpTitleSceneFsm;
                // Shader loading runs before this branch, so the Main route and the AfterMain
                // route both get it.
                if (fsm.GetGameMain().UserInfo.ServiceState == CpScheduleEvent.ServiceState.After)
                {
                    Fsm.SendEvent((int)StateEvent.AfterMain);
                    return;
                }

                Fsm.SendEvent((int)StateEvent.Main);
            }

            private void ShaderLoad()
            {
                for (int i = 0; i < check_support_shader_list_.Length; ++i)
                {
                    // Example: "Shader/Support/" + "GlowBlur" gives the Resources path
                    // "Shader/Support/GlowBlur".
                    string path = kShaderPath + check_support_shader_list_[i];
                    Shader shader = Resources.Load<Shader>(path);
                    if (shader != null)
                    {
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// SaveDataLoad
        /// </summary>
        protected class SaveDataLoad : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpGameMain game_main_;

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                game_main_ = fsm_.GetGameMain();

                // The overlay is not hidden in this state; later states show it again, and
                // NextScene hides it after the fade.
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                // The force load reports success and a message through
                // OnResponse_UserInfoForceLoad.
                fsm_.RequestForceLoad(OnResponse_UserInfoForceLoad);
            }

            public override void Exit()
            {
                fsm_ = null;
                game_main_ = null;
            }

            private void OnResponse_UserInfoForceLoad(bool is_success, string message)
            {
                // A failed load shows the retry popup. An empty user name leads to name input;
                // otherwise push registration comes next.
                if (!is_success)
                {
                    Fsm.SendEvent((int)StateEvent.SaveDataLoadError);
                }
                else if (string.IsNullOrEmpty(game_main_.UserInfo.UserName.Value))
                {
                    Fsm.SendEvent((int)StateEvent.InputUserName);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.PushNotificationRegister);
                }
            }
        }

        /// <summary>
        /// SaveDataLoadError
        /// </summary>
        protected class SaveDataLoadError : StateBase
        {
            private CpTitleSceneFsm fsm_;
            private CpCommonPopS1Btn popup_;

            public override void Enter()
            {
                fsm_ = (Owner as CpTitleSceneFsm);

                // Exit destroys the popup, so this builds a new one on every entry.
                if (popup_ == null)
                {
                    popup_ = Object.Instantiate<CpCommonPopS1Btn>(fsm_.GetCommonPopS1Btn());
                    fsm_.AddForeGroundCanvas(popup_);
                }

                popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");

                popup_.OnClickOkEvent += new System.Action(OnClick_PopupOkBtn);
                popup_.Open();
            }

            public override void Exit()
            {
                popup_.OnClickOkEvent -= new System.Action(OnClick_PopupOkBtn);
                Object.DestroyObject(popup_.gameObject);
                popup_ = null;
                fsm_ = null;
            }

            private void OnClick_PopupOkBtn()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                popup_.Close();
                // OK retries the load by re-entering SaveDataLoad.
                Fsm.SendEvent((int)StateEvent.LoadSaveData);
            }
        }


        /// <summary>
        /// InputUserName
        /// </summary>
        protected class InputUserName : StateBase
        {
            public override void Enter()
            {
                CpTitleSceneFsm fsm = (Owner as CpTitleSceneFsm);

                // The overlay covers the tutorial progress request and is hidden in its callback.
                fsm.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

                // The InputUserName scene is pushed only after TutorialProgressFsm reports that
                // the InputUserName progress request has finished.
                fsm.TutorialProgressFsm.Request(
                    TutorialProgress.InputUserName,
                    () =>
                    {
                        fsm.GetCommonLoading().Hide();
                        fsm.PushScene("InputUserName", null, true);
                    }
                );
            }
        }

        /// <summary>
        /// Implements ICpPurchaseInitListener so that CpPurchaseModule can report back through
        /// OnInitFinish.
        /// </summary>
        protected class PurchaseInit : StateBase, ICpPurchaseInitListener
        {
            /*----- private variable Start */
            private CpTitleSceneFsm fsm_;

            /// <summary>
            /// Set only from OnInitFinish. A failed init leaves it false, so a later InitPurchase
            /// tries again.
            /// </summary>
            private bool purchase_inited_;

            /// <summary>
            /// Holds the pending caller between InitPurchase and OnInitFinish, and is cleared after
            /// one call.
            /// </summary>
            private System.Action<bool> init_purchase_callback_;
            /*----- private variable End */

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;

                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
                InitPurchase(OnComplete_InitPurchase);
            }

            public override void Exit()
            {
                fsm_ = null;
            }

            /// <summary>
            /// Answers at once with true if a previous init succeeded. Otherwise it starts the
            /// module and waits for OnInitFinish.
            /// </summary>
            public void InitPurchase(System.Action<bool> callback)
            {
                if (purchase_inited_)
                {
                    callback(true);
                    return;
                }

                // The callback is stored before the module call, so it is in place even if
                // OnInitFinish runs before InitPurchase returns.
                init_purchase_callback_ = callback;
                CpPurchaseModule.InitPurchase(this);
            }

            public void OnInitFinish(bool isInit)
            {
                purchase_inited_ = isInit;

                // Calls the pending callback once and then clears it. A second OnInitFinish
                // without a new InitPurchase calls nothing.
                if (init_purchase_callback_ != null)
                {
                    init_purchase_callback_(isInit);
                    init_purchase_callback_ = null;
                }
            }

            /// <summary>
            /// 完了時コール
            /// </summary>
            private void OnComplete_InitPurchase(bool is_success)
            {
                // A login flag can force the purchase module to clear its purchases before the
                // flow moves on.
                if (fsm_.GetGameMain().GameLoginInfo.IsForcePurchaseClear)
                {
                    fsm_.GetGameMain().PurchaseModule.ClearPurchase();
                }

                // Either result moves on to InviteRegister, so a failed store init does not hold
                // up the login.
                if (is_success)
                {
                    Fsm.SendEvent((int)StateEvent.InviteRegister);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.InviteRegister);
                }
            }
        }

        /// <summary>
        /// PushNotification/Register
        /// </summary>
        protected class PushNotificationRegister : StateBase
        {
            public override void Enter()
            {
                CpTitleSceneFsm fsm = (Owner as CpTitleSceneFsm);

                // Adds a registration component to the game main object and starts it. The state
                // moves on without waiting for it to finish.
                CpPushNotificationRegisterFsm fsm_register = fsm.GetGameMain().gameObject.AddComponent<CpPushNotificationRegisterFsm>();
                fsm_register.DoRegister();

                Fsm.SendEvent((int)StateEvent.PurchaseInit);
            }
        }

        protected class InviteRegister : StateBase
        {
            public override void Enter()
            {
                CpTitleSceneFsm fsm = (Owner as CpTitleSceneFsm);

                // Like push registration: the component is added and started, and the flow
                // continues to NextScene at once.
                CpInviteRegisterFsm fsm_register = fsm.GetGameMain().gameObject.AddComponent<CpInviteRegisterFsm>();
                fsm_register.StartRegister();

                Fsm.SendEvent((int)StateEvent.NextScene);
            }
        }


        /// <summary>
        /// Main
        /// </summary>
        protected class Main : StateBase
        {
            /*----- private variable Start */

            private CpTitleSceneFsm fsm_;

            /*----- private variable End */

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;

                // Handlers are added on every entry and removed in Exit, so a return from
                // AssetDeleteClose leaves one of each.
                fsm_.TitleUI.OnClickStartEvent += new System.Action(OnClick_StartEvent);
                fsm_.TitleUI.OnClickDaltalorBridgeEvent += new System.Action(OnClick_DaltalorBridgeEvent);
                fsm_.TitleUI.OnClickFfportalEvent += new System.Action(OnClick_FfportalEvent);
                fsm_.TitleUI.OnClickAssetDeleteEvent += new System.Action(OnClick_AssetDeleteEvent);
                // The four flags come from the restriction table. The last one is true only on
                // Android with TITLE_ANDROID_CACHE active.
                fsm_.TitleUI.SetUp(CpChopinGameUtility.GetAppBuildVersion(), fsm_.GetGameMain().UserInfo.UserId,
                    RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.TITLE_DALTALOR_BRIDGE),
                    RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.TITLE_FF_PORTAL),
                    RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.CACHE_CLEAR),
                    CpChopinGameUtility.GetPlatForm() == EnumDefine.PLAT_FORM.ANDROID && RestrictionTablePeer.IsActive(RestrictionTablePeer.FUNCTION_KEY.TITLE_ANDROID_CACHE)
                    );

                if (!fsm_.TitleUI.IsOpened)
                {
                    fsm_.TitleUI.Open();
                }
            }

            public override void Exit()
            {
                // Checked for null because OnDestroy may already have destroyed and cleared the
                // title.
                if (fsm_.TitleUI != null)
                {
                    fsm_.TitleUI.OnClickStartEvent -= new System.Action(OnClick_StartEvent);
                    fsm_.TitleUI.OnClickDaltalorBridgeEvent -= new System.Action(OnClick_DaltalorBridgeEvent);
                    fsm_.TitleUI.OnClickFfportalEvent -= new System.Action(OnClick_FfportalEvent);
                    fsm_.TitleUI.OnClickAssetDeleteEvent -= new System.Action(OnClick_AssetDeleteEvent);
                }

                fsm_ = null;
            }

            /// <summary>
            /// 画面タッチ（TapToStart）AgreementChekへ遷移
            /// </summary>
            private void OnClick_StartEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // A tap starts the login path at the terms check.
                Fsm.SendEvent((int)StateEvent.AgreementCheck);
            }

            /// <summary>
            ///  ブリッジへのURL遷移
            /// </summary>
            private void OnClick_DaltalorBridgeEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // Opens CpDefine.DaltalorBridgeFfgmUrl outside the app; the state stays on the
                // title.
                Application.OpenURL(CpDefine.DaltalorBridgeFfgmUrl);
            }

            /// <summary>
            ///  FF_PORTALへの遷移
            /// </summary>
            private void OnClick_FfportalEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                string bundle_id = string.Empty;
                bundle_id = CpDefine.FfportalBundleIdentifier;
                // Passes the bundle identifier and URL scheme from CpDefine to
                // NpURL.OpenAppScheme.
                NpURL.OpenAppScheme(bundle_id, CpDefine.FfportalUrlScheme);
            }

            /// <summary>
            /// キャッシュ削除ボタン
            /// </summary>
            private void OnClick_AssetDeleteEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                Fsm.SendEvent((int)StateEvent.AssetDelete);
            }
        }

        protected class AssetDelete : StateBase
        {
            /// <summary>
            /// PlayerPrefs key that OnClick_OkEvent sets before restarting at Boot.
            /// </summary>
            private readonly string kLocalAssetDeleteKey = "LocalAssetDelete";

            private CpTitleSceneFsm fsm_;

            public override void Enter()
            {
                fsm_ = Owner as CpTitleSceneFsm;
                // Builds the confirmation popup on first use and reuses it afterwards.
                if (fsm_.AssetDeletePopupUI == null)
                {
                    fsm_.AssetDeletePopupUI = Object.Instantiate<CpAssetDeletePopup>(fsm_.asset_delete_popup_prefab_);
                    fsm_.AddForeGroundCanvas(fsm_.AssetDeletePopupUI);
                }

                // Added on each entry and removed in Exit, so reopening keeps one handler per
                // button.
                fsm_.AssetDeletePopupUI.OnClickOkEvent += new System.Action(OnClick_OkEvent);
                fsm_.AssetDeletePopupUI.OnClickCancelEvent += new System.Action(OnClick_CancelEvent);
                fsm_.AssetDeletePopupUI.SetUp();
                fsm_.AssetDeletePopupUI.Open();
            }

            public override void Exit()
            {
                fsm_.AssetDeletePopupUI.OnClickOkEvent -= new System.Action(OnClick_OkEvent);
                fsm_.AssetDeletePopupUI.OnClickCancelEvent -= new System.Action(OnClick_CancelEvent);
                fsm_ = null;
            }

            private void OnClick_CancelEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
                // Cancel leaves closing to AssetDeleteClose, which returns to Main when Close
                // finishes.
                Fsm.SendEvent((int)StateEvent.AssetDeleteClose);
            }

            private void OnClick_OkEvent()
            {
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // The popup is closed and the screen faded out before any data changes. The work
                // runs in the fade-out callback.
                fsm_.AssetDeletePopupUI.Close();

                fsm_.FadeOut(() =>
                {
                    CpAssetBundleLoad asset_load = fsm_.GetGameMain().GetComponent<CpAssetBundleLoad>();
                    // Stops any running asset bundle load, then records the delete request.
                    // PlayerPrefs.Save writes it to disk before the scene restarts at Boot.
                    asset_load.Cancel();
                    PlayerPrefs.SetInt(kLocalAssetDeleteKey, (int)CpDefine.CpComplete.Do);
                    PlayerPrefs.Save();
                    fsm_.GetGameMain().StartScene("Boot");
                }, false);
            }
        }

        protected class AssetDeleteClose : StateBase
        {
            public override void Enter()
            {
                CpTitleSceneFsm fsm = Owner as CpTitleSceneFsm;

                // Main is entered only from Close's callback, so the title's handlers come back
                // after the popup has closed.
                fsm.AssetDeletePopupUI.Close(new System.Action(() =>
                {
                    Fsm.SendEvent((int)StateEvent.Main);
                }));
            }
        }

        /// <summary>
        /// NextScene
        /// </summary>
        protected class NextScene : StateBase
        {
            private CpTitleSceneFsm fsm_;

            public override void Enter()
            {
                // The login tracking event is sent before the fade, while the user id is in
                // UserInfo.
                TrackingLoginEvent();
                fsm_ = Owner as CpTitleSceneFsm;
                fsm_.FadeOut(OnFinish_FadeOut, false);
            }

            public override void Exit()
            {
                fsm_ = null;
            }

            /// <summary>
            /// Runs after the fade-out. It hides the overlay left up by the earlier states,
            /// releases this scene's canvas, then starts MasterDataApi.
            /// </summary>
            private void OnFinish_FadeOut()
            {
                fsm_.GetCommonLoading().Hide();
                fsm_.ReleaseCanvas();
                fsm_.StartScene("MasterDataApi");
            }

            /// <summary>
            /// LOGIN用のトラッキングイベント送信
            /// </summary>
            private void TrackingLoginEvent()
            {
                CpGameMain game_main = Owner.GetGameMain();
                CpUserInfo user_info = game_main.UserInfo;

                // userid
                long userid = user_info.UserId;

                // トラッキングの設定
                TrackingToolSettingArgs setting_args = new TrackingToolSettingArgs();
                // Settings are updated with the user id as a string before the LOGIN request is
                // sent.
                setting_args.Add(TrackingToolDefine.SettingParam.USER_ID, userid.ToString());
                TrackingTool.SettingUpdate(setting_args);

                // LOGINイベント送信
                TrackingToolSendArgs send_args = new TrackingToolSendArgs();
                // The send arguments are passed empty.
                TrackingTool.SendTrackingRequest(TrackingToolDefine.RequestEvent.LOGIN, send_args);
            }
        }

        /// <summary>
        /// FinishMain
        /// </summary>
        protected class FinishMain : StateBase
        {
            /*----- private variable Start */

            private CpTitleSceneFsm fsm_;

            /*----- private variable End */

            /// <summary>
            /// 開始
            /// </summary>
            public override void Enter()
            {
                // Shown when the service state is Finish. It loads the schedule event like
                // AfterMain but attaches no tap handler, so the title has no action.
                fsm_ = Owner as CpTitleSceneFsm;

                // 表示データのロード
                CpResourceManager resource_manager = fsm_.GetResourceManager();
                if (resource_manager != null)
                {
                    resource_manager.LoadAsync<CpScheduleEvent>(CpGameLogin.AssetPath, null, OnLoadSuccess, OnLoadFailed);
                }
            }

            /// <summary>
            /// 終了
            /// </summary>
            public override void Exit()
            {
                fsm_ = null;
            }
            /// <summary>
            /// 表示用のデータのロードに成功した時に呼ばれます.
            /// </summary>
            /// <param name="resource">Resource.</param>
            /// <param name="user_data">User data.</param>
            private void OnLoadSuccess(object resource, object user_data)
            {
                CpScheduleEvent event_sched = resource as CpScheduleEvent;

                // A resource that is not a CpScheduleEvent only fades in, leaving the title as
                // Initialize built it.
                if (event_sched == null)
                {
                    fsm_.FadeIn(null, false);
                    return;
                }

                // init the title
                fsm_.TitleUI.SetUp(CpChopinGameUtility.GetAppBuildVersion(), fsm_.GetGameMain().UserInfo.UserId, false, false, false, false, event_sched.title_message_);
                if (!fsm_.TitleUI.IsOpened)
                {
                    fsm_.TitleUI.Open();
                }

                fsm_.FadeIn(null, false);
            }
            /// <summary>
            /// 表示用のデータのロードに失敗した時に呼ばれます.
            /// </summary>
            /// <param name="uri">URI.</param>
            /// <param name="user_data">User data.</param>
            private void OnLoadFailed(string uri, object user_data)
            {
                // With no schedule message, the title opens with all four feature flags false.
                fsm_.TitleUI.SetUp(CpChopinGameUtility.GetAppBuildVersion(), fsm_.GetGameMain().UserInfo.UserId, false, false, false, false);
                if (!fsm_.TitleUI.IsOpened)
                {
                    fsm_.TitleUI.Open();
                }

                fsm_.FadeIn(null, false);
            }
        }

        /// <summary>
        /// DestroyState
        /// </summary>
        protected class DestroyState : StateBase
        {
            public override void Enter()
            {
                CpTitleSceneFsm fsm = Owner as CpTitleSceneFsm;

                // Reached from any state on the base Finished event. Hiding the overlay here keeps
                // it from outliving the scene.
                fsm.GetCommonLoading().Hide();
            }
        }

        /// <summary>
        /// ゲームログイン完了待ち状態です.
        /// </summary>
        protected class GameLoginWait : StateBase
        {
            /*----- private variable Start */
            private CpTitleSceneFsm fsm_;

            private CpGameLogin game_login_;
            /*----- private variable End */

            public override void Enter()
            {
                // The login object is found by type. Its state on entry decides whether to finish
                // now, branch on a suspension, or wait.
                fsm_ = Owner as CpTitleSceneFsm;
                game_login_ = Object.FindObjectOfType<CpGameLogin>();

                // A login that completed before this entry is handled at once, without
                // subscribing.
                if (game_login_.IsComplete)
                {
                    DoGameLoginCompleteProcess();
                    return;
                }

                // 中断・または完了時のリスナを登録しておきます.
                game_login_.OnSuspended -= OnSuspended_GameLogin;
                game_login_.OnComplete -= OnComplete_GameLogin;
                // Removing before adding keeps one listener of each kind, even across the many
                // entries into this state.
                game_login_.OnSuspended += OnSuspended_GameLogin;
                game_login_.OnComplete += OnComplete_GameLogin;

                // A login already suspended is dispatched now; the listeners above catch any later
                // suspension.
                if (game_login_.IsSuspended)
                {
                    DoGameLoginSuspendedProcess(game_login_.SuspendedType);
                    return;
                }

                // Still running: the overlay shows until OnComplete_GameLogin or
                // DoGameLoginSuspendedProcess hides it.
                fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);

            }

            public override void Exit()
            {
                // Guarded because a completed login has already been destroyed here and its
                // listeners removed.
                if (game_login_ != null)
                {
                    game_login_.OnSuspended -= OnSuspended_GameLogin;
                    game_login_.OnComplete -= OnComplete_GameLogin;
                }

                fsm_ = null;
                game_login_ = null;
            }

            /// <summary>
            /// GameLogin完了時の処理を行います.
            /// </summary>
            private void DoGameLoginCompleteProcess()
            {
                // Destroys the CpGameLogin component once it has finished, updates the title's
                // shown id, then loads save data.
                Object.Destroy(game_login_);
                fsm_.TitleUI.UpdateUserId(fsm_.GetGameMain().UserInfo.UserId);
                Fsm.SendEvent((int)StateEvent.LoadSaveData);
            }
            /// <summary>
            /// GameLogin中断時の処理を行います.
            /// </summary>
            private void DoGameLoginSuspendedProcess(CpGameLogin.CpSuspendedType suspended_type)
            {
                //一旦消しておく
                fsm_.GetCommonLoading().Hide();
                // TakeoverData returns to the prompt. CapacityShortageError gets its own popup.
                // Any type not listed here falls through to ApiError.
                if (suspended_type == CpGameLogin.CpSuspendedType.TakeoverData)
                {
                    // データ引き継ぎ確認ポップアップを表示
                    Fsm.SendEvent((int)StateEvent.DataTakeOver);
                }
                else if (suspended_type == CpGameLogin.CpSuspendedType.RequiringAppUpdate)
                {
                    // App update required, user capacity over and salvage data all fade out and
                    // restart from the Boot scene.
                    fsm_.FadeOut(() =>
                    {
                        fsm_.StartScene("Boot");
                    }, false);
                }
                else if (suspended_type == CpGameLogin.CpSuspendedType.UserCapacityOver)
                {
                    fsm_.FadeOut(() =>
                    {
                        fsm_.StartScene("Boot");
                    }, false);
                }
                else if (suspended_type == CpGameLogin.CpSuspendedType.SalvageData)
                {
                    fsm_.FadeOut(() =>
                    {
                        fsm_.StartScene("Boot");
                    }, false);
                }
                else if (suspended_type == CpGameLogin.CpSuspendedType.CapacityShortageError)
                {
                    Fsm.SendEvent((int)StateEvent.CapacityShortageError);
                }
                else
                {
                    Fsm.SendEvent((int)StateEvent.ApiError);
                }
            }
            /// <summary>
            /// GameLogin中断時のコールバック.
            /// </summary>
            private void OnSuspended_GameLogin(object sender, CpGameLogin.CpSuspendedType suspended_type)
            {
                DoGameLoginSuspendedProcess(suspended_type);
            }

            /// <summary>
            /// GameLogin完了時のコールバック.
            /// </summary>
            private void OnComplete_GameLogin(object sender)
            {
                // 中断・または完了時のリスナを解除しておきます.
                game_login_.OnSuspended -= OnSuspended_GameLogin;
                // Listeners are removed before DoGameLoginCompleteProcess destroys the login
                // component.
                game_login_.OnComplete -= OnComplete_GameLogin;

                fsm_.GetCommonLoading().Hide();
                DoGameLoginCompleteProcess();
            }
        }

        #endregion // States
    }
}

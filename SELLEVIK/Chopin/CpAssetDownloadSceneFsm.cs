/*
 * Runs the asset download scene as a Unity state machine. Initialize sets up the job-animation and
 * progress screens. UpdateDownloadList sends the locally stored asset hashes to the server and
 * stores the lists it returns. Lua, tutorial bundles, main bundles and master data then load one
 * stage at a time, and Complete closes the screens and runs the caller's callback. Each stage
 * finds its loader component in the scene and forwards progress to helpers on the outer class. A
 * failing stage records its error on the outer object and moves to Error, whose OK button re-sends
 * that stage's event with true so the stage resumes its load.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using UnityEngine;

using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// Outer object shared by every nested state. States reach it through Owner and read or write
    /// its error, progress and UI fields, so these fields carry data from one stage to the next.
    /// </summary>
    public class CpAssetDownloadSceneFsm : CpSceneBaseWithTitlePanelFsm {

        /// <summary>
        /// Passed in as the scene's StartParameter. Initialize copies it to SceneStartParamater,
        /// and Complete invokes CompleteCallback once every screen it waits on has closed, then
        /// drops the reference.
        /// </summary>
        public class CpSceneStartParameter {
            private Action complete_callback_;

            public CpSceneStartParameter() {
            }

            public Action CompleteCallback {
                get { return complete_callback_; }
                set { complete_callback_ = value; }
            }
        }

        /// <summary>
        /// Events are cast to int for AddTransition and SendEvent. An event moves the machine only
        /// where InitStateTableImpl_ registered an edge from the current state.
        /// </summary>
        private enum StateEvent {
            Finished,
            MasterDataLoad,
            LuaLoad,
            TutorialAssetBundleLoad,
            MainAssetBundleLoad,
            UpdateDownloadList,
            Error,
            Complete,
        }

        /// <summary>
        /// Set by a loading stage before it sends Error. Error picks the popup text from it, and
        /// None leaves the text empty.
        /// </summary>
        public enum CpErrorType {
            None,
            LoadError,
            CapacityShortageError,
        }

        /// <summary>
        /// Records which stage failed, so the Error state's OK handler knows which event to re-send
        /// for the retry.
        /// </summary>
        public enum CpErrorAssetKind {
            None,
            MasterData,
            Lua,
            TutorialAssetBundle,
            MainAssetBundle,
            UpdateDownloadList,
        }

        private CpSceneStartParameter scene_start_paramater_;
        private CpErrorAssetKind error_asset_kind_;
        private CpErrorType error_type_;
        /// <summary>
        /// Set to 4 or 3 in Initialize, depending on IsNeedWaitMainAssetBundleLoad.
        /// </summary>
        private int asset_kind_max_;
        /// <summary>
        /// Copied from current_progress_rate_ by SetAssetKindProgress each time a stage succeeds.
        /// </summary>
        private double asset_kind_progress_rate_ = 0.0;
        /// <summary>
        /// Last per-file rate passed through CalcCurrentProgress, so it is never above 1.0.
        /// </summary>
        private double current_progress_rate_ = 0.0;
        /// <summary>
        /// PlayerPrefs key. SavePlayedJobAnimation stores 1 under it, and any nonzero value makes
        /// GetIsUnplayedJobAnimation return true.
        /// </summary>
        private static readonly string kJobAnimationPlayCompleted = "JobAnimationPlayCompleted";

        public CpSceneStartParameter SceneStartParamater
        {
            get { return scene_start_paramater_; }
            set { scene_start_paramater_ = value; }
        }

        public CpErrorAssetKind ErrorAssetKind
        {
            get { return error_asset_kind_; }
            set { error_asset_kind_ = value; }
        }

        public CpErrorType ErrorType
        {
            get { return error_type_; }
            set { error_type_ = value; }
        }

        public int AssetKindMax
        {
            get { return asset_kind_max_; }
            set { asset_kind_max_ = value; }
        }

        public double AssetKindProgressRate
        {
            get { return asset_kind_progress_rate_; }
            set { asset_kind_progress_rate_ = value; }
        }

        public double CurrentProgressRate
        {
            get { return current_progress_rate_; }
            set { current_progress_rate_ = value; }
        }

        /// <summary>
        /// Prefab cloned lazily by Initialize. The clone is kept in job_animation_ui_ and reused on
        /// later entries into Initialize.
        /// </summary>
        [Tooltip("ジョブアニメーション画面")]
        [SerializeField]
        private CpJobAnimation job_animation_ui_prefab_;

        [Tooltip("ダウンロード画面")]
        [SerializeField]
        private CpDownLoading down_loading_ui_prefab_;

        private CpJobAnimation job_animation_ui_;
        private CpDownLoading down_loading_ui_;
        /// <summary>
        /// Created on the first entry into Error and reused for every later error, so this object
        /// holds at most one error popup.
        /// </summary>
        private CpCommonPopS1Btn error_popup_;

        /// <summary>
        /// Exposes the prefab, not the live instance; JobAnimationUI holds the instance.
        /// </summary>
        public CpJobAnimation JobAnimationUIBase { get { return job_animation_ui_prefab_; } }

        public CpDownLoading DownLoadingUIBase { get { return down_loading_ui_prefab_; } }

        public CpJobAnimation JobAnimationUI {
            get { return job_animation_ui_; }
            set { job_animation_ui_ = value; }
        }

        public CpDownLoading DownLoadingUI {
            get { return down_loading_ui_; }
            set { down_loading_ui_ = value; }
        }

        public CpCommonPopS1Btn ErrorPopup {
            get { return error_popup_; }
            set { error_popup_ = value; }
        }

        /// <summary>
        /// Builds the stage graph. UpdateDownloadList, Lua and the tutorial bundles run in a fixed
        /// order, while master data and main bundles may follow each other in either order. Every
        /// loading stage and UpdateDownloadList can fall to Error, and Error can return to any of
        /// them. Complete is reached only from MainAssetBundleLoad or MasterDataLoad, and Destroy
        /// is accepted from any state.
        /// </summary>
        protected override void InitStateTableImpl_ () {
            AddTransition<Initialize, UpdateDownloadList> ((int)StateEvent.UpdateDownloadList);
            AddTransition<UpdateDownloadList, LuaLoad> ((int)StateEvent.LuaLoad);
            AddTransition<UpdateDownloadList, Error> ((int)StateEvent.Error);
            AddTransition<LuaLoad, TutorialAssetBundleLoad> ((int)StateEvent.TutorialAssetBundleLoad);
            AddTransition<LuaLoad, Error> ((int)StateEvent.Error);
            AddTransition<TutorialAssetBundleLoad, MasterDataLoad> ((int)StateEvent.MasterDataLoad);
            AddTransition<TutorialAssetBundleLoad, MainAssetBundleLoad> ((int)StateEvent.MainAssetBundleLoad);
            AddTransition<TutorialAssetBundleLoad, Error> ((int)StateEvent.Error);
            AddTransition<MainAssetBundleLoad, MasterDataLoad> ((int)StateEvent.MasterDataLoad);
            AddTransition<MainAssetBundleLoad, Complete> ((int)StateEvent.Complete);
            AddTransition<MainAssetBundleLoad, Error> ((int)StateEvent.Error);
            AddTransition<MasterDataLoad, Complete> ((int)StateEvent.Complete);
            AddTransition<MasterDataLoad, MainAssetBundleLoad> ((int)StateEvent.MainAssetBundleLoad);
            AddTransition<MasterDataLoad, Error> ((int)StateEvent.Error);
            AddTransition<Error, MasterDataLoad> ((int)StateEvent.MasterDataLoad);
            AddTransition<Error, LuaLoad> ((int)StateEvent.LuaLoad);
            AddTransition<Error, TutorialAssetBundleLoad> ((int)StateEvent.TutorialAssetBundleLoad);
            AddTransition<Error, MainAssetBundleLoad> ((int)StateEvent.MainAssetBundleLoad);
            AddTransition<Error, UpdateDownloadList> ((int)StateEvent.UpdateDownloadList);
            AddAnyTransition<DestroyState> ((int)CpSceneBaseFsm.StateEvent.Destroy);
            state_machine_.SetStartState<Initialize>();
        }

        /// <summary>
        /// Caps the rate at 1.0 and stores it as the current rate; values below zero pass through
        /// unchanged. For example, 1.3 is stored and returned as 1.0, while 0.4 stays 0.4.
        /// </summary>
        public double CalcCurrentProgress(double progress)
        {
            if(progress > 1.0)
            {
                progress = 1.0;
            }
            current_progress_rate_ = progress;
            return current_progress_rate_;
        }

        /// <summary>
        /// Snapshots the current per-file rate as the finished rate for the stage. Stages call it
        /// right after UpdateSingleProgressValue(1.0), so the snapshot is 1.0 on those paths.
        /// </summary>
        public double SetAssetKindProgress()
        {
            asset_kind_progress_rate_ = current_progress_rate_;
            return asset_kind_progress_rate_;
        }

        /// <summary>
        /// Shows the count as equal to max, which draws a full bar. Stages call it on success with
        /// the last max reported by OnProgress; for example, max 12 shows 12 of 12.
        /// </summary>
        public void UpdateProgressValue(int max)
        {
            UpdateProgressValue(max, max);
        }

        public void UpdateProgressValue(int count, int max)
        {
            down_loading_ui_.UpdateProgressValue(count,max);
        }

        /// <summary>
        /// Routes through CalcCurrentProgress so the bar never receives a value above 1.0 and
        /// current_progress_rate_ stays in step with what is shown.
        /// </summary>
        public void UpdateSingleProgressValue(double progress_rate)
        {
            down_loading_ui_.UpdateSingleProgressValue(CalcCurrentProgress(progress_rate));
        }

        /// <summary>
        /// Maps the loader's state to the overall status text. Any state other than downloading,
        /// deploying or connecting shows the None text.
        /// </summary>
        public void UpdateProgressStateText(CpGameDataLoadBase.LOAD_STATE load_state)
        {
            switch (load_state) {
                case CpGameDataLoadBase.LOAD_STATE.DOWNLOADING:
                    down_loading_ui_.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.DownLoading);
                    break;
                case CpGameDataLoadBase.LOAD_STATE.DEPLOYING:
                    down_loading_ui_.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.Deploying);
                    break;
                case CpGameDataLoadBase.LOAD_STATE.CONNECTING:
                    down_loading_ui_.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.Connecting);
                    break;
                default:
                    down_loading_ui_.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.None);
                    break;
            }
        }

        /// <summary>
        /// Same mapping as UpdateProgressStateText, but applied to the per-file status text.
        /// </summary>
        public void UpdateSingleProgressStateText(CpGameDataLoadBase.LOAD_STATE load_state)
        {
            switch (load_state) {
                case CpGameDataLoadBase.LOAD_STATE.DOWNLOADING:
                    down_loading_ui_.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.DownLoading);
                    break;
                case CpGameDataLoadBase.LOAD_STATE.DEPLOYING:
                    down_loading_ui_.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.Deploying);
                    break;
                case CpGameDataLoadBase.LOAD_STATE.CONNECTING:
                    down_loading_ui_.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.Connecting);
                    break;
                default:
                    down_loading_ui_.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.None);
                    break;
            }
        }

        /// <summary>
        /// True only for a user with a nonzero id who has finished the tutorial. It decides whether
        /// main bundles are loaded and awaited before Complete, and it sets AssetKindMax to 4
        /// instead of 3.
        /// </summary>
        public bool IsNeedWaitMainAssetBundleLoad()
        {
            return (GetGameMain().UserInfo.UserId != 0L && GetGameMain().UserInfo.IsFinishedTutorial);
        }

        /// <summary>
        /// Returns true once the key holds a nonzero value, that is, after SavePlayedJobAnimation
        /// has run. Initialize and Complete open and close the job animation only while this
        /// returns false.
        /// </summary>
        public bool GetIsUnplayedJobAnimation()
        {
            return PlayerPrefs.GetInt(kJobAnimationPlayCompleted, 0) != 0;
        }

        public void SavePlayedJobAnimation()
        {
            // Save writes the value to storage immediately, so the played flag persists even if
            // the app does not shut down normally.
            PlayerPrefs.SetInt(kJobAnimationPlayCompleted, 1);
            PlayerPrefs.Save();
        }

        protected override float GetCanvasDepth()
        {
            return 4;
        }

        /// <summary>
        /// Start state. It copies the start parameter, builds or reuses the screens and resets
        /// every progress display. It then starts the title music, keeps the screen awake, fades in
        /// and immediately sends UpdateDownloadList.
        /// </summary>
        protected class Initialize : DownloadStateBase {

            CpAssetDownloadSceneFsm fsm_;

            public Initialize() {
                
            }

            public override void Enter() {
                base.Enter();

                fsm_ = Owner as CpAssetDownloadSceneFsm;

                //起動時に遷移用に保持したデータ保持
                if (fsm_.StartParameter != null) {
                    // The explicit cast throws if StartParameter holds any other type, so callers
                    // must pass a CpSceneStartParameter or null.
                    fsm_.SceneStartParamater = (CpAssetDownloadSceneFsm.CpSceneStartParameter)fsm_.StartParameter;
                }

                //ジョブアニメーション
                if (!fsm_.GetIsUnplayedJobAnimation()) {
                    if (fsm_.JobAnimationUI == null) {
                        fsm_.JobAnimationUI = GameObject.Instantiate<CpJobAnimation>(fsm_.JobAnimationUIBase);
                        fsm_.Canvas.AddUI(fsm_.JobAnimationUI.gameObject);
                    }
                    fsm_.JobAnimationUI.SetUp();
                    fsm_.JobAnimationUI.Open();
                }

                // The downloading screen is created once and reused. SetUp and Open run on every
                // entry, so a re-entered scene starts from a fresh display.
                if (fsm_.DownLoadingUI == null) {
                    fsm_.DownLoadingUI = GameObject.Instantiate<CpDownLoading>(fsm_.DownLoadingUIBase);
                    fsm_.Canvas.AddUI(fsm_.DownLoadingUI.gameObject);
                }
                fsm_.DownLoadingUI.SetUp(1f, false);
                fsm_.DownLoadingUI.Open();

                if (fsm_.IsNeedWaitMainAssetBundleLoad()) {
                    // Four asset kinds when main bundles are awaited (Lua, tutorial, main,
                    // master), three otherwise.
                    fsm_.AssetKindMax = 4;
                }
                else {
                    fsm_.AssetKindMax = 3;
                }

                //プログレスバー初期化
                fsm_.AssetKindProgressRate = 0.0;
                fsm_.CurrentProgressRate = 0.0;
                fsm_.UpdateProgressStateText(CpGameDataLoadBase.LOAD_STATE.CONNECTING); //ダウンロード表示初期化
                fsm_.UpdateProgressValue(0, 0);
                fsm_.UpdateSingleProgressValue(0.0);
                fsm_.UpdateSingleProgressStateText(CpGameDataLoadBase.LOAD_STATE.CONNECTING);

                //アセットバンドルが未ダウンロードの状態で開始した場合にタイトルBGMが流れないので再生開始処理を入れる
                fsm_.ChangeBGM(CpSoundEnum.kTitleBgmId);

                //ダウンロード画面ではスリープしない
                Screen.sleepTimeout = SleepTimeout.NeverSleep; 

                fsm_.FadeIn(null, false);

                // Sent last, after every UI field used by the later stages has been assigned,
                // because UpdateDownloadList and the loaders call into DownLoadingUI.
                Fsm.SendEvent((int)StateEvent.UpdateDownloadList);
            }
        }

        /// <summary>
        /// Asks the server which assets are needed. The request carries the platform and the
        /// url/hash pairs read from local list files. The response replaces the login info's asset,
        /// Lua and master lists.
        /// </summary>
        private class UpdateDownloadList : DownloadStateBase {

            /// <summary>
            /// Base names of the local list files under persistentDataPath; LoadHashData appends
            /// the downloader's file extension.
            /// </summary>
            private static readonly string kMainAssetListFileName = "AssetBundle_Main";
            private static readonly string kTutorialAssetListFileName = "AssetBundle_Tutorial";
            private static readonly string kLuaAssetListFileName = "Lua";
            private static readonly string kMasterDataAssetListFileName = "MasterData";

            /// <summary>
            /// Confirmation text; {0} is filled with the response's download_size.
            /// </summary>
            private static readonly string kDLConfirmPopMessage = "データをダウンロードします。\n(Wi-Fi環境で行う事をお勧めします)\n\nダウンロードサイズ：約{0}MB";

            private CpAssetDownloadSceneFsm fsm_;
            private CpAssetDownloadManager asset_manager_;

            public override void Enter() {
                base.Enter();

                fsm_ = Owner as CpAssetDownloadSceneFsm;
                asset_manager_ = GameObject.FindObjectOfType<CpAssetDownloadManager>();

                GenericClient<AssetDownloadListRequest, AssetDownloadListResponse>.DoRequest((AssetDownloadListRequest request) => {
                    request.os_type = (int)CpChopinGameUtility.GetPlatForm();
                    request.asset = GenerateAssetDownloadInfo(AssetType.AssetBundle);
                    request.lua = GenerateAssetDownloadInfo(AssetType.Lua);
                    request.master = GenerateAssetDownloadInfo(AssetType.Master);
                },
                (AssetDownloadListResponse response) => {
                    // Any nonzero result is treated as a load error for the list itself, so the
                    // retry from Error re-enters this state and repeats the request.
                    if (response.result != 0) {
                        fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.LoadError;
                        fsm_.ErrorAssetKind = CpAssetDownloadSceneFsm.CpErrorAssetKind.UpdateDownloadList;
                        Fsm.SendEvent((int)StateEvent.Error);
                    }
                    else {
                        OnRequestComplete(response);
                    }
                 },
                 true);

            }

            enum AssetType {
                AssetBundle,
                Lua,
                Master,
            }

            /// <summary>
            /// Builds the request list for one category. AssetBundle merges the main list followed
            /// by the tutorial list, while Lua and Master each read one file. A list that loads as
            /// null contributes nothing, so the result is an empty list rather than null.
            /// </summary>
            private List<AssetDownloadInfo> GenerateAssetDownloadInfo(AssetType asset_type) {

                var log = string.Format("Local AssetList [{0}]\n=================================================================\n", asset_type);
                var converter = new Converter();
                List<AssetData> list = null;

                switch (asset_type) {
                    case AssetType.AssetBundle:
                        list = this.LoadHashData(kMainAssetListFileName);
                        converter.Import(list, ref log);
                        list = this.LoadHashData(kTutorialAssetListFileName);
                        converter.Import(list, ref log);
                        break;
                    case AssetType.Lua:
                        list = this.LoadHashData(kLuaAssetListFileName);
                        converter.Import(list, ref log);
                        break;
                    case AssetType.Master:
                        list = this.LoadHashData(kMasterDataAssetListFileName);
                        converter.Import(list, ref log);
                        break;
                }
                return converter.Result;
            }

            /// <summary>
            /// Lists are read from Unity's persistent data folder, the writable location that
            /// persists across app launches.
            /// </summary>
            private List<AssetData> LoadHashData(string filename) {
                var dirname = Application.persistentDataPath;
                return CpChopinGameUtility.LoadHashData(dirname, filename + CpAssetDownloader.kAssetDataFileExtension);
            }

            /// <summary>
            /// Copies between the local AssetData records and the AssetDownloadInfo records used by
            /// the API, keeping only url and hash.
            /// </summary>
            class Converter {
                private AssetDownloadInfo work;

                public Converter() {
                    this.Result = new List<AssetDownloadInfo>();
                }

                public List<AssetDownloadInfo> Result { get; private set; }

                /// <summary>
                /// Appends to Result, so repeated calls accumulate entries; a null list is ignored.
                /// </summary>
                public void Import(List<AssetData> list, ref string log) {
                    if (list == null) return;
                    foreach (var item in list) {
                        // A new object for each entry keeps every added element distinct; reusing
                        // work would make all entries refer to the last item.
                        work = new AssetDownloadInfo();
                        work.url = item.url;
                        work.hash = item.hash;
                        Result.Add(work);
                    }
                }

                /// <summary>
                /// Replaces Result with a copy instead of appending, so each Import/Export pair in
                /// UpdateAssetBundleList reflects only the list just imported. A null list makes
                /// the List constructor throw.
                /// </summary>
                public void Import(List<AssetDownloadInfo> list) {
                    this.Result = new List<AssetDownloadInfo>(list);
                }

                /// <summary>
                /// Creates new AssetData objects on each call, so the exported list shares no
                /// objects with Result.
                /// </summary>
                public List<AssetData> Export() {
                    var result = new List<AssetData>();
                    AssetData data = null;
                    foreach (var item in Result) {
                        data = new AssetData();
                        data.url = item.url;
                        data.hash = item.hash;
                        result.Add(data);
                    }
                    return result;
                }
            }

            /// <summary>
            /// When the server reports data to fetch, the lists are stored and LuaLoad is sent only
            /// after the user taps OK and the popup has finished closing. With nothing to download,
            /// both happen at once.
            /// </summary>
            private void OnRequestComplete(AssetDownloadListResponse response) {
                if (response.download_size > 0) {

                    var popup = fsm_.GetCommonPopS1Btn();

                    popup.SetUp(string.Format(kDLConfirmPopMessage, response.download_size), "ＯＫ");
                    popup.OnClickOkEvent += 
                        () => {
                            // Lists are updated before the close starts, so the login info is
                            // ready by the time LuaLoad's Enter reads it.
                            UpdateAssetBundleList(response);
                            popup.Close(() => { Fsm.SendEvent((int)StateEvent.LuaLoad); });
                        };
                    popup.Open();

                } else {
                    UpdateAssetBundleList(response);
                    Fsm.SendEvent((int)StateEvent.LuaLoad);
                }
            }

            /// <summary>
            /// Writes the server's lists into GameLoginInfo, where LuaLoad and MasterDataLoad read
            /// LuaAssetList and MasterAssetList as their work lists.
            /// </summary>
            private void UpdateAssetBundleList(AssetDownloadListResponse response) {
                var info = fsm_.GetGameMain().GameLoginInfo;

                var converter = new Converter();
                converter.Import(response.asset);
                info.AssetBundleList = converter.Export();

                converter.Import(response.lua);
                info.LuaAssetList = converter.Export();

                converter.Import(response.master);
                info.MasterAssetList = converter.Export();
            }
        }

        //ダウンロード処理の基底クラス
        protected class DownloadStateBase : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
            private Stopwatch sw_;
            public DownloadStateBase() {
            }

            /// <summary>
            /// Enter and Exit do nothing here. The loading stages still call base, so anything
            /// added here applies to all of them.
            /// </summary>
            public override void Enter() {
            }

            public override void Exit() {
            }
        }

        /// <summary>
        /// Loads the Lua assets through the scene's CpLuaLoad component, forwarding its progress to
        /// the shared bars, and sends TutorialAssetBundleLoad on success.
        /// </summary>
        private class LuaLoad : DownloadStateBase, ICpGameDataLoadListener {

            CpAssetDownloadSceneFsm fsm_;
            CpGameMain game_main_;
            CpLuaLoad lua_data_load_;
            Int32 max_;

            public LuaLoad() {

            }

            public override void Enter() {
                base.Enter();

                fsm_ = Owner as CpAssetDownloadSceneFsm;
                game_main_ = fsm_.GetGameMain();
                lua_data_load_ = GameObject.FindObjectOfType<CpLuaLoad>();

                // The listener is registered before any load starts, so callbacks from this run
                // reach this state. Exit removes it so a later stage is not driven by this loader.
                lua_data_load_.AddListener(this);

                // Calls its own handlers with zero counts to reset both bars and texts to the
                // connecting state before the loader reports anything.
                OnProgress(this, 0, 0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                OnSingleProgress(this, 0.0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                // Normal entry gives the loader a fresh list from GameLoginInfo. Entry from Error
                // carries true and resumes the interrupted load instead of re-initialising it.
                if (!GetIsResumeLoad()) {
                    //遷移時に渡したパラメータでリトライしてない場合、不足しているものをダウンロードする
                    lua_data_load_.AssetDataList = game_main_.GameLoginInfo.LuaAssetList;
                    lua_data_load_.Initialize();
                    lua_data_load_.Load();
                }
                else {
                    //遷移時にパラメータが入っている場合リトライ
                    lua_data_load_.ResumeLoad();
                }
            }

            public override void Exit() {
                lua_data_load_.RemoveListener(this);
                base.Exit();
            }

            public void OnProgress(System.Object sender, Int32 count, Int32 max, CpGameDataLoadBase.LOAD_STATE load_state) {
                // The last reported max is kept so OnComplete can draw the bar as full.
                max_ = max;
                fsm_.UpdateProgressValue(count, max);
                fsm_.UpdateProgressStateText(load_state);
            }

            public void OnSingleProgress(System.Object sender, Double progress_rate, CpGameDataLoadBase.LOAD_STATE load_state) {
                fsm_.UpdateSingleProgressValue(progress_rate);
                fsm_.UpdateSingleProgressStateText(load_state);
            }

            /// <summary>
            /// Success fills both bars, snapshots the stage rate and moves on. Any other result
            /// records the error. A result other than ERROR or CAPACITY_SHORTAGE_ERROR leaves
            /// ErrorType at its previous value, which is None if no error has occurred yet on this
            /// object.
            /// </summary>
            public void OnComplete(System.Object sender, CpGameDataLoadBase.RESULT_TYPE result) {
                if (result == CpGameDataLoadBase.RESULT_TYPE.SUCCESS) {
                    fsm_.UpdateProgressValue(max_);
                    fsm_.UpdateSingleProgressValue(1.0);
                    fsm_.SetAssetKindProgress();
                    Fsm.SendEvent((int)StateEvent.TutorialAssetBundleLoad);
                }
                else {
                    if (result == CpGameDataLoadBase.RESULT_TYPE.ERROR) {
                        fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.LoadError;
                    } else if (result == CpGameDataLoadBase.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR) {
                        fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.CapacityShortageError;
                    }
                    fsm_.ErrorAssetKind = CpAssetDownloadSceneFsm.CpErrorAssetKind.Lua;
                    Fsm.SendEvent((int)StateEvent.Error);
                }
            }

            //ロード途中の状態で遷移してきたかどうかを取得する
            private Boolean GetIsResumeLoad() {
                // A null parameter counts as a fresh start. Any other value is unboxed as a
                // Boolean and throws if it is not one. Error's retry sends true.
                return (Fsm.TransitionParameter == null ? false : (Boolean)Fsm.TransitionParameter);
            }
        }

        /// <summary>
        /// Loads the tutorial bundles from GameLoginInfo.TutorialAssetBundleList under the Tutorial
        /// label. On success it goes to main bundles first when IsNeedWaitMainAssetBundleLoad is
        /// true, otherwise to master data.
        /// </summary>
        private class TutorialAssetBundleLoad : DownloadStateBase, ICpGameDataLoadListener {

            CpAssetDownloadSceneFsm fsm_;
            CpGameMain game_main_;
            CpAssetBundleLoad asset_bundle_load_;
            Int32 max_;

            public TutorialAssetBundleLoad() {

            }

            public override void Enter() {
                base.Enter();

                fsm_ = Owner as CpAssetDownloadSceneFsm;
                game_main_ = fsm_.GetGameMain();
                asset_bundle_load_ = GameObject.FindObjectOfType<CpAssetBundleLoad>();

                asset_bundle_load_.AddListener(this);

                OnProgress(this, 0, 0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                OnSingleProgress(this, 0.0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                if (!GetIsResumeLoad()) {
                    //遷移時に渡したパラメータでリトライしてない場合、不足しているものをダウンロードする
                    asset_bundle_load_.AssetDataList = game_main_.GameLoginInfo.TutorialAssetBundleList;
                    asset_bundle_load_.Initialize();
                    asset_bundle_load_.Load("Tutorial");
                }
                else {
                    //遷移時にパラメータが入っている場合リトライ
                    asset_bundle_load_.ResumeLoad();
                }
            }

            public override void Exit() {
                if(asset_bundle_load_ != null)
                {
                    asset_bundle_load_.RemoveListener(this);
                }
                base.Exit();
            }

            public void OnProgress(System.Object sender, Int32 count, Int32 max, CpGameDataLoadBase.LOAD_STATE load_state) {
                max_ = max;
                fsm_.UpdateProgressValue(count, max);
                fsm_.UpdateProgressStateText(load_state);
            }

            public void OnSingleProgress(System.Object sender, Double progress_rate, CpGameDataLoadBase.LOAD_STATE load_state) {
                fsm_.UpdateSingleProgressValue(progress_rate);
                fsm_.UpdateSingleProgressStateText(load_state);
            }

            public void OnComplete(System.Object sender, CpGameDataLoadBase.RESULT_TYPE result) {
                if (result == CpGameDataLoadBase.RESULT_TYPE.SUCCESS) {
                    fsm_.UpdateProgressValue(max_);
                    fsm_.UpdateSingleProgressValue(1.0);
                    fsm_.SetAssetKindProgress();
                    // For a user who has finished the tutorial, the order is main bundles, then
                    // master data, then Complete. For others, master data comes next and main
                    // bundles come last.
                    if (fsm_.IsNeedWaitMainAssetBundleLoad()) {
                        Fsm.SendEvent((int)StateEvent.MainAssetBundleLoad);
                    }
                    else {
                        Fsm.SendEvent((int)StateEvent.MasterDataLoad);
                    }
                }
                else {
                    if (result == CpGameDataLoadBase.RESULT_TYPE.ERROR) {
                        fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.LoadError;
                    } else if (result == CpGameDataLoadBase.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR) {
		                fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.CapacityShortageError;
	                }
                    fsm_.ErrorAssetKind = CpAssetDownloadSceneFsm.CpErrorAssetKind.TutorialAssetBundle;
	                Fsm.SendEvent((int)StateEvent.Error);
                }
            }

            //ロード途中の状態で遷移してきたかどうかを取得する
            private Boolean GetIsResumeLoad() {
                return (Fsm.TransitionParameter == null ? false : (Boolean)Fsm.TransitionParameter);
            }
        }

        /// <summary>
        /// Shares the CpAssetBundleLoad component with the tutorial stage and loads the Main list.
        /// When main bundles are not awaited, it sends Complete at once and registers no listener,
        /// so the load it then starts drives no transition from this state.
        /// </summary>
        private class MainAssetBundleLoad : DownloadStateBase, ICpGameDataLoadListener {

            CpAssetDownloadSceneFsm fsm_;
            CpGameMain game_main_;
            CpAssetBundleLoad asset_bundle_load_;
            Int32 max_;

            public MainAssetBundleLoad() {
            }

            public override void Enter() {
                base.Enter();

                fsm_ = Owner as CpAssetDownloadSceneFsm;
                game_main_ = fsm_.GetGameMain();
                asset_bundle_load_ = GameObject.FindObjectOfType<CpAssetBundleLoad>();

                OnProgress(this, 0, 0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                OnSingleProgress(this, 0.0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);

                if (fsm_.IsNeedWaitMainAssetBundleLoad()) {
                    asset_bundle_load_.AddListener(this);
                }
                else {
                    Fsm.SendEvent((int)StateEvent.Complete);
                }

                if (!GetIsResumeLoad()) {
                    //遷移時に渡したパラメータでリトライしてない場合、不足しているものをダウンロードする
                    asset_bundle_load_.AssetDataList = game_main_.GameLoginInfo.MainAssetBundleList;
                    asset_bundle_load_.Initialize();
                    asset_bundle_load_.Load("Main");
                }
                else {
                    //遷移時にパラメータが入っている場合リトライ
                    asset_bundle_load_.ResumeLoad();
                }
            }

            public override void Exit() {
                if (asset_bundle_load_ != null) {
                    asset_bundle_load_.RemoveListener(this);
                }
                base.Exit();
            }

            public void OnProgress(System.Object sender, Int32 count, Int32 max, CpGameDataLoadBase.LOAD_STATE load_state) {
                max_ = max;
                fsm_.UpdateProgressValue(count, max);
                fsm_.UpdateProgressStateText(load_state);
            }

            public void OnSingleProgress(System.Object sender, Double progress_rate, CpGameDataLoadBase.LOAD_STATE load_state) {
                fsm_.UpdateSingleProgressValue(progress_rate);
                fsm_.UpdateSingleProgressStateText(load_state);
            }

            public void OnComplete(System.Object sender, CpGameDataLoadBase.RESULT_TYPE result) {
                if (result == CpGameDataLoadBase.RESULT_TYPE.SUCCESS) {
                    fsm_.UpdateProgressValue(max_);
                    fsm_.UpdateSingleProgressValue(1.0);
                    fsm_.SetAssetKindProgress();
                    // Moves to MasterDataLoad, which sends Complete as long as
                    // IsNeedWaitMainAssetBundleLoad stays true.
                    Fsm.SendEvent((int)StateEvent.MasterDataLoad);
                }
                else {
                    if (result == CpGameDataLoadBase.RESULT_TYPE.ERROR) {
                        fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.LoadError;
                    } else if (result == CpGameDataLoadBase.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR) {
		                fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.CapacityShortageError;
	                }
                    fsm_.ErrorAssetKind = CpAssetDownloadSceneFsm.CpErrorAssetKind.MainAssetBundle;
	                Fsm.SendEvent((int)StateEvent.Error);
                }
            }

            //ロード途中の状態で遷移してきたかどうかを取得する
            private Boolean GetIsResumeLoad() {
                return (Fsm.TransitionParameter == null ? false : (Boolean)Fsm.TransitionParameter);
            }
        }

        /// <summary>
        /// Loads master data from GameLoginInfo.MasterAssetList through the scene's
        /// CpMasterDataLoad component.
        /// </summary>
        private class MasterDataLoad : DownloadStateBase, ICpGameDataLoadListener {

            CpAssetDownloadSceneFsm fsm_;
            CpGameMain game_main_;
            CpMasterDataLoad master_data_load_;
            Int32 max_;

            public MasterDataLoad()
			{
			}

            public override void Enter() {
                base.Enter();

                fsm_ = Owner as CpAssetDownloadSceneFsm;
                game_main_ = fsm_.GetGameMain();
                master_data_load_ = GameObject.FindObjectOfType<CpMasterDataLoad>();

                master_data_load_.AddListener(this);

                OnProgress(this, 0, 0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                OnSingleProgress(this, 0.0, CpGameDataLoadBase.LOAD_STATE.CONNECTING);
                if (!GetIsResumeLoad()) {
                    //遷移時に渡したパラメータでリトライしてない場合、不足しているものをダウンロードする
                    master_data_load_.AssetDataList = game_main_.GameLoginInfo.MasterAssetList;
                    master_data_load_.Initialize();
                    master_data_load_.Load();
                }
                else {
                    //遷移時にパラメータが入っている場合リトライ
                    master_data_load_.ResumeLoad();
                }
            }

            public override void Exit() {
                master_data_load_.RemoveListener(this);
                base.Exit();
            }

            public void OnProgress(System.Object sender, Int32 count, Int32 max, CpGameDataLoadBase.LOAD_STATE load_state) {
                max_ = max;
                fsm_.UpdateProgressValue(count, max);
                fsm_.UpdateProgressStateText(load_state);
            }

            public void OnSingleProgress(System.Object sender, Double progress_rate, CpGameDataLoadBase.LOAD_STATE load_state) {
                fsm_.UpdateSingleProgressValue(progress_rate);
                fsm_.UpdateSingleProgressStateText(load_state);
            }

            public void OnComplete(System.Object sender, CpGameDataLoadBase.RESULT_TYPE result) {
                if (result == CpGameDataLoadBase.RESULT_TYPE.SUCCESS) {
                    fsm_.UpdateProgressValue(max_);
                    fsm_.UpdateSingleProgressValue(1.0);
                    fsm_.SetAssetKindProgress();
                    // Ends the chain when main bundles were loaded before this stage. Otherwise
                    // main bundles follow, and that stage sends Complete on entry.
                    if (fsm_.IsNeedWaitMainAssetBundleLoad()) {
                        Fsm.SendEvent((int)StateEvent.Complete);
                    }
                    else {
                        Fsm.SendEvent((int)StateEvent.MainAssetBundleLoad);
                    }
                }
                else {
                    if (result == CpGameDataLoadBase.RESULT_TYPE.ERROR) {
                        fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.LoadError;
                    } else if (result == CpGameDataLoadBase.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR) {
		                fsm_.ErrorType = CpAssetDownloadSceneFsm.CpErrorType.CapacityShortageError;
	                }
                    fsm_.ErrorAssetKind = CpAssetDownloadSceneFsm.CpErrorAssetKind.MasterData;
	                Fsm.SendEvent((int)StateEvent.Error);
                }
            }

            //ロード途中の状態で遷移してきたかどうかを取得する
            private Boolean GetIsResumeLoad() {
                return (Fsm.TransitionParameter == null ? false : (Boolean)Fsm.TransitionParameter);
            }
        }


        /// <summary>
        /// Final state. It restores the system sleep setting and records the job animation as
        /// played if it was showing. It then closes the screens and runs the start parameter's
        /// callback once each close it waits on has finished.
        /// </summary>
        private class Complete : CpStateMachineBehaviour< CpSceneBaseFsm >.StateBase {

            CpAssetDownloadSceneFsm fsm_;

            bool is_closed_job_animation_ui_;
            bool is_closed_downloading_ui_;

            public Complete() {
            }

            public override void Enter() {

                fsm_ = Owner as CpAssetDownloadSceneFsm;

                //AssetBundle等のダウンロードが終わった場合はスリープさせるように戻す
                Screen.sleepTimeout = SleepTimeout.SystemSetting;

                //既読確認
                if (!fsm_.GetIsUnplayedJobAnimation()) {
                    //既読を保存して以降は出さない
                    fsm_.SavePlayedJobAnimation();
                    // Both screens close in parallel. Each callback sets its flag and calls
                    // DispatchComplete, which proceeds only after the second one arrives,
                    // whichever finishes first.
                    fsm_.JobAnimationUI.Close(() =>
                    {
                        is_closed_job_animation_ui_ = true;
                        DispatchComplete();
                    });
                    fsm_.DownLoadingUI.Close(() =>
                    {
                        is_closed_downloading_ui_ = true;
                        DispatchComplete();
                    });
                }
                else {//読了済みの判定
                    // The job animation was not opened on this path, so its flag is set up front
                    // and only the downloading screen's close is awaited.
                    is_closed_job_animation_ui_ = true;
                    fsm_.DownLoadingUI.Close(() =>
                    {
                        is_closed_downloading_ui_ = true;
                        DispatchComplete();
                    });
                }
            }

            /// <summary>
            /// Returns early until both flags are set. The callback is then invoked and the
            /// parameter cleared, so it cannot fire a second time from this object.
            /// </summary>
            private void DispatchComplete()
            {
                if (!is_closed_job_animation_ui_ || !is_closed_downloading_ui_)
                {
                    return;
                }

                if ( fsm_.SceneStartParamater != null && fsm_.SceneStartParamater.CompleteCallback != null ) {
                    fsm_.SceneStartParamater.CompleteCallback();
                    fsm_.SceneStartParamater = null;
                }
            }
        }

        protected class DestroyState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {
            public DestroyState() {
            }

            public override void Enter() {
                //破棄のたびにインスタンスが存在しているとまずいので、クラス名がなるべく短いシングルトンコンポーネントはここで初期化する。
                var gameObject = Owner.Temp_Facilitator.gameObject;
                // Both loader components are looked up on the facilitator's object, and each is
                // re-initialised whenever Destroy is entered.
                var cpMasterDataLoad = gameObject.GetComponent<CpMasterDataLoad>();
                cpMasterDataLoad.Initialize();

                var cpLuaLoad = gameObject.GetComponent<CpLuaLoad>();
                cpLuaLoad.Initialize();
            }
        }

        /// <summary>
        /// Shows one popup for any failed stage. When OK is tapped, it re-sends the failed stage's
        /// event with true so that stage resumes its load.
        /// </summary>
        private class Error : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase {

            private CpAssetDownloadSceneFsm fsm_;

            public Error() {
            }

            public override void Enter() {

                fsm_ = Owner as CpAssetDownloadSceneFsm;

                //最初のエラーの場合のみ帰るようにする
                if(fsm_.ErrorPopup == null)
                {
                    fsm_.ErrorPopup = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
                    fsm_.ErrorPopup.name = "AssetDownloadErrorPopup";
                    fsm_.AddForeGroundCanvas(fsm_.ErrorPopup);
                }
                // Removing before adding keeps this handler subscribed only once, even though the
                // popup is reused across errors.
                fsm_.ErrorPopup.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                fsm_.ErrorPopup.OnClickOkEvent += OnClick_ApiFailedOkEvent;

                // Stays empty when ErrorType is None, so the popup then shows no message.
                string errorMsg = string.Empty;

                switch (fsm_.ErrorType) {
                    case CpAssetDownloadSceneFsm.CpErrorType.CapacityShortageError:
                        // 容量不足
                        errorMsg = CpDefine.CapacityShortageErrMsg;
                        break;
                    case CpAssetDownloadSceneFsm.CpErrorType.LoadError:
                        // それ以外
                        errorMsg = fsm_.GetNetworkErrMsg();
                        break;
                }

                fsm_.ErrorPopup.SetUp(errorMsg, "ＯＫ");
                fsm_.ErrorPopup.Open();
            }

            public override void Exit() {
            }

            //エラーダイアログでokが押された場合のリトライ処理
            private void OnClick_ApiFailedOkEvent() {
                // Unsubscribes first, so another OK event while the popup closes cannot send a
                // second retry.
                fsm_.ErrorPopup.OnClickOkEvent -= OnClick_ApiFailedOkEvent;
                fsm_.ErrorPopup.Close();
                fsm_.PlaySE(CpSoundEnum.kOkSoundId);
                // A kind of None matches no case, so no event is sent and the machine stays in
                // Error with the popup closed.
                switch (fsm_.ErrorAssetKind) {
                    case CpAssetDownloadSceneFsm.CpErrorAssetKind.MasterData:
                        Fsm.SendEvent((int)StateEvent.MasterDataLoad, true);
                        break;
                    case CpAssetDownloadSceneFsm.CpErrorAssetKind.Lua:
                        Fsm.SendEvent((int)StateEvent.LuaLoad, true);
                        break;
                    case CpAssetDownloadSceneFsm.CpErrorAssetKind.TutorialAssetBundle:
                        Fsm.SendEvent((int)StateEvent.TutorialAssetBundleLoad, true);
                        break;
                    case CpAssetDownloadSceneFsm.CpErrorAssetKind.MainAssetBundle:
                        Fsm.SendEvent((int)StateEvent.MainAssetBundleLoad, true);
                        break;
                    case CpAssetDownloadSceneFsm.CpErrorAssetKind.UpdateDownloadList:
                        Fsm.SendEvent((int)StateEvent.UpdateDownloadList, true);
                        break;
                }
            }
        }

    }
}

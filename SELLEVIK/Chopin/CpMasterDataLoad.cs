/*
 * Runs master data loading as a small state machine. Load moves from Idle to AssetLoad, which
 * downloads the master data assets through CpAssetDownloadManager. MountMemory then unpacks the
 * downloaded file into an AssetBundle, copies each asset into the CpMasterData property of the
 * same name, builds merged tables, and hands tables to the static peers and accessors. A failed
 * download moves to Error, which reports the result, and ResumeLoad goes from there back to
 * AssetLoad with a resume flag, while Initialize sends any state back to Idle. CalcCurrentProgress
 * maps a phase's progress into half of the overall rate on top of what SetProcessProgress has
 * committed, and a commit happens after the download and again after the tables load.
 */
using System.Collections;
using System.Reflection;
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// ゲーム基本情報データローダ状態機械。
    /// </summary>
    public class CpMasterDataLoad : CpGameDataLoadBase {
        /// <summary>
        /// 一ファイル当たりの処理が占める割合の最大値。
        /// </summary>
        private int progress_process_max_ = 2;
        /// <summary>
        /// 処理済み分のデータ量。
        /// </summary>
        private double process_progress_rate_ = 0.0;
        /// <summary>
        /// 現在の処理比率。
        /// </summary>
        private double current_progress_rate_ = 0.0;

        /// <summary>
        /// マスターデータデータベースのファイル名。
        /// </summary>
        public static readonly string kMasterFileName = "DataBaseAsset.bin";

        /// <summary>
        /// 状態遷移イベント。
        /// </summary>
        public enum StateEvent : int {
            /// <summary>
            /// 初期化。
            /// </summary>
            Initialize = 0,
            /// <summary>
            /// アイドル。
            /// </summary>
            Idle = 1,
            /// <summary>
            /// アセットロード。
            /// </summary>
            AssetLoad = 2,
            /// <summary>
            /// メモリ上への格納。
            /// </summary>
            MountMemory = 3,
            /// <summary>
            /// エラー。
            /// </summary>
            Error = 4,
        }

        /// <summary>
        /// 状態遷移テーブルを初期化する。
        /// </summary>
        protected override void InitStateTable() {
            // Event ids are the enum members' hash codes, and sending must use the same value;
            // Initialize is accepted from any state and always lands in Idle.
            this.state_machine_.AddAnyTransition<Idle>(StateEvent.Initialize.GetHashCode());
            // Only Idle and Error have an AssetLoad transition in this table.
            this.state_machine_.AddTransition<Idle, AssetLoad>(StateEvent.AssetLoad.GetHashCode());
            this.state_machine_.AddTransition<AssetLoad, MountMemory>(StateEvent.MountMemory.GetHashCode());
            // AssetLoad has two exits, MountMemory on success and Error on failure, and
            // Downloader_OnComplete sends both.
            this.state_machine_.AddTransition<AssetLoad, Error>(StateEvent.Error.GetHashCode());
            this.state_machine_.AddTransition<MountMemory, Idle>(StateEvent.Idle.GetHashCode());
            // Error leads back only to AssetLoad, which ResumeLoad sends with a resume flag.
            this.state_machine_.AddTransition<Error, AssetLoad>(StateEvent.AssetLoad.GetHashCode());
            this.state_machine_.SetStartState<Idle>();
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        public void Initialize() {
            // Both progress rates go back to 0 so that a new load starts its bar from the
            // beginning.
            this.process_progress_rate_ = 0.0;
            this.current_progress_rate_ = 0.0;
            // The current state is exited by hand before the event, so download callbacks or the
            // table coroutine and its bundle are released even though the transition is sent to Idle.
            this.state_machine_.CurrentState.Exit();
            this.state_machine_.SendEvent(StateEvent.Initialize.GetHashCode());
        }

        /// <summary>
        /// ロードを開始する。
        /// </summary>
        public void Load() {
            // Sends no transition parameter, so AssetLoad treats this as a fresh load rather than
            // a resume.
            this.state_machine_.SendEvent(StateEvent.AssetLoad.GetHashCode());
        }

        /// <summary>
        /// エラー状態からロードを再開する。
        /// </summary>
        public void ResumeLoad() {
            // A resume request is ignored unless the machine is in Error.
            if (!(this.state_machine_.CurrentState is Error)) {
                return;
            }
            // AssetLoad.GetIsResumeLoad reads the true parameter and calls ResumeLoad on the
            // download manager instead of starting a new load.
            this.state_machine_.SendEvent(StateEvent.AssetLoad.GetHashCode(), true);
        }

        /// <summary>
        /// 現在の処理比率を算出する。
        /// </summary>
        /// <param name="progress">処理中の進捗率。</param>
        /// <returns>現在の処理比率。</returns>
        public double CalcCurrentProgress(double progress) {
            // Maps a phase's progress into half of the overall rate on top of the committed part:
            // with 0.5 committed and progress 0.4, the result is 0.4 / 2 + 0.5 = 0.7.
            this.current_progress_rate_ = progress / this.progress_process_max_ + this.process_progress_rate_;
            return this.current_progress_rate_;
        }

        /// <summary>
        /// 現在の処理比率を処理済み分として確定する。
        /// </summary>
        /// <returns>処理済み分の比率。</returns>
        public double SetProcessProgress() {
            // Commits the last computed rate; it only moves forward if CalcCurrentProgress was
            // called since the previous commit.
            this.process_progress_rate_ = this.current_progress_rate_;
            return this.process_progress_rate_;
        }

        /// <summary>
        /// アセットをロードする。
        /// </summary>
        private class AssetLoad : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase {
            /// <summary>
            /// 親状態機械。
            /// </summary>
            private CpMasterDataLoad fsm_;

            /// <summary>
            /// アセット保存・ロード管理。
            /// </summary>
            private CpAssetDownloadManager asset_download_manager_;

            /// <summary>
            /// 状態開始。
            /// </summary>
            public override void Enter() {
                // Owner is the loader itself, and its load state switches to DOWNLOADING before
                // the download begins.
                this.fsm_ = this.Owner as CpMasterDataLoad;
                this.fsm_.SetLoadState(CpGameDataLoadBase.LOAD_STATE.DOWNLOADING);
                // The download manager is found by a scene-wide search each time this state is
                // entered.
                this.asset_download_manager_ = GameObject.FindObjectOfType<CpAssetDownloadManager>();

                if (this.GetIsResumeLoad()) {
                    // A resume continues through the manager's ResumeLoad; otherwise a new load
                    // starts for the loader's AssetDataList.
                    this.fsm_.Downloader = this.asset_download_manager_.ResumeLoad();
                }
                else {
                    this.fsm_.Downloader = this.asset_download_manager_.Load(
                        this.fsm_.AssetDataList, string.Empty, "MasterData", false);
                }

                // Removing the handlers first means a downloader that already carries them, for
                // example if the same downloader comes back, is not subscribed twice; removing a
                // handler that is not attached does nothing.
                this.ClearDownloaderCallBack(this.fsm_.Downloader);
                this.SetDownloaderCallBack(this.fsm_.Downloader);
            }

            /// <summary>
            /// 状態終了。
            /// </summary>
            public override void Exit() {
                // Detaching on exit stops a late completion or progress event from driving the
                // machine after it has left this state.
                if (this.fsm_.Downloader != null) {
                    this.ClearDownloaderCallBack(this.fsm_.Downloader);
                }
            }

            /// <summary>
            /// ダウンロード進捗通知処理。
            /// </summary>
            /// <param name="sender">通知オブジェクト。</param>
            /// <param name="count">ダウンロード済みファイル数。</param>
            /// <param name="max">ファイル総数。</param>
            private void Downloader_OnProgress(object sender, int count, int max) {
                // Progress is dispatched again with the loader, not the downloader, as sender.
                this.fsm_.DispatchProgress(this.fsm_, count, max);
            }

            /// <summary>
            /// ダウンロード単独進捗通知処理。
            /// </summary>
            /// <param name="progress_rate">進捗率。</param>
            /// <param name="ls">ロード状態。</param>
            private void Downloader_OnSingleProgress(double progress_rate, LOAD_STATE ls) {
                this.fsm_.DispatchSingleProgress(this.fsm_, progress_rate, ls);
            }

            /// <summary>
            /// ダウンロード完了通知処理。
            /// </summary>
            /// <param name="sender">通知オブジェクト。</param>
            /// <param name="result">結果種別。</param>
            private void Downloader_OnComplete(object sender, CpAssetDownloader.RESULT_TYPE result) {
                // Handlers are detached before the transition so that no further downloader events
                // reach this state.
                this.ClearDownloaderCallBack(this.fsm_.Downloader);

                // A failed result travels as the transition parameter, and Error.Enter casts it
                // back to the downloader's result type.
                if (result != CpAssetDownloader.RESULT_TYPE.SUCCESS) {
                    this.fsm_.state_machine_.SendEvent(
                        CpMasterDataLoad.StateEvent.Error.GetHashCode(), result);
                    return;
                }
                // The download's share of progress is committed before moving on to mounting.
                this.fsm_.SetProcessProgress();
                this.fsm_.state_machine_.SendEvent(
                    CpMasterDataLoad.StateEvent.MountMemory.GetHashCode());
            }

            /// <summary>
            /// 再開ロードかを取得する。
            /// </summary>
            private bool GetIsResumeLoad() {
                // A null parameter, as sent by Load, means a fresh load; any other parameter is
                // cast to bool.
                return this.Fsm.TransitionParameter != null
                    ? (bool)this.Fsm.TransitionParameter
                    : false;
            }

            /// <summary>
            /// ダウンロードクラスにコールバックを登録する。
            /// </summary>
            /// <param name="downloader">ダウンローダー</param>
            private void SetDownloaderCallBack(CpAssetDownloader downloader) {
                downloader.OnProgress += this.Downloader_OnProgress;
                downloader.OnBindProgress += this.Downloader_OnSingleProgress;
                downloader.OnComplete += this.Downloader_OnComplete;
            }

            /// <summary>
            /// ダウンロードクラスのコールバックを解除する。
            /// </summary>
            /// <param name="downloader">ダウンローダー</param>
            private void ClearDownloaderCallBack(CpAssetDownloader downloader) {
                downloader.OnProgress -= this.Downloader_OnProgress;
                downloader.OnBindProgress -= this.Downloader_OnSingleProgress;
                downloader.OnComplete -= this.Downloader_OnComplete;
            }
        }

        /// <summary>
        /// 読み込みエラー。
        /// </summary>
        private class Error : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase {
            /// <summary>
            /// 状態開始。
            /// </summary>
            public override void Enter() {
                CpMasterDataLoad master_data_load
                    = this.Owner as CpMasterDataLoad;

                // Maps the downloader's result onto the loader's own result type; any value other
                // than the two listed reports ERROR.
                RESULT_TYPE result = RESULT_TYPE.ERROR;
                switch ((CpAssetDownloader.RESULT_TYPE)master_data_load.state_machine_.TransitionParameter) {
                    case CpAssetDownloader.RESULT_TYPE.ERROR:
                        result = RESULT_TYPE.ERROR;
                        break;
                    case CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR:
                        result = RESULT_TYPE.CAPACITY_SHORTAGE_ERROR;
                        break;
                }
            
                // Completion is dispatched with this state object as sender, and the machine stays
                // in Error until ResumeLoad or Initialize.
                master_data_load.DispatchComplete(this, result);
                
            }
        }

        /// <summary>
        /// アイドル状態。
        /// </summary>
        private class Idle : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase {
            /// <summary>
            /// 状態開始。
            /// </summary>
            public override void Enter() {
                CpMasterDataLoad master_data_load
                    = this.Owner as CpMasterDataLoad;
                // Entering Idle, whether after a mount or through Initialize, resets the load
                // state to NONE.
                master_data_load.SetLoadState(LOAD_STATE.NONE);
            }
        }

        /// <summary>
        /// マスターデータデータベースをメモリ上に格納する。
        /// </summary>
        private class MountMemory : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase {
            /// <summary>
            /// The mount is reported as three steps: 0 on entry, 1 before the bundle assets load, 2
            /// after they load, and 3 when done.
            /// </summary>
            private static readonly int STEP_COUNT = 3;

            /// <summary>
            /// 親状態機械。
            /// </summary>
            private CpMasterDataLoad fsm_;
            /// <summary>
            /// ゲームメインクラス。
            /// </summary>
            private CpGameMain game_main_;

            /// <summary>
            /// アセット名とデータの対応テーブル。
            /// </summary>
            private CpMasterData master_data_;

            /// <summary>
            /// アンパッキング処理書記。
            /// </summary>
            private MasterDataUnpacker unpacker_;

            /// <summary>
            /// アンパックで取得したアセットバンドル。
            /// </summary>
            private AssetBundle asset_bundle_;

            /// <summary>
            /// 全データ読み込みのコルーチン。
            /// </summary>
            private Coroutine load_coroutine_;

            /// <summary>
            /// 状態開始。
            /// </summary>
            public override void Enter() {
                this.fsm_ = this.Owner as CpMasterDataLoad;
                this.game_main_ = fsm_.GetGameMain();
                // The target CpMasterData comes from the game main object, and this state
                // overwrites its properties.
                this.master_data_ = this.game_main_.MasterData;
                fsm_.SetLoadState(LOAD_STATE.DEPLOYING);
                // Resets both the step progress and the single progress bar for the DEPLOYING
                // phase.
                this.fsm_.DispatchProgress(this.fsm_, 0, STEP_COUNT);
                this.fsm_.DispatchSingleProgress(this.fsm_, 0.0, LOAD_STATE.DEPLOYING);

                // アンパック書記。
                if (this.unpacker_ == null) {
                    // The unpacker component is added to the game main object only when none is
                    // held. Once Exit or OnComplete_Unpack destroys it, Unity's null comparison
                    // treats it as null, so a later Enter adds a new one.
                    this.unpacker_ = this.game_main_.gameObject.AddComponent<MasterDataUnpacker>();
                }

                // 暗号化解除の進捗状況を通知する
                unpacker_.OnDecryptProgressCallBack = (double progress) => {
                    this.fsm_.DispatchSingleProgress(fsm_, progress, LOAD_STATE.DEPLOYING);
                };

                // Initialize sets the folder and file name before StartUnpack is called; the
                // folder path gets a trailing slash here.
                unpacker_.Initialize(Application.persistentDataPath + "/", CpMasterDataLoad.kMasterFileName);

                // Completion arrives through OnComplete_Unpack, which receives the resulting
                // bundle.
                unpacker_.StartUnpack(this.OnComplete_Unpack);
            }

            /// <summary>
            /// 状態終了。
            /// </summary>
            public override void Exit() {
                if (this.unpacker_ != null) {
                    // The unpacker is terminated and destroyed on exit, which also covers leaving
                    // before unpacking finishes.
                    this.unpacker_.Terminate();
                    GameObject.Destroy(unpacker_);
                }

                if (this.load_coroutine_ != null) {
                    // The table loading coroutine runs on the loader, so it is stopped there;
                    // clearing the handle keeps a later Exit from stopping it a second time.
                    this.fsm_.StopCoroutine(this.load_coroutine_);
                    this.load_coroutine_ = null;
                }

                // A bundle whose tables were still loading is unloaded here, as CompleteLoadAsset
                // unloads it at the end (after which it reads as null).
                if (this.asset_bundle_ != null) {
                    this.asset_bundle_.Unload(false);
                }
            }

            /// <summary>
            /// アンパック完了処理。
            /// </summary>
            /// <param name="asset_bundle">アセットバンドル。</param>
            private void OnComplete_Unpack(AssetBundle asset_bundle) {
                // The bundle is stored here for LoadAllTables to read.
                this.asset_bundle_ = asset_bundle;
                // The unpacker is no longer needed once it has delivered the bundle.
                GameObject.Destroy(this.unpacker_);
                // The coroutine runs on the loader MonoBehaviour, and the stored handle lets Exit
                // stop it.
                this.load_coroutine_ = this.fsm_.StartCoroutine(this.LoadAllTables());
            }

            /// <summary>
            /// マスターデータに含まれる全データの読み込み処理。
            /// </summary>
            /// <returns>コルーチン実行待ち。</returns>
            private IEnumerator LoadAllTables() {
                this.fsm_.DispatchProgress(this.fsm_, 1, STEP_COUNT);

                // All assets load asynchronously, and the coroutine resumes when the request
                // finishes.
                AssetBundleRequest request
                    = this.asset_bundle_.LoadAllAssetsAsync();
                yield return request;

                // バンドル展開とロード完了
                this.fsm_.DispatchProgress(this.fsm_, 2, STEP_COUNT);
                this.fsm_.DispatchSingleProgress(this.fsm_, 0.0, LOAD_STATE.DEPLOYING);

                // アセット読み込みとフィールドへの代入処理。
                System.Type mdtype = this.master_data_.GetType();

                var count = 0;
                // all falls back to 1 when the request has no asset array.
                int all = (request.allAssets != null) ? request.allAssets.Length : 1;

                foreach (var asset in request.allAssets) {
                    // An asset is stored only when CpMasterData has a public property with exactly
                    // the asset's name; all other assets are skipped.
                    PropertyInfo propery = mdtype.GetProperty(asset.name);
                    if (propery != null) {
                        propery.SetValue(this.master_data_, asset, null);
                    }
                    // The fraction divides by all + 1 and uses the count before this asset, so it
                    // stays below 1 here; with 40 assets the last report is 39 / 41, and
                    // CompleteLoadAsset later sends 1.0.
                    this.fsm_.DispatchSingleProgress(this.fsm_, (double)count / (double)(all + 1), LOAD_STATE.DEPLOYING);
                    // Yields a frame after every 20 assets, so property assignment is spread
                    // across frames.
                    if ((++count % 20) == 0) {
                        yield return null;
                    }
                }

                // Merging needs the command and passive tables assigned above, so it runs after
                // the loop; quest setup and completion follow.
                this.MergeMasterDataTable();
                this.master_data_.InitializeQuest(this.game_main_.UserInfo);
                this.CompleteLoadAsset();
            }

            /// <summary>
            /// マスターデータテーブル同士を合成する。
            /// </summary>
            private void MergeMasterDataTable() {
                // The combined ability and ability status tables are built from their command and
                // passive halves, replacing whatever those properties held.
                this.master_data_.AbilityTable = new AbilityTable(
                    this.master_data_.AbilityCommandTable,
                    this.master_data_.AbilityPassiveTable);
                this.master_data_.AbilityStatusTable = new AbilityStatusTable(
                    this.master_data_.AbilityCommandStatusTable,
                    this.master_data_.AbilityPassiveStatusTable);
            }

            /// <summary>
            /// アセットの読み込みを完了する。
            /// </summary>
            private void CompleteLoadAsset() {
                // Unload(false) frees the bundle but keeps the loaded table objects, which now
                // live in CpMasterData.
                this.asset_bundle_.Unload(false);

                this.fsm_.DispatchProgress(this.fsm_, STEP_COUNT, STEP_COUNT);
                this.fsm_.DispatchSingleProgress(this.fsm_, 1.0, LOAD_STATE.DEPLOYING);

                // Commits the mount phase's share of progress.
                this.fsm_.SetProcessProgress();

                // Peers and accessors are set up only after every table has been assigned and
                // merged.
                this.InitializeMasterDataPeer();

                // テーブルアクセッサー。
                this.SetTableAccessor();

                // The character model factory reads master data through this static reference.
                CpCharacterModelFactory.MasterData = this.master_data_;

                // Completion is reported before the Idle transition, whose Enter then resets the
                // load state to NONE.
                this.fsm_.DispatchComplete(this.fsm_, RESULT_TYPE.SUCCESS);
                this.fsm_.state_machine_.SendEvent(
                    CpMasterDataLoad.StateEvent.Idle.GetHashCode());
            }
    
            /// <summary>
            /// 各Peerクラスのマスターデータ初期化処理。
            /// </summary>
            private void InitializeMasterDataPeer() {
                // 以下はフィールドのマスターデータを解析しているため、
                // ここで初期化を行う必要があります。
                ExperienceTablePeer.Initialize(this.master_data_.ExperienceTable);
                FaithRoleInstallTablePeer.Initialize(this.master_data_.FaithRoleInstallTable);
                FaithAbilityTablePeer.Initialize(this.master_data_.FaithAbilityTable);
                ConstantNumberTablePeer.Initialize(this.master_data_.ConstantNumberTable);
                // TextTablePeer is initialized from TextJaJpTable, the table that
                // CalculateAbilityActionList reads through TextTablePeer.GetText.
                TextTablePeer.Initialize(this.master_data_.TextJaJpTable);
            }
    
            /// <summary>
            /// テーブルアクセッサーのテーブル設定処理。
            /// </summary>
            private void SetTableAccessor() {
                // Each accessor receives its table through a static assignment, holding a
                // reference to the table inside CpMasterData.
                CpModelResourceTableAccessor.ModelTribeTable = this.master_data_.ModelTribeTable;
                CpModelResourceTableAccessor.ModelTribeHairTable = this.master_data_.ModelTribeHairTable;
                CpModelResourceTableAccessor.ModelEquipmentTable = this.master_data_.ModelEquipmentTable;
                
                CpModelResourceTableAccessor.ModelFieldTribeTable = this.master_data_.ModelFieldTribeTable;
                CpModelResourceTableAccessor.ModelFieldTribeHairTable = this.master_data_.ModelFieldTribeHairTable;
                CpEnemyDataAccessor.SetEnemyCharacterTable(this.master_data_.EnemyCharacterTable);
                CpEnemyDataAccessor.SetEnemyAbilityTable(this.master_data_.EnemyAbilityTable);
                CpEnemyDataAccessor.SetEnemyModelTable(this.master_data_.ModelEnemyTable);
                CpEnemyDataAccessor.SetSymbolModelTable(this.master_data_.ModelSymbolTable);
                CpEnemyDataAccessor.SetEnemyKindTable(this.master_data_.EnemyKindTable);
                CpEnemyDataAccessor.SetEnemyTypeTable(this.master_data_.EnemyTypeTable);
                CpEnemyDataAccessor.SetBattleEventEnemyTable(this.master_data_.BattleEventEnemyTable);

                // ModelSymbolTable is passed to both CpEnemyDataAccessor and
                // CpSymbolTableAccessor.
                CpSymbolTableAccessor.ModelSymbolTable = this.master_data_.ModelSymbolTable;
            }
        }
    }
}

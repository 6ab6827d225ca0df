/*
 * Starts asset-bundle downloads through a CpAssetDownloadManager found in the scene and keeps one
 * record per started download, pairing its downloader with the key prefixed by "AssetBundle_".
 * Downloader events are forwarded to the base class's dispatchers: both progress events unchanged,
 * and completion mapped onto this class's result types. On success the handlers are unsubscribed
 * and the record is removed, so the record list holds only downloads that have not yet succeeded.
 * On failure the error-suspend flag is set and the record and handlers stay, so ResumeLoad can
 * continue through the same manager. ResumeLoad and Cancel use the manager that Load looked up.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin {
    /// <summary>
    /// アセットバンドルデータをロードするクラス
    /// </summary>
    public class CpAssetBundleLoad : CpGameDataLoadBase {

        /// <summary>
        /// ロード情報を保持するクラス
        /// </summary>
        private class CpLoaderInfo {
            /// <summary>
            /// Downloader this record belongs to; GetLoadInfo(CpAssetDownloader) finds the record
            /// by reference to it.
            /// </summary>
            private CpAssetDownloader   donwloader_;
            /// <summary>
            /// Already prefixed key, compared by GetLoadInfo(string).
            /// </summary>
            private string              key_name_ = string.Empty;

            public CpLoaderInfo(CpAssetDownloader donwloader, string key_name) {
                donwloader_ = donwloader;
                key_name_ = key_name;
            }
            //-------------------------------------------------
            // パブリックメンバ変数
            //-------------------------------------------------
            public CpAssetDownloader Donwloader {
                get { return donwloader_; }
            }
            public string KeyName {
                get { return key_name_; }
            }
        }

        /// <summary>
		/// アセットダウンロードマネージャ
		/// </summary>
		private CpAssetDownloadManager  asset_download_manager_;
        /// <summary>
        /// エラーによるサスペンド状態かを判断するフラグ
        /// </summary>
        private bool                    is_error_suspended_;
        /// <summary>
        /// ロード情報リスト
        /// </summary>
        private List<CpLoaderInfo>      loader_info_list_ = new List<CpLoaderInfo>();

//----------------------
// メソッド
//----------------------
#region メソッド

        /// <summary>
        /// 状態遷移テーブルの初期化
        /// </summary>
        protected override void InitStateTable() {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // 変数の初期化
            SetLoadState(LOAD_STATE.NONE);

            // Empties the records, so CheckAllLoading reports false until the next Load.
            if (this.loader_info_list_.Count > 0) {
                this.loader_info_list_.Clear();
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        public void Load(string key_name) {
            // Looked up again on every call; ResumeLoad and Cancel reuse whatever this finds.
            this.asset_download_manager_ = GameObject.FindObjectOfType<CpAssetDownloadManager>();

            // For example "Hero" becomes "AssetBundle_Hero"; GetIsLoading applies the same prefix,
            // so callers always pass the bare key.
            key_name = GetFullKeyName(key_name);

            // ロード開始
            SetLoadState(LOAD_STATE.DOWNLOADING);
            // The returned downloader is the object later passed as sender to
            // Downloader_OnComplete.
            CpAssetDownloader donwloader = this.asset_download_manager_.Load(AssetDataList, string.Empty, key_name, true);

            SetDownloaderCallBack(donwloader);

            CpLoaderInfo info = new CpLoaderInfo(donwloader, key_name);
            // Loading the same key twice adds two records; lookups by key return the first one.
            this.loader_info_list_.Add(info);
        }

        /// <summary>
        /// ダウンローダーのコールバック設定
        /// </summary>
        private void SetDownloaderCallBack(CpAssetDownloader downloader) {
            // OnBindProgress is routed to the single-download progress handler.
            downloader.OnProgress += this.Downloader_OnProgress;
            downloader.OnBindProgress += this.Downloader_OnSingleProgress;
            downloader.OnComplete += this.Downloader_OnComplete;
        }

        /// <summary>
        /// ダウンローダーのコールバックをクリアする
        /// </summary>
        private void ClearDownloaderCallBack(CpAssetDownloader downloader) {
            // Detaching after success keeps further events from this downloader from being
            // forwarded again.
            downloader.OnProgress -= this.Downloader_OnProgress;
            downloader.OnBindProgress -= this.Downloader_OnSingleProgress;
            downloader.OnComplete -= this.Downloader_OnComplete;
        }

        /// <summary>
        /// ダウンロード再開
        /// </summary>
        public void ResumeLoad() {
            // サスペンド状態でない場合は再開しない
            if (!this.is_error_suspended_) {
                // Only acts after a failed completion has set the flag.
                return;
            }

            this.asset_download_manager_.ResumeLoad();
        }

        /// <summary>
        /// ロードキャンセル
        /// </summary>
        public void Cancel() {
            // Cancel before any Load finds no manager and does nothing.
            if (this.asset_download_manager_ == null) {
                return;
            }

            // ロードキャンセル
            this.asset_download_manager_.CancelLoad();
        }

        // ダウンローダー達のトータルプログレス
        private void Downloader_OnProgress(object sender, int count, int max) {
            // Forwards with this object as sender in place of the downloader.
            DispatchProgress(this, count, max);
        }
        // ダウンローダー達の個別プログレス
        private void Downloader_OnSingleProgress(double progress, LOAD_STATE pt) {
            DispatchSingleProgress(this, progress, pt);
        }
        // ダウンローダー達からの結果通知
        private void Downloader_OnComplete(object sender, CpAssetDownloader.RESULT_TYPE result) {
            // 失敗した場合はサスペンド
            if (result != CpAssetDownloader.RESULT_TYPE.SUCCESS) {
                // サスペンドフラグを立てる
                this.is_error_suspended_ = true;

                // A capacity shortage is reported as its own result; every other failure becomes
                // ERROR. In both cases the record and subscriptions are kept.
                if (result == CpAssetDownloader.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR) {
                    DispatchComplete(this, RESULT_TYPE.CAPACITY_SHORTAGE_ERROR);
                    return;
                }

                // エラー発火
                DispatchComplete(this, RESULT_TYPE.ERROR);

                return;
            }

            // 成功した情報をクリア
            CpAssetDownloader d = (CpAssetDownloader)sender;
            // The sender is the downloader that raised the event, so its own record and handlers
            // are the ones dropped.
            ClearDownloaderCallBack(d);
            // If no record matches, GetLoadInfo returns null and Remove leaves the list unchanged.
            this.loader_info_list_.Remove(GetLoadInfo(d));

            // 成功
            DispatchComplete(this, RESULT_TYPE.SUCCESS);
        }

        /// <summary>
        /// 指定したエンティティのファイルがロード中であるかどうか
        /// </summary>
        public bool GetIsLoading(string key_name) {
            // Prefixes the bare key so it matches the stored form.
            return GetLoadInfo(GetFullKeyName(key_name)) != null;
        }

        /// <summary>
        /// いずれかのエンティティがロード中であるかどうかを判定する
        /// </summary>
        public bool CheckAllLoading() {
            // True while any download has a record, failed ones included.
            return this.loader_info_list_ != null && this.loader_info_list_.Count > 0;
        }

        /// <summary>
        /// エラーでサスペンド状態かどうか
        /// </summary>
        public bool GetIsErrorSuspended() {
            return this.is_error_suspended_;
        }

        /// <summary>
        /// キー名に拡張情報を付与したものを返す
        /// </summary>
        private string GetFullKeyName(string key_name) {
            return "AssetBundle_" + key_name;
        }

        /// <summary>
        /// ロード情報を返す
        /// </summary>
        private CpLoaderInfo GetLoadInfo(string key_name) {
            // Linear search returning the first record whose key matches, or null.
            int count = this.loader_info_list_.Count;

            for (int i = 0; i < count; i++) {
                CpLoaderInfo info = this.loader_info_list_[i];

                if (info.KeyName == key_name) {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// ロード情報を返す
        /// </summary>
        private CpLoaderInfo GetLoadInfo(CpAssetDownloader donwloader) {
            // Matches by downloader reference, returning the first such record or null.
            int count = this.loader_info_list_.Count;

            for (int i = 0; i < count; i++) {
                CpLoaderInfo info = this.loader_info_list_[i];

                if (info.Donwloader == donwloader) {
                    return info;
                }
            }

            return null;
        }
#endregion
    }
}

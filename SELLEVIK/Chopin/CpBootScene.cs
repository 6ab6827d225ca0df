/*
 * Boots the game through four states that run one after another. InitializeState clears the model
 * and resource caches. Once the resource unload completes, it loads the internal sprites and
 * creates or reuses the shared UI from the prefab fields. It also sets up the web view, resets
 * save sync and replaces the login component. ReadyAudioState applies the saved volumes and loads
 * three sounds one at a time. LocalAssetDelete checks a PlayerPrefs flag: if the flag is set, it
 * wipes local files and quits the app; otherwise NextSceneState hides the loading overlay,
 * releases the canvas and starts the "Splash" scene.
 */
namespace SELLEVIK.Chopin
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using SELLEVIK.Chopin.Core;
    using SELLEVIK.Chopin.Audio;
    using SELLEVIK.Chopin.Graphic;
    using UnityEngine;
    using UnityEngine.UI;

    public class CpBootScene : CpSceneBaseWithTitlePanelFsm
    {
        #region member

        [Tooltip("Build環境表示")]
        [SerializeField]
        private GameObject build_environment_ = null;

        /// <summary>
        /// Prefab templates like this one are cloned by InitializeState.CreateStationed only when
        /// no live instance is found, so UI left over from an earlier boot is reused.
        /// </summary>
        [Tooltip("共通ポップアップ(ボタン1つ)")]
        [SerializeField]
        private CpCommonPopS1Btn common_pop_s1btn_base_ = null;

        [Tooltip("共通ポップアップ(ボタン2つ)")]
        [SerializeField]
        private CpCommonPopS2Btn common_pop_s2btn_base_ = null;

        [Tooltip("共通ローディング")]
        [SerializeField]
        private CpCommonLoading common_loading_base_ = null;

        [Tooltip("共通Tips")]
        [SerializeField]
        private CpCommonPopTips common_tips_base_ = null;

        /// <summary>
        /// Passed to the web view controller's Initialize in InitializeState.
        /// </summary>
        [Tooltip("共通Tips")]
        [SerializeField]
        private CpCommonPopWebView common_pop_web_view_ = null;

        [Tooltip("ヘッダー")]
        [SerializeField]
        private CpHeader common_header_base_ = null;

        [Tooltip("メンテナンスアラート")]
        [SerializeField]
        private UIHeaderMaintenanceAlert maintenance_alert_base_ = null;

        [Tooltip("フッター")]
        [SerializeField]
        private CpFooter common_footer_base_ = null;

		/// <summary>
		/// Cloned by the LocalAssetDelete state only when the flag requests deletion; the clone is
		/// kept in LocalAssetDeleteUi.
		/// </summary>
		[Tooltip("ローカルアセット削除中表示")]
		[SerializeField]
		private CpLocalAssetDelete local_asset_delete_base_ = null;

        [Tooltip("ユーザー詳細")]
        [SerializeField]
        private CpUserMiniDetailPopup user_detail_popup_ = null;
        #endregion

        #region property
        public GameObject BuildEnvironment { get { return build_environment_; } }
        public CpCommonPopS1Btn CommonPopS1BtnBase { get { return common_pop_s1btn_base_; } }
        public CpCommonPopS2Btn CommonPopS2BtnBase { get { return common_pop_s2btn_base_; } }
        public CpCommonLoading CommonLoadingBase { get { return common_loading_base_; } }
        public CpCommonPopTips CommonPopTips { get { return common_tips_base_; } }
        public CpCommonPopWebView CommonPopWebView { get { return common_pop_web_view_; } }
        public CpHeader CommonHeaderBase { get { return common_header_base_; } }
        public UIHeaderMaintenanceAlert MaintenanceAlertBase { get { return maintenance_alert_base_; } }
        public CpFooter CommonFooterBase { get { return common_footer_base_; } }
        public CpLocalAssetDelete LocalAssetDeleteBase { get { return local_asset_delete_base_; } }
		/// <summary>
		/// Stays null until the LocalAssetDelete state first needs it. After that the same instance
		/// is reused.
		/// </summary>
		public CpLocalAssetDelete LocalAssetDeleteUi { get; set; }
        public CpUserMiniDetailPopup UserDetailPopup { get { return user_detail_popup_; } }
        #endregion

        #region method
        protected override void OnDestroy()
        {
            // Drops the prefab references after the base teardown has run.
            base.OnDestroy();
            this.common_pop_s1btn_base_ = null;
            this.common_pop_s2btn_base_ = null;
            this.common_loading_base_ = null;
            this.common_tips_base_ = null;
            this.common_pop_web_view_ = null;
            this.common_header_base_ = null;
            this.common_footer_base_ = null;
            this.local_asset_delete_base_ = null;
            this.maintenance_alert_base_ = null;
        }

        protected override void InitStateTableImpl_()
        {
            // The states run strictly as Initialize, then audio, then local asset delete, then
            // next scene. NextSceneState has no outgoing transition; it leaves by starting another
            // scene.
            this.AddTransition<InitializeState, ReadyAudioState>((int)StateEvent.Finished);
            this.AddTransition<ReadyAudioState, LocalAssetDelete>((int)StateEvent.Finished);
			this.AddTransition<LocalAssetDelete, NextSceneState>((int)StateEvent.Finished);
            this.SetStartState<InitializeState>();
        }
        #endregion

        #region internal class/enum
        private enum StateEvent
        {
            Finished,
        }

        private class InitializeState : StateBase, ICpSpriteManagerListener
        {
            private CpBootScene fsm_ = null;
            private readonly string kInternalSpriteUri = "Resources://Sprite/Internal.png";

            public override void Enter()
            {
                this.fsm_ = this.Owner as CpBootScene;

                // Restores the device's default screen sleep behaviour.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;

                this.fsm_.GetModelManager().UnloadAll();   // モデルキャッシュ全削除
                // Unloading the resources takes a callback. Everything after the unload continues
                // in OnCompleteUnload, so nothing is created while the caches are still being
                // cleared.
                this.fsm_.GetResourceManager().UnloadAll(OnCompleteUnload);      // リソースキャッシュ全削除
            }

            private void OnCompleteUnload()
            {
                var game_main = this.fsm_.GetGameMain();
                // On success the sprite list is stored on game main; a failure is ignored.
                // Finished below is sent without waiting on this callback, so InternalSprites may
                // be assigned after the state has moved on.
                this.fsm_.GetSpriteManager()
                    .Load(this.kInternalSpriteUri, null, success => { game_main.InternalSprites = success.LoadedSpriteList; },
                        failed => { });

                CreateStationed();

                // CreateStationed hides the loading overlay, so it has to run before this Show.
                // The overlay stays up until NextSceneState hides it.
                this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent,
                    CpCommonLoading.CpStateTextType.Loading);
                this.fsm_.GetWebViewController().Initialize(this.fsm_.CommonPopWebView);
                this.fsm_.ResetSaveSync();

                // Any existing login component is destroyed and a new one is added, so each boot
                // starts with fresh login state. Unity defers Destroy to the end of the frame, so
                // both components exist briefly.
                if (game_main.gameObject.GetComponent<CpGameLogin>() != null)
                {
                    GameObject.Destroy(game_main.gameObject.GetComponent<CpGameLogin>());
                }

                game_main.gameObject.AddComponent<CpGameLogin>();

                CpHomeSceneFsm.CheckedBreakQuest = false;

                Fsm.SendEvent((int)StateEvent.Finished);
            }

            /// <summary>
            /// 配置作成
            /// </summary>
            private void CreateStationed()
            {
                // A CpSceneRenderer, and below a CpUICommonManager, must exist in the scene, or
                // these lookups return null and the next access throws.
                CpSceneRenderer renderer = GameObject.FindObjectOfType<CpSceneRenderer>();
                CpCanvas canvas = renderer.ForegroundCanvas;

                // Each element follows the same pattern: find an existing instance, otherwise
                // clone the prefab into the foreground canvas, then close or hide it. Every shared
                // UI element therefore starts hidden.
                var user_detail_popup = GameObject.FindObjectOfType<CpUserMiniDetailPopup>();
                if (user_detail_popup == null)
                {
                    user_detail_popup = GameObject.Instantiate(this.fsm_.UserDetailPopup);
                    canvas.AddUI(user_detail_popup.gameObject);
                    // SetAsLastSibling draws this popup above its siblings. The maintenance alert
                    // below is placed the same way.
                    user_detail_popup.GetComponent<RectTransform>().SetAsLastSibling();
                }

                user_detail_popup.Closed();

                // The two popups, the loading overlay and the tips are looked up through
                // CpUICommonManager and registered there when created. The header, footer and
                // maintenance alert are found by their type instead.
                var common_pop_s1 = GameObject.FindObjectOfType<CpUICommonManager>().CommonPopS1Btn;
                if (common_pop_s1 == null)
                {
                    common_pop_s1 = GameObject.Instantiate(this.fsm_.CommonPopS1BtnBase);
                    canvas.AddUI(common_pop_s1.gameObject);
                    GameObject.FindObjectOfType<CpUICommonManager>().CommonPopS1Btn = common_pop_s1;
                }

                common_pop_s1.Closed();

                var common_pop_s2 = GameObject.FindObjectOfType<CpUICommonManager>().CommonPopS2Btn;
                if (common_pop_s2 == null)
                {
                    common_pop_s2 = GameObject.Instantiate(this.fsm_.CommonPopS2BtnBase);
                    canvas.AddUI(common_pop_s2.gameObject);
                    GameObject.FindObjectOfType<CpUICommonManager>().CommonPopS2Btn = common_pop_s2;
                }

                common_pop_s2.Closed();

                var common_loading = GameObject.FindObjectOfType<CpUICommonManager>().CommonLoading;
                if (common_loading == null)
                {
                    common_loading = GameObject.Instantiate(this.fsm_.CommonLoadingBase);
                    canvas.AddUI(common_loading.gameObject);
                    // SetSiblingIndex(0) pushes an element to the back. When the loading overlay,
                    // tips, footer and header are all created fresh, each later one goes behind
                    // the earlier ones. The final order from back to front is then header, footer,
                    // tips, loading.
                    common_loading.GetComponent<RectTransform>().SetSiblingIndex(0);
                    GameObject.FindObjectOfType<CpUICommonManager>().CommonLoading = common_loading;
                }

                common_loading.Hide();

                var common_pop_tips = GameObject.FindObjectOfType<CpUICommonManager>().CommonTips;
                if (common_pop_tips == null)
                {
                    common_pop_tips = GameObject.Instantiate(this.fsm_.CommonPopTips);
                    canvas.AddUI(common_pop_tips.gameObject);
                    common_pop_tips.GetComponent<RectTransform>().SetSiblingIndex(0);
                    GameObject.FindObjectOfType<CpUICommonManager>().CommonTips = common_pop_tips;
                }

                common_pop_tips.Hide();

                var common_footer = GameObject.FindObjectOfType<CpFooter>();
                if (common_footer == null)
                {
                    common_footer = GameObject.Instantiate(this.fsm_.CommonFooterBase);
                    canvas.AddUI(common_footer.gameObject);
                    common_footer.GetComponent<RectTransform>().SetSiblingIndex(0);
                }

                common_footer.Close();

                var common_header = GameObject.FindObjectOfType<CpHeader>();
                if (common_header == null)
                {
                    common_header = GameObject.Instantiate(this.fsm_.CommonHeaderBase);
                    canvas.AddUI(common_header.gameObject);
                    common_header.GetComponent<RectTransform>().SetSiblingIndex(0);
                }
                common_header.Close();

                var maintenance_header = GameObject.FindObjectOfType<UIHeaderMaintenanceAlert>();
                if (maintenance_header == null)
                {
                    maintenance_header = GameObject.Instantiate(this.fsm_.MaintenanceAlertBase);
                    canvas.AddUI(maintenance_header.gameObject);
                    maintenance_header.GetComponent<RectTransform>().SetAsLastSibling();
                }
                maintenance_header.Hide();
            }

            public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
            {
            }

            public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
            {
            }
                       
        }

        protected class ReadyAudioState : StateBase, ICpAudioManagerListener
        {
            private CpBootScene fsm_ = null;
            private CpAudioManager audio_manager_ = null;
            private Queue<string> load_audio_queue_ = null;

            public override void Enter()
            {
                this.fsm_ = this.Owner as CpBootScene;
                CpGameMain main = this.fsm_.GetGameMain();

                var config = main.LocalData.GameConfigration;
                this.audio_manager_ = this.fsm_.GetAudioManager();
                // The BGM and SE volumes come from the locally saved game config and are applied
                // per category before any sound plays.
                this.audio_manager_.SetVolume(config.BgmVolume, (uint)CpAudioCategory.CpBgm);
                this.audio_manager_.SetVolume(config.SeVolume, (uint)CpAudioCategory.CpSe);
                // All playing audio is stopped before the boot sounds are loaded.
                this.audio_manager_.StopAll();

                // The three sounds are loaded one at a time. Each load callback starts the next
                // load, and an empty queue ends the state.
                this.load_audio_queue_ = new Queue<string>();
                this.load_audio_queue_.Enqueue(CpSoundEnum.kTitleBgmPath);
                this.load_audio_queue_.Enqueue(CpSoundEnum.kOkSoundPath);
                this.load_audio_queue_.Enqueue(CpSoundEnum.kCancelSoundPath);
                
                this.LoadNextQueue();
            }

            /// <summary>
            /// A success and a failure are handled the same way, so a sound that fails to load does
            /// not block the boot.
            /// </summary>
            public void OnAudioLoadSuccess(string audio_name, object user_data)
            {
                if (!this.LoadNextQueue())
                {
                    this.GotoNextState();
                    return;
                }
            }

            public void OnAudioLoadFailed(string uri, object user_data)
            {
                if (!this.LoadNextQueue())
                {
                    this.GotoNextState();
                    return;
                }
            }

            /// <summary>
            /// Returns false only when the queue is empty, and the callers then send Finished. With
            /// three paths, Enter loads the first, the first and second callbacks load the second
            /// and third, and the third callback finds the queue empty and advances.
            /// </summary>
            private bool LoadNextQueue()
            {
                if (this.load_audio_queue_.Count == 0)
                    return false;

                this.audio_manager_.Load(this.load_audio_queue_.Dequeue(), null, this);

                return true;
            }

            [System.Diagnostics.Conditional("DEV_DEBUG")]
            private void ErrorLog(string message)
            {
                Debug.LogError(message);
            }

            private void GotoNextState()
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }
        }

        protected class LocalAssetDelete : StateBase
        {
            /// <summary>
            /// PlayerPrefs.GetInt returns 0 when this key is absent. Deletion runs only when the
            /// stored value equals CpComplete.Do.
            /// </summary>
            private readonly string kLocalAssetDeleteKey = "LocalAssetDelete";
            private readonly string kCompleteAssetDeleteText = "キャッシュクリアが完了しました。\nアプリを終了します。";
            private CpBootScene fsm_ = null;
            private List<string> ignore_delete_file_list_;
            private IEnumerator delete_file_coroutine_ = null;

            public LocalAssetDelete()
            {
                // These files survive the wipe. They are matched by exact, case-sensitive file
                // name at the top level of persistentDataPath.
                this.ignore_delete_file_list_ = new List<string>(new string[] {"tippy.bin", "ldata.bin", "MissionNewFlag.bin", "ExchangeNewFlag.bin", "Purchase.bin" });
            }

            public override void Enter()
            {
                this.fsm_ = this.Owner as CpBootScene;

                // ローカルアセットの削除
                if (PlayerPrefs.GetInt(this.kLocalAssetDeleteKey) == (int)CpDefine.CpComplete.Do)
                {
                    // This branch never sends Finished. The boot stops here and ends with the quit
                    // popup instead of going on to Splash.
                    this.fsm_.FadeIn(null, false);
					if (this.fsm_.LocalAssetDeleteUi == null)
					{
						this.fsm_.LocalAssetDeleteUi = GameObject.Instantiate(this.fsm_.LocalAssetDeleteBase);
						this.fsm_.Canvas.AddUI(this.fsm_.LocalAssetDeleteUi.gameObject);
					}

					this.fsm_.LocalAssetDeleteUi.SetUp();
					this.fsm_.LocalAssetDeleteUi.Open();

                    // The progress callback passes a rate from 0 to 1 to the UI. On completion the
                    // flag is deleted and saved first, so the next launch does not wipe the files
                    // again. Then the UI closes and a one-button popup quits the app.
                    this.delete_file_coroutine_ = this.DeleteFileCoroutine(
                        progress_rate => { this.fsm_.LocalAssetDeleteUi.UpdateProgressText(progress_rate); },
                        () =>
                        {
                            PlayerPrefs.DeleteKey(this.kLocalAssetDeleteKey);
                            PlayerPrefs.Save();

                            this.fsm_.LocalAssetDeleteUi.Close();

                            this.fsm_.ShowCommonPopS1Btn(this.kCompleteAssetDeleteText, () =>
                                {
                                    Application.Quit();
                                }, "ＯＫ");
                        });

                    this.fsm_.StartCoroutineCall(this.delete_file_coroutine_);
                }
                else
                {
                    this.GotoNextState();
                }
            }

            public override void Exit()
            {
                // Leaving the state mid-deletion stops the coroutine and clears it, so Exit is
                // safe to call again.
                if (this.delete_file_coroutine_ != null)
                {
                    this.fsm_.StopCoroutineCall(this.delete_file_coroutine_);
                    this.delete_file_coroutine_ = null;
                }
            }

            private void GotoNextState()
            {
                Fsm.SendEvent((int)StateEvent.Finished);
            }

            private IEnumerator DeleteFileCoroutine(Action<float> progress_callback, Action complete_callback)
            {
                // GetFiles lists only the top level of persistentDataPath, so subdirectories and
                // their contents are not deleted.
                var local_files = new DirectoryInfo(Application.persistentDataPath).GetFiles();

                var delete_files = this.DeleteFileList(local_files);
                var max = delete_files.Count;

                for (int i = 0; i < max; i++)
                {
                    // Yielding before each delete removes one file per frame, which lets the
                    // progress text redraw between deletions.
                    yield return null;
                    delete_files[i].Delete();

                    // With 4 files the reported rates are 0.25, 0.5, 0.75 and 1.0. With no files
                    // the loop is skipped, no progress is reported and completion runs on the
                    // coroutine's first step. If a Delete throws, the coroutine stops and
                    // completion never runs.
                    progress_callback((i + 1) / (float)max);
                }

                complete_callback();
            }

            private List<FileInfo> DeleteFileList(FileInfo[] file_info_list)
            {
                var file_list = new List<FileInfo>();
                for (int i = 0, max = file_info_list.Length; i < max; i++)
                {
                    var file_info = file_info_list[i];
                    if (this.GetIsIgnoreDeleteFile(file_info.Name))
                        continue;
                    
                    file_list.Add(file_info);
                }
                return file_list;
            }

            private bool GetIsIgnoreDeleteFile(string file_name)
            {
                // A linear search using ordinal string equality.
                for (int i=0,max=this.ignore_delete_file_list_.Count;i<max;i++)
                {
                    if (file_name == this.ignore_delete_file_list_[i])
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private class NextSceneState : StateBase
        {
            private CpBootScene fsm_ = null;

            public override void Enter()
            {
                this.fsm_ = this.Owner as CpBootScene;

                // Hides the loading overlay shown since InitializeState, then releases this
                // scene's canvas before handing over to "Splash" with no start parameter.
                this.fsm_.GetCommonLoading().Hide();
                this.fsm_.ReleaseCanvas();
                this.fsm_.StartScene("Splash", null);
            }
        }

        #endregion
    }
}

/*
 * Waits for the "Main" asset bundle download before leaving the scene, using a state machine.
 * Initialize builds the download gauge and, for users who have not finished the tutorial, a
 * two-image tutorial animation, then moves to CheckLoad. CheckLoad listens to the bundle loader
 * and forwards progress to the gauge. On success it goes to NextScene; on failure it records an
 * error type and goes to Error, whose popup returns to CheckLoad when OK is pressed. NextScene
 * either runs the tutorial completion callback or makes sure character models exist and are
 * loaded, pushes a server-setting scene, and starts the next scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// アセットのダウンロード確認シーンのFSM
	/// </summary>
	public class CpTutorialAssetDownloadCheckSceneFsm
		: CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// エラータイプ
		/// </summary>
		public enum CpErrorType
		{
			/// <summary>
			/// Default value of error_type_. An unrecognised load result reaches Error without
			/// setting a type, so the popup shows whatever type was last recorded, or an empty
			/// message if it is still None.
			/// </summary>
			None = 0,
			LoadError,
			CapacityShortageError,
		}

		/// <summary>
		/// ステートのイベント
		/// </summary>
		private enum StateEvent
		{
			/// <summary>完了</summary>
			Finished,

			/// <summary>アセットのダウンロード</summary>
			CheckLoad,

			/// <summary>エラー</summary>
			Error,

			/// <summary>次へ</summary>
			NextScene,
		}

		/// <summary>エラータイプ</summary>
		private CpErrorType error_type_;

		/// <summary>
		/// Prefabs cloned by Initialize; the clones are held in TutorialAnimationUI and
		/// DownLoadingUI, and OnDestroy destroys those clones, not these prefabs.
		/// </summary>
		[Tooltip("チュートリアルアニメーション画面")][SerializeField]
		private CpTutorialAnimation tutorial_animation_ui_prefab_;

		[Tooltip("ダウンロード画面")][SerializeField]
		private CpDownLoading down_loading_ui_prefab_;

		/// <summary>
		/// エラータイプ
		/// </summary>
		public CpErrorType ErrorType
		{
			get { return this.error_type_; }
			set { this.error_type_ = value; }
		}

		/// <summary>
		/// チュートリアルアニメーション画面
		/// </summary>
		public CpTutorialAnimation TutorialAnimationUI { get; set; }

		/// <summary>
		/// ダウンロード画面
		/// </summary>
		public CpDownLoading DownLoadingUI { get; set; }

		/// <summary>
		/// チュートリアル完了時のコールバック
		/// </summary>
		public Action CompleteTutorialCallback { get; set; }

		/// <summary>
		/// Drops the prefab references and destroys the instantiated UI objects before the base
		/// teardown runs.
		/// </summary>
		protected override void OnDestroy()
		{
			this.tutorial_animation_ui_prefab_ = null;
			this.down_loading_ui_prefab_ = null;

			if (this.TutorialAnimationUI != null)
			{
				GameObject.DestroyObject(this.TutorialAnimationUI.gameObject);
			}
			this.TutorialAnimationUI = null;

			if (this.DownLoadingUI != null)
			{
				GameObject.DestroyObject(this.DownLoadingUI.gameObject);
			}
			this.DownLoadingUI = null;

			base.OnDestroy();
		}

		/// <summary>
		/// ステートテーブルの初期化
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			// Only these edges exist: Initialize to CheckLoad, CheckLoad to NextScene or Error,
			// and Error back to CheckLoad. NextScene has no outgoing edge, so leaving it relies on
			// the scene calls it makes or on the any-state Destroy event.
			this.AddTransition<Initialize, CheckLoad>((int)StateEvent.CheckLoad);
			this.AddTransition<CheckLoad, NextScene>((int)StateEvent.NextScene);
			this.AddTransition<CheckLoad, Error>((int)StateEvent.Error);
			this.AddTransition<Error, CheckLoad>((int)StateEvent.CheckLoad);
			this.AddAnyTransition<DestroyState>((int)CpSceneBaseFsm.StateEvent.Destroy);
			this.SetStartState<Initialize>();
		}

		/// <summary>
		/// 進捗を最大値で更新
		/// </summary>
		public void UpdateProgressValue(int max)
		{
			// Used on success to force the bar full; for example, max 40 shows 40 of 40.
			this.UpdateProgressValue(max, max);
		}

		/// <summary>
		/// 進捗の更新
		/// </summary>
		public void UpdateProgressValue(int count, int max)
		{
			// Progress can arrive before Initialize creates the gauge or after OnDestroy clears
			// it; such calls are dropped.
			if (this.DownLoadingUI != null)
			{
				this.DownLoadingUI.UpdateProgressValue(count, max);
			}
		}

		/// <summary>
		/// 単体の進捗の更新
		/// </summary>
		public void UpdateSingleProgressValue(double progress_rate)
		{
			if (this.DownLoadingUI != null)
			{
				this.DownLoadingUI.UpdateSingleProgressValue(progress_rate);
			}
		}

		/// <summary>
		/// 進捗状態テキストの更新
		/// </summary>
		public void UpdateProgressStateText(CpGameDataLoadBase.LOAD_STATE load_state)
		{
			if (this.DownLoadingUI == null)
			{
				return;
			}

			// Maps loader states to gauge text; any other state shows the None text.
			switch (load_state)
			{
			case CpGameDataLoadBase.LOAD_STATE.DOWNLOADING:
				this.DownLoadingUI.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.DownLoading);
				break;
			case CpGameDataLoadBase.LOAD_STATE.DEPLOYING:
				this.DownLoadingUI.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.Deploying);
				break;
			case CpGameDataLoadBase.LOAD_STATE.CONNECTING:
				this.DownLoadingUI.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.Connecting);
				break;
			default:
				this.DownLoadingUI.UpdateProgressStateText(CpDownLoading.CpProgressStateTextType.None);
				break;
			}
		}

		/// <summary>
		/// 単体の進捗状態テキストの更新
		/// </summary>
		public void UpdateSingleProgressStateText(CpGameDataLoadBase.LOAD_STATE load_state)
		{
			if (this.DownLoadingUI == null)
			{
				return;
			}

			// Same mapping as UpdateProgressStateText, applied to the single-file line of the
			// gauge.
			switch (load_state)
			{
			case CpGameDataLoadBase.LOAD_STATE.DOWNLOADING:
				this.DownLoadingUI.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.DownLoading);
				break;
			case CpGameDataLoadBase.LOAD_STATE.DEPLOYING:
				this.DownLoadingUI.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.Deploying);
				break;
			case CpGameDataLoadBase.LOAD_STATE.CONNECTING:
				this.DownLoadingUI.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.Connecting);
				break;
			default:
				this.DownLoadingUI.UpdateSingleProgressStateText(CpDownLoading.CpProgressStateTextType.None);
				break;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected class Initialize
			: CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			public override void Enter()
			{
				// Owner is taken to be this FSM; another owner type would make self null and the
				// next line would throw.
				var self = Owner as CpTutorialAssetDownloadCheckSceneFsm;
				var user_info = self.GetGameMain().UserInfo;				

				// ダウンロードゲージの実態生成
				if (self.DownLoadingUI == null)
				{
					// Created only when missing, so a second entry into Initialize reuses the
					// existing gauge.
					self.DownLoadingUI = GameObject.Instantiate<CpDownLoading>(self.down_loading_ui_prefab_);
					self.Canvas.AddUI(self.DownLoadingUI.gameObject);
				}

				// 進捗状況表示
				self.DownLoadingUI.SetUp(1f, true);

				// チュートリアルアニメーション
				if(Owner.StartParameter != null && !user_info.IsFinishedTutorial) {
					// StartParameter must be a Dictionary<int, object> holding an Action at key 1;
					// a missing key or a different type throws here. NextScene invokes this
					// callback when the tutorial is unfinished, so that path relies on it being
					// set here.
					Dictionary<int, object> param = (Dictionary<int, object>)Owner.StartParameter;
					self.CompleteTutorialCallback = (Action)param[1];

					if (self.TutorialAnimationUI == null) {
						self.TutorialAnimationUI = GameObject.Instantiate<CpTutorialAnimation>(self.tutorial_animation_ui_prefab_);
						// Image paths come from popup table rows with keys 27 and 34, requested in
						// that order for the animation's two slots.
						List<string> image_uri = new List<string>() {
							TutorialPopupTablePeer.GetByPk(27).TutorialPopupImgPath,
							TutorialPopupTablePeer.GetByPk(34).TutorialPopupImgPath,
						};
						self.TutorialAnimationUI.SetUp(image_uri);
						self.Canvas.AddUI(self.TutorialAnimationUI.gameObject);
					}
				}

				// Always sent, whether or not the tutorial branch ran.
				Fsm.SendEvent((int)StateEvent.CheckLoad);
			}
		}

		/// <summary>
		/// アセットバンドルのロード確認をします。
		/// </summary>
		private class CheckLoad
			: CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
			, ICpGameDataLoadListener
			, ICpAudioManagerListener
		{
			/// <summary>
			/// These fields are set on Enter and cleared on Exit. Listener callbacks use fsm_,
			/// which stays set while the listener is registered, because Exit removes the listener
			/// before clearing it.
			/// </summary>
			private CpTutorialAssetDownloadCheckSceneFsm fsm_;
			private CpAssetBundleLoad asset_bundle_load_;
			private CpAudioManager audio_manager_;
			//プログレスバーの最大値
			private int max_;

			public override void Enter()
			{
				this.fsm_ = Owner as CpTutorialAssetDownloadCheckSceneFsm;

				// ダウンロード中でなければ次へ
				this.asset_bundle_load_ = GameObject.FindObjectOfType<CpAssetBundleLoad>();
				// The loader is looked up on every entry, and only the "Main" group is checked. If
				// it is not loading, the download counts as done and NextScene gets false, which
				// skips the fade-out.
				if (this.asset_bundle_load_.GetIsLoading("Main"))
				{
                    // ダウンロード終わらせるのでゲージは非表示
                    this.fsm_.GetCommonLoading().Hide();

					// 読み込みのリスナーを登録
					this.asset_bundle_load_.AddListener(this);

					// エラー停止中であれば、読み直す
					if (this.asset_bundle_load_.GetIsErrorSuspended())
					{
						// A loader stopped on an earlier error is restarted here; this is what
						// makes the Error-to-CheckLoad path an actual retry.
						this.asset_bundle_load_.ResumeLoad();
					}

                    audio_manager_ = fsm_.GetAudioManager();
                   
                    // A null result from Create means the title BGM is not yet available. It is
                    // then loaded with this state as listener and switched on in
                    // OnAudioLoadSuccess; otherwise it is switched on right away.
                    var audio_controller = audio_manager_.Create(string.Format("{0}.akb", CpSoundEnum.kTitleBgmId), CpAudioCategory.CpBgm);
                    if ( audio_controller == null )
                    {
                        audio_manager_.Load(CpSoundEnum.kTitleBgmPath, null, this);
                    }
                    else
                    {
                        fsm_.ChangeBGM(CpSoundEnum.kTitleBgmId, 0.0f, 0.0f);
                    }
                    

					// ダウンロード終わるまでゲージ出す
					this.fsm_.DownLoadingUI.Open();
					// Keeps the screen awake during the download; NextScene restores the system
					// setting.
					Screen.sleepTimeout = SleepTimeout.NeverSleep;
					fsm_.FadeIn(null, false);
				}
				else
				{
					// false tells NextScene that no fade-in ran, so it calls OnFinish_FadeOut
					// directly.
					Fsm.SendEvent((int)StateEvent.NextScene, false);
				}
			}

			public override void Exit()
			{
				// リスナーを外しておく
				if (this.asset_bundle_load_ != null)
				{
					// Removing the listener stops later progress or completion calls from reaching
					// this state once fsm_ is cleared.
					this.asset_bundle_load_.RemoveListener(this);
				}
				this.fsm_ = null;
				this.asset_bundle_load_ = null;
                audio_manager_ = null;
			}

            public void OnAudioLoadSuccess(string audio_name, object user_data)
            {
                fsm_.ChangeBGM(CpSoundEnum.kTitleBgmId, 0.0f, 0.0f);
            }

            /// <summary>
            /// A failed BGM load is ignored, and the download continues without music.
            /// </summary>
            public void OnAudioLoadFailed(string uri, object user_data)
            {
            }

			#region ICpGameDataLoadListener メソッド

			/// <summary>
			/// 読み込み進捗
			/// </summary>
			/// <param name="sender">sender</param>
			/// <param name="count">読み込み済みファイル数</param>
			/// <param name="max">読み込み総ファイル数</param>
			/// <param name="load_state">読み込み状態</param>
            public void OnProgress(object sender, int count, int max, CpGameDataLoadBase.LOAD_STATE load_state)
			{
                // The total is kept so OnComplete can fill the bar. It stays 0 if success arrives
                // before any progress report.
                max_ = max;
                this.fsm_.UpdateProgressValue(count, max);
                this.fsm_.UpdateProgressStateText(load_state);
			}

			/// <summary>
			/// 単体の読み込み進捗
			/// </summary>
			/// <param name="sender">sender</param>
			/// <param name="progress_rate">読み込み進捗(0.0～1.0)</param>
			/// <param name="load_state">読み込み状態</param>
            public void OnSingleProgress(object sender, double progress_rate, CpGameDataLoadBase.LOAD_STATE load_state)
			{
                this.fsm_.UpdateSingleProgressValue(progress_rate);
                this.fsm_.UpdateSingleProgressStateText(load_state);
			}

			/// <summary>
			/// 読み込み完了または読み込み失敗
			/// </summary>
			/// <param name="sender">sender</param>
			/// <param name="result">結果</param>
			public void OnComplete(object sender, CpGameDataLoadBase.RESULT_TYPE result)
			{
				switch (result)
				{
                    // On success the bar is set to max_ of max_ and the single bar to 1.0. After a
                    // 0.2 s wait, NextScene is entered with true, so the full bar is visible and a
                    // fade-out runs.
                    case CpGameDataLoadBase.RESULT_TYPE.SUCCESS:
                        // すべて読み込み完了するまでデータ更新
                        this.fsm_.UpdateProgressValue(max_);
                        this.fsm_.UpdateSingleProgressValue(1.0);
                        this.fsm_.Wait(0.2f, () =>
                        {
                            Fsm.SendEvent((int)StateEvent.NextScene, true);
                        });
                        break;
                    case CpGameDataLoadBase.RESULT_TYPE.ERROR:
					    this.fsm_.ErrorType = CpErrorType.LoadError;
					    Fsm.SendEvent((int)StateEvent.Error);
					    break;
                    case CpGameDataLoadBase.RESULT_TYPE.CAPACITY_SHORTAGE_ERROR:
                        this.fsm_.ErrorType = CpErrorType.CapacityShortageError;
                        Fsm.SendEvent((int)StateEvent.Error);
                        break;
                    default:
                        // Sends Error without touching ErrorType, so the previously recorded type
                        // decides the message.
                        Fsm.SendEvent((int)StateEvent.Error);
                        break;
				}
			}

			#endregion

		}

		/// <summary>
		/// データロードエラー
		/// </summary>
		private class Error
			: CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpTutorialAssetDownloadCheckSceneFsm fsm_;
			private CpCommonPopS1Btn error_popup_;
			
			public override void Enter()
			{
				this.fsm_ = Owner as CpTutorialAssetDownloadCheckSceneFsm;

				// Exit destroys and clears the popup, so each entry into Error builds a fresh one
				// from the common prefab and puts it on the foreground canvas.
				if (this.error_popup_ == null)
				{
					// 初回だけ生成
					this.error_popup_ = GameObject.Instantiate(this.fsm_.GetCommonPopS1Btn());
					this.error_popup_.name = "AssetDownloadErrorPopup";
					this.fsm_.AddForeGroundCanvas(this.error_popup_);
				}

				// Removing before adding keeps exactly one subscription even when the popup
				// already existed.
				this.error_popup_.OnClickOkEvent -= this.OnClick_ApiFailedOkEvent;
				this.error_popup_.OnClickOkEvent += this.OnClick_ApiFailedOkEvent;

				// None, or any other type, leaves the message empty.
				string error_message = string.Empty;
				switch (this.fsm_.ErrorType)
				{
				case CpErrorType.LoadError:
					error_message = this.fsm_.GetNetworkErrMsg();
					break;
                case CpErrorType.CapacityShortageError:
                    error_message = CpDefine.CapacityShortageErrMsg;
                    break;
				}
				this.error_popup_.SetUp(error_message, "ＯＫ");
				this.error_popup_.Open();

			}

			public override void Exit()
			{
				if (this.error_popup_ != null)
				{
					this.error_popup_.OnClickOkEvent -= this.OnClick_ApiFailedOkEvent;
					GameObject.DestroyObject(this.error_popup_.gameObject);
					this.error_popup_ = null;
				}
				this.fsm_ = null;
			}

			#region UIのイベント処理

			/// <summary>
			/// エラーポップアップOKのイベントハンドラ
			/// </summary>
			private void OnClick_ApiFailedOkEvent()
			{
				// Unsubscribed before closing, so further taps during the close send CheckLoad
				// only once.
				this.error_popup_.OnClickOkEvent -= this.OnClick_ApiFailedOkEvent;
				this.fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				this.error_popup_.Close(() =>
				{
					// アセットバンドルのロード確認
					Fsm.SendEvent((int)StateEvent.CheckLoad, true);
				});
			}
			#endregion

		}

		/// <summary>
		/// ゲーム終了
		/// </summary>
		protected class DestroyState
			: CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
            /// <summary>
            /// Terminal state with no work of its own; the base Destroy event reaches it from any
            /// state.
            /// </summary>
            public override void Enter()
			{
			}
		}

		protected class NextScene
            : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
        {
            private CpTutorialAssetDownloadCheckSceneFsm fsm_;
            private CpUserInfo user_info_;
            private System.Collections.IEnumerator reload_character_model_;

            public override void Enter()
            {
                fsm_ = Owner as CpTutorialAssetDownloadCheckSceneFsm;
                var game_main = fsm_.GetGameMain();
                user_info_ = game_main.UserInfo;
                // The bool sent with the NextScene event: true after a finished download, meaning
                // fade out first, and false when nothing was loading.
                var is_finished_prev_state = (bool)fsm_.state_machine_.TransitionParameter;

                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                // The login bundle list is disposed on both the fade and no-fade paths.
                game_main.GameLoginInfo.DisposeAssetBundleList();

                if (is_finished_prev_state)
                {
                    fsm_.FadeOut(OnFinish_FadeOut, false);
                }
                else
                {
                    OnFinish_FadeOut();
                }

            }

            public override void Exit()
            {
                // Stops the model reload coroutine if the state is left before it completes.
                if (reload_character_model_ != null)
                {
                    fsm_.StopCoroutineCall(reload_character_model_);                    
                }

                fsm_ = null;
                user_info_ = null;
            }

            private void OnFinish_FadeOut()
            {
                // Unfinished tutorial: control goes back to the callback taken from
                // StartParameter, and model and server setup are skipped.
                if (!user_info_.IsFinishedTutorial)
                {
                    fsm_.CompleteTutorialCallback();
                    return;
                }

                var user_character_count = user_info_.CharacterList.Count;
                // Fewer container entries than owned characters means some models were never
                // created. For example, 3 characters with 2 entries runs creation first, then
                // server setup, then the next scene.
                bool is_uncreated_character = CpCharacterModelContainer.Instance.ListContainer.Count < user_character_count;

                if (is_uncreated_character)
                {
                    DoBootCharacterCreate(() =>
                    {
                        DoStartupPhotonServerSetting(() => {
                            GotoNextScene();
                        });
                    });
                }
                else
                {
                    // Otherwise all models exist, and they are reloaded before the same server
                    // setup and scene start.
                    reload_character_model_ = ReloadCharacterModel(() => {
                        DoStartupPhotonServerSetting(() =>
                        {
                            GotoNextScene();
                        });
                    });
                    fsm_.StartCoroutineCall(reload_character_model_);
                }

            }

            //未生成キャラのモデル生成API
            private void DoBootCharacterCreate(Action callback)
            {
                var start_param = new CpBootCharacterCreateScene.SceneStartParameter()
                {
                    CompleteCallback = callback,
                };
                // The pushed scene receives the callback as CompleteCallback, and the chain
                // continues only once that is called.
                fsm_.PushScene("BootCharacterCreate", start_param, false);
            }

            //サーバ接続API
            private void DoStartupPhotonServerSetting(Action callback)
            {
                var start_param = new CpStartupPhotonServerSettingScene.SceneStartParameter()
                {
                    CompleteCallback = callback,
                };
                fsm_.PushScene("StartupPhotonServerSetting", start_param, false);
            }

            private void GotoNextScene()
            {
                // The canvas is released before the next scene starts, and the next scene gets no
                // start parameter.
                fsm_.ReleaseCanvas();
                fsm_.StartScene("ExistingUsersTutorial", null);
            }

            private System.Collections.IEnumerator ReloadCharacterModel(Action callback)
            {
                // Queues entry 0 for an equip change, requests a reload, then polls at each frame
                // end until the container reports loading finished, and only then invokes the
                // callback.
                CpCharacterModelContainer.Instance.EquipChangeContainer.Add(0);
                CpCharacterModelContainer.Instance.RequestModelReload();
                while (!CpCharacterModelContainer.Instance.IsFinishedLoadModel())
                {
                    yield return new WaitForEndOfFrame();
                }

                callback();
            }
        }
	}
} // namespace SELLEVIK.Chopin

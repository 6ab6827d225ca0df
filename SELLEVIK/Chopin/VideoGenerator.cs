/*
 * Creates Unity VideoPlayer components on this GameObject and wraps each one in a VideoController,
 * which prepares a URL and passes prepare, loop, end and error events to the callbacks held in a
 * VideoArgument. GenerateVideoController adds the player; the controller's constructor then picks
 * an audio controller from the runtime type of AudioArgs, applies SetUp, hooks the player events
 * and starts Prepare. Play, Stop and IsPlaying act only once the video is prepared and the paired
 * audio controller reports loaded. The audio side does nothing at all, sends a video audio track
 * to a new AudioSource, or loads and plays BGM through CpAudio by file name. Release unhooks and
 * destroys everything and removes the controller from the generator's list, and OnDestroy releases
 * whatever is still listed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Video;
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ビデオ生成クラス
    /// </summary>
    public class VideoGenerator : MonoBehaviour
    {
        /// <summary>
        /// ビデオコントローラ
        /// </summary>
        public class VideoController
        {
            #region Protected Variables
            /// <summary>
            /// ゲームオブジェクトのビデオジネレーター
            /// </summary>
            protected VideoGenerator parent_;

            /// <summary>
            /// ビデオ引数
            /// </summary>
            protected VideoArgument argument_;

            /// <summary>
            /// ビデオプレイヤー
            /// </summary>
            protected VideoPlayer video_;

            /// <summary>
            /// オーディオコントローラー
            /// </summary>
            protected VideoAudioController audio_;

            /// <summary>
            /// ロードが終わったかどうか
            /// </summary>
            protected bool isLoaded;
            #endregion

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="player"></param>
            /// <param name="args"></param>
            /// <param name="parent"></param>
            public VideoController(VideoPlayer player, VideoArgument args, VideoGenerator parent)
            {
                // The parent is kept so that Release can remove this controller from the
                // generator's list.
                this.parent_ = parent;

                this.argument_ = args;
                this.video_ = player;
                // The audio controller is built before SetUp and Prepare, so a VideoPlayerAudio
                // has already set the output mode, track count and target AudioSource when
                // preparation begins.
                this.audio_ = this.argument_.GenerateAudioController(this.video_);

                this.argument_.SetUp(player);

                // The handlers are attached before Prepare is called, so completion or an error
                // raised by that preparation reaches this controller.
                this.video_.prepareCompleted += this.PrepareCompleted;
                this.video_.loopPointReached += this.LoopPointReached;
                this.video_.errorReceived += this.ErrorCallback;

                this.video_.Prepare();
            }

            /// <summary>
            /// 最後に受け取ったエラーメッセージ
            /// </summary>
            public string LastErrorMessage { get; private set; }

            /// <summary>
            /// ロード終了
            /// </summary>
            /// <param name="video"></param>
            private void PrepareCompleted(VideoPlayer video)
            {
                // The flag is set before the callback runs, so IsLoaded called from inside
                // OnLoadComplete can already return true when the audio is ready.
                this.isLoaded = true;
                if (this.argument_.OnLoadComplete != null)
                {
                    this.argument_.OnLoadComplete(this);
                }
            }

            /// <summary>
            /// ビデオ終了
            /// </summary>
            /// <param name="video"></param>
            private void LoopPointReached(VideoPlayer video)
            {
                // The player raises loopPointReached at the end of the clip whether or not it
                // loops; isLooping decides which of the two callbacks is used.
                if (this.video_.isLooping)
                {
                    if (this.argument_.OnLoopPoint != null)
                    {
                        this.argument_.OnLoopPoint(this);
                    }
                }
                else
                {
                    if (this.argument_.OnPlayEnd != null)
                    {
                        this.argument_.OnPlayEnd(this);
                    }
                }
            }

            /// <summary>
            /// エラーのコールバック
            /// </summary>
            /// <param name="video"></param>
            private void ErrorCallback(VideoPlayer video, string message)
            {
                // The message is stored before the callback runs, so both the callback and any
                // later reader see the same text through LastErrorMessage.
                this.LastErrorMessage = message;
                if (this.argument_.OnError != null)
                {
                    this.argument_.OnError(this, message);
                }
            }

            /// <summary>
            /// 読み込みが終わったかどうか
            /// </summary>
            /// <returns></returns>
            public bool IsLoaded()
            {
                // Read as (isLoaded && audio_ != null) ? audio_.IsLoaded() : false. For example, a
                // prepared video paired with a GameAudio whose CpAudio load is still running gives
                // false, and after Release, when audio_ is null, it also gives false.
                return this.isLoaded && this.audio_ != null ? this.audio_.IsLoaded() : false;
            }

            /// <summary>
            /// 再生を行います
            /// </summary>
            public void Play()
            {
                // A Play made before loading finishes is dropped, not queued; callers normally
                // wait for OnLoadComplete or poll IsLoaded.
                if (!this.IsLoaded())
                {
                    return;
                }

                // Audio is started before the video in the same call, so both begin on the same
                // frame.
                this.audio_.Play();
                this.video_.Play();
            }

            /// <summary>
            /// 再生中かどうか
            /// </summary>
            /// <returns></returns>
            public bool IsPlaying()
            {
                if (!this.IsLoaded())
                {
                    return false;
                }

                // Before loading this returns false even if the player has begun on its own, for
                // example through playOnAwake.
                return this.video_.isPlaying;
            }

            /// <summary>
            /// 停止を行います
            /// </summary>
            public void Stop()
            {
                // A Stop made before loading finishes does nothing, matching Play.
                if (!this.IsLoaded())
                {
                    return;
                }

                this.audio_.Stop();
                this.video_.Stop();
            }

            /// <summary>
            /// 破棄を行います
            /// </summary>
            public void Release()
            {
                // Handlers are detached first, so no callback reaches this controller while its
                // fields are being cleared.
                this.video_.prepareCompleted -= this.PrepareCompleted;
                this.video_.loopPointReached -= this.LoopPointReached;
                this.video_.errorReceived -= this.ErrorCallback;

                // The player is handed to the audio controller so that a VideoPlayerAudio can
                // disable its track and detach the AudioSource before the player component is
                // destroyed.
                this.audio_.Release(this.video_);
                Destroy(this.video_);
                this.video_ = null;
                this.audio_ = null;

                // Removing itself from the parent's list is what lets the loop in the generator's
                // OnDestroy end.
                this.parent_.Release(this);
            }
        }

        /// <summary>
        /// ビデオオーディオ
        /// ビデオの持つオーディオの操作を行います
        /// 再生や停止だけならいいのですが
        /// プログラムの前にリソースをディスク化していたりする都合
        /// インゲームで再生するのであれば汎用クラスを使ってもらう必要があります
        /// </summary>
        public class VideoAudioController
        {
            /// <summary>
            /// 引数の基底クラス
            /// </summary>
            public class Argument
            {

            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="video">対象のビデオプレイヤー</param>
            /// <param name="args">引数</param>
            public VideoAudioController(VideoPlayer video, Argument args)
            {

            }

            /// <summary>
            /// 再生を行います
            /// </summary>
            public virtual void Play()
            {

            }

            /// <summary>
            /// 停止を行います
            /// </summary>
            public virtual void Stop()
            {

            }

            /// <summary>
            /// ロードが終わったかどうか
            /// </summary>
            /// <returns></returns>
            public virtual bool IsLoaded()
            {
                // The base controller has nothing to load, so with it IsLoaded on the
                // VideoController depends only on video preparation.
                return true;
            }

            /// <summary>
            /// 解放を行います
            /// </summary>
            public virtual void Release(VideoPlayer video)
            {

            }
        }

        /// <summary>
        /// VideoPlayerが持つオーディオを操作する部分
        /// </summary>
        public class VideoPlayerAudio : VideoAudioController
        {
            /// <summary>
            /// オーディオソース
            /// </summary>
            private AudioSource audio_;

            /// <summary>
            /// オーディオインデックス
            /// </summary>
            private ushort index_;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="video">対象のビデオプレイヤー</param>
            /// <param name="args">引数</param>
            public VideoPlayerAudio(VideoPlayer video, Argument args) : base(video, args)
            {
                // If the argument is not a VideoPlayerAudioArgument, nothing is configured: audio_
                // stays null and index_ stays 0.
                var castArg = args as VideoPlayerAudioArgument;
                if (castArg != null)
                {
                    this.index_ = castArg.setAudioIndex;
                    // The AudioSource goes on the same GameObject as the player, and each
                    // controller adds its own, so several videos do not share a source.
                    this.audio_ = video.gameObject.AddComponent<AudioSource>();
                    this.audio_.playOnAwake = castArg.playOnAwake;
                    video.playOnAwake = castArg.playOnAwake;

                    // The output mode and track count are set before the track is enabled and
                    // routed by index, so that index_ falls within the tracks that are controlled.
                    video.audioOutputMode = castArg.audioOutputMode;
                    video.controlledAudioTrackCount = castArg.controlledAudioTrackCount;

                    video.EnableAudioTrack(this.index_, true);
                    video.SetTargetAudioSource(this.index_, this.audio_);
                }
            }

            /// <summary>
            /// 解放を行います
            /// </summary>
            public override void Release(VideoPlayer video)
            {
                // The track is disabled and detached on the player before the AudioSource is
                // stopped and destroyed.
                video.EnableAudioTrack(this.index_, false);
                video.SetTargetAudioSource(this.index_, null);
                if (this.audio_ != null)
                {
                    if (this.audio_.isPlaying)
                    {
                        this.audio_.Stop();
                    }
                    Destroy(this.audio_);
                }
                // Cleared even when it was already null, so later calls see no source.
                this.audio_ = null;
            }

            /// <summary>
            /// 引数
            /// </summary>
            public class VideoPlayerAudioArgument : Argument
            {
                /// <summary>
                /// アウトプットモード
                /// </summary>
                public VideoAudioOutputMode audioOutputMode = VideoAudioOutputMode.AudioSource;

                /// <summary>
                /// プレイオン ウェイク
                /// </summary>
                public bool playOnAwake = false;

                /// <summary>
                /// オーディオインデックス。
                /// </summary>
                public ushort setAudioIndex = 0;

                /// <summary>
                /// コントロールされるオーディオトラックの数
                /// </summary>
                public ushort controlledAudioTrackCount = 1;
            }
        }

        /// <summary>
        /// 一般的なオーディオマネージャーの使い方
        /// </summary>
        public class GameAudio : VideoAudioController
        {
            /// <summary>
            /// 引数
            /// </summary>
            public class GameAudioArgument : Argument
            {
                /// <summary>
                /// Empty by default, in which case the constructor loads nothing and the controller
                /// stays invalid.
                /// </summary>
                public string path_ = string.Empty;
                public float fade_in_;
                public float fade_out_;
            }

            public GameAudio(VideoPlayer video, Argument args) : base(video, args)
            {
                var castArg = args as GameAudioArgument;
                string path = string.Empty;
                if (castArg != null)
                {
                    path = castArg.path_;
                    // The name is the file name without folder or extension, for example
                    // "Sound/bgm_title.ogg" gives "bgm_title". Loading uses the full path, while
                    // Play, Stop and unload use this name.
                    this.audio_name_ = System.IO.Path.GetFileNameWithoutExtension(path);
                    this.fade_in_ = castArg.fade_in_;
                    this.fade_out_ = castArg.fade_out_;
                }

                // The path stays empty when the arguments are not a GameAudioArgument or path_ is
                // empty; then no load is started, IsValid is false, and Play, Stop and Release do
                // nothing.
                if (string.IsNullOrEmpty(path) == false)
                {
                    CpAudio.LoadBgm(castArg.path_, 0);
                }
            }

            /// <summary>
            /// オーディオファイル名は有効か
            /// </summary>
            private bool IsValid()
            {
                return string.IsNullOrEmpty(this.audio_name_) == false;
            }

            /// <summary>
            /// ロードが終わったかどうか
            /// </summary>
            public override bool IsLoaded()
            {
                // No name is passed, so the answer comes from CpAudio's loading state as a whole
                // and is not tied to this controller's file.
                return !CpAudio.IsLoading();
            }

            /// <summary>
            /// 再生を行います
            /// </summary>
            public override void Play()
            {
                if (this.IsValid())
                {
                    // Play and Stop pass the same 0.1f value to CpAudio.
                    CpAudio.PlayBgm(this.audio_name_, 0.1f);
                }
            }

            /// <summary>
            /// 停止を行います
            /// </summary>
            public override void Stop()
            {
                if (this.IsValid())
                {
                    CpAudio.StopBgm(this.audio_name_, 0.1f);
                }
            }

            /// <summary>
            /// 解放を行います
            /// </summary>
            public override void Release(VideoPlayer video)
            {
                // Unloads by the same derived name that was used for playback.
                if (this.IsValid())
                {
                    CpAudio.UnLoadBgm(this.audio_name_);
                }
            }

            /// <summary>
            /// オーディオファイル名
            /// </summary>
            private string audio_name_ = string.Empty;

            /// <summary>
            /// フェードイン
            /// </summary>
            private float fade_in_;

            /// <summary>
            /// フェードアウト
            /// </summary>
            private float fade_out_;
        }

        /// <summary>
        /// ビデオ生成引数
        /// </summary>
        public class VideoArgument
        {
            /// <summary>
            /// ビデオファイルURL
            /// </summary>
            public string URL;

            /// <summary>
            /// オーディオ引数
            /// </summary>
            public VideoAudioController.Argument AudioArgs;

            /// <summary>
            /// ロード完了時
            /// </summary>
            public Action<VideoController> OnLoadComplete;

            /// <summary>
            /// ループ地点で発火
            /// </summary>
            public Action<VideoController> OnLoopPoint;

            /// <summary>
            /// 再生が終了した時に発火
            /// </summary>
            public Action<VideoController> OnPlayEnd;

            /// <summary>
            /// エラーが起こった時に送出されます
            /// </summary>
            public Action<VideoController, string> OnError;

            /// <summary>
            /// ビデオのセットアップ処理
            /// </summary>
            /// <param name="video"></param>
            public virtual void SetUp(VideoPlayer video)
            {
                // The player reads the clip from URL rather than from an assigned VideoClip.
                // Subclasses call this base version first and then add their own settings.
                video.source = VideoSource.Url;
                video.url = this.URL;
            }

            /// <summary>
            /// ビデオオーディオコントローラーのジェネレーター
            /// </summary>
            /// <param name="video"></param>
            /// <returns></returns>
            public VideoAudioController GenerateAudioController(VideoPlayer video)
            {
                VideoAudioController controller = null;

                // The concrete argument type chooses the audio path, and GameAudioArgument is
                // tested first.
                if (this.AudioArgs is GameAudio.GameAudioArgument)
                {
                    var gameAudio = new GameAudio(video, this.AudioArgs as GameAudio.GameAudioArgument);
                    controller = gameAudio;
                }
                else if (this.AudioArgs is VideoPlayerAudio.VideoPlayerAudioArgument)
                {
                    var playerAudio = new VideoPlayerAudio(video, this.AudioArgs as VideoPlayerAudio.VideoPlayerAudioArgument);
                    controller = playerAudio;
                }
                else
                {
                    // A null AudioArgs, or any other Argument subclass, ends here and gets the
                    // no-op base controller, whose IsLoaded is always true.
                    controller = new VideoAudioController(video, this.AudioArgs);
                }

                return controller;
            }
        }

        /// <summary>
        /// 手前のカメラを使ったデータ構成
        /// </summary>
        public class NearCameraVideoArgument : VideoArgument
        {
            /// <summary>
            /// ターゲットカメラ
            /// </summary>
            public Camera cam;

            /// <summary>
            /// ビデオのセットアップ
            /// </summary>
            /// <param name="video"></param>
            public override void SetUp(VideoPlayer video)
            {
                // The base sets the URL source first; this override then draws the video on the
                // camera's near plane, fitted inside the view while keeping its aspect ratio.
                base.SetUp(video);
                video.renderMode = VideoRenderMode.CameraNearPlane;
                video.aspectRatio = VideoAspectRatio.FitInside;
                video.targetCamera = this.cam;
            }
        }

        #region Private Variables
        /// <summary>
        /// ビデオコントローラーリスト
        /// </summary>
        private List<VideoController> controllers_ = new List<VideoController>();
        #endregion

        /// <summary>
        /// ビデオを制御するコントローラーを生成
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public VideoController GenerateVideoController(VideoArgument args)
        {
            // Each call adds a new VideoPlayer to this GameObject, so several controllers can
            // coexist on one host and are told apart only by their controller objects.
            var player = this.gameObject.AddComponent<VideoPlayer>();
            var videoController = new VideoController(player, args, this);

            // Every controller is tracked so that OnDestroy can release any that callers have not
            // released themselves.
            this.controllers_.Add(videoController);

            return videoController;
        }

        /// <summary>
        /// 破棄時のイベント
        /// </summary>
        private void OnDestroy()
        {
            // Index 0 is released over and over instead of using foreach, because each Release
            // removes its controller from this list, which shrinks the list and ends the loop.
            while (this.controllers_.Count > 0)
            {
                this.controllers_[0].Release();
            }
        }

        /// <summary>
        /// コントローラーの破棄処理
        /// </summary>
        /// <param name="controller"></param>
        private void Release(VideoController controller)
        {
            // Called only from VideoController.Release. It removes the entry only and does not
            // destroy anything itself.
            this.controllers_.Remove(controller);
        }
    }
}

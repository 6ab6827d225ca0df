/*
 * Wraps a CpProgressBar on the same object with a percentage text and an icon that slides toward a
 * goal icon. Awake has to run before SetUp, because it binds the child components and records the
 * icon's start x and its distance to the goal. SetUp subscribes to the bar's progress events and
 * resets the bar. Each SetProgressValue then sets the bar's Value, the bar reports back through
 * OnProgressEvent, and that handler redraws the text and icon or raises OnCompleteEvent.
 */
namespace SELLEVIK.Chopin {
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using SELLEVIK.Chopin.Graphic;

    #region CpDownLoadingBar
    /// <summary>
    /// ダウンロードバー.
    /// </summary>
    public class CpDownLoadingBar : ICpUIBase {
        #region メンバ変数 (パブリック、インスペクタ非表示)
        /// <summary>
        /// Raised with no arguments when the bar reports its Complete event, that is, when its rate
        /// becomes exactly 1.
        /// </summary>
        public event Action OnCompleteEvent;
        #endregion

        #region メンバ変数 (パブリック、インスペクタ表示)
        public CpProgressBar bar_;
        public Text bar_text_;
        #endregion

        #region メンバ変数 (プライベート、インスペクタ非表示)
        /// <summary>
        /// progress_bar is taken from this object in Awake. The text and the two icons are used by
        /// the start measurements, SetPercentText and SetProgressIcon.
        /// </summary>
        protected class Components : ITransformToClassBinder {
            public CpProgressBar progress_bar;
            public Text bar_per_text_var = null;
            public RectTransform bar_progress_icon_var = null;
            public RectTransform bar_goal_icon_var = null;
        }
        #endregion

        #region メンバ変数 (プロテクト、インスペクタ非表示)
        protected readonly Components ui_ = new Components();
        /// <summary>
        /// Distance from the progress icon to the goal icon at Awake. It is used as the x span that
        /// a rate of 1 covers.
        /// </summary>
        protected float icon_distance_;
        /// <summary>
        /// x position of the progress icon at Awake, which is where a rate of 0 places it.
        /// </summary>
        protected float icon_start_pos_x_;
        #endregion


        /// <summary>
        /// 初期化.
        /// </summary>
        private void Awake() {
            ui_.Bind( this.transform );

            // UIコンポーネントの取得
            this.gameObject.TryGetComponent<CpProgressBar>((progress_bar) => {
                this.ui_.progress_bar = progress_bar;
            });

            // Exposes the bar and text found above through the public fields.
            bar_ = ui_.progress_bar;
            bar_text_ = ui_.bar_per_text_var;

            // プログレスバーの初期座標
            this.icon_start_pos_x_ = this.ui_.bar_progress_icon_var.localPosition.x;
            // Vector3.Distance measures a straight line, so the icon only ends on the goal when
            // the goal has the same y and z and lies toward positive x.
            this.icon_distance_ = Vector3.Distance( this.ui_.bar_progress_icon_var.localPosition, this.ui_.bar_goal_icon_var.localPosition );
        }

        /// <summary>
        /// 削除時の処理.
        /// </summary>
        private void OnDestroy() {
            // Unsubscribes so the progress bar no longer calls into this destroyed object.
            this.ui_.progress_bar.OnProgressEvent -= OnProgressEvent;
        }


        #region 外部呼び出し用関数 (オーバーライド)
        /// <summary>
        /// 開く.
        /// </summary>
        public override void Open() {
            this.gameObject.SetActive( true );
        }

        /// <summary>
        /// 閉じる.
        /// </summary>
        public override void Close() {
            this.gameObject.SetActive( false );
        }
        #endregion

        #region 外部呼び出し用関数 (パブリック)
        /// <summary>
        /// バーの初期化と開始
        /// </summary>
        /// <param name="progress_max">どれだけ進めるか<!--(0.5で50%) --></param>
        public void SetUp(double progress_max) {
            // The handler is removed before it is added, so repeated calls keep a single copy.
            this.ui_.progress_bar.OnProgressEvent -= OnProgressEvent;
            this.ui_.progress_bar.OnProgressEvent += OnProgressEvent;
            // CpUtilRate raises ValueMax to at least 0.0001. Setting it recomputes the rate from
            // the old value and fires a progress event before the reset below.
            this.ui_.progress_bar.ValueMax = (float)progress_max;
            // A call with one argument picks the double overload, so a subclass's stored count and
            // limit stay unchanged. The rate becomes 0, and the text and icon redraw at the start.
            this.SetProgressValue(0);
        }

        /// <summary>
        /// 進捗値の登録.
        /// </summary>
        /// <param name="count">現在の件数</param>
        /// <param name="max">処理全件数</param>
        public virtual void SetProgressValue(int count, int max) {
            // Avoids division by zero. Count 3 with max 0 becomes 3 / 1 = 3.0.
            if (max <= 0) max = 1;
            // Example: 3 of 4 gives 0.75, which fills 75% when ValueMax is 1.
            this.SetProgressValue((double)count / (double)max);
        }

        /// <summary>
        /// 進捗値の登録.
        /// </summary>
        /// <param name="progress">進捗率</param>
        public void SetProgressValue(double progress) {
            // Setting Value makes CpProgressBar recompute the rate and call OnProgressEvent
            // synchronously, so the text and icon update within this call.
            this.ui_.progress_bar.Value = (float)progress;
        }
        #endregion

        #region 入力処理
        /// <summary>
        /// % の表示.
        /// </summary>
        /// <param name="rate">進捗その１</param>
        protected virtual void SetPercentText(double rate) {
            // A rate of 0.75 prints "75.00 / 100.00 %". N2 uses the current culture's separators.
            this.ui_.bar_per_text_var.text = string.Format( "{0:N2} / 100.00 %", rate * 100 );
        }

        /// <summary>
        /// バー上のアイコン表示
        /// </summary>
        /// <param name="rate">進捗その２</param>
        protected virtual void SetProgressIcon(double rate) {
            var pos = this.ui_.bar_progress_icon_var.localPosition;
            // Only x moves, to start x plus distance times rate, so a rate of 0.5 puts the icon
            // halfway. y and z stay as they are.
            this.ui_.bar_progress_icon_var.localPosition = new Vector3( this.icon_start_pos_x_ + this.icon_distance_ * (float)rate, pos.y, pos.z );
        }


        /// <summary>
        /// プログレスイベント.
        /// </summary>
        void OnProgressEvent(object sender, CpProgressBar.CpProgressEvent progress_event) {
            switch( progress_event.EventType ) {
            case CpProgressBar.CpProgressEvent.CpEventType.Progress:
                this.SetPercentText( progress_event.Rate );
                this.SetProgressIcon( progress_event.Rate );
                break;
            case CpProgressBar.CpProgressEvent.CpEventType.Complete:
                // Complete arrives after the Progress event for the same change, so the text and
                // icon already show the final rate.
                if( this.OnCompleteEvent != null ) this.OnCompleteEvent();
                break;
            }
        }
        #endregion
    }
    #endregion
}

/*
 * Drives the field info panel: a target enemy icon with kill counts, a quest time countdown, a
 * time-attack or damage score, a connection status indicator and several buttons. Every frame,
 * Update rotates through the target entries at a fixed interval, counts quest time while
 * DoUpdateQuestTime is set, and redraws the time score while the stopwatch runs. The mode methods
 * (tutorial, field, lobby, loop, boss) switch which parts are visible. The time score adds each
 * finished stopwatch run into a running total, and while the lock is set it ignores the start,
 * stop, reset, setup and redraw calls.
 */
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Linq;
using System.Diagnostics;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// フィールドインフォパーツのリソース
	/// ロビーでも状態を管理する
	/// </summary>
	public class CpFieldInfoItem : SELLEVIK.Chopin.Graphic.ICpUIBase
	{
        // ------------------------------------------
        // SERIALIZE FIELD PRIVATE
        // ------------------------------------------
		[Tooltip("残り時間分")][SerializeField] private GameObject time_root;	// 有効化して使用するものたちのルート
		[Tooltip("残り時間分")][SerializeField] private Text que3100_01_target_text_ttime_var = null;			//残り時間分
		[Tooltip("残り時間秒")][SerializeField] private Text que3100_01_target_text_ttime2_var = null;            //残り時間秒
		[Tooltip("分or秒")][SerializeField] private Text text_minutes = null;										// 分 か 秒

        [Tooltip("ターゲット表示アイコンのルート")][SerializeField] private GameObject que3100_01_2 = null;         //ターゲット
        [Tooltip("ターゲットのアイコン")][SerializeField] private Image que3100_01_2_icon_var = null;						// ターゲットのアイコン
		[Tooltip("分母")][SerializeField] private Text que3100_01_2_txt_01_var;			//--分母
		[Tooltip("分子")][SerializeField] private Text que3100_01_2_txt_02_var;			//--分子

		[Tooltip("マスク開始位置")][SerializeField] private GameObject mask_position = null;				//--マスク開始位置

		[Tooltip("ボスイベント用HPバーの親")][SerializeField] private GameObject event_boss_gauge_1 = null;		//--ボスイベント用HPバー
		[Tooltip("ボスイベント用HPバー")][SerializeField] private CpBattleEventEnemyName battle_event_enemy_name = null;		//--ボスイベント用HPバー
		[Tooltip("残り時間分のボスイベント時のオフセット")][SerializeField] private GameObject event_boss_gauge_2 = null;		//--残り時間分のボスイベント時のオフセット
		[SerializeField] private GameObject status_sync_root = null;               //--ロビーの時に出すステータス同期ボタン
		[SerializeField] private CpBattleUIChainProgress chain_battle_progress_ = null;

		[SerializeField] private Text event_score_title_ = null;
		[SerializeField] private Text event_score_ = null;
		/// <summary>
		/// Measures only the current run of the time score; earlier runs are kept in
		/// total_milliseconds.
		/// </summary>
		private System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
		/// <summary>
		/// Sum of the finished stopwatch runs, added to the live elapsed time whenever the score is
		/// drawn.
		/// </summary>
		private long total_milliseconds = 0;
		/// <summary>
		/// While true, SetTimeScore and the stopwatch start, stop, reset and setup methods return
		/// at once.
		/// </summary>
		private bool stopwatch_lock_ = false;

		[Tooltip("ランキングイベント時のStart/End")]
		[SerializeField] private Animator event_start_animator_ = null;
		[SerializeField] private Animator event_end_animator_ = null;
		[Tooltip("分or秒")][SerializeField] private Animator connectionstatus_animation_ = null;

        /// <summary>
        /// ココに入れたものが表示される。
        /// 複数のデータが送られてきた場合は切り替わる
        /// </summary>
        [SerializeField] private int now_index_ = 0;          //現在のインデックス

        [SerializeField] private GameObject content_finder_button_ = null;	// コンテンツファインダーボタンの実態
        [SerializeField] private Button target_button_ = null;				// ターゲットの表示切替ボタン
		[SerializeField] private Transform btnimg_on_ = null;               // ターゲットの表示切替ボタン

        /// <summary>
        /// Seconds between switches of the target icon to the next entry.
        /// </summary>
        [SerializeField] private float update_time_ = 2;                   // 画像が更新する時間

		/// <summary>
		/// Minutes left below which the countdown is drawn in red, e.g. with the default 10 and a
		/// 5-minute limit the countdown is always red.
		/// </summary>
		[SerializeField] private int change_color_time_ = 10;				// 赤色に変更開始する残り時間

		/// <summary>
		/// Read only when SetField, SetLoby or SetRoop runs, so a change takes effect at the next
		/// call to one of them.
		/// </summary>
		private bool use_content_finder_button_ = false;

        /// <summary>
        /// Seconds since the target icon last switched; reset to 0 on each switch.
        /// </summary>
        private float time_ = 0.0f;						// 更新時間

		/// <summary>
		/// 60秒のカウント
		/// カウント終了により、残り時分が1減り、60秒に変更される
		/// </summary>
		private float time_limit_count_ = 0.0f;
		/// <summary>
		/// 残り時間分
		/// </summary>
		private int time_limit_ = 5;

        /// <summary>
        /// ターゲットアイコンが押された時に実行する関数
        /// </summary>
        private System.Action on_click_target_icon_ = null;

        /// <summary>
        /// コンテンツファインダーが押された時に実行する関数
        /// </summary>
        private System.Action on_click_content_finder_ = null;

        /// <summary>
        /// ターゲットアイコンが押された時に実行する関数
        /// </summary>
        public System.Action OnClickTargetIcon
        {
            get { return on_click_target_icon_; } set { on_click_target_icon_ = value; }
        }

        /// <summary>
        /// コンテンツファインダーが押された時に実行する関数
        /// </summary>
        public System.Action OnClickContentFinder
        {
            get { return on_click_content_finder_; } set { on_click_content_finder_ = value; }
        }

        /// <summary>
        /// ステータス同期が押された時に実行する関数
        /// </summary>
        public System.Action OnClickStatusSync { get; set; }
        // ------------------------------------------
        // MEMBER VARIABLE (class)
        // ------------------------------------------        
        /// <summary>
        /// クエストのターゲット等を表示するデータリスト
        /// </summary>
        public class WinInfoEnemyData : SELLEVIK.Chopin.Graphic.ICpSpriteManagerListener
        {
            /// <summary>
            /// 倒すべき敵のモデルID
            /// </summary>
            public int id_ = -1;
            /// <summary>
            /// 倒さなくてはいけない数
            /// </summary>
            public int num_ = -1;
            /// <summary>
            /// 今倒した数
            /// </summary>
            public int now_num_ = -1;
            /// <summary>
            /// 敵の画像
            /// </summary>
            public UnityEngine.Sprite sprite_ = null;
            /// <summary>
            /// 敵のデータをはロードして持ってくる
            /// </summary>
            CpSpriteManager sprite_manager_ = null;
            /// <summary>
            /// エネミーリストからデータを取得する
            /// </summary>
            private CpMasterData master_data_;

            /// <summary>
            /// コンストラクタと同時に画像を読み込むようになっている
            /// </summary>
            /// <param name="id">モデルID</param>
            /// <param name="num">倒すべき数</param>
            /// <param name="sprite_manager">スプライトマネージャー</param>
            public WinInfoEnemyData( int id, int num, CpSpriteManager sprite_manager, CpMasterData master_data )
            {
                id_ = id;
                num_ = num;
                now_num_ = 0;
                sprite_manager_ = sprite_manager;
                master_data_ = master_data;
                // Finds the enemy model rows whose ModelId matches and whose DeleteFlg is 0; only
                // the first match's thumbnail path is used.
                var  list = master_data_.ModelEnemyTable.GetAllData.Where( n => ( n.ModelId == id_ && n.DeleteFlg == 0) );
                // If no row matches or the path is empty, no load is requested and sprite_ stays
                // null, so SetUpEnemyIcon will assign a null sprite.
                if ( list.Count() > 0 && list.ElementAt(0).ModelEnemyThumbPath != string.Empty )
                {
                    SpriteLoadRequest(list.ElementAt(0).ModelEnemyThumbPath);
                }
            }
            /// <summary>
            /// スプライト読み込みリクエスト
            /// </summary>
            /// <param name="uri">パス</param>
            public void SpriteLoadRequest( string uri )
            {
                // The user data is null; the success callback stores the first loaded sprite and
                // the failure callback wraps the URI and does nothing with it.
                sprite_manager_.Load(
                    uri, (object)null,
                    (SELLEVIK.Chopin.Graphic.SpriteLoadResult success) => { OnSpriteLoadSuccess(success.LoadedSpriteList, success.UserData); }
                    , (SELLEVIK.Chopin.Graphic.SpriteLoadResult failed) => { OnSpriteLoadFailed(new SELLEVIK.Chopin.Core.CpResourceURI(failed.URI), failed.UserData); }
                );
            }
            /// <summary>
            /// スプライト読み込み失敗
            /// </summary>
            /// <param name="uri">パス</param>
            /// <param name="user_data">ユーザー情報</param>
            public void OnSpriteLoadFailed(SELLEVIK.Chopin.Core.CpResourceURI uri, object user_data)
            {
            }
            /// <summary>
            /// スプライト読み込み成功
            /// </summary>
            /// <param name="sprite_list">スプライトリスト</param>
            /// <param name="user_data">ユーザー情報</param>
            public void OnSpriteLoadSuccess(UnityEngine.Sprite[] sprite_list, object user_data)
            {
                // Only the first sprite is kept; a null or empty list leaves sprite_ unchanged.
                if ( sprite_list != null && sprite_list.Length > 0 )
                {
                    sprite_ = sprite_list[0];
                }
                return;
            }

        }

        /// <summary>
        /// Each value maps to an animator trigger in ChangeConnectionStatus: DEFAULT to "Close",
        /// NOT_GOOD to "LineB", BAD to "LineA".
        /// </summary>
        public enum CONNECTION_STATUS
        {
            CONNECTION_STATUS_DEFAULT = 1,
            CONNECTION_STATUS_NOT_GOOD = 2,
            CONNECTION_STATUS_BAD = 3,
        }
        /// <summary>
        /// Starts at DEFAULT, so a first ChangeConnectionStatus call with DEFAULT fires no trigger.
        /// </summary>
        private CONNECTION_STATUS connection_status_ = CONNECTION_STATUS.CONNECTION_STATUS_DEFAULT;   //接続状況

        // ------------------------------------------
		// MEMBER VARIABLE
		// ------------------------------------------
        /// <summary>
        /// 勝利条件のデータを表示するシステム
        /// </summary>
        private List<string> win_info_list_ = new List<string>(3);
		/// <summary>
		/// Returns the live list, so callers that add or remove entries change what Update cycles
		/// through.
		/// </summary>
		public List<string> WinInfoList { get { return win_info_list_; } }
        /// <summary>
        /// 表示処理のデータ
        /// </summary>
        private List<WinInfoEnemyData> win_info_data_list_ = new List<WinInfoEnemyData>(5);
        public List<WinInfoEnemyData> WinInfoDataList { get { return win_info_data_list_; } }
		public CpBattleEventEnemyName BattleEventEnemyName { get { return battle_event_enemy_name; } }
		public CpBattleUIChainProgress ChainBattleProgress { get { return chain_battle_progress_; } }
		public Animator EventStartAnimator { get { return event_start_animator_; } }
		public Animator EventEndAnimator { get { return event_end_animator_; } }
		/// <summary>
		/// Seconds of quest time counted since the last reset; SetUpTimeLimit turns it into the
		/// minutes and seconds shown.
		/// </summary>
		public float TimelimitCount
		{
			get { return time_limit_count_; } set { time_limit_count_ = value; }
		}
		public bool DoUpdateQuestTime { get; set; }

        /// <summary>
        /// Empties both lists but leaves now_index_ as it is.
        /// </summary>
        public void Clear()
        {
            WinInfoList.Clear();
            WinInfoDataList.Clear();
        }
		public UnityEngine.GameObject MaskPosition { get { return mask_position; } }

        /// <summary>
        /// 敵の数を設定する
        /// 時間変化で少なくなるときはこちらを使用する
        /// </summary>
        /// <param name="id">敵ID</param>
        /// <param name="num">設定する数</param>
        public void SetDataCounter(int id, int num = 1)
        {
            // Sets the count to an absolute value on every entry with the id, capped at the
            // required num_; there is no lower bound, so a negative value is stored as given.
            for ( int i = 0; i < win_info_data_list_.Count; ++i )
            {
                if (win_info_data_list_[i].id_ == id )
                {
                    win_info_data_list_[i].now_num_ = num;
                    if ( win_info_data_list_[i].now_num_ > win_info_data_list_[i].num_ )
                    {
                        win_info_data_list_[i].now_num_ = win_info_data_list_[i].num_;
                    }
                }
            }
        }

        /// <summary>
        /// 敵の数を変更する
        /// </summary>
        /// <param name="id">敵のID</param>
        /// <param name="num">倒した数</param>
        public void DataCounter( int id, int num = 1  )
        {
            for (int i = 0; i < win_info_data_list_.Count; ++i )
            {
                if (win_info_data_list_[i].id_ == id )
                {
                    // Adds to the count and caps it, e.g. now_num_ 4, num_ 5, num 3 gives 7, cut
                    // to 5; a negative num lowers it.
                    win_info_data_list_[i].now_num_ += num;
                    if ( win_info_data_list_[i].now_num_ > win_info_data_list_[i].num_ )
                    {
                        win_info_data_list_[i].now_num_ = win_info_data_list_[i].num_;
                    }
                }
            }
        }

        /// <summary>
        /// SetActive(bool)
        /// </summary>
        /// <param name="is_active">true : 有効, false : 無効</param>
        public void SetActive(bool is_active)
        {
            gameObject.SetActive(is_active);
        }

        /// <summary>
        /// Update
        /// 敵キャラクター
        /// </summary>
        void Update()
        {
            // With an empty win info list the whole Update returns early, so the countdown and the
            // time score also stop being redrawn.
            if (win_info_list_.Count == 0)
            {
                return;
            }

            time_ += UnityEngine.Time.deltaTime;
            if (update_time_ < time_)
            {
                time_ = 0;
				// Advances and wraps the index, e.g. with 3 entries it goes 0, 1, 2, 0; the first
				// switch shows entry 1, since the index starts at 0. The entry is taken from
				// win_info_data_list_ with the index bounded by win_info_list_.
				if (win_info_list_.Count > now_index_ + 1)
                {
                    ++now_index_;
                }
                else
                {
                    now_index_ = 0;
                }
                SetUpEnemyIcon(win_info_data_list_[now_index_]);
            }

			if (DoUpdateQuestTime)
			{
				// Time is counted only while DoUpdateQuestTime is true, and the countdown is
				// redrawn every frame.
				TimelimitCount += UnityEngine.Time.deltaTime;
				SetUpTimeLimit();
			}

			// While the stopwatch runs the score text is refreshed every frame.
			if ( stopwatch.IsRunning )
			{
				SetTimeScore();
			}
        }

        /// <summary>
        /// 中央に敵アイコンを設定する
        /// </summary>
        /// <param name="data">エネミーのデータ</param>
        public void SetUpEnemyIcon(WinInfoEnemyData data)
        {
            // 画像のセットと倒したうしろの部分を表記
            que3100_01_2_icon_var.sprite = data.sprite_;
            // txt_01 shows the required count and txt_02 the count defeated so far.
            que3100_01_2_txt_01_var.text = data.num_.ToString( );
			que3100_01_2_txt_02_var.text = data.now_num_.ToString();
		}

        /// <summary>
        /// A negative value hides the time root and is still stored, which later makes
        /// SetUpTimeLimit() return early. It always re-enables the minute labels that the
        /// under-one-minute branch of SetUpTimeLimit() hides.
        /// </summary>
        public void SetUpTimeLimit( int num )
        {
			if (num < 0)
			{
				time_root.SetActive(false);
			}
			else
			{
				time_root.SetActive(true);

				que3100_01_target_text_ttime_var.text = num.ToString();    // 残り時間（分）
				que3100_01_target_text_ttime2_var.text = "00";             // 残り時間（秒）
			}

            text_minutes.gameObject.SetActive(true);
            que3100_01_target_text_ttime_var.gameObject.SetActive(true);

			time_limit_ = num;
        }

        // クエストタイムリセット
        public void ResetQuestTime()
        {
			// Stops the stopwatch without adding its elapsed time, then zeroes the total through
			// ClearTimeScore; the stop runs even while the lock is set.
			stopwatch.Stop();
			DoUpdateQuestTime = false;
			TimelimitCount = 0.0f;
			ClearTimeScore();
        }

		/// <summary>
		/// 残り時間を設定する
		/// </summary>
        public void SetUpTimeLimit()
        {
			// Fractional minutes left and seconds within the current minute, e.g. limit 5 and 90
			// counted seconds give 5 - 1.5 = 3.5 and 60 - 30 = 30, shown as 3 and 30.
			double minutes = time_limit_ - ( TimelimitCount / 60 );
			double seconds = 60 - TimelimitCount % 60;
            
			// Once the limit has passed, seconds are forced to 0.
			if (minutes < 0)
			{
				seconds = 0;
			}
			// A negative limit means no countdown is drawn.
			if( time_limit_ < 0 ) {
                return;
            }

			// From one minute left upward, both minutes and seconds are shown, in red when the
			// minutes are below change_color_time_.
			if (minutes >= 1)
			{	
				// 通常の表示方法
				if ( minutes < change_color_time_ )
				{
                    que3100_01_target_text_ttime_var.text = string.Format("<color=red>{0}</color>", ToRoundDown( minutes, 0).ToString( ));
				    que3100_01_target_text_ttime2_var.text = string.Format("<color=red>{0}</color>", ToRoundDown( seconds ,0 ).ToString( ));
				}
                else
                {
                    que3100_01_target_text_ttime_var.text = string.Format("{0}", ToRoundDown(minutes,0).ToString( ));      //残り時間（分）
                    que3100_01_target_text_ttime2_var.text = string.Format("{0}", ToRoundDown( seconds,0).ToString( ));       //残り時間（秒）
               }
            }
            else
            {	//残り時間が1分を切ったら「秒」に変
                // Under one minute the minute labels are hidden and only red seconds are shown,
                // e.g. limit 5 and 270 counted seconds give 0.5 minutes and 30 seconds; zero or
                // negative seconds show "0".
                text_minutes.gameObject.SetActive(false);
                que3100_01_target_text_ttime_var.gameObject.SetActive(false);
                que3100_01_target_text_ttime_var.text = string.Format("<color=red>{0}</color>", "0");              //残り時間（分）
                que3100_01_target_text_ttime2_var.text = string.Format("<color=red>{0}</color>", seconds > 0 ? ToRoundDown(seconds,0).ToString() : "0");   //残り時間（秒）
            }
        }

        /// <summary>
        /// Truncates toward zero at the given decimal digits, e.g. with 0 digits 3.7 becomes 3 and
        /// -3.7 becomes -3.
        /// </summary>
        private double ToRoundDown(double val, int digits)
        {
            double pow = System.Math.Pow(10, digits);

            return (val > 0) ?
                System.Math.Floor(val * pow) / pow :
                System.Math.Ceiling(val * pow) / pow;
        }

        /// <summary>
        /// アイテムの数を設定する
        /// </summary>
        /// <param name="num">アイテムの数</param>
        public void SetUpDropItemNum(int num)
        {

        }

        /// <summary>
        /// ターゲットアイコンが押された時の処理
        /// UIからよばれる
        /// OnClickTargetIconで設定したスクリプトを実行する
        /// </summary>
        public void OnClickedTargetIcon()
        {
            // The handler runs only if a callback has been set; with none the click does nothing.
            if (on_click_target_icon_ != null)
            {
                on_click_target_icon_();
            }
        }

        /// <summary>
        /// コンテンツファインダーが押された時の処理
        /// UIからよばれる
        /// OnClickContentFinderで設定したスクリプトを実行
        /// </summary>
        public void OnClickedContentFinder()
        {
            if (on_click_content_finder_ != null)
            {
                on_click_content_finder_();
            }
        }

        /// <summary>
        /// ステータス同期が押された時の処理
        /// UIから呼ばれる
        /// OnClickStatusSyncで設定したスクリプトを実行する
        /// </summary>
        public void OnClickedStatusSync()
        {
            if (OnClickStatusSync != null)
            {
                OnClickStatusSync();
            }
        }

        /// <summary>
        /// ボスイベント使用時のUI表示部分の有効、無効化
        /// </summary>
        /// <param name="active">true : 有効, false : 無効</param>
        private void SetActiveBossEnemy(bool active)
        {
			// Each part is null-checked, so a prefab without the boss parts can still switch
			// modes.
			if ( battle_event_enemy_name != null )
			{
				battle_event_enemy_name.gameObject.SetActive( active );
			}
			if ( event_boss_gauge_1 != null )
			{
				event_boss_gauge_1.SetActive( active );
			}
			if ( event_boss_gauge_2 != null )
			{
				event_boss_gauge_2.SetActive( active );
			}
        }

		public void SetActiveChainBattle( bool active )
		{
			if ( chain_battle_progress_ != null )
			{
				chain_battle_progress_.gameObject.SetActive( active );
			}
		}

        /// <summary>
        /// 設定をチュートリアルように変更する
        /// </summary>
        public void SetTutorial()
        {
            // Hides every optional part; this is the only mode method that also hides the status
            // sync button, and the others leave it as it is.
            time_root.SetActive(false);
            que3100_01_2.SetActive(false);
            content_finder_button_.gameObject.SetActive(false);
            SetActiveBossEnemy(false);
            ShowStatusSyncButton(false);
        }

        /// <summary>
        /// 設定をフィールド用に変更する
        /// </summary>
        public void SetField()
        {
            time_root.SetActive(true);
            que3100_01_2.SetActive(true);
            // Shows the content finder button only if ShowContentFInderButton(true) was called
            // before this.
            content_finder_button_.gameObject.SetActive(use_content_finder_button_);
            SetActiveBossEnemy(false);
        }

        /// <summary>
        /// 設定をロビー用に変更する
        /// </summary>
        public void SetLoby()
        {
            time_root.SetActive(false);
            que3100_01_2.SetActive(false);
            content_finder_button_.gameObject.SetActive(use_content_finder_button_);
            SetActiveBossEnemy(false);
        }

        /// <summary>
        /// 周回クエストのUIに設定する
        /// </summary>
        public void SetRoop()
        {
            time_root.SetActive(true);
            que3100_01_2.SetActive(false);
            content_finder_button_.gameObject.SetActive(use_content_finder_button_);
            SetActiveBossEnemy(false);

        }

        /// <summary>
        /// ボスイベント用のUIに設定する
        /// </summary>
        public void SetBossEnemy()
        {
            // The boss mode forces the content finder button off whatever the stored flag says.
            time_root.SetActive(true);
            que3100_01_2.SetActive(false);
            content_finder_button_.gameObject.SetActive(false);
            SetActiveBossEnemy(true);
        }


        /// <summary>
        /// 製作予定なのでデフォルト無効
        /// コンテンツファインダーボタンの有効/無効化
        /// フィールド用とボスイベント用にしか使用しない
        /// </summary>
        /// <param name="flg">true : 表示, false : 非表示</param>
        public void ShowContentFInderButton(bool flg)
        {
            // Only stores the flag; a mode method must run afterward to apply it.
            use_content_finder_button_ = flg;
        }

        /// <summary>
        /// ロビーのみで使用、通常クエストでは無効化
        /// ステータス同期ボタンの有効化
        /// </summary>
        public void ShowStatusSyncButton( bool flg )
        {
            status_sync_root.SetActive( flg );
        }

        /// <summary>
        /// 回線状態の変更
        /// </summary>
        /// <param name="status">回線状態</param>
        public void ChangeConnectionStatus(CONNECTION_STATUS status)
        {
            // A repeated status is ignored so the same trigger is not fired again; a value outside
            // the enum is stored but fires no trigger.
            if (connection_status_ == status) return;
            connection_status_ = status;
            switch (status)
            {
                case CONNECTION_STATUS.CONNECTION_STATUS_DEFAULT:
                    connectionstatus_animation_.SetTrigger("Close");
                    break;
                case CONNECTION_STATUS.CONNECTION_STATUS_NOT_GOOD:
                    connectionstatus_animation_.SetTrigger("LineB");
                    break;
                case CONNECTION_STATUS.CONNECTION_STATUS_BAD:
                    connectionstatus_animation_.SetTrigger("LineA");
                    break;
            }
        }

		public void SetActiveEventScore( bool is_active )
		{
			// Toggles the parent object of the title text rather than the text itself.
			event_score_title_.transform.parent.gameObject.SetActive( is_active );
		}

		public void InitEventScore( string title, EnumDefine.QUEST_SCORE_EVENT_TYPE type )
		{
			event_score_title_.text = title;

			// TIME_ATTACK zeroes the accumulated time and shows 00:00.00, TOTAL_DAMAGE shows 0,
			// and any other type leaves the score text unchanged.
			switch (type)
			{
			case EnumDefine.QUEST_SCORE_EVENT_TYPE.TIME_ATTACK:
				ClearTimeScore();
				break;
			case EnumDefine.QUEST_SCORE_EVENT_TYPE.TOTAL_DAMAGE:
				event_score_.text = "0";
				break;
			}
		}

		public void SetDamageScore( long damage )
		{
			// Uses group separators with no decimals, e.g. 1234567 becomes 1,234,567 under a
			// culture that groups with commas.
			event_score_.text = string.Format("{0:#,0}", damage );
		}

		public void SetTimeScore()
		{
			if ( stopwatch_lock_ ) { return; }

			// 6,000,000 ms is 100 minutes; at or above it the display stays at 99:59.99.
			int MaxTotalMilliseconds = 6000000;

			long tmp_total_milliseconds = total_milliseconds + stopwatch.ElapsedMilliseconds;
			System.TimeSpan time = new System.TimeSpan( 0, 0, 0, 0, ( int )( tmp_total_milliseconds ) );

			if ( tmp_total_milliseconds < MaxTotalMilliseconds )
			{
				// Hours are folded into minutes and milliseconds cut to hundredths, e.g. 3,723,450
				// ms gives 1 h 2 min 3.45 s, shown as 62:03.45.
				event_score_.text = string.Format("{0:00}:{1:00}.{2:00}", time.Minutes + ( time.Hours * 60 ), time.Seconds, time.Milliseconds / 10);
			}
			else
			{
				event_score_.text = "99:59.99";
			}
			
		}

		/// <summary>
		/// Does not stop or reset the stopwatch and is not blocked by the lock; a running stopwatch
		/// is added again at the next draw.
		/// </summary>
		public void ClearTimeScore()
		{
			total_milliseconds = 0;
			event_score_.text = string.Format("{0:00}:{1:00}.{2:00}", 0, 0, 0);
		}

		public void StartStopwatch()
		{
			if ( stopwatch_lock_ ) { return; }

			// Reset drops the current run but keeps total_milliseconds, so runs add up, e.g. 2000
			// ms run, stop, start again, and after 500 ms the score shows 2.5 s.
			stopwatch.Reset();
			stopwatch.Start();
		}

		public void StopStopwatch()
		{
			if ( stopwatch_lock_ ) { return; }

			// Adds this run's elapsed time to the total that SetTimeScore shows.
			stopwatch.Stop();
			total_milliseconds += stopwatch.ElapsedMilliseconds;
		}

		public void ResetStopwatch()
		{
			if ( stopwatch_lock_ ) { return; }

			// Discards the current run without adding it to the total.
			stopwatch.Reset();
		}

		public bool IsRunningStopWatch()
		{
			return stopwatch.IsRunning;
		}

		public void SetupMilliSecond( long milliseconds )
		{
			if ( stopwatch_lock_ ) { return; }
			
			// Replaces the total and leaves the stopwatch stopped and zeroed; the text changes
			// only at the next SetTimeScore.
			total_milliseconds = milliseconds;
			stopwatch.Reset();
		}

		public void StopWatchLock()
		{
			// From here on the stopwatch and score keep their current state until StopWatchUnLock.
			stopwatch_lock_ = true;
		}

		public void StopWatchUnLock()
		{
			stopwatch_lock_ = false;
		}

        /// <summary>
        /// ターゲットアイコンのdisableの設定
        /// </summary>
        /// <param name="disable">disableの設定。trueならば有効。falseは無効</param>
        public void DisableTargetButton(bool disable)
        {
            // Passes the value straight through: true makes the button clickable.
            target_button_.interactable = disable;
        }
        
        /// <summary>
        /// ターゲットアイコンのオンオフ時の画像差し替え 
        /// </summary>

        public void ChangeTargetButtonImage( bool active )
        {
            // Shows the "on" image when true and hides it when false.
            btnimg_on_.gameObject.SetActive( active );
        }
    }
}

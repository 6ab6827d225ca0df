/*
 * Shows a world ranking popup in two modes: fighting rankings, split into five colour categories
 * and filterable by job, and event rankings per dungeon of one world area. OpenPopup sets up the
 * header and starts OpenCoroutine, which sends the first request and fills the recycled scroll
 * list only after both the open animation and the request have finished. A fighting request has
 * two steps: a segment request, then a ranking request sent from the segment callback. An event
 * request has one step. Each completion callback resets ranking_request_data_, clears
 * is_connecting_ and moves the before_ranking_/next_ranking_ paging cursors. Reaching either end
 * of the list requests a further page, while the arrows, flicks, the sort popup and the close-up
 * toggle change the selection and reload the list through ConnectRankingCategory.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpWorldRankingPopup : CpApplicationPopupUIBase
	{
		/// <summary>
		/// The int value of the mode also indexes img_title_icon_list_ and
		/// img_title_sub_tximg_list_, with 0 for fighting and 1 for event, so the order of these
		/// members must match the order of the inspector lists.
		/// </summary>
		public enum eOpenType
		{
			FIGHTING = 0,
			SUBJUGATION,

		}

		//通常戦闘ランキングカテゴリー
		public enum eFightingCategory
		{
			/// <summary>
			/// Each value indexes fighting_color_, and the value is cast from type_group_.category_
			/// to pick an entry of rankingSegmentList. The frame sprite uses value+1, so GOLD loads
			/// worldranking_title_frame1 and WHITE loads frame5.
			/// </summary>
			GOLD	= 0,
			SILVER	= 1,
			COPPER	= 2,
			BLUE	= 3,
			WHITE	= 4,
			/// <summary>
			/// MAX is the count of real categories. OpenPopup uses it as max_category_ so that the
			/// fighting arrows wrap over indices 0 to 4.
			/// </summary>
			MAX		= 5,
		}

		//ランキングタイプ
		public enum eRankingType
		{
			/// <summary>
			/// ChangeSortText shows img_title_sub_tximg_list_[value+1], so SUBJUGATION_NUM shows
			/// entry 1 and CLEAR_TIME shows entry 2. OpenPopup always starts at SUBJUGATION_NUM,
			/// and only the sort popup result can change it.
			/// </summary>
			SUBJUGATION_NUM		= 0,	//討伐数
			CLEAR_TIME			        //クリアタイム
		}

		//ランキング切り替え
		public enum eCloseUp
		{
			/// <summary>
			/// When close_up_flag_ is set, PARSONAL_ALL makes the request ask for the user's own
			/// rows and pick the user's own segment. Every category change and every sort
			/// confirmation sets closeup_ back to ALL.
			/// </summary>
			PARSONAL_ALL		= 0,	//自分・総合/戦闘・交換
			ALL					= 1,	//自分中心
			MAX					= 2,
		}

		//前or後詰め
		public enum eConnectPullState
		{
			/// <summary>
			/// NONE is a fresh load that sets both cursors from the response. UP fetches rows after
			/// the list and appends them. DOWN fetches rows before the list and prepends them.
			/// </summary>
			NONE	= 0,
			UP		= 1,
			DOWN	= 2
		}

		//接続要求データ
		public struct stConnectRequestData
		{
			/// <summary>
			/// ApiConnectRanking fills this struct just before a request, and the completion
			/// callbacks read it. Every callback calls Reset, so a flag such as close_up_flag_
			/// lasts for one request only.
			/// </summary>
			public eOpenType					open_type_;				//現在の開いているランキングタイプ
			public eFightingCategory			fighting_category_;		//戦闘のカテゴリー
			public eCloseUp						close_up_;				//自分・総合,自分中心
			public bool							myself_flag_;			//自分だけかどうか
            public int                          start_ranking_;         //リクエスト順位
			public bool							close_up_flag_;			//クローズアップのフラグ
			public eConnectPullState			pull_state_;			//前、後の取得を要求されたか

			public void Reset()
			{
				open_type_ = eOpenType.FIGHTING;
				fighting_category_= eFightingCategory.GOLD;
				close_up_ = eCloseUp.ALL;
				myself_flag_ = false;
                start_ranking_ = 0;
				close_up_flag_ = false;
				pull_state_ = eConnectPullState.NONE;
			}
		}

		public struct stTypeGroup
		{
			/// <summary>
			/// category_ holds the fighting category index in fighting mode and the index into
			/// mDungeonList in event mode. max_category_ is the wrap limit for the arrow buttons.
			/// </summary>
			public eRankingType			ranking_type_;
			public int 					job_id_;
			public int 					category_;
            public int                  max_category_;
		}
		/// <summary>
		/// Cursor value that means no further page exists in that direction. It is distinct from
		/// the int.MaxValue and int.MinValue values, which mean no cursor has been received yet.
		/// </summary>
		private const int				NOT_CONNECT_RANKING = -2;

		/// <summary>
		/// The cell at DataIndex n shows user_info_list_[n], so every AddCell or AddPrevCell call
		/// must be made together with a matching Add or Insert on that list.
		/// </summary>
		[SerializeField]
		private CpScrollRectRecycle 	object_scroll_;					//スクロールオブジェクト

		[SerializeField]
		private GameObject				prefab_world_ranking_change_;	//表示順変更プレハブ

		[SerializeField]
		private Text					text_title_job_or_boss_;		//ヘッダ上のジョブまたはボスの名前を表示するテキスト

		[SerializeField]
		private List<GameObject>		img_title_sub_tximg_list_;		//討伐数とクリア時間を表示するテキストを動的に読み込みさせるのに使う

		[SerializeField]
		private List<Image>				img_title_icon_list_;			//戦闘ランキングならジョブのアイコン、イベントランキングならボスの画像を表示

		[SerializeField]
		private Button					btn_title_;						//表示順変更ボタン

		[SerializeField]
		private Text					text_sort_;						//どういう表示順かを表示するテキスト

		[SerializeField]
		private Image					img_fighting_category_;			//戦闘のカテゴリーを表示する（色とかで）

		[SerializeField]
		private Image					img_fighting_category_frame_;	//カテゴリーのフレーム

		[SerializeField]
		private Text					text_fighting_category_title_;	//戦闘ランキング時のタイトル

		[SerializeField]
		private GameObject				btn_close_up_;					//クローズアップボタン

		[SerializeField]
		private Text					text_closeup_button_;			//自分中心、自分総合切り替え時に表示するテキスト

		[SerializeField]
		private GameObject				btn_slide_arrow_root_;			//矢印のルート

		[SerializeField]
		private CpWorldRankingSlideScrollRect	slide_scroll_rect_;		//カテゴリー切り替え用スクロールビュー

		/// <summary>
		/// One shared highlight object. CellShowCallback moves it onto the row of the current user,
		/// and CellHideCallback hides it again.
		/// </summary>
		[SerializeField]
		private GameObject				my_effect_;						//自分自身にエフェクトを表示する


		private CpSceneBaseWithTitlePanelFsm	fsm_;
		private eOpenType						open_type_;				//どのランキングタイプを最初に開いていたか
		private stTypeGroup						type_group_;
		private CpWorldRankingChange			world_ranking_change_;
		/// <summary>
		/// Holds five colours, indexed by eFightingCategory and filled in Init.
		/// </summary>
		private Color[]							fighting_color_;		//通常戦闘ランキングのカテゴリー用カラー

		private Color							event_color_;			//イベントランキング用カラー

		private CpGameMain						game_main_;
		private bool							is_keydown_back_;

		//イベントランキング用
		private CpMasterData					master_data_;
		private WorldAreaTable.WorldAreaData	area_data_;
		private eCloseUp						closeup_;
		/// <summary>
		/// Set by the Open completion callback. OpenCoroutine waits until it is true.
		/// </summary>
		private bool							isOpen = false;			//ポップアップが開き終わったかどうか
		/// <summary>
		/// Copied from the first event response and never reloaded afterwards. Its Count becomes
		/// max_category_, and category_ indexes it when a dungeon id is needed.
		/// </summary>
		private List<DungeonInfo> mDungeonList;									//ダンジョンリスト

		private List<CpWorldRankingUserInfo>	user_info_list_;
		/// <summary>
		/// Set by ApiConnectRanking and cleared only by the completion callbacks. The coroutines
		/// poll it to know when a response has arrived.
		/// </summary>
		private bool							is_connecting_;			//API通信中かどうか

		private CpGetRankingClient						ranking_client_;			//ランキング取得API
		private CpGetRankingSegmentClient				ranking_segment_client_;	//職業別、総合別のセグメント取得
		private GetRankingResponse						ranking_response_;
		private GetRankingSegmentResponse				ranking_segment_response_;

		private CpGetEventRankingClient					event_ranking_client;		//イベントランキング取得API
		private GetEventRankingResponse					event_ranking_response_;
		/// <summary>
		/// Only CheckApiConnectError reads this flag, and only in SUBJUGATION mode.
		/// </summary>
		private bool									event_ranking_error_;		//直前のイベントランキング取得が失敗したか
		
		private stConnectRequestData			ranking_request_data_;	//リクエストした内容

		private CpCommonPopS1Btn				common_popup_;

        /// <summary>
        /// Start rank for the next pull up. int.MinValue means unknown, while 0 or
        /// NOT_CONNECT_RANKING means nothing more can be fetched, and ConnectRankingPullUp does
        /// nothing in all three cases.
        /// </summary>
        private int                             next_ranking_;          //一つ前の要求の結果、要求し直した結果による次の可変ランキング
        /// <summary>
        /// Start rank for the next pull down. int.MaxValue means unknown and NOT_CONNECT_RANKING
        /// means the top has been reached.
        /// </summary>
        private int                             before_ranking_;        //一つ前の要求の結果、要求し直した結果による前の可変ランキング
        /// <summary>
        /// Recomputed on each event request: it is true when the dungeon id is 0, which makes the
        /// callback load the dungeon list.
        /// </summary>
        private bool                            isFirstConnection = true;//最初の接続かどうか

		public eOpenType OpenType
		{
			get { return open_type_; }
		}

		/// <summary>
		/// Runs before Init and OpenPopup. It creates the API clients and sets both cursors to
		/// their unknown values.
		/// </summary>
		private void Awake()
		{
			ranking_request_data_ = new stConnectRequestData();
			ranking_request_data_.Reset();

			ranking_client_ = new CpGetRankingClient();
			ranking_response_ = null;
			ranking_segment_client_ = new CpGetRankingSegmentClient();
			ranking_segment_response_ = null;

			event_ranking_client = new CpGetEventRankingClient();
			event_ranking_response_ = null;

			before_ranking_ = int.MaxValue;
			next_ranking_ = int.MinValue;
		}

		/// <summary>
		/// Must be called before OpenPopup, because it creates user_info_list_ and fighting_color_,
		/// which OpenPopup reads, and it registers the scroll callbacks.
		/// </summary>
		public void Init()
		{
			user_info_list_ = new List<CpWorldRankingUserInfo>();
			type_group_ = new stTypeGroup();
			world_ranking_change_ = null;
			slide_scroll_rect_.Popup = this;
			fighting_color_ = new Color[5];
			fighting_color_[0] = new Color(1.0f, 0.88235295f, 0.0f, 1.0f);
			fighting_color_[1] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			fighting_color_[2] = new Color(1.0f, 0.5568628f, 0.42352942f, 1.0f);
			fighting_color_[3] = new Color(0.33333334f, 0.79607844f, 0.8862745f, 1.0f);
			fighting_color_[4] = new Color(0.61960787f, 0.61960787f, 0.61960787f, 1.0f);

			event_color_ = new Color(0.88235295f, 0.654902f, 0.2509804f, 1.0f);
			// The recycled scroll calls these methods to bind and unbind cells and to ask for more
			// rows at either end.
			object_scroll_.SetCellShowCallback( CellShowCallback );
			object_scroll_.SetCellHideCallback( CellHideCallback );
			object_scroll_.SetMaxPullUpCallback( MaxCellPullUp );
			object_scroll_.SetMaxPullDownCallback( MaxCellPullDown );

			my_effect_.SetActive(false);
		}

		// ランキングポップアップを開く
		public void OpenPopup(CpSceneBaseWithTitlePanelFsm fsm, eOpenType openType, WorldAreaTable.WorldAreaData data = null, CpMasterData masterData = null)
		{
			// data must be set for SUBJUGATION, because OpenCoroutine and ReloadRankingIcon read
			// area_data_. masterData is read by ChangeSortText before the first event response
			// arrives.
			fsm_ = fsm;
			open_type_ = openType;
			area_data_ = data;
			master_data_ = masterData;

			// Each open starts from all jobs (job id 0), SUBJUGATION_NUM and category 0. In event
			// mode max_category_ stays at five only until the first event response replaces it
			// with the dungeon count.
			type_group_.job_id_ = 0;
			type_group_.ranking_type_ = eRankingType.SUBJUGATION_NUM;
			type_group_.category_ = 0; 
			type_group_.max_category_ = (int)eFightingCategory.MAX;

			if (open_type_ == eOpenType.FIGHTING)
			{
				img_fighting_category_.color = fighting_color_[type_group_.category_];
				// For example, category 0 gives the sprite name worldranking_title_frame1.
				img_fighting_category_frame_.sprite = GetSpriteManager().GetSprite( "worldranking_title_frame" + (type_group_.category_+1).ToString() );
			}
			else if( open_type_ == eOpenType.SUBJUGATION )
			{
				img_fighting_category_.color = event_color_;
				img_fighting_category_frame_.sprite = GetSpriteManager().GetSprite( "worldranking_title_frame0");
			}


			if (open_type_ == eOpenType.FIGHTING)
			{
				// Index 0 of each list belongs to fighting mode and index 1 to event mode. The
				// close-up button is shown only in fighting mode.
				img_title_icon_list_[0].gameObject.SetActive(true);
				img_title_icon_list_[1].gameObject.SetActive(false);
				img_title_sub_tximg_list_[0].SetActive(true);
				img_title_sub_tximg_list_[1].SetActive(false);
				btn_slide_arrow_root_.gameObject.SetActive(true);
				btn_close_up_.SetActive(true);
			}
			else if (open_type_ == eOpenType.SUBJUGATION)
			{
				img_title_icon_list_[0].gameObject.SetActive(false);
				img_title_icon_list_[1].gameObject.SetActive(true);
				img_title_sub_tximg_list_[0].SetActive(false);
				img_title_sub_tximg_list_[1].SetActive(true);
				btn_slide_arrow_root_.gameObject.SetActive(true);
				btn_close_up_.SetActive(false);
			}
			slide_scroll_rect_.enabled = true;

			closeup_ = eCloseUp.ALL;
			ChangeCloseupText();

			ReloadRankingIcon();
			ChangeSortText();
			if(game_main_ == null)
			{
				game_main_ = FindObjectOfType<CpGameMain>();
			}
			// OnClick_CloseButton pops this scene again with PopScene.
			game_main_.PushScene("ChatTemplateDialogDummy", null);
			
			// Blocks the Escape handling in Update until OpenCoroutine has filled the list.
			is_keydown_back_ = true;

			object_scroll_.gameObject.SetActive( false );

			// A new message popup instance is made on each open and starts closed. OnDestroy
			// removes this OK handler.
			common_popup_ = (CpCommonPopS1Btn)Instantiate(fsm_.GetCommonPopS1Btn());
			common_popup_.Closed();
			common_popup_.OnClickOkEvent += OnClickPopupOkButton;
			fsm_.AddForeGroundCanvas(common_popup_);

			isOpen = false;
			// The list is not built here. OpenCoroutine waits until this callback has set isOpen.
			this.Open(
		     () =>
				{
					isOpen = true;
				});
			StartCoroutine(OpenCoroutine());

		}

		private IEnumerator OpenCoroutine()
		{
			// The fighting call uses the defaults: start rank 0, state NONE, no area. The event
			// call passes dungeon id 0, so the callback treats it as the first connection and
			// loads the dungeon list.
			object_scroll_.ClearCell();
			if (open_type_ == eOpenType.FIGHTING)
			{
				ApiConnectRanking();
			}
			else if (open_type_ == eOpenType.SUBJUGATION)
			{
				ApiConnectRanking( 0, eConnectPullState.NONE, area_data_.WorldAreaId);
			}

			// Waits both for the open animation and for the whole request chain, which in fighting
			// mode includes the segment step.
			while( isOpen != true || is_connecting_ == true )
			{
				yield return null;
			}

			object_scroll_.gameObject.SetActive( true );

			// The result is not passed through CheckApiConnectError here. A null response simply
			// adds no rows.
			user_info_list_.Clear();

			CreateUserList();
			if (open_type_ == eOpenType.FIGHTING && ranking_response_ != null)
			{
				text_fighting_category_title_.text = ranking_response_.description;
			}


			// From this point Escape can close the popup.
			is_keydown_back_ = false;
		}

		//ユーザー一覧を作成する
		private void CreateUserList()
		{
			// Appends every row of the current response to the end of the list, with no duplicate
			// check. Fresh loads clear the list first, but pull-up loads do not.
			if (open_type_ == eOpenType.FIGHTING)
			{
				if (ranking_response_ != null)
				{
					foreach (RankingInfo ranking_user in ranking_response_.rankingList)
					{
						user_info_list_.Add(new CpWorldRankingUserInfo(ranking_user.user_id,
						                                               ranking_user.nickname,
						                                               ranking_user.rank,
						                                               ranking_user.jobId,
						                                               ranking_user.score,
						                                               type_group_.ranking_type_));
						object_scroll_.AddCell();

						// The highlight is switched on only in PARSONAL_ALL mode, and only when
						// the user's own id is among the rows.
						if (closeup_ == eCloseUp.PARSONAL_ALL
						    && ranking_user.user_id == game_main_.UserInfo.UserId)
						{
							my_effect_.SetActive(true);
						}
					}
				}
			}
			else if (open_type_ == eOpenType.SUBJUGATION)
			{
				if (event_ranking_response_ != null)
				{
					foreach (EventRankingInfo ranking_user in event_ranking_response_.rankingList)
					{
						user_info_list_.Add(new CpWorldRankingUserInfo(
							ranking_user.user_id,
							ranking_user.nickname,
							ranking_user.rank,
							ranking_user.jobId,
							ranking_user.score,
							type_group_.ranking_type_
							));
						object_scroll_.AddCell();

					}
				}
			}
		}

		private void CreatePrevUserList()
		{
			// Walks the response backwards and inserts each row at index 0, so the rows keep
			// response order above the existing rows. Users already present are skipped. For
			// example, a list holding ranks 5 and 6 plus a response of ranks 3, 4 and 5 ends as 3,
			// 4, 5, 6.
			if (open_type_ == eOpenType.FIGHTING)
			{
				if( ranking_response_ != null )
				{
					for( int i = ranking_response_.rankingList.Count - 1; i >= 0; --i )
					{
						CpWorldRankingUserInfo find_data = user_info_list_.Find( x => x.UserId == ranking_response_.rankingList[i].user_id );
						if( find_data == null )
						{
							user_info_list_.Insert( 0,
							                       new CpWorldRankingUserInfo( ranking_response_.rankingList[i].user_id,
							                                                  ranking_response_.rankingList[i].nickname,
							                                                  ranking_response_.rankingList[i].rank,
							                                                  ranking_response_.rankingList[i].jobId,
							                                                  ranking_response_.rankingList[i].score,
							                                                  type_group_.ranking_type_ ) );
							object_scroll_.AddPrevCell();
						}
					}
				}
			}
			else if( open_type_ == eOpenType.SUBJUGATION )
			{
				if( event_ranking_response_ != null )
				{
					for( int i = event_ranking_response_.rankingList.Count - 1; i >= 0; --i )
					{
						CpWorldRankingUserInfo find_data = user_info_list_.Find( x => x.UserId == event_ranking_response_.rankingList[i].user_id );
						if( find_data == null )
						{
							user_info_list_.Insert(0,new CpWorldRankingUserInfo( event_ranking_response_.rankingList[i].user_id,
							                                                    event_ranking_response_.rankingList[i].nickname,
							                                                    event_ranking_response_.rankingList[i].rank,
							                                                    event_ranking_response_.rankingList[i].jobId,
							                                                    event_ranking_response_.rankingList[i].score,
							                                                    type_group_.ranking_type_ ) );
							object_scroll_.AddPrevCell();
						}
					}
				}
			}
		}

		public void Update()
		{
			// Escape is handled only after opening has finished, and only while the loading
			// overlay is hidden.
			if( is_keydown_back_ == false
			   && Input.GetKeyDown( KeyCode.Escape )
			   && fsm_.GetCommonLoading().gameObject.activeSelf == false )
			{
				//ユーザー詳細シーンがクローズされた直後に、ランキングポップアップが閉じられてしまうため、
				//ランキングポップアップ表示中に、ユーザー詳細が表示されているかどうかをチェックし、
				//もし表示中であれば、バックキー入力を無視し、バックキーの入力処理継続する。
				//ユーザー詳細シーン側で、パラメータリストのボタンを押すとバックキー起動になっているため、
				//この対応を入れた。
				if( CpMiniUserDetailSceneFsm.Opened == true )
					return;

				// With no sort popup showing, Escape closes this popup, and is_keydown_back_ stops
				// a second close. If the sort popup is open, Escape confirms it instead and drops
				// the reference.
				if( world_ranking_change_ == null || !world_ranking_change_.activeSelf )
				{
					OnClick_CloseButton();
					fsm_.GetCommonLoading().Hide();
					is_keydown_back_ = true;
				}
				else
				{
					if( world_ranking_change_.IsOpened == true )
					{
						world_ranking_change_.OnClick_Ok();
						world_ranking_change_ = null;
					}
				}
			}
		}

		//通信を行いランキングのカテゴリータイムを変更する
		public void ConnectRankingCategory( Action resultCallback )
		{
			StartCoroutine( ConnectRankingCategoryCoroutine( resultCallback ) );
		}

		private IEnumerator ConnectRankingCategoryCoroutine( Action resultCallback )
		{
			// The overlay is hidden at the end of the coroutine whether or not the request failed.
			fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating );

			if (open_type_ == eOpenType.FIGHTING)
			{
				ApiConnectRanking();
			}
			else if (open_type_ == eOpenType.SUBJUGATION)
			{
				// A nonzero dungeon id keeps isFirstConnection false, so mDungeonList is not
				// replaced. This line needs the list from an earlier event response.
				ApiConnectRanking(0,eConnectPullState.NONE,area_data_.WorldAreaId,mDungeonList[type_group_.category_].dungeon_id);
			}
			while( is_connecting_ == true )
			{
				yield return null;
			}

			// On error the old rows stay on screen and resultCallback is not called.
			if (CheckApiConnectError() == false)
			{
				object_scroll_.ClearCell();
				user_info_list_.Clear();

				CreateUserList();

				if( resultCallback != null )
				{
					resultCallback();
				}
				if (open_type_ == eOpenType.FIGHTING && ranking_response_ != null)
				{
					text_fighting_category_title_.text = ranking_response_.description;
				}
			}

			fsm_.GetCommonLoading().Hide();
		}

		private void ConnectRankingPullUp( Action resultCallback )
		{
			// Pull up stops while next_ranking_ is unknown, 0, or marked as stop.
			if( next_ranking_ == int.MinValue || next_ranking_ == 0 || next_ranking_ == NOT_CONNECT_RANKING )
				return;

			StartCoroutine( ConnectRankingPullUpCoroutine( resultCallback ) );
		}

		private IEnumerator ConnectRankingPullUpCoroutine( Action resultCallback )
		{
			if (open_type_ == eOpenType.FIGHTING)
			{
				// next_ranking_ is sent as the start rank, and the UP state tells the callback to
				// advance the cursor only.
				ApiConnectRanking( next_ranking_, eConnectPullState.UP );
			}
			else if (open_type_ == eOpenType.SUBJUGATION)
			{
                ApiConnectRanking(next_ranking_, eConnectPullState.UP, area_data_.WorldAreaId, mDungeonList[type_group_.category_].dungeon_id);
			}
			while( is_connecting_ == true )
			{
				yield return null;
			}

			if( CheckApiConnectError() == false )
			{
				// New rows are appended to the existing list without clearing it.
				CreateUserList();

				if( resultCallback != null )
				{
					resultCallback();
				}
			}

			fsm_.GetCommonLoading().Hide();
		}

		private void ConnectRankingPullDown( Action resultCallback )
		{
			// Pull down stops while before_ranking_ is unknown or marked as stop.
			if( before_ranking_ == int.MaxValue || before_ranking_ == NOT_CONNECT_RANKING )
				return;

			StartCoroutine( ConnectRankingPullDownCoroutine( resultCallback ) );
		}

		private IEnumerator ConnectRankingPullDownCoroutine( Action resultCallback )
		{
			// The callback overwrites before_ranking_, so the start rank is saved here for the
			// check below.
			int connect_ranking = before_ranking_;

			if (open_type_ == eOpenType.FIGHTING)
			{
				ApiConnectRanking( before_ranking_, eConnectPullState.DOWN );
			}
			else if (open_type_ == eOpenType.SUBJUGATION)
			{
                ApiConnectRanking(before_ranking_, eConnectPullState.DOWN, area_data_.WorldAreaId, mDungeonList[type_group_.category_].dungeon_id);
			}

			while( is_connecting_ == true )
			{
				yield return null;
			}

			if( CheckApiConnectError() == false )
			{
				// A request that started at rank 0 already reached the top, so the cursor is set
				// to stop whatever the response contained.
				if( connect_ranking == 0 )
				{
					before_ranking_ = NOT_CONNECT_RANKING;
				}

				CreatePrevUserList();

				if( resultCallback != null )
				{
					resultCallback();
				}
			}

			fsm_.GetCommonLoading().Hide();
		}

		public void ChangeCategoryFrame()
		{
			// Event mode keeps the single event colour and frame set in OpenPopup.
			if( open_type_ == eOpenType.SUBJUGATION )
			{
				return;
			}
			img_fighting_category_.color = fighting_color_[type_group_.category_];
			img_fighting_category_frame_.sprite = GetSpriteManager().GetSprite( "worldranking_title_frame" + (type_group_.category_+1).ToString());
		}

		//ヘッダ上のスプライトアイコンを変更する
		//戦闘ランキングならジョブのアイコンを、イベントランキングならボスの画像を表示する
		private void ReloadRankingIcon()
		{
			// In fighting mode a job_id_ of 0 means all jobs. The icon loads asynchronously; the
			// job name is set inside the callback, while the all-jobs label is set at once.
			if( open_type_ == eOpenType.FIGHTING )
			{
				if( type_group_.job_id_ > 0 )
				{
					JobTable.JobData data = JobTablePeer.GetByPk( type_group_.job_id_ );
					fsm_.LoadSprite( data.ThumbPass, (x) =>
							{
								if( x != null )
								{
									img_title_icon_list_[(int)open_type_].sprite = x[0];
								}

								text_title_job_or_boss_.text = data.JobName;
							} );
				}
				else
				{
					fsm_.LoadSprite( "AssetBundleS://2015-11-30_exchangemenu/Package/2015-11-30/Sprite/Icon/ExchangeMenu/job_all.png", (x) =>
							{
								if( x != null )
								{
									img_title_icon_list_[(int)open_type_].sprite = x[0];
								}
							} );
					text_title_job_or_boss_.text = "全ジョブ";
				}
			}
			else if (text_title_job_or_boss_.text.CompareTo(area_data_.AreaName) != 0)
			{
				fsm_.LoadSprite(area_data_.BannerPrefabName, (x) =>
					{
						if( x != null )
						{
							img_title_icon_list_[(int)open_type_].sprite = x[0];
						}
						
						text_title_job_or_boss_.text = area_data_.AreaName;
					} );
			}
			
		}

		//並び替えのテキストを変更する
		private void ChangeSortText()
		{
			if( open_type_ == eOpenType.FIGHTING)
			{
				if( type_group_.job_id_ > 0 )
				{
					JobTable.JobData data = JobTablePeer.GetByPk( type_group_.job_id_ );
					text_sort_.text = data.JobName;
				}
				else
				{
					text_sort_.text = "全ジョブ";
				}
			}
			else
			{
				//先にテキストオブジェクトを非アクティブにしておく
				for( int i = 0; i < img_title_sub_tximg_list_.Count; i++ )
				{
					img_title_sub_tximg_list_[i].SetActive(false);
				}
				//イベントランキング用のタイトル付け
				string str_title = string.Empty;
				// Once an event response exists, the dungeon name comes from mDungeonList. Before
				// that it comes from the master data list for the area, indexed by the same
				// category_.
				if( event_ranking_response_ != null )
				{
					str_title += mDungeonList[type_group_.category_].dungeon_name;
				}
				else
				{
					List<WorldDungeonTable.WorldDungeonData> dungeon_data_list = master_data_.DungeonList(0,
					                                                                                      area_data_.area_id_,
					                                                                                      area_data_.CategoryType,
					                                                                                      area_data_.ProgresId);

					str_title += dungeon_data_list[type_group_.category_].WorldDungeonName;
				}

				switch( type_group_.ranking_type_ )
				{
					case eRankingType.SUBJUGATION_NUM:
						str_title += "　討伐数";
						break;
					case eRankingType.CLEAR_TIME:
						str_title += "　クリアタイム";
						break;
				}

				//アクティブにしたいものだけアクティブにする
				img_title_sub_tximg_list_[(int)type_group_.ranking_type_+1].SetActive(true);
				//表示テキストを上書き
				text_sort_.text = str_title;

			}
		}

		public void ChangeCloseupText()
		{
			// Values other than ALL and PARSONAL_ALL leave the label unchanged.
			switch( closeup_)
			{
				case eCloseUp.ALL:
					text_closeup_button_.text = "自分中心";
					break;
				case eCloseUp.PARSONAL_ALL:
					text_closeup_button_.text = "自分/総合";
					break;
			}
		}

		//表示時処理
		private void CellShowCallback( CpScrollRectRecycleCellBase cell )
		{
			// Recycled cells get the tap handlers added here and removed in CellHideCallback, so a
			// reused cell holds one set of handlers at a time.
			CpWorldRankingScrollRectRecycleCell ranking_cell = cell as CpWorldRankingScrollRectRecycleCell;

			ranking_cell.OnTapCell += OnCellTaped;
			ranking_cell.OnTapMember1Cell += OnCellMember1Taped;
			ranking_cell.OnTapMember2Cell += OnCellMember2Taped;
			ranking_cell.OnTapMember3Cell += OnCellMember3Taped;

			CpWorldRankingUserInfo user_info = user_info_list_[cell.DataIndex];
			
			ranking_cell.TextUserName.text = user_info.UserName;
			ranking_cell.TextRanking.text = user_info.Ranking.ToString();

			JobTable.JobData data = JobTablePeer.GetByPk( user_info.JobID );

			// The job icon arrives asynchronously and its first sprite is used.
			fsm_.LoadSprite( data.ThumbPass, ( x ) =>
					{
						ranking_cell.ImgUserJob.sprite = x[0];
					}
				);

			// Ranks 1 to 3 show crown sprites icon1 to icon3. All other ranks hide the crown,
			// which a reused cell may still show.
			if( user_info.Ranking == 1 )
			{
				ranking_cell.ImgCrown.gameObject.SetActive( true );
				ranking_cell.ImgCrown.sprite = GetSpriteManager().GetSprite( "worldranking_icon1" );
			}
			else if( user_info.Ranking == 2 )
			{
				ranking_cell.ImgCrown.gameObject.SetActive( true );
				ranking_cell.ImgCrown.sprite = GetSpriteManager().GetSprite( "worldranking_icon2" );
			}
			else if( user_info.Ranking == 3 )
			{
				ranking_cell.ImgCrown.gameObject.SetActive( true );
				ranking_cell.ImgCrown.sprite = GetSpriteManager().GetSprite( "worldranking_icon3" );
			}
			else
			{
				ranking_cell.ImgCrown.gameObject.SetActive( false );
			}

			if( open_type_ == eOpenType.FIGHTING )
			{
				ranking_cell.ObjectTotalFrame.SetActive( true );
				ranking_cell.ObjectEventFrame.SetActive( false );
				// Fighting rows show the score in the total frame. Event rows use the event frame,
				// with the unit text filled only for subjugation counts.
				ranking_cell.TextTotalValue.text = user_info.ContentValue.ToString();
			}
			else
			{
				ranking_cell.ObjectTotalFrame.SetActive( false );
				ranking_cell.TextEventValue.text = user_info.ContentValue.ToString();
				switch( type_group_.ranking_type_ )
				{
					case eRankingType.SUBJUGATION_NUM:
						ranking_cell.ObjectEventFrame.SetActive( true );
						ranking_cell.TextEventValueUnit.text = "体";
						break;
					case eRankingType.CLEAR_TIME:
						ranking_cell.ObjectEventFrame.SetActive( true );
						ranking_cell.TextEventValueUnit.text = string.Empty;
						break;
				}
			}

			// The effect is parented to the cell to take its position, then moved two levels up
			// with its world position kept, so it is not recycled with the cell. SetAsLastSibling
			// draws it above the rows. This method does not switch it on.
			if( user_info.UserId == game_main_.UserInfo.UserId )
			{
				my_effect_.transform.SetParent( ranking_cell.transform, false );
				my_effect_.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				my_effect_.transform.SetParent( ranking_cell.transform.parent.parent );
				my_effect_.transform.SetAsLastSibling();
			}
		}

		//非表示時処理
		private void CellHideCallback( CpScrollRectRecycleCellBase cell )
		{
			CpWorldRankingScrollRectRecycleCell ranking_cell = cell as CpWorldRankingScrollRectRecycleCell;

			ranking_cell.OnTapCell -= OnCellTaped;
			ranking_cell.OnTapMember1Cell -= OnCellMember1Taped;
			ranking_cell.OnTapMember2Cell -= OnCellMember2Taped;
			ranking_cell.OnTapMember3Cell -= OnCellMember3Taped;

			// The highlight hides when the user's own row scrolls out of view.
			if( user_info_list_[cell.DataIndex].UserId == game_main_.UserInfo.UserId )
			{
				my_effect_.SetActive( false );
			}
		}

		//前詰処理前のコールバック
		private void MaxCellPullUp()
		{
			// Registered with SetMaxPullUpCallback. It starts a pull-up request without a result
			// callback.
			ConnectRankingPullUp( null );
		}
		//後詰処理前のコールバック
		private void MaxCellPullDown()
		{
			// Registered with SetMaxPullDownCallback. It starts a pull-down request without a
			// result callback.
			ConnectRankingPullDown( null );
		}

		//ユーザーのサムネイルをタップ時
		private void OnCellTaped( CpScrollRectRecycleCellBase cell )
		{
			// Opens the mini user detail with telepo use allowed and without sleeping the current
			// scene.
			ShowUserDetail( user_info_list_[cell.DataIndex].UserId, null, false, true );
		}

		//パーティメンバー1のサムネイルをタップ時
		private void OnCellMember1Taped( CpScrollRectRecycleCellBase cell )
		{
		
		}

		//パーティメンバー2のサムネイルをタップ時
		private void OnCellMember2Taped( CpScrollRectRecycleCellBase cell )
		{
		
		}

		//パーティメンバー3のサムネイルをタップ時
		private void OnCellMember3Taped( CpScrollRectRecycleCellBase cell )
		{
		
		}

		// 表示順変更ボタンを押した時
		public void OnClick_TitleButton()
		{
			//イベントランキングだったら押下した瞬間右回転
			if( open_type_ == eOpenType.SUBJUGATION )
			{
				// In event mode the title button only moves to the next dungeon; no sort popup
				// opens.
				OnClick_RightButton();
				return;
			}
			// The sort popup is created once and reused on later taps. Update sets the field to
			// null after confirming with Escape, and the next tap then creates a new one.
			if( world_ranking_change_ == null )
			{
				world_ranking_change_ = Instantiate( prefab_world_ranking_change_ ).GetComponent<CpWorldRankingChange>();
				fsm_.AddForeGroundCanvas( world_ranking_change_ );
			}

			List<WorldDungeonTable.WorldDungeonData> send_list = null;

			// The callback is set again on every open and receives the edited selection through
			// SortOkResultCallback.
			world_ranking_change_.SetOKButtonCallback( SortOkResultCallback );
			world_ranking_change_.SetUp( open_type_,
			                            type_group_.ranking_type_,
			                            type_group_.category_,
			                            type_group_.job_id_,
			                            type_group_.category_,
			                            type_group_.max_category_,
			                            send_list,
			                            game_main_.UserInfo,
										fsm_ );
			world_ranking_change_.Open();

			fsm_.PlaySE( CpSoundEnum.kOkSoundId );
		}

		//表示順変更ポップアップのOKタップ時コールバック
		private void SortOkResultCallback( stTypeGroup result, bool isChange)
		{
			// When the selection changed, it replaces type_group_ completely, goes back to
			// close-up ALL and reloads. The header is refreshed only after the reload succeeds.
			if (isChange) {
				fsm_.PlaySE (CpSoundEnum.kOkSoundId);
				world_ranking_change_.Close ();

				type_group_ = result;

				closeup_ = eCloseUp.ALL;
                ConnectRankingCategory(() =>
                {
                    ChangeCategoryFrame();

					ReloadRankingIcon();

					ChangeSortText();
					ChangeCloseupText();
                });
			}
			else
			{
				fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				world_ranking_change_.Close();
			}
		}
		//バックします
		public event Action OnClosedEvent;

		public void OnClick_CloseButton()
		{
			fsm_.PlaySE( CpSoundEnum.kCancelSoundId );
			// Pops the scene pushed in OpenPopup, then raises OnClosedEvent for any listeners.
			Close();
			game_main_.PopScene();
			if (OnClosedEvent != null)
			{
				OnClosedEvent();
			}
		}

		//右回転ボタンを押した時
		public void OnClick_RightButton()
		{
			// The category changes before the slide starts, and both cursors return to unknown so
			// that stale page positions are not used. This method does not start the reload
			// itself.
			if( RightScrollMoveCheckAndFunc() )
			{
				before_ranking_ = int.MaxValue;
				next_ranking_ = int.MinValue;
				closeup_ = eCloseUp.ALL;

				slide_scroll_rect_.MoveLeft();
			}

			fsm_.PlaySE( CpSoundEnum.kOkSoundId );
		}

		//右回転フリック
		public void FlickRight()
		{
			// Pairs LeftScrollMoveCheckAndFunc with MoveRight, like OnClick_LeftButton, but plays
			// no sound.
			if( LeftScrollMoveCheckAndFunc() )
			{
				before_ranking_ = int.MaxValue;
				next_ranking_ = int.MinValue;
				closeup_ = eCloseUp.ALL;

				slide_scroll_rect_.MoveRight();
			}
		}

		//右回転時の移動チェックとタイプを変更する
		private bool RightScrollMoveCheckAndFunc()
		{
			// While a slide animation runs, it returns false and changes nothing, so the callers
			// skip the cursor reset and the move.
			if( slide_scroll_rect_.IsSlideMoving() == true )
			{
				return false;
			}
			//右フリック＝右回転
			if( open_type_ == eOpenType.SUBJUGATION )
			{
                // Event mode steps forward and wraps, so with three dungeons category 2 becomes 0.
                // Fighting mode steps backward and wraps, so 0 becomes 4.
                int category = type_group_.category_ + 1;
				if( category >= type_group_.max_category_ )
				{
					category = 0;
				}
				type_group_.category_ = category;
			
			}
			else if( open_type_ == eOpenType.FIGHTING )
			{
                int category = type_group_.category_ - 1;
                if(category < 0)
                {
                    category = type_group_.max_category_ - 1;
                }
                type_group_.category_ = category;
			}
			return true;
		}

		//左回転ボタンを押した時
		public void OnClick_LeftButton()
		{
			if( LeftScrollMoveCheckAndFunc() )
			{
				before_ranking_ = int.MaxValue;
				next_ranking_ = int.MinValue;
				closeup_ = eCloseUp.ALL;

				slide_scroll_rect_.MoveRight();
			}

			fsm_.PlaySE( CpSoundEnum.kOkSoundId );
		}

		//左回転フリック
		public void FlickLeft()
		{
			// Pairs RightScrollMoveCheckAndFunc with MoveLeft, like OnClick_RightButton, but plays
			// no sound.
			if( RightScrollMoveCheckAndFunc() )
			{
				before_ranking_ = int.MaxValue;
				next_ranking_ = int.MinValue;
				closeup_ = eCloseUp.ALL;

				slide_scroll_rect_.MoveLeft();
			}
		}

		//左回転時の移動チェックとタイプを変更する
		private bool LeftScrollMoveCheckAndFunc()
		{
			if( slide_scroll_rect_.IsSlideMoving() == true )
			{
				return false;
			}
			//左フリック＝左回転
			if( open_type_ == eOpenType.SUBJUGATION )
			{
				// Event mode steps backward, so with three dungeons 0 becomes 2. Fighting mode
				// steps forward, so 4 becomes 0.
				int category = type_group_.category_ - 1;
				if( category < 0 )
				{
                    category = type_group_.max_category_ - 1;
				}
				type_group_.category_ = category;
			
			}
			else if( open_type_ == eOpenType.FIGHTING )
			{
                int category = type_group_.category_ + 1;
                if(category >= type_group_.max_category_)
                {
                    category = 0;
                }
                type_group_.category_ = category;
			}
			return true;
		}

		/// <summary>
		/// クローズアップ
		/// </summary>
		public void OnClick_CloseUp()
		{
			// When switching to PARSONAL_ALL with a job selected, the job becomes the user's
			// current main job. An all-jobs selection (0) stays at 0.
			if (closeup_ == eCloseUp.ALL)
			{
				closeup_ = eCloseUp.PARSONAL_ALL;
				if( type_group_.job_id_ != 0 )
				{
					type_group_.job_id_ = game_main_.UserInfo.CurrentCharacter.MainJob.JobId;
				}
			}
			else
			{
				closeup_ = eCloseUp.ALL;
			}
			// Only requests that have this flag use the myself flag and the user's own segment.
			// The completion callback's Reset clears the flag afterwards.
			ranking_request_data_.close_up_flag_ = true;
			before_ranking_ = int.MaxValue;
			next_ranking_ = int.MinValue;
			//closeUpが変わっても、カテゴリーは変化しない=ボタン関数限定で変える所。
			ConnectRankingCategory( () => { ChangeCloseupText(); ChangeCategoryFrame(); ChangeSortText();  ReloadRankingIcon();} );

			fsm_.PlaySE( CpSoundEnum.kOkSoundId );
		}

		protected void ShowUserDetail( long user_id, Action<FollowerInfo> loaded_callback = null, bool is_sleep = false, bool can_use_telepo = true )
		{
			// Ignores taps while a user detail is already open.
			if( CpMiniUserDetailSceneFsm.Opened == true )
				return;
			fsm_.PlaySE( CpSoundEnum.kOkSoundId );

			CpMiniUserDetailSceneFsm.CpMiniUserDetailParam param = new CpMiniUserDetailSceneFsm.CpMiniUserDetailParam();
			param.user_id = user_id;
			param.viewed_user_callback = loaded_callback;
			param.callback = null;
			param.can_use_telepo = can_use_telepo;
			game_main_.PushScene( "MiniUserDetail", param, is_sleep );
		}

		//ランキング用のAPI通信
		private void ApiConnectRanking(int startRanking = 0, eConnectPullState pullState = eConnectPullState.NONE, int _world_area_id = 0, int _dungeon_id = 0)
		{
			// is_connecting_ stays true until the completion callback, and in fighting mode until
			// the second callback of the chain.
			is_connecting_ = true;
			ranking_request_data_.close_up_ = closeup_;
			// In event mode this stores a dungeon index as a fighting category, but the event
			// branch below does not read it.
			ranking_request_data_.fighting_category_ = (eFightingCategory)type_group_.category_;
			if( ranking_request_data_.close_up_flag_ == true )
			{
				ranking_request_data_.myself_flag_ = closeup_ == eCloseUp.PARSONAL_ALL ? true : false;
			}
			else
			{
				ranking_request_data_.myself_flag_ = false;
			}
			ranking_request_data_.open_type_ = open_type_;
            ranking_request_data_.start_ranking_ = startRanking;
			ranking_request_data_.pull_state_ = pullState;

			switch( open_type_)
			{
				case eOpenType.FIGHTING:
					// Fighting mode asks for the segments first; OnCompleteRankingSegmentCallback
					// then sends the ranking request.
					ranking_segment_client_.DoRequest(OnCompleteRankingSegmentCallback,1);
					break;
				case eOpenType.SUBJUGATION:
				{
                    // Dungeon id 0 marks a first load, so the callback rebuilds mDungeonList from
                    // the response.
                    isFirstConnection = (_dungeon_id == 0) ? true : false;
					event_ranking_client.DoRequest(OnCompleteEventRankingCallBack,1,_world_area_id,_dungeon_id,ranking_request_data_.start_ranking_);
					break;

				}
				default:
					// For an unknown mode nothing is sent and the connecting flag is cleared at
					// once.
					is_connecting_ = false;
					return;
			}
			fsm_.GetCommonLoading().Show( CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating );
		}

		//イベントランキング取得API通信完了時コールバック
		private void OnCompleteEventRankingCallBack(GetEventRankingResponse _res)
		{
			// On a nonzero result the previous response and cursors are kept, and the error flag
			// makes CheckApiConnectError fail.
			if ( _res.result != 0 )
			{
				event_ranking_error_ = true;
				is_connecting_ = false;
				fsm_.GetCommonLoading().Hide();
				ranking_request_data_.Reset();
				return ;
			}

			if (_res != null)
			{
                if (isFirstConnection == true)
                {
					isFirstConnection = false;
                    // Only the first load sets the dungeon list and its Count as the wrap limit
                    // for the arrows.
                    mDungeonList = new List<DungeonInfo>(_res.dungeonList);
                    type_group_.max_category_ = mDungeonList.Count;
				}

				if (ranking_request_data_.pull_state_ == eConnectPullState.DOWN)
				{
					// A new before cursor is taken only if it is closer to rank 1 than the current
					// one. For example, 51 followed by 31 gives 31, while 31 followed by 31 again
					// sets stop.
					if (before_ranking_ == int.MaxValue || before_ranking_ > _res.before_start_ranking)
					{
						before_ranking_ = _res.before_start_ranking;
					}
					else
					{
						before_ranking_ = NOT_CONNECT_RANKING;
					}
				}
				else if (ranking_request_data_.pull_state_ == eConnectPullState.UP)
				{
					// A new next cursor is taken only if it is past a positive current cursor. For
					// example, 51 followed by 101 gives 101, while 101 followed by 101 again sets
					// stop.
					if (next_ranking_ == int.MinValue || (0 < next_ranking_ && next_ranking_ < _res.next_start_ranking ))
					{
						next_ranking_ = _res.next_start_ranking;
					}
					else
					{
						next_ranking_ = NOT_CONNECT_RANKING;
					}
				}
				else
				{
					if (_res.rankingList != null)
					{
						// On a fresh load, an empty list or a first row at rank 1 means nothing
						// lies above it; otherwise the before cursor comes from the response.
						if (_res.rankingList.Count == 0 || (_res.rankingList.Count > 0 && _res.rankingList[0].rank == 1))
						{
							before_ranking_ = NOT_CONNECT_RANKING;
						}
						else
						{
							before_ranking_ = _res.before_start_ranking;
						}
					}
					next_ranking_ = _res.next_start_ranking;
				}
			}

			event_ranking_response_ = _res;
			event_ranking_error_ = false;
			is_connecting_ = false;
			ranking_request_data_.Reset();

			fsm_.GetCommonLoading().Hide();

			// The sort text is refreshed here because the dungeon title may now come from
			// mDungeonList.
			ChangeSortText();
		}

		private void OnCompleteRankingSegmentCallback( GetRankingSegmentResponse res )
		{
			// The response is stored before the checks so that CheckApiConnectError sees its
			// result code.
			ranking_segment_response_ = res;

			//エラーチェック
			if( res.result != 0 )
			{
				is_connecting_ = false;
				fsm_.GetCommonLoading().Hide();
				ranking_request_data_.Reset();
				return;
			}
			//有効な要素が入っているか
			if( res.rankingSegmentList.Count <= 0 )
			{
				is_connecting_ = false;
				fsm_.GetCommonLoading().Hide();
				ranking_request_data_.Reset();
				return;
			}

			//総合ランキングか職業ランキングかを選択する
			int config;
			if( ranking_request_data_.open_type_ == eOpenType.FIGHTING )
			{
				config = 1;
			}
			else
			{
				config = 1;
			}

			//クローズアップの場合は、セグメント情報を'自分のランク'から持ってくる。
			int category;
			// Only a close-up request in PARSONAL_ALL mode uses the user's own segment id: the
			// total one for all jobs, the job one otherwise. Every other request uses the segment
			// at the index of the current category.
			if( ranking_request_data_.close_up_flag_ == true )
			{
				if (type_group_.job_id_ == 0)				
				{
					if (ranking_request_data_.close_up_ == eCloseUp.PARSONAL_ALL)
					{
						category = res.myTotalRankingSegmentId;
					}
					else
					{
						category = res.rankingSegmentList[(int)ranking_request_data_.fighting_category_].ranking_segment_id;
					}
				}
				else
				{
					if (ranking_request_data_.close_up_ == eCloseUp.PARSONAL_ALL)
					{
						category = res.myJobRankingSegmentId;
					}
					else
					{
						category = res.rankingSegmentList[(int)ranking_request_data_.fighting_category_].ranking_segment_id;
					}
				}
			}
			else
			{
				category = res.rankingSegmentList[ (int)ranking_request_data_.fighting_category_ ].ranking_segment_id;
			}


			// A segment id of 0 ends the chain with a message popup and sends no ranking request.
			if( category == 0 )
			{
				is_connecting_ = false;
				fsm_.GetCommonLoading().Hide();
				ranking_request_data_.Reset();
				OpenCommonPopup("ランキングが存在しませんでした。");
				return;
			}

			//絞込
			int type;
			// The filter type is 0 for all jobs and 2 when a job is selected.
			if( type_group_.job_id_ == 0 )
			{
				type = 0;
			}
			else
			{
				type = 2;
			}

			int myselfFlag;
			if( ranking_request_data_.myself_flag_ == true )
			{
				myselfFlag = 1;
			}
			else
			{
				myselfFlag = 0;
			}
			var currentJobid = type_group_.job_id_;

			//カスタムUIManagerのカテゴリーの番号とランキング配列の番号を区別させるため、
			//紐づけ用の要素乗せて処理を行うつもりです。
			switch(category){
				case 1:
					type_group_.category_ = (int)CpWorldRankingPopup.eFightingCategory.WHITE;
					break;
				case 2:
					type_group_.category_ = (int)CpWorldRankingPopup.eFightingCategory.BLUE;
					break;
				case 3:
					type_group_.category_ = (int)CpWorldRankingPopup.eFightingCategory.COPPER;
					break;
				case 4:
					type_group_.category_ = (int)CpWorldRankingPopup.eFightingCategory.SILVER;
					break;
				case 5:
					type_group_.category_ = (int)CpWorldRankingPopup.eFightingCategory.GOLD;
					break;
			}
			// The second request of the chain; OnCompleteRankingCallback finishes it.
			ranking_client_.DoRequest( OnCompleteRankingCallback, config, category, type, myselfFlag, ranking_request_data_.start_ranking_, currentJobid );
		}

		//ランキング取得通信完了再コールバック
		private void OnCompleteRankingCallback( GetRankingResponse res )
		{
			// Applies the same cursor rules as the event callback. The result code is not checked
			// here; the coroutines check it through CheckApiConnectError.
			if( res != null )
			{
				if( ranking_request_data_.pull_state_ == eConnectPullState.DOWN )
				{
					if( before_ranking_ == int.MaxValue || before_ranking_ > res.before_start_ranking )
					{
						before_ranking_ = res.before_start_ranking;
					}
					else
					{
						before_ranking_ = NOT_CONNECT_RANKING;
					}
				}
				else if( ranking_request_data_.pull_state_ == eConnectPullState.UP )
				{
					if( next_ranking_ == int.MinValue || ( 0 < next_ranking_ && next_ranking_ < res.next_start_ranking ) )
					{
						next_ranking_ = res.next_start_ranking;
					}
					else
					{
						next_ranking_ = NOT_CONNECT_RANKING;
					}
				}
				else
				{
					if( res.rankingList != null )
					{
						if( res.rankingList.Count == 0 || ( res.rankingList.Count > 0 && res.rankingList[0].rank == 1 ) )
						{
							before_ranking_ = NOT_CONNECT_RANKING;
						}
						else
						{
							before_ranking_ = res.before_start_ranking;
						}
					}
					next_ranking_ = res.next_start_ranking;
				}
			}

			// A null response is stored too, and CreateUserList then adds no rows.
			ranking_response_ = res;
			is_connecting_ = false;
			ranking_request_data_.Reset();

			fsm_.GetCommonLoading().Hide();
		}

		private void OpenCommonPopup(string text)
		{
			common_popup_.SetUp(text, "ＯＫ");
			common_popup_.Open();
		}

		private void OnClickPopupOkButton()
		{
			common_popup_.Close();
		}

		//API通信で取得したerrorが必要とするエラーかどうか判断する
		private bool CheckApiConnectError()
		{
			// A failed segment response counts as an error in either mode, since the field keeps
			// its last fighting response.
			if( ranking_segment_response_ != null )
			{
				if( ranking_segment_response_.result == 600 )
				{
					return true;
				}
				else if( ranking_segment_response_.result != 0 )
				{
					return true;
				}
			}

			if( ranking_response_ != null )
			{
				if( ranking_response_.result != 0 )
				{
					return true;
				}
			}

			// Event failures are recorded only through the flag, because event_ranking_response_
			// keeps its last successful value.
			if( open_type_ == eOpenType.SUBJUGATION && event_ranking_error_ )
			{
				return true;
			}

			return false;
		}

		public void OnDestroy()
		{
			// Releases each API client once and removes the OK handler added in OpenPopup.
			if( ranking_client_ != null )
			{
				ranking_client_.Destruct();
				ranking_client_ = null;
			}
			if( ranking_segment_client_ != null )
			{
				ranking_segment_client_.Destruct();
				ranking_segment_client_ = null;
			}
			if( event_ranking_client != null )
			{
				event_ranking_client.Destruct();
				event_ranking_client = null;
			}
			if(common_popup_ != null)
			{
				common_popup_.OnClickOkEvent -= OnClickPopupOkButton;
			}
		}
	}
}

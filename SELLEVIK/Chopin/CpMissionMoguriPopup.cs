/*
 * Shows a mission list popup with daily, extra, recommended and cleared tabs, all built from one
 * server mission-list response, and lets the player claim rewards for ended missions. SetUp wires
 * the toggles and scroll callbacks, creates the detail popup, clear effect and OK dialog, loads
 * the saved tapped mission IDs and starts a rebuild. The rebuild coroutine waits for both the
 * response and OpenMission's completion, then splits the response into per-tab lists and fills the
 * cells. mission_group_ decides which list the cell callbacks, receive button and bulk claim read.
 * A successful claim trims the response and rebuilds; ExitPopup saves the tapped IDs.
 */
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpMissionMoguriPopup : CpApplicationPopupUIBase
	{
		[SerializeField]
		CpScrollRectRecycle			object_scroll_;
		[SerializeField]
		CpMissionMoguriDetailPopup	prefab_detail_popup_;
		[SerializeField]
		GameObject					object_batch_day_;
		[SerializeField]
		GameObject					object_batch_extra_;
		[SerializeField]
		Toggle						toggle_day_;
		[SerializeField]
		Toggle						toggle_extra_;
		[SerializeField]
		Toggle						toggle_recommand_;
		[SerializeField]
		Toggle						toggle_cleared_;
		[SerializeField]
		Button						receive_button_;
		[SerializeField]
		GameObject					clear_effect_prefab_;

		/// <summary>
		/// RECOMMAND and CLEARED have no server group value; they take the integers after EXTRA and
		/// only select a tab locally.
		/// </summary>
		enum eMissionGroup
		{
			DAY = MissionInfo.MISSION_GROUP_DAY,
			EXTRA = MissionInfo.MISSION_GROUP_EXTRA,
			RECOMMAND,
			CLEARED
		}

		enum eMissionState
		{
			NOW = 0,
			END = 1,
		}

		/// <summary>
		/// Created once in SetUp from clear_effect_prefab_; StartAtClearTab plays its open trigger
		/// only when it exists.
		/// </summary>
		Animator						clear_effect_;
		CpMissionMoguriDetailPopup		detail_popup_;
		CpMissionMoguriSceneFsm			fsm_;

		/// <summary>
		/// Per-tab views of mission_response_.missionList, rebuilt by CreateMissionList; a cell's
		/// DataIndex indexes whichever list mission_group_ selects.
		/// </summary>
		List<MissionInfo>				mission_list_day_;
		List<MissionInfo>				mission_list_extra_;
		List<MissionInfo>				mission_list_recommand_;
		List<MissionInfo>				mission_list_cleared_;
		Action							close_callback_event_;
		public Action CloseCallbackEvent
		{
			set { close_callback_event_ = value; }
			get { return close_callback_event_; }
		}
		/// <summary>
		/// Set false when a request starts and true in the completion handlers; the rebuild
		/// coroutine polls it.
		/// </summary>
		bool							is_response_;
		MissionListResponse				mission_response_;
		CpCommonPopS1Btn				common_popup_;
		eMissionGroup					mission_group_;
		/// <summary>
		/// Counts of ended missions per group, shown as badges on the day and extra tabs.
		/// </summary>
		int								batch_day_cnt_;
		int								batch_extra_cnt_;

		readonly string					kMissionNewFlagFileName = "MissionNewFlag.bin";
		string							exchange_new_flag_file_path_;
		/// <summary>
		/// IDs of missions the player has tapped; a cell hides its new icon when its ID is here.
		/// Null when no saved file could be read.
		/// </summary>
		List<int>						mission_new_list_;

		CpGameMain						game_main_;
		/// <summary>
		/// Back-key handler that was active before the OK dialog took over the back key; restored
		/// when OK is pressed.
		/// </summary>
		Action							back_key_action_;


		/// <summary>
		/// Compared against the response's result code: 0 is success, 600 maps to the empty
		/// message, any other code to the failure message. CONNECT_ERROR is only a return value of
		/// CheckApiConnectError.
		/// </summary>
		const int CONNECT_SUCCESS   = 0;
		const int CONNECT_ERROR     = 1;
		const int CONNECT_EMPTY	    = 600;

		/// <summary>
		/// クリアタブ画面の起動
		/// </summary>
		public void StartAtClearTab()
		{
			// The group is set before the toggles change, so the OnToggle_Cleared listener already
			// sees CLEARED and skips its rebuild and sound; the handlers reached by the false
			// assignments ignore isOn false.
			mission_group_ = eMissionGroup.CLEARED;
			CreateCell();
			ChangeEnebleReceiveButton();

			toggle_day_.isOn		= false;
			toggle_extra_.isOn		= false;
			toggle_recommand_.isOn	= false;
			toggle_cleared_.isOn	= true;

			if( this.clear_effect_ != null )
			{
				this.clear_effect_.SetTrigger("open");
				this.fsm_.PlaySE( CpSoundEnum.kHomeMissionClearSoundId );
			}
		}

		/// <summary>
		/// ミッションページ初期化
		/// </summary>
		public void SetUp(CpMissionMoguriSceneFsm fsm, CpGameMain game_main)
		{
			fsm_		= fsm;
			game_main_	= game_main;

			object_scroll_.SetCellShowCallback( CellShowCallback );
			object_scroll_.SetCellHideCallback( CellHideCallback );

			// Listeners are cleared first so a repeated SetUp does not stack handlers on each
			// toggle.
			toggle_day_		.onValueChanged.RemoveAllListeners();
			toggle_extra_	.onValueChanged.RemoveAllListeners();
			toggle_recommand_.onValueChanged.RemoveAllListeners();
			toggle_cleared_	.onValueChanged.RemoveAllListeners();
			toggle_day_			.onValueChanged.AddListener( OnToggle_Day );
			toggle_extra_		.onValueChanged.AddListener( OnToggle_Extra );
			toggle_recommand_	.onValueChanged.AddListener( OnToggle_Recommand );
			toggle_cleared_		.onValueChanged.AddListener( OnToggle_Cleared );

			// State reset; the recommended tab is the default until a toggle changes it.
			this.mission_list_day_			= new List<MissionInfo>();
			this.mission_list_extra_		= new List<MissionInfo>();
			this.mission_list_recommand_	= new List<MissionInfo>();
			this.mission_list_cleared_		= new List<MissionInfo>();
			this.is_response_				= false;
			this.mission_response_			= null;
			this.mission_group_				= eMissionGroup.RECOMMAND;
			this.batch_day_cnt_				= 0;
			this.batch_extra_cnt_			= 0;
			this.exchange_new_flag_file_path_ = string.Empty;
			this.mission_new_list_			= null;

			// The detail popup and clear effect are instantiated only on the first SetUp and
			// reused afterwards.
			if( this.detail_popup_ == null )
			{
				this.detail_popup_ = UnityEngine.Object.Instantiate(this.prefab_detail_popup_.gameObject).GetComponent<CpMissionMoguriDetailPopup>();
				fsm.AddForeGroundCanvas(this.detail_popup_);
			}
			this.detail_popup_.SetActive(false);

			if( this.clear_effect_ == null )
			{
				var obj_clear_effect		= UnityEngine.Object.Instantiate(clear_effect_prefab_);
				obj_clear_effect.TryGetComponent<Animator>( animator => { clear_effect_ = animator; });
				// Tapping the effect's button fires its close trigger.
				obj_clear_effect.TryGetComponent<Button>( btn => {
					btn.onClick.RemoveAllListeners();
					btn.onClick.AddListener( ()=>{ this.clear_effect_.SetTrigger("close"); } );
				});
				fsm.AddForeGroundCanvas(obj_clear_effect);
			}

			// A fresh OK dialog is copied from the shared template and kept closed until
			// OpenCommonPopup.
			common_popup_ = GameObject.Instantiate(this.fsm_.GetCommonPopS1Btn());
			common_popup_.Closed();

			mission_new_list_ = LoadMissionNewFlagList();

			// Cleared so the rebuild waits for OpenMission's completion before showing results.
			this.is_open_				= false;
			RebuildMissionList();
		}

		bool is_open_;
		/// <summary>
		/// is_open_ becomes true only once the open transition completes;
		/// ReBuildMissionListCorutine waits on it.
		/// </summary>
		public void OpenMission() { Open(() => is_open_ = true); }

		public void CloseMission() { Close(() => is_open_ = false); }

		/// ミッションリスト作り直し
		public void RebuildMissionList()
		{
			fsm_.StartCoroutine( ReBuildMissionListCorutine() );
		}

		IEnumerator ReBuildMissionListCorutine()
		{
			ConnectMissionList();
			// The list is hidden while the request is in flight. The loop needs both the response
			// and a finished open; is_open_ is then reset, so the next rebuild waits for another
			// OpenMission.
			object_scroll_.gameObject.SetActive(false);

			while( this.is_response_ == false || is_open_ == false){ yield return null; }
			is_open_ = false;
			object_scroll_.gameObject.SetActive(true);
			// Error or empty results show a message and leave the per-tab lists and cells as they
			// were.
			int result = CheckApiConnectError();
			if( result == CONNECT_ERROR )
			{
				OpenCommonPopup("ミッションリストの取得に失敗しました。");
				yield break;
			}
			else if( result == CONNECT_EMPTY )
			{
				OpenCommonPopup("現在、挑戦可能なミッションはありません。");
				yield break;
			}

			CreateMissionList();
			CreateCell();
		}

		/// <summary>
		/// 通信開始
		/// </summary>
		private void ConnectMissionList()
		{
			this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			is_response_ = false;
			GenericClient<MissionListRequest, MissionListResponse>.DoRequest((request) =>
			{
			}, (result) =>
			{
				this.OnCompleteConnectMissionList(result);
			}, true);
		}

		/// <summary>
		/// 通信終了後、処理
		/// </summary>
		private void OnCompleteConnectMissionList(MissionListResponse result)
		{
			this.mission_response_ = result;
			this.fsm_.GetCommonLoading().Hide();
			this.is_response_ = true;
		}

		/// <summary>
		/// server接続判定
		/// </summary>
		/// <returns></returns>
		private int CheckApiConnectError()
		{
			// A null response counts as an error. Example: result 600 returns CONNECT_EMPTY, 0
			// returns CONNECT_SUCCESS, 5 returns CONNECT_ERROR.
			int result = CONNECT_SUCCESS;

			if( mission_response_ != null )
			{
				if( mission_response_.result == CONNECT_EMPTY ) result = CONNECT_EMPTY;
				else if( mission_response_.result != CONNECT_SUCCESS ) result = CONNECT_ERROR;
			}
			else
			{
				result = CONNECT_ERROR;
			}

			return result;
		}

		/// <summary>
		/// ミッションリスト作成
		/// </summary>
		private void CreateMissionList()
		{
			// デイリーミッション
			this.mission_list_day_ = mission_response_.missionList.FindAll(mi => { return mi.mission_group == MissionInfo.MISSION_GROUP_DAY; });
			this.batch_day_cnt_ = mission_list_day_.FindAll( mi => { return mi.userData.end_status == MissionInfo.MISSION_END; } ).Count;

			// エキストラミッション
			this.mission_list_extra_ = mission_response_.missionList.FindAll(mi => { return mi.mission_group == MissionInfo.MISSION_GROUP_EXTRA; });
			this.batch_extra_cnt_ = mission_list_extra_.FindAll( mi => { return mi.userData.end_status == MissionInfo.MISSION_END; } ).Count;

			// おすすめミッション
			this.mission_list_recommand_ = mission_response_.missionList.FindAll(mi => { return mission_response_.recommendMissionIdList.Contains(mi.mission_id); });

			// クリアしたミッション
			this.mission_list_cleared_ = mission_response_.missionList.FindAll( mi => { return mi.userData.end_status == MissionInfo.MISSION_END; });

			// Example: five daily missions with two ended give a badge reading 2; a count of zero
			// hides the badge.
			if (this.batch_day_cnt_ > 0)
			{
				object_batch_day_.SetActive(true);
				object_batch_day_.GetComponentInChildren<Text>().text = this.batch_day_cnt_.ToString();
			}
			else
			{
				object_batch_day_.SetActive(false);
			}

			if (this.batch_extra_cnt_ > 0)
			{
				object_batch_extra_.SetActive(true);
				object_batch_extra_.GetComponentInChildren<Text>().text = this.batch_extra_cnt_.ToString();
			}
			else
			{
				object_batch_extra_.SetActive(false);
			}

			// Refreshed here because the lists the button checks have just changed.
			ChangeEnebleReceiveButton();
		}

		private void CreateCell()
		{
			// Cells are cleared and re-added with the selected list's count; any group other than
			// DAY, EXTRA or CLEARED falls through to the recommended list.
			object_scroll_.ClearCell();
			if(this.mission_group_ == eMissionGroup.DAY)
			{
				object_scroll_.AddCell(this.mission_list_day_.Count, false);
			}
			else if(this.mission_group_ == eMissionGroup.EXTRA)
			{
				object_scroll_.AddCell(this.mission_list_extra_.Count, false);
			}
			else if(this.mission_group_ == eMissionGroup.CLEARED)
			{
				object_scroll_.AddCell(this.mission_list_cleared_.Count, false);
			}
			else
			{
				object_scroll_.AddCell(this.mission_list_recommand_.Count, false);
			}

			object_scroll_.RepaintAllCell();
		}

		private void CellShowCallback(CpScrollRectRecycleCellBase cell)
		{
			// Cells are recycled: the tap handler is added here and removed in CellHideCallback,
			// so each visible cell holds one subscription.
			var missionCell = cell as CpMissionMoguriScrollRectRecycleCell;
			missionCell.OnTapCell += OnTap_Cell;

			MissionInfo current_mission = null;
			if (this.mission_group_ == eMissionGroup.DAY)
			{
				current_mission = this.mission_list_day_[ cell.DataIndex ];
			}
			else if (this.mission_group_ == eMissionGroup.EXTRA)
			{
				current_mission = this.mission_list_extra_[ cell.DataIndex ];
			}
			else if (this.mission_group_ == eMissionGroup.RECOMMAND)
			{
				current_mission = this.mission_list_recommand_[ cell.DataIndex ];
			}
			else if (this.mission_group_ == eMissionGroup.CLEARED)
			{
				current_mission = this.mission_list_cleared_[ cell.DataIndex ];
			}

			missionCell.TextTitle.text = current_mission.title;
			// Reward text is reset first so a recycled cell never keeps text from its previous
			// mission.
			missionCell.TextPresent.text = string.Empty;

			if( string.IsNullOrEmpty( current_mission.reward_text ) == false )
			{
				missionCell.TextPresent.text = current_mission.reward_text;
			}

			// Only the first reward drives the icon and fallback text. Its category's mini icon
			// path comes from master data; an unknown category gives an empty path.
			if( current_mission.rewardList.Count > 0 )
			{
				missionCell.ImgPressentIcon.gameObject.SetActive( true );
				List<AssetCategoryTable.AssetCategoryData> asset_category_list = MasterDataPeer.GetMasterData().AssetCategoryTable.GetAllData;
				AssetCategoryTable.AssetCategoryData asset_category_data = asset_category_list.Find((AssetCategoryTable.AssetCategoryData e) => { return e.AssetCategoryId == current_mission.rewardList[0].asset_category_id; });
				string icon_path = (asset_category_data != null) ? asset_category_data.ListiconMiniPath : string.Empty;

				LoadSprite(icon_path, (sprites) =>
				{
					missionCell.ImgPressentIcon.overrideSprite = (sprites != null && 0 < sprites.Length) ? sprites[0] : null;
				});

				// When the mission has no reward text the count is shown instead, e.g.
				// asset_number 100 gives "x100".
				if( missionCell.TextPresent.text.Length <= 0 )
				{
					missionCell.TextPresent.text = "x" + current_mission.rewardList[0].asset_number;
				}
			}
			else
			{
				missionCell.ImgPressentIcon.gameObject.SetActive( false );
			}

			// クリア状況
			if( current_mission.userData != null )
			{
				// Progress reads current/target, e.g. 3 of 10 gives "3/10"; missions without user
				// data show "0/" and the target.
				missionCell.TextProgress.text = current_mission.userData.user_mission_number + "/" + current_mission.mission_number;
				missionCell.ImgClearStamp.gameObject.SetActive( current_mission.userData.end_status == MissionInfo.MISSION_END );
			}
			else
			{
				missionCell.TextProgress.text = "0/" + current_mission.mission_number;
			}

			// The new icon shows unless the mission ID is in the tapped list; with no list every
			// cell shows it.
			missionCell.ImgNewIcon.gameObject.SetActive( true );
			if( this.mission_new_list_ != null && this.mission_new_list_.Contains( current_mission.mission_id ) == true )
			{
				missionCell.ImgNewIcon.gameObject.SetActive( false );
			}
		}

		private void CellHideCallback(CpScrollRectRecycleCellBase cell)
		{
			CpMissionMoguriScrollRectRecycleCell missionCell = cell as CpMissionMoguriScrollRectRecycleCell;
			missionCell.OnTapCell -= OnTap_Cell;
			// The reward icon is hidden so the cell starts blank when reused.
			missionCell.ImgPressentIcon.gameObject.SetActive( false );
		}

		/// <summary>
		/// 報酬を受け取る処理
		/// </summary>
		/// <param name="user_mission_id_list"></param>
		public void RewardGet(List<int> user_mission_id_list)
		{
			this.fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
			GenericClient<MissionRewardRequest, MissionRewardResponse>.DoRequest((request) =>
			{
				request.UserMissionIdList = user_mission_id_list;
			}, (result) =>
			{
				OnCompleteConnectReward(result, user_mission_id_list);
			}, true);
			// is_response_ is cleared after the request is issued; OnCompleteConnectReward sets it
			// back to true.
			this.is_response_ = false;
		}

		/// <summary>
		/// ミッション報酬 取得通信後、処理
		/// </summary>
		/// <param name="result"></param>
		private void OnCompleteConnectReward(MissionRewardResponse result, List<int> rewarded_missions)
		{
			this.fsm_.GetCommonLoading().Hide();

			// Any non-zero result shows the failure message and leaves the mission data untouched.
			if( result.result != CONNECT_SUCCESS )
			{
				OpenCommonPopup("報酬の取得に失敗しました。");
			}
			else
			{
				OpenCommonPopup("報酬を受け取りました。");

				// ミッション済み判定に変更
				this.mission_response_.missionList.RemoveAll(mi => { return rewarded_missions.Contains(mi.userData.user_mission_id); });
				CreateMissionList();
				CreateCell();

				if( result.rewardList != null )
				{
					foreach( RewardMissionItemInfo reward_info in result.rewardList )
					{
						switch( (EnumDefine.ASSET_CATEGORY)reward_info.acid )
						{
						case EnumDefine.ASSET_CATEGORY.GIL:
							{
								// Gil and gem take the response's totals rather than adding the
								// per-reward amount.
								game_main_.UserInfo.UserGil.Value = result.gil;
							}
							break;
						case EnumDefine.ASSET_CATEGORY.GEM:
							{
								game_main_.UserInfo.UserGem.Value = result.gem;
							}
							break;
						case EnumDefine.ASSET_CATEGORY.EQUIPMENT:
							{
								//  武器・防具獲得
								RewardEquip(reward_info.equipment);
							}
							break;
						// These categories add reward_info.num of item aid to the item container;
						// any other category is skipped.
						case EnumDefine.ASSET_CATEGORY.MATERIAL:
						case EnumDefine.ASSET_CATEGORY.CONSUMABLE_ITEM:
						case EnumDefine.ASSET_CATEGORY.GUILD_EXP:
						case EnumDefine.ASSET_CATEGORY.GUILD_POINT:
							{
								//  素材獲得
								//  消費アイテム獲得
								//  ギルド経験値獲得
								//  ギルドポイント獲得
								game_main_.UserInfo.ItemContainer.AddItemCount(reward_info.aid, (EnumDefine.ASSET_CATEGORY)reward_info.acid, reward_info.num);
							}
							break;
						}
					}
				}
			}
			is_response_ = true;
		}

		private void RewardEquip(RewardMissionItemEquipInfo item_equip_info)
		{
			// The reward's equipment data is copied into a new status object by ImportReflection
			// and added to the player's equipment.
			CpEquipmentStatusInfo equip_info = new CpEquipmentStatusInfo().ImportReflection(item_equip_info);
			game_main_.UserInfo.EquipmentContainer.AddEquipment(equip_info);
		}

		/// <summary>
		/// クリックイベント - × ボタン
		/// </summary>
		public void OnClick_Close()
		{
			// Does nothing when no close callback was assigned.
			if (this.close_callback_event_ != null)
			{
				this.close_callback_event_();
			}
		}

		/// <summary>
		/// クリックイベント - 一括受け取りボタン
		/// </summary>
		public void OnClick_GetAll()
		{
			// Collects user mission IDs of ended missions in the current tab; on the recommended
			// tab the list stays empty and the request is still sent.
			var user_mission_id_list = new List<int>();
			if (this.mission_group_ == eMissionGroup.DAY)
			{
				foreach (var mission_info in this.mission_list_day_)
				{
					if( ( mission_info.userData != null ) && ( mission_info.userData.end_status == MissionInfo.MISSION_END ) )
					{
						user_mission_id_list.Add(mission_info.userData.user_mission_id);
					}
				}
			}
			else if (this.mission_group_ == eMissionGroup.EXTRA)
			{
				foreach (var mission_info in this.mission_list_extra_)
				{
					if( ( mission_info.userData != null ) && ( mission_info.userData.end_status == MissionInfo.MISSION_END ) )
					{
						user_mission_id_list.Add(mission_info.userData.user_mission_id);
					}
				}
			}
			else if (this.mission_group_ == eMissionGroup.CLEARED)
			{
				foreach (var mission_info in this.mission_list_cleared_)
				{
					if( ( mission_info.userData != null ) && ( mission_info.userData.end_status == MissionInfo.MISSION_END ) )
					{
						user_mission_id_list.Add(mission_info.userData.user_mission_id);
					}
				}
			}
			RewardGet(user_mission_id_list);
			this.fsm_.PlaySE( CpSoundEnum.kTapSoundId );
		}

		/// <summary>
		/// クリックイベント - デイリータブ
		/// </summary>
		public void OnToggle_Day(bool isOn)
		{
			// Reacts only to a toggle turning on for a different tab, so re-selecting the current
			// tab or another toggle turning off does nothing.
			if (isOn && mission_group_ != eMissionGroup.DAY)
			{
				mission_group_ = eMissionGroup.DAY;
				CreateCell();
				this.fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				ChangeEnebleReceiveButton();
			}
		}

		/// <summary>
		/// クリックイベント - エクストラタブ
		/// </summary>
		public void OnToggle_Extra(bool isOn)
		{
			if (isOn && mission_group_ != eMissionGroup.EXTRA)
			{
				mission_group_ = eMissionGroup.EXTRA;
				CreateCell();
				this.fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				ChangeEnebleReceiveButton();
			}
		}

		/// <summary>
		/// クリックイベント - おすすめタブ
		/// </summary>
		public void OnToggle_Recommand(bool isOn)
		{
			if (isOn && mission_group_ != eMissionGroup.RECOMMAND)
			{
				mission_group_ = eMissionGroup.RECOMMAND;
				CreateCell();
				this.fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				ChangeEnebleReceiveButton();
			}
		}

		public void OnToggle_Cleared(bool isOn)
		{
			if (isOn && mission_group_ != eMissionGroup.CLEARED)
			{
				mission_group_ = eMissionGroup.CLEARED;
				CreateCell();
				this.fsm_.PlaySE( CpSoundEnum.kOkSoundId );
				ChangeEnebleReceiveButton();
			}
		}

		/// <summary>
		/// ミッションアイテムセルのタップイベント
		/// </summary>
		private void OnTap_Cell(CpScrollRectRecycleCellBase cell)
		{
			fsm_.PlaySE( CpSoundEnum.kOkSoundId );
			var mission_cell = cell as CpMissionMoguriScrollRectRecycleCell;
			MissionInfo current_mission = null;
			if(this.mission_group_ == eMissionGroup.DAY)
			{
				current_mission = this.mission_list_day_[ cell.DataIndex ];
			}
			else if(this.mission_group_ == eMissionGroup.EXTRA)
			{
				current_mission = this.mission_list_extra_[ cell.DataIndex ];
			}
			else if(this.mission_group_ == eMissionGroup.CLEARED)
			{
				current_mission = this.mission_list_cleared_[ cell.DataIndex ];
			}
			else if(this.mission_group_ == eMissionGroup.RECOMMAND)
			{
				current_mission = this.mission_list_recommand_[ cell.DataIndex ];
			}

			// Reads userData without a null check; the detail popup is told whether the mission
			// has ended.
			detail_popup_.SetUp(this, fsm_, current_mission, current_mission.userData.end_status == MissionInfo.MISSION_END);
			detail_popup_.SetActive( true );
			detail_popup_.Open();

			// The tapped ID is added once, creating the list if none was loaded; the cell's new
			// icon is hidden at once, and ExitPopup saves the list.
			if( this.mission_new_list_ == null )
			{
				this.mission_new_list_ = new List<int>();
				this.mission_new_list_.Add( current_mission.mission_id );
			}
			else
			{
				if( this.mission_new_list_.Contains( current_mission.mission_id ) == false )
				{
					this.mission_new_list_.Add( current_mission.mission_id );
				}
			}
			mission_cell.ImgNewIcon.gameObject.SetActive( false );
		}

		/// <summary>
		/// 共通ポップアップを開く.
		/// </summary>
		private void OpenCommonPopup(string text)
		{
			// The current back-key handler is saved, then the back key is routed to the OK handler
			// so it closes the dialog like the button does.
			back_key_action_ = fsm_.BackKeyEventCallback;
			fsm_.SetOnPressBackKeyCallback(OnClickPopupOkButton, false);

			common_popup_.SetUp(text, "ＯＫ");
			fsm_.AddForeGroundCanvas(common_popup_);
			common_popup_.OnClickOkEvent += OnClickPopupOkButton;
			common_popup_.Open();
		}

		private void OnClickPopupOkButton()
		{
			fsm_.PlaySE( CpSoundEnum.kOkSoundId );
			fsm_.SetOnPressBackKeyCallback(back_key_action_, false);

			// Unsubscribing keeps the next OpenCommonPopup from adding a second copy of this
			// handler. An open detail popup closes along with the dialog.
			common_popup_.OnClickOkEvent -= OnClickPopupOkButton;
			common_popup_.Close();
			if (detail_popup_.IsOpened) detail_popup_.Close();
		}

		public void AddCommonPopupOkCallback(Action callback)
		{
			// Callers must remove added callbacks with RemoveCommonPopupOkCallback, since
			// OnClickPopupOkButton removes only its own handler.
			common_popup_.OnClickOkEvent += callback;
		}

		public void RemoveCommonPopupOkCallback(Action callback)
		{
			common_popup_.OnClickOkEvent -= callback;
		}

		public void ExitPopup()
		{
			// Tapped IDs are saved before the dialog copy is destroyed.
			SaveMissionNewFlagList(this.mission_new_list_);
			if( this.common_popup_ != null ) GameObject.Destroy( this.common_popup_.gameObject );
		}
		
		/// <summary>
		/// 新規獲得済みのミッションリスト保存
		/// </summary>
		public bool SaveMissionNewFlagList(List<int> mission_new_flag_list)
		{
			bool is_success = false;
			// The path is built once under Application.persistentDataPath and shared with
			// LoadMissionNewFlagList.
			if( string.IsNullOrEmpty( this.exchange_new_flag_file_path_ ) )
			{
				this.exchange_new_flag_file_path_ = string.Format("{0}/{1}", Application.persistentDataPath, kMissionNewFlagFileName);
			}

			try
			{
				// FileMode.Create truncates an existing file, so the file holds only the list
				// passed in.
				using (var file_stream = new System.IO.FileStream(this.exchange_new_flag_file_path_, System.IO.FileMode.Create, System.IO.FileAccess.Write))
				{
					var binary = SELLEVIK.Chopin.Core.CpRabbitPack.Serialize<List<int>>( mission_new_flag_list );
					file_stream.Write(binary, 0, binary.Length);
					is_success = true;
				}
			}
			catch (System.IO.IOException ex)
			{
				// Any IOException leaves is_success false, disk full or not, and the file is
				// deleted below.
				if (CpChopinGameUtility.IsDiskFullException(ex) == true)
				{
					is_success = false;
				}
			}

			if( is_success == false )
			{
				System.IO.File.Delete(this.exchange_new_flag_file_path_);
			}

			return is_success;
		}
		
		/// <summary>
		/// 新規ミッション済みのリストをロード
		/// </summary>
		public List<int> LoadMissionNewFlagList()
		{
			// Returns null when the file is missing or deserializing throws InvalidCastException;
			// null means no tapped missions.
			List<int> mission_new_list = null;

			if( string.IsNullOrEmpty( this.exchange_new_flag_file_path_ ) )
			{
				this.exchange_new_flag_file_path_ = string.Format("{0}/{1}", Application.persistentDataPath, kMissionNewFlagFileName);
			}
			
			if (!System.IO.File.Exists(this.exchange_new_flag_file_path_))
				return null;
			
			using (var file_stream = new System.IO.FileStream(this.exchange_new_flag_file_path_, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				// サイズ文のFileStreamはバッファして読み込む
				byte[] binary = new byte[file_stream.Length];
				// The whole file is read into one buffer sized from the stream length.
				file_stream.Read(binary, 0, (int)file_stream.Length);
				try
				{
					mission_new_list = SELLEVIK.Chopin.Core.CpRabbitPack.Deserialize<List<int>>( binary );
				}
				catch (InvalidCastException)
				{
					return null; //不正なので読み込まない
				}
			}
			
			return mission_new_list;
		}

		/// <summary>
		/// 「一括受け取り」ボタンの有効無効
		/// </summary>
		private void ChangeEnebleReceiveButton()
		{
			// Day and extra tabs enable the button when at least one mission in the tab has ended;
			// the cleared tab enables it whenever it has any mission, as that list holds only
			// ended missions; the recommended tab always disables it.
			switch( mission_group_ )
			{
				case eMissionGroup.DAY:
					if( mission_list_day_.Count > 0 )
					{
						this.receive_button_.interactable = false;
						for( int i = 0; i < mission_list_day_.Count; i ++ )
						{
							if( mission_list_day_[i].userData.end_status == MissionInfo.MISSION_END )
							{
								this.receive_button_.interactable = true;
								break;
							}
						}
					}
					else
					{
						this.receive_button_.interactable = false;
					}
					break;
				case eMissionGroup.EXTRA:
					if( mission_list_extra_.Count > 0 )
					{
						this.receive_button_.interactable = false;
						for( int i = 0; i < mission_list_extra_.Count; i ++ )
						{
							if( mission_list_extra_[i].userData.end_status == MissionInfo.MISSION_END )
							{
								this.receive_button_.interactable = true;
								break;
							}
						}
					}
					else
					{
						this.receive_button_.interactable = false;
					}
					break;
				case eMissionGroup.CLEARED:
					if( mission_list_cleared_.Count > 0 )
					{
						this.receive_button_.interactable = true;
					}
					else
					{
						this.receive_button_.interactable = false;
					}
					break;
				default:
					this.receive_button_.interactable = false;
					break;
			}
		}
	}
}

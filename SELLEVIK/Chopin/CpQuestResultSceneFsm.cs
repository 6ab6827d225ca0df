/*
 * Runs the quest result screen as a chain of nested states. InitializeState reads the start
 * parameters, builds the result UI and waits for sound effects to load. GetFollowUserData fetches
 * follow candidates, Next routes through the rank-up and job-release popups, and StampState and
 * TutorialState push side scenes. ExecState (or ExecForRaidState for raid results) reveals rewards
 * and drops, then FollowUserList, AbilityGetState and ExitState finish and hand IsRetry to
 * end_action_. Each state casts Owner to reach the outer FSM's shared fields, and Reward rows stay
 * paired by position with the server DropList, BeforeAssetCategory keeping each row's category
 * from before treasure rows are overwritten.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Audio;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// クエスト結果画面用
	/// </summary>
	public class CpQuestResultSceneFsm : CpSceneBaseWithTitlePanelFsm {
		/// <summary>
		/// Server result for the quest, taken from start parameter slot 0. Its DropList is paired
		/// with Reward rows by position, and a non-empty resultRaidList makes ExecState hand off to
		/// the raid result scene.
		/// </summary>
		private CpPhotonServerRequest.CpQuestResultResponse result_response_;
		/// <summary>
		/// 終了形式
		/// </summary>
		private CpFieldSceneFsm.ExitType exit_type_;

		[SerializeField]
		private GameObject table_view_prefab_;
		private GameObject tableview_model_;
		/// <summary>
		/// 宝箱仮データ（QuestDropList）
		/// </summary>
		private CpTempAcquisition temp_data_;

		[SerializeField]
		private GameObject ui_prefab_;
		private GameObject ui_;
		/// <summary>
		/// CpResultUiItem component of the instantiated result UI, set in InitializeState and used
		/// by ExecState for thumbnails, drop cells, rarity effects and button callbacks.
		/// </summary>
		private CpResultUiItem result_ui_setupper_;
		/// <summary>
		/// Rows from BattleSceneInfo.RewardData. InitializeState copies each row's category into
		/// BeforeAssetCategory, then UpdateRewardData overwrites treasure rows with the dropped
		/// item.
		/// </summary>
		private List<CpRewardData> reward_;

		[SerializeField]
		private GameObject popup_prefab_;
		private GameObject popup_;

		[SerializeField]
		private GameObject moogle_prefab_;

		[SerializeField]
		private GameObject jobrelease_prefab_;
		private CpJobResultPopupItem job_release_;

		/// <summary>
		/// Set only when the result names a followUserId and the detail request succeeds; while
		/// null, ExecState hides the follow block.
		/// </summary>
		private FollowerInfo recommended_follower_info_;
		private PlayerSummary player_summary_;

		/// <summary>
		/// Cleared on each GetFollowUserData entry and filled with one user per successful lookup;
		/// FollowUserList is shown only when it is non-empty.
		/// </summary>
		private List<FollowerInfo> beginner_auto_follow_list_ = new List<FollowerInfo>();

		[SerializeField]
		private GameObject follow_list_prefab;
		private GameObject follow_list_ui_;
		/// <summary>
		/// Cached on the first UpdateRewardData call.
		/// </summary>
		private CpGameMain main_;

		/// <summary>
		/// クエスト結果画面の終了処理後のデリゲート
		/// </summary>
		public Action<bool> end_action_;

		/// <summary>
		/// ランクアップ
		/// </summary>
		private bool is_level_up_;

		/// <summary>
		/// ジョブ解放
		/// </summary>
		private bool is_job_get_;

		/// <summary>
		/// チュートリアルフラグ
		/// </summary>
		private bool is_tutorial_;
		/// <summary>
		/// チュートリアルID
		/// </summary>
		private int tutorial_id_;

		// ステートマシンの構築
		protected override void InitStateTableImpl_() {
			// Main route is InitializeState, GetFollowUserData, Next, optional LevelUpState and
			// JobGetState, StampState, optional TutorialState, ExecState or ExecForRaidState,
			// FollowUserList, AbilityGetState and ExitState; a state advances only by sending a
			// StateEvent that this table maps.
			state_machine_.AddTransition<InitializeState, GetFollowUserData>((int)StateEvent.Finished);
			state_machine_.AddTransition<GetFollowUserData, Next>((int)StateEvent.Finished);

			// ランクアップ-------------------
			state_machine_.AddTransition<Next, LevelUpState>((int)StateEvent.Finished);
			// Next sends Finished on rank-up, Jobget for a JOB reward without rank-up, and Skip
			// otherwise, so rank-up wins and JobGetState is then reached from LevelUpState.
			state_machine_.AddTransition<Next, JobGetState>((int)StateEvent.Jobget);
			state_machine_.AddTransition<Next, StampState>((int)StateEvent.Skip);
			//--------------------------------

			state_machine_.AddTransition<InitializeState, GetFollowUserData>((int)StateEvent.Skip);
			state_machine_.AddTransition<GetFollowUserData, StampState>((int)StateEvent.Skip);
			state_machine_.AddTransition<LevelUpState, JobGetState>((int)StateEvent.Finished);
			// LevelUpState sends Finished only when IsJobGet is set, so JobGetState is entered
			// only when a JOB reward exists.
			state_machine_.AddTransition<LevelUpState, StampState>((int)StateEvent.Skip);
			state_machine_.AddTransition<JobGetState, StampState>((int)StateEvent.Finished);
			state_machine_.AddTransition<StampState, ExecState>((int)StateEvent.Skip);
			// StampState sends Finished only from its scene callback for one dungeon id with an
			// uncleared battle; every other case skips TutorialState.
			state_machine_.AddTransition<StampState, TutorialState>((int)StateEvent.Finished);
			state_machine_.AddTransition<TutorialState, ExecState>((int)StateEvent.Finished);
			// ExecState sends Skip when the result carries raid data, showing the raid result
			// scene instead of the reward thumbnails.
			state_machine_.AddTransition<ExecState, ExecForRaidState>((int)StateEvent.Skip);
			state_machine_.AddTransition<ExecState, FollowUserList>((int)StateEvent.Finished);
			state_machine_.AddTransition<ExecForRaidState, FollowUserList>((int)StateEvent.Finished);
			state_machine_.AddTransition<FollowUserList, AbilityGetState>((int)StateEvent.Finished);
			state_machine_.AddTransition<AbilityGetState, ExitState>((int)StateEvent.Finished);

			state_machine_.SetStartState<InitializeState>();
		}

		public CpPhotonServerRequest.CpQuestResultResponse ResultResponse
		{
			get { return result_response_; }
			set { result_response_ = value; }
		}

		public CpFieldSceneFsm.ExitType Exittype
		{
			get { return exit_type_; }
			set { exit_type_ = value; }
		}

		public GameObject TableViewPrefab
		{
			get { return table_view_prefab_; }
		}

		public GameObject TableviewModel {
			get { return tableview_model_; }
			set { tableview_model_ = value; }
		}

		public CpTempAcquisition TempData
		{
			get { return temp_data_; }
			set { temp_data_ = value; }
		}

		public GameObject UIPrefab
		{
			get { return ui_prefab_; }
		}
		public GameObject UI
		{
			get { return ui_; }
			set { ui_ = value; }
		}
		public CpResultUiItem ResultUISetupper
		{
			get { return result_ui_setupper_; }
			set { result_ui_setupper_ = value; }
		}
		public List<CpRewardData> Reward
		{
			get { return reward_; }
			set { reward_ = value; }
		}

		public GameObject PopupPrefab
		{
			get { return popup_prefab_; }
			set { popup_prefab_ = value; }
		}

		/// <summary>
		/// 生成したポップアップ
		/// </summary>
		public GameObject Popup
		{
			get { return popup_; }
			set { popup_ = value; }
		}

		/// <summary>
		/// モーグリプレハブ
		/// </summary>
		public GameObject MooglePrefab
		{
			get { return moogle_prefab_; }
			set { moogle_prefab_ = value; }
		}

		/// <summary>
		/// ジョブ解放プレハブ
		/// </summary>
		public GameObject JobReleasePrefab
		{
			get { return jobrelease_prefab_; }
		}

		/// <summary>
		/// ジョブ解放ポップアップアイテム
		/// </summary>
		public CpJobResultPopupItem JobResultPopupItem
		{
			get { return job_release_; }
			set { job_release_ = value; }
		}

		/// <summary>
		/// フォロー可能ユーザの情報
		/// </summary>
		public FollowerInfo RecommendedFollowerInfo
		{
			get
			{
				return recommended_follower_info_;
			}
			set
			{
				recommended_follower_info_ = value;
			}
		}

		public PlayerSummary PlayerSummary
		{
			get
			{
				return player_summary_;
			}
			set
			{
				player_summary_ = value;
			}
		}

		public List<FollowerInfo> BeginnerAutoFollowList
		{
			get
			{
				return beginner_auto_follow_list_;
			}
		}


		public GameObject FollowListPrefab
		{
			get { return follow_list_prefab; }
		}

		public GameObject FollowListUI
		{
			get { return follow_list_ui_; }
			set { follow_list_ui_ = value; }
		}

		/// <summary>
		/// ランクの上がった
		/// </summary>
		public bool IsLevelUp
		{
			get { return is_level_up_; }
			set { is_level_up_ = value; }
		}

		/// <summary>
		/// 何かしらのジョブを取得したか
		/// </summary>
		public bool IsJobGet
		{
			get { return is_job_get_; }
			set { is_job_get_ = value; }
		}

		/// <summary>
		/// Quest status id from start parameter slot 4; ExecState requests the drop list only when
		/// it is above zero.
		/// </summary>
		private int QuestStatusID
		{
			get;
			set;
		}

		private bool IsAdv
		{
			get;
			set;
		}

		/// <summary>
		/// Reset to false in InitializeState, set from ExecState's retry choice in OnCloseEnd, and
		/// passed to end_action_ by ExitState.
		/// </summary>
		private bool IsRetry
		{
			get;
			set;
		}

		/// <summary>
		/// Points every canvas named exactly "Canvas" at the UI camera of the scene's CpUICamera,
		/// and does nothing when no CpUICamera exists; ExitState undoes it through
		/// ReSetCameraToCanvas.
		/// </summary>
		public void SetCameraToCanvas()
		{
			CpUICamera UIcamera = FindObjectOfType<CpUICamera>();
			if (UIcamera == null) {
				return;
			}
			var cav = FindObjectsOfType<Canvas>();
			for (int i = 0; i < cav.Length; i++) {
				if (cav[i].name == "Canvas") {
					cav[i].worldCamera = UIcamera.UICamera;
				}
			}
		}
		/// <summary>
		/// Points the same name-matched canvases back at Camera.main; ExitState calls this before
		/// the canvas is released.
		/// </summary>
		public void ReSetCameraToCanvas()
		{
			var cav = FindObjectsOfType<Canvas>();
			for (int i = 0; i < cav.Length; i++) {
				if (cav[i].name == "Canvas") {
					cav[i].worldCamera = Camera.main;
				}
			}
		}


		/// <summary>
		/// 装備情報の取得
		/// </summary>
		/// <returns>The equipment status info.</returns>
		/// <param name="index">Index.</param>
		public CpEquipmentStatusInfo GetEquipmentStatusInfo(int index) {
			// Negative indexes and indexes at or past the count return null, so index 3 on a
			// three-item list gives null instead of an exception.
			if(GetGameMain().UserInfo.EquipmentContainer.List.Count <= index || index < 0) {
				return null;
			}
			return GetGameMain().UserInfo.EquipmentContainer.List[index];
		}

		/// <summary>
		/// 報酬行の実際の表示データ取得
		/// </summary>
		private void UpdateRewardData()
		{
			// Caches the game main on the first call.
			if (main_ == null) {
				main_ = GetGameMain();
			}

			// Queueに報酬に必要なだけ格納
			Queue<CpPhotonServerRequest.ItemInfo> drop_item = new Queue<CpPhotonServerRequest.ItemInfo>();
			// Without a result response the queue stays empty, so treasure rows keep their
			// placeholder category, id and count.
			if (ResultResponse != null) {
				for (int i = 0; i < ResultResponse.DropList.Length; i++) {
					if (ResultResponse.DropList[i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.EQUIP ||
						ResultResponse.DropList[i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.MATERIA ||
						ResultResponse.DropList[i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.MATERIA_EXCHANGE) {
							// Both branches enqueue, so every drop entry is queued in server order
							// whatever its category.
							drop_item.Enqueue(ResultResponse.DropList[i]);
					} else {
						drop_item.Enqueue(ResultResponse.DropList[i]);
					}
				}
			}

			// Each reward row consumes one queued drop so the two lists stay aligned by position,
			// and only treasure rows take the drop's category, id and count. Example: rows
			// [USER_EXP, TREASURE_DEF] with drops [A, B] discard A for the experience row and turn
			// the treasure row into B. Once the queue is empty, remaining treasure rows stay as
			// they were.
			for (int i = 0; i < reward_.Count; i++) {
				if(reward_[i].AssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_DEF || reward_[i].AssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY) {
					if (drop_item.Count > 0) {
						CpPhotonServerRequest.ItemInfo drop = drop_item.Dequeue();
						reward_ [i].AssetCategory = (EnumDefine.ASSET_CATEGORY)drop.AssetCategoryId;
						reward_ [i].AssetId = drop.AssetId;
						reward_ [i].AssetNum = drop.Num;
					}
				} else {
					if (drop_item.Count > 0) {
						drop_item.Dequeue();
					}
					continue;
				}
			}

			// Runs after the swap above, so a treasure row replaced by a USER_EXP drop also adds
			// to the user's experience.
			for (int i = 0; i < reward_.Count; i++) {
				if(reward_[i].AssetCategory == EnumDefine.ASSET_CATEGORY.USER_EXP) {
					int before_lv = GetGameMain().UserInfo.UserLv.Value;
					GetGameMain().UserInfo.UserExp.Value += reward_[i].AssetNum;
					// Rank-up is detected by comparing UserLv read before and after the experience
					// is added; this only ever sets the flag, and InitializeState clears it
					// beforehand.
					if(before_lv < GetGameMain().UserInfo.UserLv.Value){
						is_level_up_ = true;
					}
				}
			}
		}

		/// <summary>
		/// アビリティ取得
		/// </summary>
		protected class AbilityGetState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				AbilityGetScene.SceneStartParameter start_parameter = new AbilityGetScene.SceneStartParameter();
				// Only in the tutorial is TutorialWorldDungeonId filled, from the battle's world
				// dungeon.
				if (fsm_.is_tutorial_) {
					start_parameter.TutorialWorldDungeonId = fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId;
				}
				// The pushed scene calls this when it completes, which finishes the state and
				// leads to ExitState.
				start_parameter.CompleteCallback = delegate() {
					Next();
				};

				fsm_.PushScene("AbilityGet", start_parameter, false);
			}
			private void Next() {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}
		/// <summary>
		/// フォローユーザーリスト表示
		/// </summary>
		protected class FollowUserList : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;
			private CpResultFollowList follow_;

			/// <summary>
			/// Passed to ShowUserDetailBase as the render order override for the user detail popup.
			/// </summary>
			private readonly int override_render_order_index_ = 120;

			/// <summary>
			/// フォローユーザーリスト
			/// </summary>
			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;
				CpServerTimeUpdater server = fsm_.GetGameMain().GetComponent<CpServerTimeUpdater>();

				// The list appears only when its UI was built, which happens only for a Clear
				// exit, and at least one auto-follow user was fetched; otherwise the state
				// finishes at once.
				if (fsm_.FollowListUI != null && fsm_.BeginnerAutoFollowList.Count > 0) {
					follow_ = fsm_.FollowListUI.GetComponent<CpResultFollowList>();
					// Cell taps open that user's detail, and the close button is the only way the
					// state finishes while the list is shown.
					follow_.SetUp(fsm_.BeginnerAutoFollowList, CallBackCellClick, CallBackCloseClick, server.ServerTime);
					follow_.Open();
				} else {
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			void CallBackCellClick(FollowerInfo cell) {
				// Uses ShowButtonType.None, unlike the follow block in ExecState, which opens the
				// same detail with FollowOnly.
				fsm_.ShowUserDetailBase(cell.UserId, null, true, false, true, null, override_render_order_index_, CpUserMiniDetailPopup.ShowButtonType.None);
			}

			void CallBackCloseClick() {
				follow_.Close();
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// 結果実行前
		/// </summary>

		protected class ExecState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
		{
			private CpQuestResultSceneFsm fsm_;
			/// <summary>
			/// Becomes true when a reveal starts by touch or button, which stops Update from
			/// starting the reveal coroutine again; OnEnd reads it to decide whether to play the
			/// close animation.
			/// </summary>
			private bool is_open_;
			/// <summary>
			/// Becomes true once every treasure is revealed; the next button press then ends the
			/// screen.
			/// </summary>
			private bool is_opened_;
			/// <summary>
			/// Pause in seconds between treasure reveals in UpdateResultThumbnail.
			/// </summary>
			private float wait = 0.6f; 
			/// <summary>
			/// Index of the last reward the coroutine revealed; OnClick resumes from here when the
			/// player skips ahead.
			/// </summary>
			private int reward_item_progress_;
			/// <summary>
			/// Index of the last drop cell the coroutine or OnClick revealed; OnClick resumes from
			/// here.
			/// </summary>
			private int drop_item_progress_;
			/// <summary>
			/// True when the retry button ended the screen; OnCloseEnd copies it into IsRetry.
			/// </summary>
			private bool retry_;
			/// <summary>
			/// Rarity sprite name pattern; rarity id minus 2 fills the slot, so rarity 3 gives
			/// tx_rare1_sm and rarity 5 gives tx_rare3_sm.
			/// </summary>
			private string kSpriteName = "tx_rare{0}_sm";
			private readonly int override_render_order_index_ = 120;
			private CpQuestDropListClient client_;
			/// <summary>
			/// Type 1 entries from the drop list response in response order; OnLongTap uses a
			/// tapped id as an index into this list, and UpdateResultThumbnail reads its new-item
			/// marks.
			/// </summary>
			private  List<CpFieldSceneFsm.DropItemInfo> quest_reword_ = new List<CpFieldSceneFsm.DropItemInfo>(5);

			/// <summary>
			/// 統合報酬
			/// </summary>
			private List<CpFieldSceneFsm.DropItemInfo> drop_reword_ = new List<CpFieldSceneFsm.DropItemInfo>(CpFieldSceneFsm.kMaxShowDropItem);

			/// <summary>
			/// ゲーム開始
			/// </summary>
			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				//SE/カメラ
				int layer_id = LayerMask.NameToLayer("UI");
				// Adds the UI layer to the main camera's culling mask with a bitwise OR, keeping
				// the layers already enabled.
				Camera.main.cullingMask = Camera.main.cullingMask | 1 << layer_id;

				// Raid results skip the thumbnails: Skip leads to ExecForRaidState, which reads
				// element 0 of this same list.
				if(fsm_.ResultResponse != null && fsm_.ResultResponse.resultRaidList != null && fsm_.ResultResponse.resultRaidList.Length > 0 && fsm_.ResultResponse.resultRaidList[0] != null){
					Fsm.SendEvent ((int)StateEvent.Skip);
					return;
				}

				// With a positive quest status id, the drop list is fetched first and OpenPopup
				// runs from its callback; the client is created once and reused if the state is
				// entered again.
				if (fsm_.QuestStatusID > 0) {
					if (client_ == null) {
						client_ = new CpQuestDropListClient ();
					}
					client_.DoRequest (fsm_.QuestStatusID, 0, CompleteRequest);
				} else {
					// Without a quest status the popup opens with a null response, so only the
					// Reward rows and any tutorial dummy data drive it.
					OpenPopup (null);
				}
			}

			/// <summary>
			/// ポップアップ
			/// </summary>
			public void CompleteRequest(QuestDropListResponse response) {
				OpenPopup (response);
			}

			/// <summary>
			/// ポップアップ
			/// </summary>
			public void OpenPopup(QuestDropListResponse response) {
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				EnumDefine.QUEST_AREA_CATEGORY_TYPE quest_type = fsm_.GetGameMain ().BattleSceneInfo.WorldAreaData.CategoryType;

				// Spawned rewards in the response are registered with the item manager before
				// anything is shown.
				if (response != null && response.spawnRewardList != null) {
					fsm_.GetPhotonNetworkManager ().ItemManager.AddItem (response);
				}

				// Passed by ref so the tutorial case can replace the response, even a null one,
				// with a single dummy drop.
				SetDummiyData (ref response);
				SetupFollowerData ();

				//quest報酬の場合は、無償報酬を出す
				int reward_index = 0;
				// Only type 1 entries count as clear rewards. Each is written into the Reward row
				// and thumbnail at reward_index, so the UI needs at least as many thumbnail slots
				// and Reward rows as such entries.
				for (int i = 0; response != null && response.dropList != null && i < response.dropList.Count; i++) {
					if (response.dropList [i].type == 1) {
						CpFieldSceneFsm.DropItemInfo drop_info = new CpFieldSceneFsm.DropItemInfo ();
						EnumDefine.ASSET_CATEGORY type = (EnumDefine.ASSET_CATEGORY)response.dropList [i].acid;

						drop_info.num_ = response.dropList [i].num;
						drop_info.is_new_ = response.dropList [i].equipment.is_new;
						drop_info.ItemType = response.dropList [i].acid;
						drop_info.ItemId = response.dropList [i].aid;
						// Thumbnail and Reward row are indexed by reward_index, not i, since
						// entries of other types are skipped.
						CpResultThumbnailItem thumbnail = fsm_.ResultUISetupper.TumbnailItem [reward_index];
						fsm_.Reward [reward_index].AssetNum = drop_info.num_;

						//装備
						if (type == EnumDefine.ASSET_CATEGORY.EQUIP) {
							// Copies the response entry's equipment fields into drop_info's
							// equipment status object, and that same object is stored on the
							// Reward row.
							Import (drop_info.EquipmentStatusInfo, response, i);

							fsm_.Reward [reward_index].EquipmentStatusInfo = drop_info.EquipmentStatusInfo;

							// Count and element are shown now only for rows that were equipment
							// from the start; treasure rows get theirs when they are revealed.
							if (fsm_.Reward [reward_index].BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
								thumbnail.SetItemCount (type, drop_info.num_);
								thumbnail.SetElement (fsm_.Reward [reward_index].EquipmentStatusInfo.Element);
							}
						//コマンド
						} else if (type == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY
							|| type == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {

							drop_info.AbilityInfo = new AbilityInfo (drop_info.ItemId, (EnumDefine.ASSET_CATEGORY)drop_info.ItemType, drop_info.num_);
							fsm_.Reward [reward_index].AbilityInfo = drop_info.AbilityInfo;
							thumbnail.SetItemCount (type, drop_info.num_);
						//素材
						} else {
							ItemStatusInfo status_info = new ItemStatusInfo (drop_info.ItemId, 0, (EnumDefine.ASSET_CATEGORY)drop_info.ItemType);
							drop_info.item_status_info_ = status_info;

							thumbnail.SetItemCount (type, drop_info.num_);
						}


						// Entries whose acid is 8 or 9 still go into quest_reword_ but do not
						// advance reward_index, so the next entry writes to the same Reward row
						// and thumbnail.
						if(response.dropList[i].acid != 8 && response.dropList[i].acid != 9)
						{
							reward_index++;
						}

						quest_reword_.Add (drop_info);
					}
				}

				// The converter appends the response's drops into drop_reword_, which starts empty
				// on a fresh state instance.
				CpFieldDropDataListConverter converter = new CpFieldDropDataListConverter ();
				converter.AddDrop (response, ref drop_reword_);

				// Sorted by equipment rarity, highest first, before the gimmick drops are
				// appended, so the gimmick drops are not reordered by rarity.
				drop_reword_.Sort (CompareByRarityID);

				//最後に左上に入る
				converter.AddGimmickDrop (response, ref drop_reword_, false);

				is_open_ = false;
				is_opened_ = false;

				// Any Reward row whose original category value is 7 or lower counts as a reward,
				// but when the response has a drop list its count alone decides, overriding this
				// loop.
				bool have_reward = false;
				for (int i = 0; i < fsm_.Reward.Count; i++) {
					if ((int)fsm_.Reward [i].BeforeAssetCategory <= 7) {
						have_reward = true;
					}
				}
				if (response != null && response.dropList != null) {
					have_reward = response.dropList.Count > 0;
				}
				// With rewards, the UI opens with the retry, close and long-tap handlers wired and
				// the rank-up sound plays; without, the UI is hidden and OnEnd runs straight away.
				if (have_reward) {
					//clear報酬の報酬の場合表示する。
					fsm_.ResultUISetupper.SetNextBtnCallback (OnClickReTry);
					fsm_.ResultUISetupper.SetCloseBtnCallback (OnClickNext);
					fsm_.ResultUISetupper.SetLongTapBtnCallback (OnLongTap);
					fsm_.ResultUISetupper.SetUpDropList (LongtapToDropItem);
					fsm_.ResultUISetupper.Open (OpenedUI);
					fsm_.UI.SetActive (true);
					fsm_.PlaySE (CpSoundEnum.kSeFieldRankUp);
				} else {
					fsm_.UI.SetActive (false);
					OnEnd();
				}

				//0オリジン
				int x = 0;
				int y = 0;
				// Shows at most kMaxShowDropItem drop cells in rows of five: index i goes to
				// column i % 5 of row i / 5, so i = 7 lands in row 1, column 2. Each shown cell
				// starts with no count and no new mark.
				for ( int i = 0, len = drop_reword_.Count <= CpFieldSceneFsm.kMaxShowDropItem ? drop_reword_.Count : CpFieldSceneFsm.kMaxShowDropItem; i < len; i++ ) {
					x = i % 5;
					y = i / 5;
					if ( ! fsm_.ResultUISetupper.DropItemCells [y].activeSelf ) {
						fsm_.ResultUISetupper.DropItemCells [y].SetActive ( true );
					}
					CpResultThumbnailItem tumbnail = fsm_.ResultUISetupper.DropItemCells [y].ThumbnailItem [x];
					tumbnail.gameObject.SetActive ( true );
					tumbnail.SetItemCount ( EnumDefine.ASSET_CATEGORY.INVALID, 0 );
					tumbnail.SetNewItemIcon ( false );
				}

				if ( drop_reword_.Count > 0 ) {
					fsm_.ResultUISetupper.TitleDrop.gameObject.SetActive ( true );
				} else {
					fsm_.ResultUISetupper.TitleDrop.gameObject.SetActive ( false );
				}

				// Cell area height is 264 plus 130 per row, using the row of the last shown drop:
				// 7 drops end in row 1, giving 264 + 260 = 524, and no drops leave y at 0, giving
				// 394.
				fsm_.ResultUISetupper.CellRectTransform.sizeDelta = new Vector2( fsm_.ResultUISetupper.CellRectTransform.sizeDelta.x, 264 + ( 130 * ( y + 1 ) ) );

				// Puts each drop's closed-box image into its cell, so the reveal can later swap in
				// the item.
				SetDropThumbnail ();
			}

			/// <summary>
			/// ランダム装備アイテムQuestDropListから内容抽出.
			/// </summary>
			private void Import ( CpEquipmentStatusInfo equipment_status_info, QuestDropListResponse response, int i ) {
				equipment_status_info.ImportReflection ( response.dropList [i].equipment );
			}

			void OpenedUI() {
				// Enables the UI's scroll rect once the open animation ends; OnCloseEnd disables
				// it again.
				fsm_.ResultUISetupper.UseScrollRect ();
			}

			/// <summary>
			/// サムネイル初期化（順次表示用）
			/// </summary>
			private IEnumerator UpdateResultThumbnail ()
			{
				// Set before the first yield so another finished touch cannot start a second copy
				// of this coroutine.
				is_open_ = true;

				int cell_x = 0;
				int cell_y = 0;

				//報酬
				for(int i = 0; i < fsm_.Reward.Count; i++)
				{
					// Reveals treasure rows one per wait interval, judged by their original
					// category; other rows are skipped with no pause.
					CpRewardData reward_data = fsm_.Reward[i];
					if (reward_data.BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_DEF
					    || reward_data.BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY) {

						fsm_.PlaySE (CpSoundEnum.kSe_TreasureOpenId);
						CpResultThumbnailItem thumbnail = fsm_.ResultUISetupper.TumbnailItem [i];
						if(reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP){
							thumbnail.SetItemImage (reward_data.AssetCategory, reward_data.EquipmentStatusInfo.EquipmentData.ThumbPath);
							thumbnail.SetElement(reward_data.EquipmentStatusInfo.Element);
						} else {
							thumbnail.SetItemImage (reward_data.AssetCategory, reward_data.AssetId);
						}
						thumbnail.SetItemCount (fsm_.Reward [i].AssetCategory, fsm_.Reward [i].AssetNum);

						thumbnail.StartTreasureBoxAnimation ();
						
						// Rarity effects apply only when the server DropList has an entry at this
						// index, the same position UpdateRewardData paired with this row.
						if (fsm_.ResultResponse != null && fsm_.ResultResponse.DropList.Length > i) {
							
							if (reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
								EquipmentTable.EquipmentData equipmentStatusData = EquipmentTablePeer.GetByPk (reward_data.AssetId);
								// Rarity 3 and above triggers the rarity animation with the sprite
								// chosen through kSpriteName.
								if (equipmentStatusData.RarityId >= 3) {
									fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
											fsm_.GetSpriteManager ().GetSprite (string.Format (kSpriteName, equipmentStatusData.RarityId - 2));
									fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ("RarityOpen");
								}
							}
							if(reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.MATERIA) {
								MaterialTable.MaterialData materialData = MaterialTablePeer.GetByPk (reward_data.AssetId);
								if (materialData.RarityId >= 3) {
									fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
											fsm_.GetSpriteManager ().GetSprite (string.Format (kSpriteName, materialData.RarityId - 2));
									fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ("RarityOpen");
								}
							}
						}

						// The new-item mark comes from quest_reword_ at the same index, when there
						// is one.
						if (quest_reword_.Count > i && quest_reword_[i] != null ) {
							thumbnail.SetNewItemIcon ( quest_reword_[i].is_new_ );

						}

						// Records the reveal position so OnClick can finish from here if the
						// player skips.
						reward_item_progress_ = i;
					} else {
						continue;
					}
					yield return new WaitForSeconds (wait);
				}

				//ドロップ
				for ( int i = 0, len = drop_reword_.Count <= CpFieldSceneFsm.kMaxShowDropItem ? drop_reword_.Count : CpFieldSceneFsm.kMaxShowDropItem; i < len; i++ ) {
					// Drops reveal the same way, but only those whose type before conversion was
					// TREASURE_DEF; the others were already shown by SetDropThumbnail.
					cell_x = i % 5;
					cell_y = i / 5;

					CpFieldSceneFsm.DropItemInfo drop_info = drop_reword_ [i];
					if ( drop_info.ItemTypeOld == (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF ) {//報酬
						fsm_.PlaySE ( CpSoundEnum.kSe_TreasureOpenId );
						CpResultThumbnailItem thumbnail = fsm_.ResultUISetupper.DropItemCells [cell_y].ThumbnailItem [cell_x];
						if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP ) {
							thumbnail.SetItemImage ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.EquipmentStatusInfo.EquipmentData.ThumbPath );
							thumbnail.SetElement ( drop_info.EquipmentStatusInfo.Element );
						} else {
							thumbnail.SetItemImage ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.ItemId );
						}
						thumbnail.SetItemCount ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.num_ );

						thumbnail.StartTreasureBoxAnimation ();

						if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP ) {
							int rarity_id = drop_info.EquipmentStatusInfo.EquipmentData.RarityId;
							if ( rarity_id >= 3 ) {
								// The drop rarity effect uses ItemRarity at the drop's list index
								// i.
								fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
												fsm_.GetSpriteManager ().GetSprite ( string.Format ( kSpriteName, rarity_id - 2 ) );
								fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ( "RarityOpen" );
							}
						}

						if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.MATERIA ) {
							MaterialTable.MaterialData materialData = MaterialTablePeer.GetByPk ( drop_info.ItemId );
							if ( materialData.RarityId >= 3 ) {
								fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
												fsm_.GetSpriteManager ().GetSprite ( string.Format ( kSpriteName, materialData.RarityId - 2 ) );
								fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ( "RarityOpen" );
							}
						}

						if ( drop_reword_.Count > i && drop_reword_ [i] != null ) {
							thumbnail.SetNewItemIcon ( drop_reword_ [i].is_new_ );
						}

						drop_item_progress_ = i;
					} else {
						continue;
					}
					yield return new WaitForSeconds ( wait );
				}
				// Reached only when the coroutine runs to its end without OnClick stopping it.
				is_opened_ = true;
			}

			/// <summary>
			/// 読み込み系
			/// </summary>
			private void SetDropThumbnail ()
			{
				int x = 0;
				int y = 0;
				for ( int i = 0, len = drop_reword_.Count <= CpFieldSceneFsm.kMaxShowDropItem ? drop_reword_.Count : CpFieldSceneFsm.kMaxShowDropItem; i < len; i++ ) {
					x = i % 5;
					y = i / 5;
					CpResultThumbnailItem tumbnail = fsm_.ResultUISetupper.DropItemCells [y].ThumbnailItem [x];
					CpFieldSceneFsm.DropItemInfo drop_info = drop_reword_ [i];
					// open_timing 2 shows a TREASURE_DEF box using the old item id; any other
					// value uses the drop's type and id from before conversion.
					if ( drop_info.open_timing == 2 ) {//クエストClear報酬
						tumbnail.SetItemImage(EnumDefine.ASSET_CATEGORY.TREASURE_DEF, drop_info.ItemIdOld);
						tumbnail.SetTreasureBoxImage ( EnumDefine.ASSET_CATEGORY.TREASURE_DEF, drop_info.ItemIdOld );
					} else {
						tumbnail.SetItemImage ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemTypeOld, drop_info.ItemIdOld );
						tumbnail.SetTreasureBoxImage ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemTypeOld, drop_info.ItemIdOld );
					}
					// The count uses the final item type even though the image is still the closed
					// box.
					tumbnail.SetItemCount ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.num_ );
					tumbnail.SetNewItemIcon ( drop_info.is_new_ );
					if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP ) {
						tumbnail.SetElement ( drop_info.EquipmentStatusInfo.Element );
					}
				}
			}

			public override void Update()
			{
				// A finished touch starts the reveal; is_open_ blocks it during and after the
				// reveal. The coroutine runs on the outer FSM so OnClick can stop it with
				// StopAllCoroutines.
				if ( Input.touchCount > 0 && !is_open_ ) { // reopen中は反応させない
					if ( Input.GetTouch(0).phase == TouchPhase.Ended ) {
						fsm_.StartCoroutine(UpdateResultThumbnail());
					}
				}
			}

			/// <summary>
			/// もう一回を選択した場合
			/// </summary>
			private void OnClickReTry () {
				// Ends the screen exactly like close, but marks retry_ so ExitState reports true
				// to end_action_.
				retry_ = true;
				OnClick ();
			}

			private void OnClickNext () {
				retry_ = false;
				OnClick ();
			}
			private void OnClick()
			{
				// Each press either reveals every remaining treasure at once or, when all are
				// revealed, ends the screen; setting is_open_ here also stops touches from
				// starting the coroutine.
				bool is_all_open = true;
				int x = 0;
				int y = 0;
				is_open_ = true;

				// Counts treasure rows plus TREASURE_DEF drops; with none, the first press ends
				// the screen.
				int card_count = 0;
				for(int i = 0; i < fsm_.Reward.Count; i++)
				{
					if (fsm_.Reward[i].BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_DEF
					    || fsm_.Reward[i].BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY) {

						CpResultThumbnailItem thumbnail = fsm_.ResultUISetupper.TumbnailItem[i];
						
						if(thumbnail.IsEndAnimation() == false) {
							is_all_open = false;
						}
						card_count++;
					}
				}

				for ( int i = 0; i < drop_reword_.Count; i++ ) {
					if ( drop_reword_ [i].ItemTypeOld == (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF ) {
						card_count++;
					}
				}

				// Button callbacks are cleared before ending so another press cannot run OnEnd
				// again.
				if ( card_count == 0 ) {
					fsm_.PlaySE ( CpSoundEnum.kTapSoundId );
					//ドロップ用delegateをclear
					fsm_.ResultUISetupper.SetNextBtnCallback(null);
					fsm_.ResultUISetupper.SetCloseBtnCallback(null);
					OnEnd ();
					return;
				}

				// Stops the reveal coroutine, and any other coroutine on the outer FSM, before
				// finishing the reveal synchronously.
				fsm_.StopAllCoroutines ();
				// Counts as fully revealed when the reward progress is at or past the row count
				// and every treasure animation has ended.
				if (fsm_.Reward.Count <= reward_item_progress_ && is_all_open == true) {
					is_opened_ = true;
				}
				if (is_opened_ == false) {
					bool open_flag = false;
					// Resumes at the last index the coroutine reached, so that row is set up
					// again, then opens every later treasure row without pausing.
					for(int i = reward_item_progress_; i < fsm_.Reward.Count; i++)
					{
						CpRewardData reward_data = fsm_.Reward[i];
						if (reward_data.BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_DEF
						    || reward_data.BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.TREASURE_LOTTERY) {

							CpResultThumbnailItem thumbnail = fsm_.ResultUISetupper.TumbnailItem[i];
							
							if (reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
								thumbnail.SetItemImage (reward_data.AssetCategory, reward_data.EquipmentStatusInfo.EquipmentData.ThumbPath);
								thumbnail.SetElement(reward_data.EquipmentStatusInfo.Element);
							} else {
								thumbnail.SetItemImage (reward_data.AssetCategory, reward_data.AssetId);
							}
							
							thumbnail.StartTreasureBoxAnimation ();
							thumbnail.SetItemCount (reward_data.AssetCategory, reward_data.AssetNum);
							if (fsm_.ResultResponse != null && fsm_.ResultResponse.DropList.Length > i){
								if (reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.EQUIP) {
									int rarity_id = reward_data.EquipmentStatusInfo.EquipmentData.RarityId;
									if (rarity_id >= 3) {
										fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
												fsm_.GetSpriteManager ().GetSprite (string.Format (kSpriteName, rarity_id - 2));
										fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ("RarityOpen");
									}
								}
								if (reward_data.AssetCategory == EnumDefine.ASSET_CATEGORY.MATERIA) {
									MaterialTable.MaterialData materialData = MaterialTablePeer.GetByPk (reward_data.AssetId);
									if (materialData.RarityId >= 3) {
										fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
										fsm_.GetSpriteManager ().GetSprite (string.Format (kSpriteName, materialData.RarityId - 2));
										fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ("RarityOpen");
									}
								}
							}

							if (fsm_.Reward.Count > i) {
								thumbnail.SetNewItemIcon ( reward_data.IsNew );
							}
							open_flag = true;
						} else {
							continue;
						}
					}
					// Marks all reward rows as revealed.
					reward_item_progress_ = fsm_.Reward.Count;

					// Drops resume from drop_item_progress_ the same way, within the
					// kMaxShowDropItem limit.
					for ( int i = drop_item_progress_, len = drop_reword_.Count <= CpFieldSceneFsm.kMaxShowDropItem ? drop_reword_.Count : CpFieldSceneFsm.kMaxShowDropItem; i < len; i++ ) {
						x = i % 5;
						y = i / 5;

						CpFieldSceneFsm.DropItemInfo drop_info = drop_reword_ [i];
						if ( drop_info.ItemTypeOld == (int)EnumDefine.ASSET_CATEGORY.TREASURE_DEF ) {//報酬
							CpResultThumbnailItem thumbnail = fsm_.ResultUISetupper.DropItemCells [y].ThumbnailItem [x];
							if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP ) {
								thumbnail.SetItemImage ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.EquipmentStatusInfo.EquipmentData.ThumbPath );
								thumbnail.SetElement ( drop_info.EquipmentStatusInfo.Element );
							} else {
								thumbnail.SetItemImage ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.ItemId );
							}
							thumbnail.StartTreasureBoxAnimation ();
							thumbnail.SetItemCount ( ( EnumDefine.ASSET_CATEGORY )drop_info.ItemType, drop_info.num_ );

							if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP ) {
								int rarity_id = drop_info.EquipmentStatusInfo.EquipmentData.RarityId;
								if ( rarity_id >= 3 ) {
									fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
												fsm_.GetSpriteManager ().GetSprite ( string.Format ( kSpriteName, rarity_id - 2 ) );
									fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ( "RarityOpen" );
								}
							}

							if ( drop_info.ItemType == (int)EnumDefine.ASSET_CATEGORY.MATERIA ) {
								MaterialTable.MaterialData materialData = MaterialTablePeer.GetByPk ( drop_info.ItemId );
								if ( materialData.RarityId >= 3 ) {
									fsm_.ResultUISetupper.ItemRarity [i].img_item_rarity_.sprite =
												fsm_.GetSpriteManager ().GetSprite ( string.Format ( kSpriteName, materialData.RarityId - 2 ) );
									fsm_.ResultUISetupper.ItemRarity [i].anim_item_rarity_.SetTrigger ( "RarityOpen" );
								}
							}

							if ( drop_reword_.Count > i && drop_info != null ) {
								thumbnail.SetNewItemIcon ( drop_info.is_new_ );
							}

							open_flag = true;
							drop_item_progress_ = i;
						} else {
							continue;
						}
					}

					// One treasure sound plays for the whole batch instead of one per item.
					if ( open_flag ) {
						fsm_.PlaySE ( CpSoundEnum.kSe_TreasureOpenId );
					}

					// The next press takes the else branch below and ends the screen.
					is_opened_ = true;
				}
				else {
					fsm_.PlaySE ( CpSoundEnum.kTapSoundId );
					//ドロップ用delegateをclear
					fsm_.ResultUISetupper.SetNextBtnCallback(null);
					fsm_.ResultUISetupper.SetCloseBtnCallback(null);
					OnEnd ();
				}
			}

			private void LongtapToDropItem(int y, int x) {
				// Turns the tapped cell back into the drop_reword_ index used by the grid, so row
				// 1, column 2 gives 7.
				int s = y * 5 + x;
				if ( drop_reword_.Count <= 0 ) {
					return;
				}

				if (drop_reword_.Count <= s) {
					return;
				}

				// Detail popups are off during the tutorial; out-of-range cells and zero-count
				// drops are also ignored.
				if (fsm_.is_tutorial_) {
					return;
				}

				// Equipment opens the equipment detail, abilities the ability detail and anything
				// else the material detail, each with a no-op callback.
				if (drop_reword_ [s].num_ > 0){
					if (drop_reword_ [s].ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP) {
						fsm_.ShowEquipmentDetail(drop_reword_ [s].EquipmentStatusInfo, CpChopinGameUtility.DummyFunction, false);
					} else if(drop_reword_ [s].ItemType == (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || drop_reword_ [s].ItemType == (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
                            //コマンドはアビリティ画面
	                    fsm_.ShowAbilityDetail(drop_reword_ [s].ItemId, (EnumDefine.ASSET_CATEGORY) drop_reword_ [s].ItemType, CpAbilityDetailSceneFsm.ViewType.Default, drop_reword_ [s].num_, CpChopinGameUtility.DummyFunction,false);
					} else {
						fsm_.ShowMaterialDetail(new ItemStatusInfo(drop_reword_ [s].ItemId, drop_reword_ [s].num_, (EnumDefine.ASSET_CATEGORY) drop_reword_ [s].ItemType), CpChopinGameUtility.DummyFunction,false);
					}
				}
			}

			private void SetAsLastSibling (){
				// Moves the first equipment detail popup found to the end of its parent's children
				// so it draws on top; such a popup must exist when this is called.
				CpEquipmentStatusDetailPopup detail =  FindObjectOfType<CpEquipmentStatusDetailPopup> ();
				detail.transform.SetAsLastSibling ();
			}

			private void OnLongTap(int id) {

				if (fsm_.is_tutorial_) {
					return;
				}

				// When there are no clear rewards, the id is mapped onto the server DropList,
				// counting only entries whose category is not 8 or 9. Example: categories [8, 3,
				// 9, 5] with id 1 select index 3.
				if (quest_reword_.Count <= 0) {
					CpPhotonServerRequest.ItemInfo[] dorpArray = fsm_.ResultResponse.DropList;
					int offset = 0;
					for (int i = 0; i < fsm_.ResultResponse.DropList.Length; i++) {
						if(dorpArray[i].AssetCategoryId != 9 &&
						   dorpArray [i].AssetCategoryId != 8) {
							if (offset == id) {
								if (dorpArray [i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.EQUIP) {
									fsm_.ShowEquipmentDetail (new CpEquipmentStatusInfo (dorpArray [i].AssetId, (EnumDefine.Element)dorpArray [i].Element), CpChopinGameUtility.DummyFunction, false);
								} else if (dorpArray [i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY
								    || dorpArray [i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) {
									//コマンドはアビリティ画面
									fsm_.ShowAbilityDetail (dorpArray [i].AssetId, (EnumDefine.ASSET_CATEGORY)dorpArray [i].AssetCategoryId, CpAbilityDetailSceneFsm.ViewType.Default, dorpArray [i].Num, CpChopinGameUtility.DummyFunction,false);
								}
								else if (dorpArray [i].AssetCategoryId == (int)EnumDefine.ASSET_CATEGORY.FAITH ) {//信心表示
									// Faith items use their own detail popup, fed with faith id,
									// limit break and count.
									fsm_.ShowFaithDetail (dorpArray[i].FaithID, dorpArray[i].LimitBreak, dorpArray [i].Num, CpChopinGameUtility.DummyFunction, null, true, false);
								} else {
									fsm_.ShowMaterialDetail (new ItemStatusInfo (dorpArray [i].AssetId, dorpArray [i].Num, (EnumDefine.ASSET_CATEGORY)dorpArray [i].AssetCategoryId), CpChopinGameUtility.DummyFunction,false);
								}

								return;
							}
							offset++;
						}
					}
				}

				// Otherwise, or when no DropList entry matched, the id indexes quest_reword_
				// directly, and negative or too large ids are ignored.
				if (id < 0 || quest_reword_.Count <= id) {
					return;
				}

                if (quest_reword_[id].num_ > 0) {
	                if (quest_reword_ [id].ItemType == (int)EnumDefine.ASSET_CATEGORY.EQUIP) {
						fsm_.ShowEquipmentDetail(quest_reword_ [id].EquipmentStatusInfo, CpChopinGameUtility.DummyFunction, false);
					} else if (quest_reword_ [id].ItemType == (int)EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY || quest_reword_ [id].ItemType == (int)EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY) { 
                        //コマンドはアビリティ画面
						fsm_.ShowAbilityDetail(quest_reword_ [id].ItemId, (EnumDefine.ASSET_CATEGORY) quest_reword_[id].ItemType,CpAbilityDetailSceneFsm.ViewType.Default,quest_reword_ [id].num_,CpChopinGameUtility.DummyFunction, false);
					} else {
						fsm_.ShowMaterialDetail(new ItemStatusInfo(quest_reword_ [id].ItemId, quest_reword_ [id].num_, (EnumDefine.ASSET_CATEGORY) quest_reword_ [id].ItemType), CpChopinGameUtility.DummyFunction, false);
					}
				}
			}

			// ---- 終了
			/// <summary>
			/// 終了時
			/// </summary>
			private void OnEnd()
			{
				// Releases the drop list client if one was created.
				if ( client_ != null ) {
					client_.Destruct ();
				}
				// After a reveal was started, the UI plays its close animation and OnCloseEnd
				// follows from the callback; otherwise OnCloseEnd runs at once.
				if (is_open_) {
					fsm_.ResultUISetupper.Close (OnCloseEnd);
				} else {
					OnCloseEnd ();
				}
			}

			private void OnCloseEnd () {
				// Disables the scroll rect, rebinds the UI's buttons and stores the retry choice
				// before sending Finished.
				fsm_.ResultUISetupper.UnuseScrollRect ();
				fsm_.ResultUISetupper.ReBindButtonEvent ();
				fsm_.IsRetry = retry_;
				Fsm.SendEvent ((int)StateEvent.Finished);
			}

			public void OnTransitionEffectEnd() {
				Fsm.SendEvent ((int)StateEvent.Finished);
			}

			/// <summary>
			/// 一覧の順位に対してソートの評価を行う比較メソッドです.
			/// </summary>
			private int CompareByRarityID ( CpFieldSceneFsm.DropItemInfo a, CpFieldSceneFsm.DropItemInfo b ) {
				// Orders by equipment rarity, highest first: a negative result puts a first when
				// its rarity is higher. It reads EquipmentStatusInfo for every drop, whatever its
				// type.
				return b.EquipmentStatusInfo.RarityId - a.EquipmentStatusInfo.RarityId;
			}

			/// <summary>
			/// チュートリアル端末用の応急処置.
			/// </summary>
			private void SetDummiyData(ref QuestDropListResponse response) {
				// Only in tutorial 1 is the response replaced by a one-entry drop list, whatever
				// the server returned.
				if (fsm_.is_tutorial_ && fsm_.tutorial_id_ == 1) {
					DropList drop = new DropList ();
					drop.acid = 3;
					drop.aid = 4157;
					drop.num = 1;
					response = new QuestDropListResponse ();
					response.dropList = new List<DropList> ();
					response.dropList.Add(drop);
				}
			}

			private void SetupFollowerData() {
				// With a recommended follower, the player summary shows that user and a tap opens
				// their detail with a follow-only button; otherwise the follow area is hidden.
				if (fsm_.RecommendedFollowerInfo != null) {
					fsm_.PlayerSummary.Show(fsm_.RecommendedFollowerInfo, fsm_.GetServerTimeUpdater().ServerTime, fsm_.ResultUISetupper);
					fsm_.PlayerSummary.SetOnClick((CpScrollRectRecycleCellBase cell) => {
							fsm_.ShowUserDetailBase(fsm_.RecommendedFollowerInfo.UserId, null, true, false, true, null, override_render_order_index_, CpUserMiniDetailPopup.ShowButtonType.FollowOnly);
						});
					fsm_.ResultUISetupper.ShowFollowUserInfo (true);
				} else {
					fsm_.ResultUISetupper.ShowFollowUserInfo (false);
				}
			}
		}

		/// <summary>
		/// レイド結果
		/// </summary>
		protected class ExecForRaidState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;

			/// <summary>
			/// ゲーム開始
			/// </summary>
			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				// Only element 0 of resultRaidList is read, and its fields are copied into the
				// GetRaidSubjugateDetailResponse that the RaidResult scene takes as input.
				RaidResultFsm.RaidResultParam param = new RaidResultFsm.RaidResultParam ();
				GetRaidSubjugateDetailResponse test = new GetRaidSubjugateDetailResponse ();
				test.raidId = fsm_.ResultResponse.resultRaidList [0].raidId; 
				test.raidDetailId = fsm_.ResultResponse.resultRaidList [0].raidDetailId; 
				test.enemyCharacterId = fsm_.ResultResponse.resultRaidList [0].enemyCharacterId; 
				test.lastHp = fsm_.ResultResponse.resultRaidList [0].lastHp; 
				test.bossConditionType = fsm_.ResultResponse.resultRaidList [0].bossConditionType;
				test.arrivalUserId = fsm_.ResultResponse.resultRaidList [0].arrivalUserId; 
				test.arrivalUserName = fsm_.ResultResponse.resultRaidList [0].arrivalUserName; 
				// Finisher and MVP users are appended to the list objects of the new response.
				SetUserData (test.finishUserList, fsm_.ResultResponse.resultRaidList [0].finishUserList);
				test.mvpUserDamage = fsm_.ResultResponse.resultRaidList [0].mvpUserDamage; 
				SetUserData (test.mvpUserList, fsm_.ResultResponse.resultRaidList [0].mvpUserList);
				test.ownDamage = fsm_.ResultResponse.resultRaidList [0].ownDamage; 
				test.guildMemberCnt = fsm_.ResultResponse.resultRaidList [0].guildMemberCnt; 
				test.elapsedTime = fsm_.ResultResponse.resultRaidList [0].elapsedTime; 

				param.Response = new GetRaidSubjugateDetailResponse ();
				param.ShowType = RaidResultFsm.ShowType.QuestResult;
				param.Response = test;
				// The pushed scene calls OnEndPopup when it closes, which finishes this state; the
				// bool it passes is not used.
				param.end_callback = OnEndPopup;

				fsm_.PushScene ( "RaidResult", param, false );
			}

			/// <summary>
			/// 取得したユーザーDataを、ポップアップで使用できる形に修正
			/// </summary>
			void SetUserData (List<RaidUserInfoList> list, CpPhotonServerRequest.ResultRaidListUserData[] user_list) {
				foreach (CpPhotonServerRequest.ResultRaidListUserData user in user_list) {
					RaidUserInfoList raid_user = new RaidUserInfoList ();
					// User ids are cast to ulong to fit RaidUserInfoList.
					raid_user.userId = (ulong)user.userId;
					raid_user.jobId = user.jobId;
					raid_user.nickname = user.nickname;
					list.Add(raid_user);
				}
			}

			/// <summary>
			/// ポップアップ終了
			/// </summary>
			void OnEndPopup(bool flg) {
				Fsm.SendEvent( (int)StateEvent.Finished );
			}
		}

		/// <summary>
		/// 終了時
		/// </summary>
		protected class ExitState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;
			private CpChatClientFsm chat_client_fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;
				
				// In the tutorial the chat setup is skipped and the screen ends directly.
				if (fsm_.is_tutorial_) { 
					Next ();
					return;
				}

				// If the area chat room is the active one, the footer switches to global chat;
				// chat input is then enabled again.
				chat_client_fsm_ = FindObjectOfType<CpChatClientFsm> ();
				CpChatRoom area_chat = chat_client_fsm_.GetAreaChatRoom ();
				if(area_chat == chat_client_fsm_.GetActiveRoom()) {
					fsm_.GetFooter().RequestChangeGlobalChat();
				}
				//emotion制御を足さないと入力出来ない
				fsm_.GetFooter().SetEmotionButtonState(false);
				fsm_.GetFooter().EnableChatInput();
				Next();
			}

			private void Next () {

				// The result UI is null for exits other than Clear, so it is hidden only when it
				// exists.
				if ( fsm_.UI != null ) {
					fsm_.UI.SetActive (false);
				}
				// Canvas cameras are pointed back at the main camera before the canvas is
				// released.
				fsm_.ReSetCameraToCanvas();
				//Canvasを削除するのは、この位置で
				fsm_.ReleaseCanvas();

				CpHappyPowerScene.CloseScene();
				//ここでのみ、戻りのシーンの呼び出し方が違う

				if ( fsm_.end_action_ != null ) {
					// The caller's end callback receives IsRetry, which stays false unless the
					// retry button ended ExecState.
					fsm_.end_action_ ( fsm_.IsRetry );
				}
			}
		}

		/// <summary>
		/// 情報取得
		/// </summary>
		protected class GetFollowUserData : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;

			/// <summary>
			/// User ids still to fetch, filled by SetupTempUserIdList and used up one request at a
			/// time.
			/// </summary>
			private Queue<long> temp_userid_list_ = new Queue<long>();

			/// <summary>
			/// 開始
			/// </summary>
			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				//初級者用のオートフォロー
				fsm_.BeginnerAutoFollowList.Clear();
				// Both lists are cleared on entry so a new run does not keep users from an earlier
				// result.
				temp_userid_list_.Clear();
				// Nothing is fetched in the tutorial, without a result, or when the result names
				// no users; a positive followUserId takes the single-user path, otherwise the
				// followed list is walked.
				if (!fsm_.is_tutorial_ && fsm_.ResultResponse != null && SetupTempUserIdList(temp_userid_list_)) {
					//フォローしたユーザがいた場合、詳細情報取得
					if (fsm_.ResultResponse.followUserId > 0) {
						RequestSimpleUesrInfo();
					} else {
						RequestAutoFollowUserList();
					}

				} else {
					Next ();
				}
			}

			/// <summary>
			/// Queues either the single followUserId or every id in followedUserIdList, and returns
			/// whether anything was queued.
			/// </summary>
			private bool SetupTempUserIdList(Queue<long> work) {
				if (fsm_.ResultResponse.followUserId > 0) {
					work.Enqueue(fsm_.ResultResponse.followUserId);
					return true;
				} else if (fsm_.ResultResponse.followedUserIdList != null && fsm_.ResultResponse.followedUserIdList.Count > 0) {
					foreach (int userId in fsm_.ResultResponse.followedUserIdList) {
						work.Enqueue(userId);
					}
					return true;
				} else {
					return false;
				}
			}

			private void RequestSimpleUesrInfo() {
				fsm_.GetCommonLoading ().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				// Shows a transparent loading overlay and requests the queued user's detail; the
				// overlay is hidden before the result is handled.
				CpUserDetailClient.DoRequest (temp_userid_list_.Dequeue (),
					 (bool result, string message, FollowerInfo info) => {
				  	  fsm_.GetCommonLoading ().Hide ();
				      if (result == false) {
						  OnFailedReceiveSimpleUserInfo ();
				      } else {
						  OnSuccessedReceiveSimpleUserInfo (info);
				      }
				});
			}

			public void OnSuccessedReceiveSimpleUserInfo (FollowerInfo info)
			{
				// A success becomes the recommended follower shown by ExecState; on failure it is
				// set to null, and either way the state finishes.
				fsm_.RecommendedFollowerInfo = info;

				Next(); 
			}

			public void OnFailedReceiveSimpleUserInfo ()
			{
				fsm_.RecommendedFollowerInfo = null;

				Next(); 
			}

			private void RequestAutoFollowUserList() {
				fsm_.GetCommonLoading ().Show (CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Loading);
				// Users are fetched one after another, each request starting from the previous
				// one's callback, so requests never overlap.
				CpUserDetailClient.DoRequest (temp_userid_list_.Dequeue (),
					(bool result, string message, FollowerInfo info) => {
				    	fsm_.GetCommonLoading().Hide ();
						if (result == false) {
							OnFailedRecieveAutoFollowUserInfo();
						} else {
							OnSuccessedRecieveAutoFollowUserInfo(info);
						}
				});
			}

			public void OnSuccessedRecieveAutoFollowUserInfo (FollowerInfo info)
			{
				// Successful lookups are added in queue order, failed ones are dropped without
				// breaking the chain, and Finished follows the last callback.
				fsm_.BeginnerAutoFollowList.Add(info);
				if (temp_userid_list_.Count > 0) {
					RequestAutoFollowUserList();
					return;
				}
				Next();
			}

			public void OnFailedRecieveAutoFollowUserInfo ()
			{
				if (temp_userid_list_.Count > 0) {
					RequestAutoFollowUserList();
					return;
				}
				Next();
			}

			private void Next()
			{
				Fsm.SendEvent( (int)StateEvent.Finished ); 
			}
		}
			
		///<summary>
		///初期化(進捗、サムネイル)
		///</summary>
		protected class InitializeState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener, ICpAudioManagerListener
		{
			CpQuestResultSceneFsm fsm_;
			private const string first_reward_ = "初クリア報酬";
			private const string clear_reward_ = "クリア報酬";

			/// <summary>
			/// SE paths waiting to load; one loads at a time and the listener callbacks start the
			/// next.
			/// </summary>
			private Queue<string> load_audio_queue_;

			/// <summary>
			/// Update finishes the state only when this and is_transition_effectend_ are both true.
			/// </summary>
			private bool audio_load_complete_;
			private bool is_transition_effectend_;

			///<summary>
			///遷移開始。
			///</summary>
			public override void Enter() {
				fsm_ = this.Owner as CpQuestResultSceneFsm;
				// Start parameters are a dictionary keyed 0 to 5: result response, exit type,
				// temporary acquisition data, end callback, quest status id and whether to show
				// the session number; slots 1, 4 and 5 are unboxed and must hold those exact
				// types.
				Dictionary<int, System.Object> args = fsm_.StartParameter as Dictionary<int, System.Object>;
				fsm_.ResultResponse = args [0] as CpPhotonServerRequest.CpQuestResultResponse;
				fsm_.exit_type_ = (CpFieldSceneFsm.ExitType)args [1];
				fsm_.temp_data_ =args [2] as CpTempAcquisition;
				fsm_.end_action_ = args [3] as Action<bool >;
				fsm_.QuestStatusID = (int)args [4];
				bool does_show_session_num = (bool)args [5];

				audio_load_complete_ = false;
				load_audio_queue_ = new Queue<string>();
				// Each SE is queued only if master data returns a non-empty path for it.
				AddAudio(CpSoundEnum.kSeFieldRankUp, false);
				AddAudio(CpSoundEnum.kSeFieldJobRelease, false);
				AddAudio(CpSoundEnum.kSe_TreasureOpenId, false); //SE 宝箱
				// Starts the first load; with nothing queued, audio is marked complete at once.
				if(LoadNextQueue() == false) {
					audio_load_complete_ = true;
				}

				// For any exit other than Clear, no UI is built and the state moves on without
				// waiting for the SE loads.
				if (fsm_.exit_type_ != CpFieldSceneFsm.ExitType.Clear) {
					//ポップアップ処理以外は、待たない
					Fsm.SendEvent((int)StateEvent.Skip);
					return;
				}

				// Header and footer close while the result screen is up; ExitState later
				// re-enables chat input on the footer.
				fsm_.GetHeader().Close();
				fsm_.GetFooter().Close();

				CpGameMain gm = fsm_.GetGameMain ();

				// Builds the result UI and follow list from their prefabs, attaches the player
				// summary, and keeps both hidden under the foreground canvas until later states
				// open them.
				fsm_.UI = UnityEngine.Object.Instantiate (fsm_.UIPrefab) as GameObject;
				fsm_.ResultUISetupper = (CpResultUiItem)fsm_.UI.GetComponent ( typeof ( CpResultUiItem ) );

				fsm_.FollowListUI = UnityEngine.Object.Instantiate(fsm_.FollowListPrefab) as GameObject;

				CreateFollowUserInfo ();

				fsm_.UI.SetActive (false);
				fsm_.FollowListUI.SetActive (false);

				fsm_.AddForeGroundCanvas ( fsm_.UI );
				fsm_.AddForeGroundCanvas(fsm_.FollowListUI);

				fsm_.IsRetry = false;
				// An ADV dungeon sets the Adv flag, which hides the pickup button.
				fsm_.IsAdv = gm.BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV;
				// Must be false before OnTransitionEffectEnd calls UpdateRewardData, which can
				// only set it to true.
				fsm_.IsLevelUp = false;
				fsm_.SetCameraToCanvas ();
				// Title uses the dungeon name, its element icon and the clear reward label.
				fsm_.ResultUISetupper.SetUp ( gm.BattleSceneInfo.WorldDungeonData.WorldDungeonName, CpItemIcon.GetElementIconSpriteName((EnumDefine.Element)gm.BattleSceneInfo.WorldDungeonData.ElementId), clear_reward_);

				// Reward must be set here, before OnTransitionEffectEnd builds the thumbnails from
				// it.
				fsm_.Reward = gm.BattleSceneInfo.RewardData (-1);

				// Removes the UI's render order object when the session number is not to be shown.
				if(!does_show_session_num) {
					fsm_.ResultUISetupper.DestroyUIRenderOrder();
				}

				// The job release popup is created now but stays hidden until JobGetState
				// activates it.
				GameObject prefab = UnityEngine.Object.Instantiate (fsm_.JobReleasePrefab) as GameObject;
				if (prefab != null) {
					fsm_.JobResultPopupItem = prefab.GetComponent<CpJobResultPopupItem> ();
				}
				fsm_.AddForeGroundCanvas ( fsm_.JobResultPopupItem.gameObject );
				fsm_.JobResultPopupItem.gameObject.SetActive ( false );

				// Tutorial flags come from the field scene if one is still present; otherwise they
				// keep their previous values.
				CpFieldSceneFsm field_scene_test = FindObjectOfType<CpFieldSceneFsm>();
				if(field_scene_test != null) {
					fsm_.is_tutorial_ = field_scene_test.IsTutorial;
					fsm_.tutorial_id_ = field_scene_test.TutorialID;
				}

				EnumDefine.QUEST_AREA_CATEGORY_TYPE quest_type = fsm_.GetGameMain ().BattleSceneInfo.WorldAreaData.CategoryType;
				// The pickup button shows only outside the tutorial and ADV dungeons, and never
				// for NORMAL or JOB area categories.
				bool show_pickup_button = false == fsm_.is_tutorial_ && false == fsm_.IsAdv;
				if ( show_pickup_button ) {
					if ( quest_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.NORMAL || quest_type == EnumDefine.QUEST_AREA_CATEGORY_TYPE.JOB ) {
						show_pickup_button = false;
					}
				}
				fsm_.ResultUISetupper.SetUpButton ( show_pickup_button );

				// Creates the drop list UI under the foreground canvas before ExecState fills its
				// cells.
				fsm_.ResultUISetupper.CreateDropList ( fsm_.GetForeGroundCanvas () );

				// フェードインイベント無し
				OnTransitionEffectEnd();
			}

			///<summary>
			///更新
			///</summary>
			public override void Update(){
				// Waits for both audio and thumbnail setup; clearing the flag makes Finished go
				// out only once.
				if (is_transition_effectend_ && audio_load_complete_) {
					audio_load_complete_ = false;
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			public void OnTransitionEffectEnd() {
				// Hides every thumbnail, then shows one per reward row except user and job
				// experience.
				for(int i = 0; i < fsm_.ResultUISetupper.TumbnailItem.Count; i++){
					fsm_.ResultUISetupper.TumbnailItem[i].gameObject.SetActive(false);
				}
				int cell_x = 0;
				for(int i = 0; i < fsm_.Reward.Count; i++){
					// Saves the original category before UpdateRewardData overwrites treasure
					// rows; later states test BeforeAssetCategory for treasure boxes and job
					// releases.
					fsm_.Reward [i].BeforeAssetCategory = fsm_.Reward [i].AssetCategory;
					// USER_EXP rows do not advance the cell counter, while JOB_EXP rows advance it
					// without showing a thumbnail. Example: rows [USER_EXP, JOB_EXP, an item] put
					// the item in thumbnail 1 and leave thumbnail 0 hidden.
					if (fsm_.Reward [i].AssetCategory == EnumDefine.ASSET_CATEGORY.USER_EXP) {
						continue;
					} else if (fsm_.Reward [i].AssetCategory != EnumDefine.ASSET_CATEGORY.USER_EXP && fsm_.Reward [i].AssetCategory != EnumDefine.ASSET_CATEGORY.JOB_EXP) {
						CpResultThumbnailItem tp = fsm_.ResultUISetupper.TumbnailItem [cell_x];
						tp.SetItemCount ( fsm_.Reward [i].AssetCategory, fsm_.Reward [i].AssetNum );
						tp.SetNewItemIcon ( false );
						tp.SetItemImage ( fsm_.Reward [i].AssetCategory, fsm_.Reward [i].AssetId );
						tp.SetTreasureBoxImage ( fsm_.Reward [i].AssetCategory, fsm_.Reward [i].AssetId );
						tp.gameObject.SetActive(true);
					}

					cell_x++;
				}

				// Runs after BeforeAssetCategory is set, because it replaces treasure categories.
				fsm_.UpdateRewardData();

				is_transition_effectend_ = true;
			}


			/// <summary>
			/// ロード対象を登録
			/// </summary>
			private void AddAudio(string key, bool is_bgm) {
				// is_bgm selects the BGM or SE path lookup; an empty path queues nothing.
				string path = string.Empty;
				if(is_bgm) {
					path = fsm_.GetMasterData().GetBgmUriPath(key);
				} else {
					path = fsm_.GetMasterData().GetSeUriPath(key);
				}
				if(string.IsNullOrEmpty(path) == false) {
					load_audio_queue_.Enqueue(path);
				}
			}

			// ---- ICpAudioManagerListener ----
			public void OnAudioLoadSuccess(string audio_name, System.Object user_data)
			{
				// Success and failure are handled alike: either way the next queued file loads,
				// and the callback that finds the queue empty marks audio complete.
				if(LoadNextQueue() == false) {
					audio_load_complete_ = true;
					return;
				}
			}
			public void OnAudioLoadFailed(string uri, System.Object user_data)
			{
				if(LoadNextQueue() == false) {
					audio_load_complete_ = true;
					return;
				}
			}

			private bool LoadNextQueue() {
				if(load_audio_queue_.Count == 0) {
					return false;
				}

				// Passes this state as listener so its callbacks continue the chain.
				fsm_.GetAudioManager().Load(load_audio_queue_.Dequeue(), null, this );
				return true;
			}

			/// <summary>
			/// Saves event flags behind a loading overlay; on failure it shows the message with an
			/// OK button and tries again once that is pressed, and complete_callback runs only
			/// after a successful save.
			/// </summary>
			public void SaveEventFlg(Action complete_callback) {
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				fsm_.RequestEventFlgSave(
					(bool result, string result_message) => {
						fsm_.GetCommonLoading().Hide();
						if(result) {
							if(complete_callback != null) {
								complete_callback();
							}
						} else {
							fsm_.ShowCommonPopS1Btn(result_message, () => {
								SaveEventFlg(complete_callback);
							}, "ＯＫ");
							return;
						}
					}
				);
			}

			private void CreateFollowUserInfo() {
				// Loads the player summary prefab from Resources, adds a PlayerSummary component
				// and places it under the result UI's follow locator at unit scale.
				GameObject obj = GameObject.Instantiate<GameObject> (Resources.Load<GameObject> ("UI/Common/PlayerSummary"));
				fsm_.PlayerSummary = obj.AddComponent<PlayerSummary> ();
				fsm_.PlayerSummary.transform.SetParent (fsm_.ResultUISetupper.FollowUserInfoLocator ());
				fsm_.PlayerSummary.transform.position = Vector3.zero;
				fsm_.PlayerSummary.transform.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// ジョブ解放
		/// </summary>
		protected class JobGetState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				CpMakeItemThumbnailURI uri = FindObjectOfType<CpMakeItemThumbnailURI>();
				string release_path = string.Empty;

				// Activates the job popup and, for each JOB row, plays the release sound and calls
				// Setup with OnAnimationEnd as its completion callback.
				fsm_.JobResultPopupItem.gameObject.SetActive(true);
				for ( int i = 0; i < fsm_.Reward.Count; i++ ) {
					if (fsm_.Reward[i].BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.JOB) {
						fsm_.PlaySE(CpSoundEnum.kSeFieldJobRelease);
						release_path = uri.FindJobURI(fsm_.Reward[i].AssetId, false);
						fsm_.JobResultPopupItem.Setup(release_path, GetJobReleaseText(fsm_.Reward[i]), OnAnimationEnd);
					}
				}
			}

			private string GetJobReleaseText(CpRewardData reward) {
				// Fills the job name from the job table into the release message.
				return string.Format(kJobReleaseFormat, JobTablePeer.GetByPrimaryKey(reward.AssetId).JobName);
			}

			private void OnAnimationEnd(){
				// Hides the popup and continues to StampState.
				fsm_.JobResultPopupItem.gameObject.SetActive(false);
				Fsm.SendEvent( (int)StateEvent.Finished );
			}

			private static readonly string kJobReleaseFormat = "{0}が解放されました";
		}

		/// <summary>
		/// ランクアップ
		/// </summary>
		protected class LevelUpState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
		{
			private CpQuestResultSceneFsm fsm_;
			private CpGameMain game_main_;

			private CpResultPopupItem popup_item_;
			private Animator moogle_animation_;
			private bool do_tutorial_popup_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				game_main_ = fsm_.GetGameMain();
				// Creates the rank-up popup and moogle under the foreground canvas; the popup
				// stays hidden until OpenPopup.
				fsm_.Popup = UnityEngine.Object.Instantiate(fsm_.PopupPrefab) as GameObject;
				fsm_.AddForeGroundCanvas(fsm_.Popup);
				fsm_.Popup.SetActive(false);
				popup_item_ = fsm_.Popup.GetComponent<CpResultPopupItem>();

				GameObject m = UnityEngine.Object.Instantiate(fsm_.MooglePrefab) as GameObject;
				fsm_.AddForeGroundCanvas(m);

				moogle_animation_ = m.GetComponent<Animator>();

				List<UserEnhanceTable.UserEnhanceData> enhance = new List<UserEnhanceTable.UserEnhanceData>(5);

				// Collects every enhancement row whose level equals the user's new rank, for the
				// popup to list.
				int enhance_ability_count = fsm_.GetMasterData().UserEnhanceTable.GetAllData.Count;
				for(int index = 0; index < enhance_ability_count; ++index)
				{
					if(fsm_.GetMasterData().UserEnhanceTable.GetAllData[index].Level == game_main_.UserInfo.UserLv.Value)
					{
						enhance.Add(fsm_.GetMasterData().UserEnhanceTable.GetAllData[index]);
					}
				}

				popup_item_.SetOnClicCallback = OnClick;
				popup_item_.Setup(game_main_.UserInfo.UserLv.Value, enhance);

				moogle_animation_.SetTrigger("Open");
				// The moogle animation starts now, and InvokeCall opens the popup one second
				// later.
				fsm_.InvokeCall(OpenPopup, 1.0f);
			}

			public void OpenTutorialPop()
			{
				fsm_.ShowTutorialPopup("TUTORIAL_RANK_UP", OnCloseTutorialPop);
			}

			public void OnCloseTutorialPop()
			{
				// Clearing the flag lets OnClick respond again, and the flags are then saved to
				// the server.
				do_tutorial_popup_ = false;
				fsm_.RequestEventFlgSave(OnCompleteSave);
			}

			private void OnCompleteSave(bool success, string result_message) {
				if (success) {
					// After the save, a JOB reward leads to JobGetState, otherwise StampState
					// follows.
					if (fsm_.IsJobGet) 	Fsm.SendEvent((int)StateEvent.Finished);
					else				Fsm.SendEvent((int)StateEvent.Skip);
				} else {
					// A failed save is requested again with the same callback, repeating until one
					// succeeds.
					fsm_.RequestEventFlgSave(OnCompleteSave);
				}
			}
			public void OpenPopup() {
				fsm_.PlaySE(CpSoundEnum.kSeFieldRankUp);
				fsm_.Popup.SetActive (true);
				popup_item_.Open ();
			}

			private void OnClick()
			{
				// Taps are ignored while the rank-up tutorial popup is open.
				if(do_tutorial_popup_) {
					return;
				}
				fsm_.PlaySE(CpSoundEnum.kTapSoundId);
				moogle_animation_.SetTrigger("Close");
				popup_item_.Close();
				// The close animations run and CloseAction follows one second later.
				fsm_.InvokeCall(CloseAction, 1.0f);
			}

			public void CloseAction()
			{
				// While the rank-up tutorial flag is unset, the tutorial popup opens and the
				// transition waits for its close and save; otherwise the state moves on at once.
				if(CpGameEventFlagAccessor.GetFlag("TUTORIAL_USER_RANK_UP") == false) {
					do_tutorial_popup_ = true;
					OpenTutorialPop();
					// The flag is set before the save in OnCloseTutorialPop, so that save includes
					// it.
					CpGameEventFlagAccessor.SetFlag("TUTORIAL_USER_RANK_UP", true);
				} else if (fsm_.IsJobGet) {
					Fsm.SendEvent((int)StateEvent.Finished);
				} else {
					Fsm.SendEvent((int)StateEvent.Skip);
				}
			}


			public void OnTransitionEffectEnd() {
				Fsm.SendEvent ((int)StateEvent.Skip);
			}
		}

		/// <summary>
		/// ランクアップ・ジョブ取得の判定
		/// </summary>
		protected class Next : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			CpQuestResultSceneFsm fsm_;

			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;
				// Recomputed on each entry from original categories, so treasure rows that became
				// jobs in UpdateRewardData do not count.
				fsm_.IsJobGet = false;

				// The null check covers runs where InitializeState does not assign Reward, as for
				// exits other than Clear.
				for ( int i = 0; fsm_.Reward != null && i < fsm_.Reward.Count; i++ ) {
					if (fsm_.Reward[i].BeforeAssetCategory == EnumDefine.ASSET_CATEGORY.JOB) {
						fsm_.IsJobGet = true;
					}
				}

				if (fsm_.IsLevelUp) {
					Fsm.SendEvent((int)StateEvent.Finished);
				} else if (fsm_.IsJobGet) {
					Fsm.SendEvent((int)StateEvent.Jobget);
				} else {
					Fsm.SendEvent((int)StateEvent.Skip);
				}
			}
		}

		/// <summary>
		/// スタンプカード状態
		/// </summary>
		protected class StampState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;
			private CpGameMain game_main_;
			
			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;
				game_main_ = fsm_.GetGameMain();
				int isCompleted = 0;
				int pressedNo = 0;

				// Stamp values stay 0 when there is no result response.
				if (fsm_.ResultResponse != null) {
					isCompleted = fsm_.ResultResponse.StampComplete;
					pressedNo = fsm_.ResultResponse.StampPressedNo;
				}

				// Outside the tutorial, the stamp card scene is pushed with the dungeon id, a
				// completion flag that is true when StampComplete equals 1, and the pressed
				// number; in the tutorial the state goes straight to ExecState.
				if (!fsm_.is_tutorial_) {
					CpStampCardFsm.SceneStartParameter scene_start_parameter = new CpStampCardFsm.SceneStartParameter();
					scene_start_parameter.WorldDungeonId = game_main_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
					scene_start_parameter.IsComplete = (isCompleted == 1);
					scene_start_parameter.PressedNo = pressedNo;
					scene_start_parameter.CompleteCallback = OnEndStampScene;
					
					fsm_.PushScene( "StampCard", scene_start_parameter, false );
				} else {
					Fsm.SendEvent( (int)StateEvent.Skip );
				}
			}

			private void OnEndStampScene()
			{
				// Only dungeon id 12 with an uncleared battle goes on to TutorialState; every
				// other case goes to ExecState.
				if (game_main_.BattleSceneInfo.WorldDungeonData.WorldDungeonId == 12
					&& !fsm_.GetGameMain().BattleSceneInfo.IsClear) {
					Fsm.SendEvent( (int)StateEvent.Finished );
				} else {
					Fsm.SendEvent( (int)StateEvent.Skip );
				}
			}
		}


		/// <summary>
		/// チュートリアル
		/// </summary>
		protected class TutorialState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase
		{
			private CpQuestResultSceneFsm fsm_;
			protected CpTutorialProgressFsm progress_fsm_;

			private const string TUTORIAL_MISSION_INCENTIVE = "MISSION_INCENTIVE001";
			private CpCommonPopS1Btn popup_;


			public override void Enter()
			{
				fsm_ = this.Owner as CpQuestResultSceneFsm;

				// チュートリアルポップアップ用OKボタン
				if(popup_ == null) {
					// コモンポップを生成して破棄せずに再利用する
					popup_ = UnityEngine.Object.Instantiate(fsm_.GetCommonPopS1Btn());
					// Created once per state instance, reused on later entries, and starts closed.
					fsm_.AddForeGroundCanvas(popup_);
					popup_.Closed();
				}

				// If the mission tutorial was already seen, the state finishes at once.
				bool check_flag = CpGameEventFlagAccessor.GetFlag(TUTORIAL_MISSION_INCENTIVE);
				if(check_flag) {
					Next();
				} else {
					fsm_.ShowTutorialPopup(TUTORIAL_MISSION_INCENTIVE, OnPopup);
				}
			}

			private void OnPopup() {
				// Marks the tutorial as seen, saves the flags, then force-loads; the state
				// finishes only when both succeed.
				CpGameEventFlagAccessor.SetFlag(TUTORIAL_MISSION_INCENTIVE, true);
				fsm_.RequestEventFlgSave(OnCompleteSave);
			}

			private void OnCompleteSave(bool success, string result_message) {
				// Hides any loading overlay first; on success it is shown again for the force
				// load.
				fsm_.GetCommonLoading().Hide();
				if (success) {
					fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					fsm_.RequestForceLoad(OnCompleteLoadSave);
				} else {
					// A failure shows the message in the shared popup and retries the save when OK
					// is pressed.
					popup_.SetUp(result_message, "ＯＫ");
					popup_.OnClickOkEvent += OnClickCommonOk;
					popup_.Open();
				}
			}

			private void OnClickCommonOk() {
				// The handler unsubscribes itself before retrying so repeated failures do not
				// stack handlers on the reused popup.
				popup_.OnClickOkEvent -= OnClickCommonOk;
				popup_.Close();
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				fsm_.RequestEventFlgSave(OnCompleteSave);
			}

			/// <summary>
			/// On success the state finishes; on failure the same popup offers a retry of the force
			/// load.
			/// </summary>
			private void OnCompleteLoadSave(bool success, string message) {
				fsm_.GetCommonLoading().Hide();
				if (success) {
					Next();
				} else {
					popup_.SetUp (message, "ＯＫ");
					popup_.OnClickOkEvent += OnClickCommonLoadOk;
					popup_.Open();
				}
			}

			private void OnClickCommonLoadOk() {
				fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
				popup_.OnClickOkEvent -= OnClickCommonLoadOk;
				popup_.Close();

				fsm_.RequestForceLoad(OnCompleteLoadSave);
			}
			private void Next() {
				Fsm.SendEvent((int)StateEvent.Finished);
			}
		}

		/// <summary>
		/// ステートマシンのイベント名
		/// </summary>
		private enum StateEvent : int
		{
			/// <summary>
			/// Event codes sent by the states; the transition table pairs each code with a source
			/// state, so a code such as Skip leads somewhere different from each state.
			/// </summary>
			Finished = 0,			// 通常終了イベント
			Back,					// 戻り処理専用終了イベント		
			Skip,					// ロードのみの場合、結果表示逹をskip
			Jobget,					// ジョブ取得時
			Tutorial,				// チュートリアル
		}
	}
}

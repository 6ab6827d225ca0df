/*
 * Runs a Unity scene as a finite-state machine: the states are the nested StateBase classes, and
 * InitStateTableImpl_ wires the transitions between them using StateEvent values cast to int.
 * Control starts in Initialize and fetches the user's stamina and recovery-medicine data from the
 * server. It then builds one CpQuestNetherBeastInfo per selectable area from master data. Next it
 * opens the area list, or, when the start parameter names a matching area, goes straight to
 * loading that area's dungeon list. Each state reads and writes shared selection properties on the
 * owning scene, so later states act on what earlier ones chose. Sub-screens are pushed scenes or
 * popups whose callbacks send Finished to return to the list that opened them, and each list state
 * attaches its UI handlers on entry and detaches them in Exit.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK
{
	namespace Chopin
	{
		/// <summary>
		/// 神獣戦Scene.
		/// </summary>
		public class CpQuestNetherBeastScene : CpSceneBaseWithTitlePanelFsm
		{
			/// <summary>
			/// 遷移時に受け取るパラメータ
			/// </summary>
			public class CpSceneStartInfo
			{
				/// <summary>
				/// 遷移先エリアID
				/// </summary>
				private int to_area_id_ = -1;

				/// <summary>
				/// 遷移先エリアIDを取得/設定する
				/// </summary>
				/// <value>遷移先エリアID</value>
				public int ToAreaId {
					get {
						return to_area_id_;
					}
					set {
						to_area_id_ = value;
					}
				}
			}

			/// <summary>
			/// 神獣エリア選択UI
			/// NOTE: Initializeステートで初期化する
			/// </summary>
			/// <value>NbAreaSelect</value>
			public CpQuestNetherBeastAreaSelect NbAreaSelectUi { get; set; }

			/// <summary>
			/// ダンジョン選択UI
			/// NOTE: Initializeステートで初期化する
			/// </summary>
			/// <value>NbDungeonSelect</value>
			public CpQuestNetherBeastDungeonSelect NbDungeonSelectUi { get; set; }
			
			/// <summary>
			/// 遷移時に渡ってきたパラメータ.
			/// </summary>
			private CpSceneStartInfo scene_start_info_ = null;

			/// <summary>
			/// 遷移時に渡ってきたパラメータを取得/設定する.
			/// </summary>
			/// <value>遷移パラメータ</value>
			public CpSceneStartInfo SceneStartInfo {
				get
				{
					return scene_start_info_;
				}
				set
				{
					scene_start_info_ = value;
				}
			}

			/// <summary>
			/// 神獣情報リスト.
			/// </summary>
			private List<CpQuestNetherBeastInfo> nether_beast_info_list_ = null;

			/// <summary>
			/// 神獣情報リストを取得/設定する.
			/// </summary>
			/// <value>CpNetherBeastInfoList 神獣情報リスト</value>
			public List<CpQuestNetherBeastInfo> NetherBeastInfoList
			{
				get
				{
					return nether_beast_info_list_;
				}
				set
				{
					nether_beast_info_list_ = value;
				}
			}

			//---------------------------------------
			// 選択した神獣エリア情報
			//---------------------------------------
			private CpQuestNetherBeastInfo selected_nether_beast_info_ = null;

			/// <summary>
			/// Set by CheckSkipToArea or by a cell tap in AreaSelect, then read by GetBannerData,
			/// GetDungeonSelectInfo, DungeonSelect, DungeonDetail's caller, RecoverySelect and
			/// Ranking; none of them checks it for null, so it must be set before the FSM reaches
			/// any of them.
			/// </summary>
			public CpQuestNetherBeastInfo SelectedNetherBeastInfo
			{
				get
				{
					return selected_nether_beast_info_;
				}
				set
				{
					selected_nether_beast_info_ = value;
				}
			}

			//--------------------------------------------------------
			// 回復薬情報
			//--------------------------------------------------------
			/// <summary>
			/// 回復薬情報リスト.
			/// </summary>
			private List<CpQuestRecoveryMedicineInfo> nether_beast_recovery_medicine_info_list_ = null;

			/// <summary>
			/// 神獣で使用可能な回復薬情報リストを取得/設定する.
			/// </summary>
			/// <value>回復薬情報リスト</value>
			public List<CpQuestRecoveryMedicineInfo> NbRecoveryMedicineInfoList
			{
				get
				{
					return nether_beast_recovery_medicine_info_list_;
				}
				set
				{
					nether_beast_recovery_medicine_info_list_ = value;
				}
			}

			/// <summary>
			/// 選択した回復薬情報.
			/// </summary>
			private CpQuestRecoveryMedicineInfo selected_nb_recovery_medicine_info_ = null;

			/// <summary>
			/// 神獣戦で選択した回復薬情報を取得/設定する.
			/// </summary>
			/// <value>回復薬情報</value>
			public CpQuestRecoveryMedicineInfo SelectedNbRecoveryMedicineInfo
			{
				get
				{
					return selected_nb_recovery_medicine_info_;
				}
				set
				{
					selected_nb_recovery_medicine_info_ = value;
				}
			}

			/// <summary>
			/// Prefab copied once in Initialize into NbAreaSelectUi; the states work on that copy,
			/// not on this reference.
			/// </summary>
			[SerializeField][Tooltip("神獣戦エリア選択リスト")]
			private CpQuestNetherBeastAreaSelect nether_beast_area_select_ui_base_ = null;

			/// <summary>
			/// Prefab copied once in Initialize into NbDungeonSelectUi.
			/// </summary>
			[Tooltip("神獣戦ダンジョン選択リスト")] [SerializeField]
			private CpQuestNetherBeastDungeonSelect nether_beast_dungeon_select_ui_base_ = null;

			/// <summary>
			/// Prefab for the ranking popup; the Ranking state instantiates a new copy from it on
			/// each entry.
			/// </summary>
			[SerializeField][Tooltip("神獣戦エリアランキング")]
			private CpWorldRankingPopup nb_ranking_ui_base_ = null;
			
			//-------------------------------------------------------
			// 選択したダンジョンとパネル情報
			//-------------------------------------------------------
			private CpQuestNetherBeastInfo.CpQuestNbDungeonInfo selected_nb_dungeon_info_ = null;

			/// <summary>
			/// Dungeon tapped in DungeonSelect; DungeonDetail reads its DungeonData.WorldDungeonId
			/// to build the pushed scene's parameter.
			/// </summary>
			public CpQuestNetherBeastInfo.CpQuestNbDungeonInfo SelectedNbDungeonInfo
			{
				get
				{
					return selected_nb_dungeon_info_;
				}
				set
				{
					selected_nb_dungeon_info_ = value;
				}
			}

			//-----------------------------------------------------------
			// 神獣バナーデータ
			//-----------------------------------------------------------
			private NbBannerData selected_nb_banner_data_;
			/// <summary>
			/// Banner passed with a reward-ranking tap in DungeonSelect; RewardRanking reads its
			/// action_type and scene_name.
			/// </summary>
			public NbBannerData SelectedNbBannerData
			{
				get
				{
					return selected_nb_banner_data_;
				}
				set
				{
					selected_nb_banner_data_ = value;
				}
			}

			/// <summary>
			/// 破棄時処理
			/// </summary>
			protected override void OnDestroy()
			{
				// The base teardown runs first, then the inspector prefab references are dropped;
				// the instantiated copies held in NbAreaSelectUi and NbDungeonSelectUi are not
				// touched here.
				base.OnDestroy ();
				nether_beast_area_select_ui_base_ = null;
				nether_beast_dungeon_select_ui_base_ = null;
				nb_ranking_ui_base_ = null;
			}
			
			/// <summary>
			/// <see cref="SELLEVIK.Chopin.CpSceneBaseFsm" />の状態テーブルを初期化する.
			/// </summary>
			protected override void InitStateTableImpl_()
			{
				// --------------------------------------------------
				// 初期化
				// --------------------------------------------------
				AddTransition<Initialize, GetNbUserInfo>((int)StateEvent.Finished);

				// -----------------------------------------------
				// 神獣戦利用者情報を取得
				// -----------------------------------------------
				AddTransition<GetNbUserInfo, GetAreaSelectInfo>((int)StateEvent.Finished);
				// A failed user-info fetch leaves the scene entirely, fading back to the Quest
				// scene once the error popup is dismissed.
				AddTransition<GetNbUserInfo, BackQuestScene>((int)StateEvent.Error);

				// ---------------------------------------------------
				// エリア選択画面情報を取得
				// ---------------------------------------------------
				AddTransition<GetAreaSelectInfo, CheckSkipToArea>((int)StateEvent.Finished);
				
				// ---------------------------------------------------
				// エリアを飛ばす先をチェック
				// ---------------------------------------------------
				AddTransition<CheckSkipToArea, AreaSelect>((int)StateEvent.AreaSelect);
				// The skip branch goes to GetDungeonSelectInfo rather than DungeonSelect, so the
				// medicine list and banner data are loaded exactly as after a manual area tap.
				AddTransition<CheckSkipToArea, GetDungeonSelectInfo>((int)StateEvent.DungeonSelect);

				// ---------------------------------------------------
				// エリア選択
				// ---------------------------------------------------
				// ダンジョン選択
				AddTransition<AreaSelect, GetDungeonSelectInfo>((int)StateEvent.DungeonSelect);
				// 招待コードを入力
				AddTransition<AreaSelect, InviteCodeInput>((int)StateEvent.InviteCodeInput);
				// 遊び方
				AddTransition<AreaSelect, Help>((int)StateEvent.Help);
				// クエスト選択に戻る
				AddTransition<AreaSelect, BackQuestScene>((int)StateEvent.BackQuestScene);

				// 招待コードを入力
				AddTransition<InviteCodeInput, AreaSelect>((int)StateEvent.Finished);

				// 遊び方
				AddTransition<Help, AreaSelect>((int)StateEvent.Finished);

                // ---------------------------------------------------
                // ダンジョン選択画面情報を取得
                // ---------------------------------------------------
                AddTransition<GetDungeonSelectInfo, GetBannerData>((int)StateEvent.Finished);

                // ---------------------------------------------------
                // 神獣バナー情報を取得
                // ---------------------------------------------------
                AddTransition<GetBannerData, DungeonSelect>((int)StateEvent.Finished);
                // A banner fetch error returns to the area list; the dungeon list has not been
                // opened yet on this path, so nothing needs closing first.
                AddTransition<GetBannerData, AreaSelect>((int)StateEvent.Error);

                // ---------------------------------------------------
                // ダンジョン選択
                // ---------------------------------------------------
                // ダンジョン詳細
                AddTransition<DungeonSelect, DungeonDetail>((int)StateEvent.DungeonDetail);
				
				// 神獣戦用回復薬選択
				AddTransition<DungeonSelect, RecoverySelect>((int)StateEvent.RecoverySelect);

				// ランキング
				AddTransition<DungeonSelect, Ranking>((int)StateEvent.Ranking);
				
				// 報酬ランキング
				AddTransition<DungeonSelect, RewardRanking>((int)StateEvent.RewardRanking);

				// エリア選択画面に戻る
				AddTransition<DungeonSelect, DungeonSelectClose>((int)StateEvent.AreaSelect);

				// エリア選択に戻る
				AddTransition<DungeonSelectClose, AreaSelect>((int)StateEvent.AreaSelect);

				// ダンジョン詳細
				AddTransition<DungeonDetail, DungeonSelect>((int)StateEvent.Finished);

				// 神獣戦用回復薬選択
				AddTransition<RecoverySelect, DungeonSelect>((int)StateEvent.Finished);

				// ランキング
				AddTransition<Ranking, DungeonSelect>((int)StateEvent.Finished);
				
				// 報酬ランキング
				AddTransition<RewardRanking, DungeonSelect>((int)StateEvent.Finished);

				// --------------------------------------------------------
				// クエスト選択に戻る
				// --------------------------------------------------------
				AddTransition<AreaSelect, BackQuestScene>(-100);
				// These two edges use the raw value -100, which lies outside StateEvent's 0 to 11
				// range, so only code that sends that literal number can follow them.
				AddTransition<DungeonSelect, DungeonSelectClose>(-100);

				// 開始は初期化から
				SetStartState<Initialize>();
			}
			
			/// <summary>
			/// 深度を取得.
			/// </summary>
			/// <returns>深度</returns>
			protected override float GetCanvasDepth()
			{
				// Fixed depth value handed to the base class for this scene's canvas.
				return 5f;
			}
			
			/// <summary>
			/// 初期化
			/// </summary>
			protected class Initialize : StateBase
			{
				/// <summary>
				/// Enter this instance.
				/// </summary>
				public override void Enter() 
				{
					// Every state casts Owner to this scene type to reach the shared properties
					// and the private prefab fields.
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					// 遷移パラメータを保存
					fsm.SceneStartInfo = fsm.StartParameter as CpSceneStartInfo;
					// The start parameter is read once and cleared; if it is of any other type the
					// cast yields null, which CheckSkipToArea treats as no area requested.
					fsm.StartParameter = null;

					// Each list UI is created only when missing, so it is built once per scene
					// instance and afterwards AreaSelect and DungeonSelect only call SetUp and
					// Open on it.
					if(fsm.NbAreaSelectUi == null){
						fsm.NbAreaSelectUi = GameObject.Instantiate<CpQuestNetherBeastAreaSelect>(fsm.nether_beast_area_select_ui_base_);
						fsm.Canvas.AddUI(fsm.NbAreaSelectUi.gameObject);
					}

					if(fsm.NbDungeonSelectUi == null){
						fsm.NbDungeonSelectUi = GameObject.Instantiate<CpQuestNetherBeastDungeonSelect>(fsm.nether_beast_dungeon_select_ui_base_);
						fsm.Canvas.AddUI(fsm.NbDungeonSelectUi.gameObject);
					}

					// シーン内で使用するタイトルパネルを生成
					fsm.InstantiateTitlePanel ();
					// タイトルパネルのBinderスクリプトを閉じておく
					fsm.SceneTitleBinderScript.Closed ();

					// 共通のヘッダーとフッターを開く
					fsm.GetHeader ().Open ();
					// Header and footer are opened here; no later state in this scene touches
					// them.
					fsm.GetFooter ().Open ();

					// Initialize has no asynchronous work, so it hands off to GetNbUserInfo from
					// inside Enter.
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			/// <summary>
			/// 神獣戦で使用できる回復薬情報を取得
			/// </summary>
			protected class GetNbUserInfo : StateBase
			{
				/// <summary>
				/// Kept in a field because the response callback runs after Enter has returned.
				/// </summary>
				private CpQuestNetherBeastScene fsm_;
				public override void Enter()
				{
					fsm_ = Owner as CpQuestNetherBeastScene;
					
					// The loading overlay stays up until OnResponse_NbUserInfo hides it, whatever
					// the outcome.
					fsm_.GetCommonLoading ().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
					// The request builder is empty, so this call sets no request fields of its
					// own.
					GenericClient<GetNetherBeastUserInfoRequest, GetNetherBeastUserInfoResponse>.DoRequest((GetNetherBeastUserInfoRequest request) => {

					}, OnResponse_NbUserInfo, true);
				}

				/// <summary>
				/// ユーザー情報取得のレスポンス
				/// </summary>
				/// <param name="response"></param>
				private void OnResponse_NbUserInfo(GetNetherBeastUserInfoResponse response){
					fsm_.GetCommonLoading().Hide();
					// A null response is handled as a network failure; the Error event is sent
					// only after the player presses OK, leading to BackQuestScene.
					if(response == null) {
						fsm_.ShowCommonPopS1Btn(fsm_.GetNetworkErrMsg() , ()=>{Fsm.SendEvent((int)StateEvent.Error);}, "ＯＫ");
					} 
					else if(response.result == (int)ApiResult.SUCCESS || response.result == (int)ApiResult.CONNECT_CROQUIS_NEINVETABLE || response.result == (int)ApiResult.CONNECT_CROQUIS_MAINTENANCE) 
					{
						// The success branch accepts SUCCESS and the two other ApiResult codes
						// named in the condition; in all three, the stamina and recovery-medicine
						// lists from the response are imported into the user's containers before
						// the FSM moves on to build the area list.
						CpUserInfo user_info = fsm_.GetGameMain().UserInfo;
						user_info.StaminaContainer.ImportData(response.userStaminaList);
						user_info.RecoveryMedicineContainer.ImportData(response.userRecoveryMedicineList);
						Fsm.SendEvent((int)StateEvent.Finished);
					} else{
						// Any other result shows the server's detail text and, after OK, follows
						// the same Error edge back to the Quest scene.
						fsm_.ShowCommonPopS1Btn(response.detail, ()=>{Fsm.SendEvent((int)StateEvent.Error);}, "ＯＫ");
					}
				}
			}

			/// <summary>
			/// エリア選択画面情報を取得
			/// </summary>
			protected class GetAreaSelectInfo : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					CpMasterData master_data = fsm.GetMasterData ();
					CpUserInfo user_info = fsm.GetGameMain ().UserInfo;
					
					// The list is allocated once and cleared on every entry, so a re-entry never
					// appends a second copy of the areas.
					if(fsm.NetherBeastInfoList == null){
						fsm.NetherBeastInfoList = new List<CpQuestNetherBeastInfo>();
					}
					fsm.NetherBeastInfoList.Clear();
					
					//エリアリストを取得
					List<WorldAreaTable.WorldAreaData> area_data_list = master_data.GetSelectableAreaList (0, EnumDefine.QUEST_AREA_CATEGORY_TYPE.NETHER_BEAST);
					
					// One CpQuestNetherBeastInfo is built per area returned by master data, in the
					// same order; if no areas come back the list stays empty and CheckSkipToArea
					// can only choose AreaSelect.
					for(int i = 0, size = area_data_list.Count;i < size;++i){
						fsm.NetherBeastInfoList.Add(new CpQuestNetherBeastInfo(area_data_list[i] , user_info));
					}
					
					Fsm.SendEvent ((int)StateEvent.Finished);
				}
			}

			/// <summary>
			/// エリアを飛ばす先をチェック
			/// </summary>
			protected class CheckSkipToArea : StateBase
			{
				public override void Enter(){
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;

					// A ToAreaId of zero or below (the field starts at -1), or no start info at
					// all, means no area was requested and the area list is shown.
					if(fsm.SceneStartInfo != null && fsm.SceneStartInfo.ToAreaId > 0){
						//選択エリアが指定された場合はエリア選択ではなくダンジョン選択へ
						int size = fsm.NetherBeastInfoList.Count;
						for (int i = 0; i < size; ++i)
						{
							CpQuestNetherBeastInfo nb_info = fsm.NetherBeastInfoList[i];
							// The first area whose AreaId matches the requested id is selected and
							// the loop stops. Example: ToAreaId 7 against areas 3, 7 and 9 selects
							// the second entry.
							if(nb_info.AreaData.AreaId == fsm.SceneStartInfo.ToAreaId)
							{
								fsm.SelectedNetherBeastInfo = nb_info;
								break;
							}
						}

						// Branches on the selection property rather than a local flag; with no
						// match and nothing selected before, it is still null and the area list is
						// shown.
						if(fsm.SelectedNetherBeastInfo != null){
							Fsm.SendEvent ((int)StateEvent.DungeonSelect);
						}else{
							Fsm.SendEvent ((int)StateEvent.AreaSelect);
						}
					}else{
						Fsm.SendEvent ((int)StateEvent.AreaSelect);
					}
				}

				public override void Exit(){
				}
			}

			/// <summary>
			/// エリア選択
			/// </summary>
			protected class AreaSelect : StateBase
			{
				private CpQuestNetherBeastScene fsm_;

				/// <summary>
				/// 状態開始時に呼ばれます
				/// </summary>
				public override void Enter()
				{
					// Saved in a field for the click handlers and Exit, which run after Enter
					// returns.
					fsm_ = Owner as CpQuestNetherBeastScene;

					// Text table id 23018 supplies the area-list title; InviteCodeInput uses the
					// same id for its pushed scene's title.
					fsm_.ChangeTitlePanel (TextTablePeer.GetText (23018));
					//タイトルパネルを開く
					if (!fsm_.SceneTitleBinderScript.IsOpened) {
						fsm_.SceneTitleBinderScript.Open ();
					}
					
					//フェードイン処理
					fsm_.FadeIn(null, false);
					
					//--------------------------------------------
					// 神獣戦エリア選択を開く
					//--------------------------------------------
					fsm_.NbAreaSelectUi.SetUp(fsm_.NetherBeastInfoList);
					// Handlers are attached in the open callback, or at once when the UI is
					// already open (as on return from Help or invite code input), so taps made
					// before the list finishes opening reach no handler.
					if (!fsm_.NbAreaSelectUi.IsOpened) {
						fsm_.NbAreaSelectUi.Open (()=>{
							SetUp ();
						});
					}else{
						SetUp ();
					}
				}

				/// <summary>
				/// Detaches everything SetUp attached, so no handler of this state fires while
				/// another state is active and re-entry does not subscribe twice; if Exit runs
				/// before SetUp, C# -= on a handler that was never added leaves the delegate
				/// unchanged.
				/// </summary>
				public override void Exit(){
					fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackButton;

					if(fsm_.NbAreaSelectUi != null){
						fsm_.NbAreaSelectUi.OnClickHelpButtonEvent -= OnClick_HelpButtonEvent;
						fsm_.NbAreaSelectUi.OnClickCodeInputButtonEvent -= OnClick_CodeInputButtonEvent;
						fsm_.NbAreaSelectUi.OnSelectedNetherBeastCellEvent -= OnSelected_NetherBeastCellEvent;
					}
				}

				private void SetUp(){
					fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClick_BackButton;

					fsm_.NbAreaSelectUi.OnClickHelpButtonEvent += OnClick_HelpButtonEvent;
					fsm_.NbAreaSelectUi.OnClickCodeInputButtonEvent += OnClick_CodeInputButtonEvent;
					fsm_.NbAreaSelectUi.OnSelectedNetherBeastCellEvent += OnSelected_NetherBeastCellEvent;
				}

				/// <summary>
				/// Sends BackQuestScene, which fades out and starts the Quest scene.
				/// </summary>
				private void OnClick_BackButton(GameObject item){
					fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
					Fsm.SendEvent((int)StateEvent.BackQuestScene);
				}

				private void OnClick_HelpButtonEvent(){
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					Fsm.SendEvent ((int)StateEvent.Help);
				}

				private void OnClick_CodeInputButtonEvent(){
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					Fsm.SendEvent((int)StateEvent.InviteCodeInput);
				}

				/// <summary>
				/// The tapped area becomes the shared selection before the fade, so
				/// GetDungeonSelectInfo and GetBannerData see it.
				/// </summary>
				private void OnSelected_NetherBeastCellEvent(CpQuestNetherBeastInfo info){

					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					fsm_.SelectedNetherBeastInfo = info;
					
					// Fade-out, then list close, then the event: DungeonSelect is sent only after
					// both callbacks have run, and leads to GetDungeonSelectInfo.
					fsm_.FadeOut (() => {
						//エリア選択を閉じる
						fsm_.NbAreaSelectUi.Close(()=>{
							Fsm.SendEvent ((int)StateEvent.DungeonSelect);
						});
					}, false);
				}
			}

            /// <summary>
            /// バナーデータを取得
            /// </summary>
            protected class GetBannerData : StateBase
            {
                private CpQuestNetherBeastScene fsm_;

                public override void Enter()
                {
                    fsm_ = Owner as CpQuestNetherBeastScene;
                
                    fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
                    GenericClient<GetNbBannerDataRequest, GetNbBannerDataResponse>.DoRequest((request) => {
                        // The only request field is the selected area's WorldAreaId, so
                        // SelectedNetherBeastInfo must be set before this state is entered.
                        request.world_area_id = fsm_.SelectedNetherBeastInfo.AreaData.WorldAreaId;
                    }, OnResponse_GetBannerData, true);
                }

                /// <summary>
                /// バナーデータ取得Apiのレスポンス
                /// </summary>
                /// <param name="response"></param>
                private void OnResponse_GetBannerData(GetNbBannerDataResponse response)
                {
                    fsm_.GetCommonLoading().Hide();

                    // Both a null response and a non-success result show a popup and send Error
                    // after OK, which returns to AreaSelect; unlike the user-info call, no other
                    // result code counts as success here.
                    if (response == null)
                    {
                        fsm_.ShowCommonPopS1Btn(fsm_.GetNetworkErrMsg(), () => { Fsm.SendEvent((int)StateEvent.Error); }, "ＯＫ");
                    }
                    else if (response.result != (int)ApiResult.SUCCESS)
                    {
                        fsm_.ShowCommonPopS1Btn(response.detail, () => { Fsm.SendEvent((int)StateEvent.Error); }, "ＯＫ");
                    }
                    else
                    {
                        // Banners are stored on the selected area info, which DungeonSelect then
                        // passes to the dungeon UI's SetUp.
                        fsm_.SelectedNetherBeastInfo.BannerDataList = response.bannerList;
                        Fsm.SendEvent((int)StateEvent.Finished);
                    }
                }
            }

            /// <summary>
            /// ダンジョン選択画面情報を取得
            /// </summary>
            protected class GetDungeonSelectInfo : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					CpUserInfo user_info = fsm.GetGameMain ().UserInfo;
					
					// Same allocate-once, clear-each-entry pattern as the area list, so choosing a
					// different area rebuilds the medicine list from scratch.
					if(fsm.NbRecoveryMedicineInfoList == null){
						fsm.NbRecoveryMedicineInfoList = new List<CpQuestRecoveryMedicineInfo>();
					}
					fsm.NbRecoveryMedicineInfoList.Clear();
					
					//---------------------------------------
					// 回復薬情報を取得
					//---------------------------------------
					List<CpUserRecoveryMedicineInfo> recovery_medicine_info_list = user_info.RecoveryMedicineContainer.RecoveryMedicineInfoList;
					
					// Every medicine the user holds is wrapped with its id and possession count as
					// a recovery-medicine asset, then filtered.
					for(int i = 0, size = recovery_medicine_info_list.Count;i < size;++i)
					{
						CpQuestRecoveryMedicineInfo recovery_medicine_info =
							new CpQuestRecoveryMedicineInfo(new ItemStatusInfo(recovery_medicine_info_list[i].RecoveryMedicineId, recovery_medicine_info_list[i].PossessionCount, EnumDefine.ASSET_CATEGORY.RECOVERY_MEDICINE));
						// A medicine is kept when its NetherBeastTypeId is 0 or equals the
						// selected area's. Example: for an area of type 3, medicines of type 0 and
						// 3 are kept and one of type 5 is dropped.
						if(recovery_medicine_info.RecoveryMedicineData.NetherBeastTypeId == 0
						   || recovery_medicine_info.RecoveryMedicineData.NetherBeastTypeId == fsm.SelectedNetherBeastInfo.AreaData.NetherBeastTypeId){
							//神獣戦で使用可能な回復薬のみリストに入れる
							fsm.NbRecoveryMedicineInfoList.Add(recovery_medicine_info);
						}
					}
					
					// Always finishes; an empty medicine list does not stop the flow to
					// GetBannerData.
					Fsm.SendEvent((int)StateEvent.Finished);
				}
			}

			/// <summary>
			/// ダンジョン選択
			/// </summary>
			protected class DungeonSelect : StateBase
			{
				private CpQuestNetherBeastScene fsm_;

				/// <summary>
				/// 状態開始時に呼ばれます
				/// </summary>
				public override void Enter()
				{
					// Entered from GetBannerData and on every return from DungeonDetail,
					// RecoverySelect, Ranking and RewardRanking; those returns come straight here,
					// so the medicine list and banners are not rebuilt.
					fsm_ = Owner as CpQuestNetherBeastScene;

					//タイトルパネルを開く
					fsm_.ChangeTitlePanel (fsm_.SelectedNetherBeastInfo.AreaData.AreaName);
					// The title shows the selected area's name rather than a fixed text id.
					if (!fsm_.SceneTitleBinderScript.IsOpened) {
						fsm_.SceneTitleBinderScript.Open ();
					}
					
					//フェードイン処理
					fsm_.FadeIn(null, false);
					
					// SetUp runs on every entry; on returns from sub-screens the UI is already
					// open, so the handlers are attached immediately.
					fsm_.NbDungeonSelectUi.SetUp(fsm_.SelectedNetherBeastInfo);
					if (!fsm_.NbDungeonSelectUi.IsOpened) {
						fsm_.NbDungeonSelectUi.Open (()=>{
                            SetUp();
						});
					}else{
                        SetUp();
					}
				}

				/// <summary>
				/// Unlike AreaSelect's Exit, there is no null check on NbDungeonSelectUi, which
				/// Initialize creates before this state can be reached.
				/// </summary>
				public override void Exit(){
					fsm_.ButtonEventBinderTitle.onclick_delegater_ -= OnClick_BackButton;
					fsm_.NbDungeonSelectUi.OnSelectedDungeonCellEvent -= OnSelected_DungeonCellEvent;
					fsm_.NbDungeonSelectUi.OnClickRecoveryButtonEvent -= OnClick_RecoveryButtonEvent;
					fsm_.NbDungeonSelectUi.OnClickRankingButtonEvent -= OnClick_RankingButtonEvent;
					fsm_.NbDungeonSelectUi.OnClickRewardRankingButtonEvent -= OnClick_RewardRankingButtonEvent;
				}

				/// <summary>
				/// Paired with Exit: every += here has a matching -= there, and both must change
				/// together.
				/// </summary>
				private void SetUp()
				{
					fsm_.ButtonEventBinderTitle.onclick_delegater_ += OnClick_BackButton;
					fsm_.NbDungeonSelectUi.OnSelectedDungeonCellEvent += OnSelected_DungeonCellEvent;
					fsm_.NbDungeonSelectUi.OnClickRecoveryButtonEvent += OnClick_RecoveryButtonEvent;
					fsm_.NbDungeonSelectUi.OnClickRankingButtonEvent += OnClick_RankingButtonEvent;
					fsm_.NbDungeonSelectUi.OnClickRewardRankingButtonEvent += OnClick_RewardRankingButtonEvent;
				}

				private void OnClick_BackButton(GameObject item){
					fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
					// The AreaSelect event leads to DungeonSelectClose, which closes this list
					// before the area list is shown.
					Fsm.SendEvent((int)StateEvent.AreaSelect);
				}

				/// <summary>
				/// ダンジョン選択時処理
				/// </summary>
				/// <param name="dungeon_info">Dungeon_info.</param>
				private void OnSelected_DungeonCellEvent(CpQuestNetherBeastInfo.CpQuestNbDungeonInfo dungeon_info){
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					// Stored for DungeonDetail, which reads it on entry.
					fsm_.SelectedNbDungeonInfo = dungeon_info;
					Fsm.SendEvent((int)StateEvent.DungeonDetail);
				}

				/// <summary>
				/// 回復ボタンを押下したとき
				/// </summary>
				private void OnClick_RecoveryButtonEvent(){
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					Fsm.SendEvent((int)StateEvent.RecoverySelect);
				}
				
				/// <summary>
				/// ランキングボタンを押下したとき
				/// </summary>
				private void OnClick_RankingButtonEvent(){
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					Fsm.SendEvent((int)StateEvent.Ranking);
				}

				/// <summary>
                /// 報酬ランキングボタンを押下したとき
                /// </summary>
                private void OnClick_RewardRankingButtonEvent(NbBannerData banner_data)
				{
					fsm_.PlaySE(CpSoundEnum.kOkSoundId);
					// The banner is stored before the event so RewardRanking can read it in Enter.
					fsm_.SelectedNbBannerData = banner_data;
					Fsm.SendEvent((int)StateEvent.RewardRanking);
				}
			}

			/// <summary>
			/// ダンジョン詳細
			/// </summary>
			protected class DungeonDetail : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;

					CpQuestDetailScene.SceneParameter scene_start_parameter = new CpQuestDetailScene.SceneParameter();
					// The pushed detail scene receives only the dungeon id; its cancel callback
					// sends Finished, returning to DungeonSelect.
					scene_start_parameter.SelectedDungeonId = fsm.SelectedNbDungeonInfo.DungeonData.WorldDungeonId;
					scene_start_parameter.CancelCallback = (result) => {
						Fsm.SendEvent ((int)StateEvent.Finished);
					};
					
					// Only the cancel path is wired here; this state sets no other callback on the
					// parameter.
					fsm.PushScene ("QuestDetail", scene_start_parameter, false);
				}
				
				public override void Exit(){
				}
			}
			
			/// <summary>
			/// ダンジョン決定用回復薬選択.
			/// </summary>
			protected class RecoverySelect : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					CpRecoveryMedicineUseFsm.CpSceneStartInfo scene_start_parameter = new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
					// The medicine scene is given the selected area's world id and area id; its
					// CompleteCallback sends Finished back to DungeonSelect.
					scene_start_parameter.SelectedWorldId = fsm.SelectedNetherBeastInfo.AreaData.WorldId;
					scene_start_parameter.SelectedAreaId = fsm.SelectedNetherBeastInfo.AreaData.AreaId;
					scene_start_parameter.CompleteCallback = () => {
						Fsm.SendEvent ((int)StateEvent.Finished);
					};
					
					fsm.PushScene ("RecoveryMedicineUse", scene_start_parameter, false);
				}
				
				public override void Exit(){
				}
			}
			
			/// <summary>
			/// ランキング表示.
			/// </summary>
			protected class Ranking : StateBase
			{
				/// <summary>
				/// シーン
				/// </summary>
				private CpQuestNetherBeastScene fsm_ = null;
				
				/// <summary>
				/// ランキングポップアップ
				/// </summary>
				private CpWorldRankingPopup ranking_popup_ = null;
				
				/// <summary>
				/// 状態開始時に呼ばれます
				/// </summary>
				public override void Enter()
				{
					fsm_ = Owner as CpQuestNetherBeastScene;
					
					//ランキングポップアップがなければ生成
					if(ranking_popup_ == null)
					{
						// Exit destroys the popup and clears this field, so each entry builds,
						// registers with the foreground canvas and initialises a fresh copy from
						// the prefab.
						ranking_popup_ = GameObject.Instantiate(fsm_.nb_ranking_ui_base_);
						fsm_.AddForeGroundCanvas(ranking_popup_);
						ranking_popup_.Init();
					}
					
					//閉じるボタン押下時イベント
					ranking_popup_.OnClosedEvent += OnClosed_RankingPopup;
					//ランキングポップアップを開く
					ranking_popup_.OpenPopup(fsm_, CpWorldRankingPopup.eOpenType.SUBJUGATION, fsm_.SelectedNetherBeastInfo.AreaData, fsm_.GetGameMain().MasterData);
				}
				
				public override void Exit()
				{
					// The close handler is removed before the popup's GameObject is destroyed and
					// the field cleared, so the next entry starts without it.
					if(ranking_popup_ != null)
					{
						ranking_popup_.OnClosedEvent -= OnClosed_RankingPopup;
						GameObject.Destroy(ranking_popup_.gameObject);
						ranking_popup_ = null;
					}
				}
				
				/// <summary>
				/// ランキングポップアップが閉じられた時
				/// </summary>
				private void OnClosed_RankingPopup()
				{
					// Closing the popup returns to DungeonSelect, whose Enter re-attaches its own
					// handlers.
					Fsm.SendEvent ((int)StateEvent.Finished);
				}
			}

            /// <summary>
			/// 報酬ランキング表示
			/// </summary>
			protected class RewardRanking : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;

					// Only a banner whose action_type equals 4 opens a web view on its scene_name
					// and waits for it to close; any other value finishes at once, so the tap just
					// returns to DungeonSelect.
					if (fsm.SelectedNbBannerData.action_type == 4)
                    {
                        fsm.OpenWebView(fsm.SelectedNbBannerData.scene_name,
							() => {
								Fsm.SendEvent ((int)StateEvent.Finished);
							});
					}
					else
					{
						Fsm.SendEvent((int)StateEvent.Finished);
					}
				}
			}

			/// <summary>
			/// クエスト入口画面に戻る
			/// </summary>
			protected class BackQuestScene : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					// The Quest scene is started only after the fade-out completes, with no start
					// parameter.
					fsm.FadeOut(()=>{
						fsm.StartScene ("Quest", null);
					}, false);
				}
			}
			
			/// <summary>
			/// ダンジョン選択を閉じてエリア選択に戻る.
			/// </summary>
			protected class DungeonSelectClose : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					// Fades out and closes the dungeon list before sending AreaSelect, mirroring
					// the area list's close on the way in; AreaSelect's Enter then fades back in.
					fsm.FadeOut (()=>{
						fsm.NbDungeonSelectUi.Close(()=>{
							Fsm.SendEvent((int)StateEvent.AreaSelect);
						});
					}, false);
				}
			}
			
			/// <summary>
			/// 招待コードを入力するステート.
			/// </summary>
			protected class InviteCodeInput : StateBase
			{
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;
					
					CpQuestInviteCodeInputScene.CpSceneStartParameter scene_start_parameter = new CpQuestInviteCodeInputScene.CpSceneStartParameter();
					// Reuses the area-list title text id for the pushed scene; the cancel callback
					// returns to AreaSelect via Finished.
					scene_start_parameter.TitleName = TextTablePeer.GetText (23018);

					scene_start_parameter.CancelCallback = () => {
						Fsm.SendEvent ((int)StateEvent.Finished);
					};
					
					fsm.PushScene ("QuestInviteCodeInput", scene_start_parameter, false);
				}
			}

			/// <summary>
			/// 遊び方.
			/// </summary>
			protected class Help : StateBase
			{
				/// <summary>
				/// 遊び方ヘルプID.
				/// </summary>
				private readonly int kNetherBeastHelpId = 76;

				/// <summary>
				/// The fixed help id is cast to HelpTablePeer.KEY; when the help view's callback
				/// runs it sends Finished, which returns to AreaSelect.
				/// </summary>
				public override void Enter()
				{
					CpQuestNetherBeastScene fsm = Owner as CpQuestNetherBeastScene;

					//ヘルプの詳細を表示
					fsm.ShowHelpDetail((HelpTablePeer.KEY)kNetherBeastHelpId, ()=>{
						Fsm.SendEvent((int)StateEvent.Finished);
					}, false);
				}
				
				public override void Exit() 
				{
				}
			}

			/// <summary>
			/// 状態管理上利用するイベント.
			/// </summary>
			private enum StateEvent
			{
				/// <summary>
				/// Members are cast to int for AddTransition and SendEvent, so their declaration
				/// order fixes the values: Finished is 0 and Error is 11.
				/// </summary>
				Finished,			//! 完了
				AreaSelect,			//! エリア選択遷移
				DungeonSelect,		//! ダンジョン選択遷移
				InviteCodeInput,	//! 招待コード入力画面遷移
				Help,				//! ヘルプ画面遷移
				BackQuestScene,		//! クエスト入り口画面遷移
				RecoverySelect,		//! 神獣戦用回復薬選択画面.
				RewardRanking,		//! 報酬ランキング表示.
				Ranking,			//! ランキング表示.
				RecoveryMedicineBuy,//! 回復薬購入画面遷移
				DungeonDetail,		//! ダンジョン詳細画面遷移
				Error,				//! エラー
			}
		}
	}
}

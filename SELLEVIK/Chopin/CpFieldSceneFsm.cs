/*
 * Holds the field scene's shared state, builds its state-machine transition table, and registers
 * scene objects with the managed-scene system that handles glow and scene optimisation. Most
 * members are plain properties over fields, which the state classes and other field components
 * read and write. InitStateTableImpl_ maps each (state, event) pair to a next state, starting at
 * InitializeState. BeginManagedScene registers the field scene, then creates and fills the Battle,
 * Home and Quest managed scenes with their UI disabled. BeginManagedScene_Battle and
 * EndManagedScene_Battle must run as a pair to switch between field and battle. Objects are found
 * by hierarchy path, and a missing object becomes null rather than failing at the lookup.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin {
    public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm {

        //--------------------------------------------------------
        // 定数
        //--------------------------------------------------------

        //最大表示ドロップアイテム
        public const int kMaxShowDropItem = 100;
        /// <summary>
        /// Public constant alongside kMaxShowDropItem; unlike that constant, it isn't used as a
        /// list capacity in this class.
        /// </summary>
        public const int kMaxShowDropItemCell = 20;

        //--------------------------------------------------------
        // フィールド・プロパティ
        //--------------------------------------------------------

        /// <summary>キーのユーザーID</summary>
        private readonly string key_userid_ = "UserId";

        /// <summary>
        /// Both manager fields are public, so outside code can assign them directly even though the
        /// property setters below are private.
        /// </summary>
        public CpFieldManager field_manager_ = null;
        public CpFieldGimmickManager field_gimmick_manager_ = null;
        /// <summary>
        /// Returns the same reference held in field_manager_, so reading through the property or
        /// the public field gives the same object.
        /// </summary>
        public CpFieldManager FieldManager {
            get { return field_manager_; }
            private set { field_manager_ = value; }
        }
        public CpFieldGimmickManager FieldGimmickManager {
            get { return field_gimmick_manager_; }
            private set { field_gimmick_manager_ = value; }
        }

        /// <summary>
        /// Read-only access to the constant key name stored in key_userid_; there's no setter, and
        /// the field is readonly.
        /// </summary>
        public string KeyUserId {
            get { return key_userid_; }
        }
        // BGM
        [SerializeField]
        private string field_bgm_name_ = string.Empty;

        // チュートリアルかどうか
        private bool is_tutorial_ = false;
        public bool IsTutorial {
            get { return is_tutorial_; }
            set { is_tutorial_ = value; }
        }
        /// <summary>
        /// Auto-property with no validation; it starts at 0 until assigned.
        /// </summary>
        public int TutorialID { get; set; }

        // 初期通信
        private CpPhotonServerRequest.CpInitFieldResponse init_response_ = null;
        /// <summary>
        /// Holds the response object as assigned, with no copy; it stays null until something sets
        /// it.
        /// </summary>
        public CpPhotonServerRequest.CpInitFieldResponse InitResponse {
            get { return init_response_; }
            set { init_response_ = value; }
        }

        // 結果通信
        private CpPhotonServerRequest.CpQuestResultResponse result_response_ = null;
        /// <summary>
        /// Stays null until assigned, so readers must cope with a null result response.
        /// </summary>
        public CpPhotonServerRequest.CpQuestResultResponse ResultResponse {
            get { return result_response_; }
            set { result_response_ = value; }
        }

        //DungeonConditionのリスト
        private List<DungeonCondition> dungeonConditionDataList;
        public List<DungeonCondition> DungeonConditionDataList {
            get { return dungeonConditionDataList; }
            set { dungeonConditionDataList = value; }
        }

        /// <summary>
        /// Private auto-property, so only this class can read or write the enemy pickup data.
        /// </summary>
        private EnemyPickupData EnemyPickupData { get; set; }
        
        // クリア報酬情報
        private List<CpRewardData> clearRewardDataList = null;
        /// <summary>
        /// Replaces the whole list reference on set; the field starts as null, not as an empty
        /// list.
        /// </summary>
        public List<CpRewardData> QuestClearRewardDataList {
            get { return clearRewardDataList; }
            set { clearRewardDataList = value; }
        }

        //終了時のコールバック
        private System.Action finish_callback_ = null;
        /// <summary>
        /// A single delegate slot: assigning replaces any earlier callback rather than adding to
        /// it, and it is null until set.
        /// </summary>
        public System.Action FinishCallBack {
            get { return finish_callback_; }
            set { finish_callback_ = value; }
        }

        //クエスト詳細
        [Tooltip("クエスト詳細")]
        [SerializeField]
        private CpQuestDetailPopup quest_detail_ui_base_ = null;
        /// <summary>
        /// An auto-property with its own hidden backing field, separate from the serialized
        /// quest_detail_ui_base_ above; setting one doesn't change the other.
        /// </summary>
        public CpQuestDetailPopup QuestDetailUi { get; set; }

        private bool do_use_input_ = false;
        public bool DoUseInput {
            get { return do_use_input_; }
            set { do_use_input_ = value; }
        }

        private CpUICamera ui_camera_ = null;
        public CpUICamera UICamera {
            get { return ui_camera_; }
            set { ui_camera_ = value; }
        }

        public CpFieldPunEvents field_punEvents = null;

        private CpMasterData master_data_ = null;
        public CpMasterData MasterData {
            get { return master_data_; }
            set { master_data_ = value; }
        }

        /// <summary>
        /// Starts at ExitType.None, so code that reads it before an exit is chosen sees None.
        /// </summary>
        private ExitType exit_type_ = ExitType.None;
        public ExitType Exittype {
            get { return exit_type_; }
            set { exit_type_ = value; }
        }
        private CpThirdpersonCamera thirdperson_ = null;
        public CpThirdpersonCamera ThirdpersonCamera {
            get { return thirdperson_; }
            set { thirdperson_ = value; }
        }

        private string room_name_ = string.Empty;
        private string lobby_name_ = string.Empty;
        public string RoomName {
            get { return room_name_; }
            set { room_name_ = value; }
        }
        public string LobbyName {
            get { return lobby_name_; }
            set { lobby_name_ = value; }
        }
        /// <summary>
        /// Both values start at 0 and have no range checks on set.
        /// </summary>
        public int MaxPlayers { get; set; }
        public int Restriction { get; set; }

        [SerializeField]
        CpFieldCharaModelCreater charamodel_creater_ = null;
        public CpFieldCharaModelCreater FieldCharaModelCreater {
            get { return charamodel_creater_; }
        }

        [SerializeField]
        object battle_scene_prefab_ = null;
        /// <summary>
        /// Read-only view of the serialized field, typed as object, so callers must cast the result
        /// themselves.
        /// </summary>
        public object BattleScenePrefab {
            get { return battle_scene_prefab_; }
        }

        /// <summary>
        /// The three zoom values start at 0 and expose only getters, so only code inside this class
        /// can change them.
        /// </summary>
        float camera_zoom_limit_min_ = 0f;
        public float CameraZoomLimitMin {
            get { return camera_zoom_limit_min_; }
        }

        float camera_zoom_start_ = 0f;
        public float CameraZoomStart {
            get { return camera_zoom_start_; }
        }

        float camera_zoom_limit_max_ = 0f;
        public float CameraZoomLimitMax {
            get { return camera_zoom_limit_max_; }
        }

        private Transform battle_background_ = null;
        public Transform BattleBackGround {
            get { return battle_background_; }
            set { battle_background_ = value; }
        }
        
        private Transform field_background_ = null;
        public Transform FieldBackGround {
            get { return field_background_; }
            set { field_background_ = value; }
        }

        private GameObject sky_dome_btl_ = null;
        public GameObject SkydomeBattle {
            get { return sky_dome_btl_; }
            set { sky_dome_btl_ = value; }
        }

        private GameObject sky_dome_field_ = null;
        public GameObject SkydomeField {
            get { return sky_dome_field_; }
            set { sky_dome_field_ = value; }
        }

         [SerializeField]
        private CpBattleLuaRandom random_ = null;
         /// <summary>
         /// Because this property is named Random, the plain name Random inside this class refers
         /// to it, so UnityEngine.Random must be written out in full here.
         /// </summary>
         public CpBattleLuaRandom Random {
             get { return random_; }
         }        

        /// <summary>
        /// Getter only, and the field starts null, so callers get null until the class itself fills
        /// it.
        /// </summary>
        private CpFieldIni field_ini_data_ = null;
        public CpFieldIni FieldIniData {
            get { return field_ini_data_; }
        }

        [SerializeField]
        private GameObject objects_root_ = null;
        public GameObject ObjectRoot {
            get { return objects_root_; }
        }

        [SerializeField]
        private GameObject shadow_prefab_ = null;
        public GameObject ShadowPrefab {
            get { return shadow_prefab_; }
        }

        [SerializeField]
        private GameObject over_head_info_prefab_ = null;
        /// <summary>
        /// Unlike most serialized prefabs here, this one also has a public setter, so another
        /// prefab can be swapped in at run time.
        /// </summary>
        public GameObject OverHeadInfoPrefab {
            get { return over_head_info_prefab_; }
            set { over_head_info_prefab_ = value; }
        }

        [SerializeField]
        private GameObject ui_guideline_prefab_ = null;
        public GameObject UIGuidelinePrefab {
            get { return ui_guideline_prefab_; }
        }

        private CpFieldGuidelineItem guideline_ui_ = null;
        public CpFieldGuidelineItem GuidelineUI {
            get{ return guideline_ui_;}
            set{ guideline_ui_ = value;}
        }

        private GameObject camera_target_ = null;
        public GameObject CameraTarget {
            get { return camera_target_; }
            set { camera_target_ = value; }
        }

        [SerializeField]
        private GameObject ui_questclearbtn_prefab_ = null;
        public GameObject UIQuestClearButtonPrefab {
            get{ return ui_questclearbtn_prefab_;}
        }

        private CpFieldButonItem clear_button_ = null;
        public CpFieldButonItem ClearButton {
            get { return clear_button_; }
            set { clear_button_ = value; }
        }

        /// <summary>
        /// Starts at 0 and is stored as given; nothing here limits its range.
        /// </summary>
        private float server_time_update_interval_ = 0f;
        public float ServerTimeUpdateInterval {
            get { return server_time_update_interval_; }
            set { server_time_update_interval_ = value; } 
        }

        /// <summary>
        /// Starts at 0 and is stored as given, with no clamping.
        /// </summary>
        private float leaving_limit_count_ = 0f;
        public float LeavingLimitCount {
            get { return leaving_limit_count_; }
            set { leaving_limit_count_ = value; }
        }

        [SerializeField]
        private CpTempAcquisition temp_acquisition_ = null;
        public CpTempAcquisition TempAcquisition {
            get{ return temp_acquisition_;}
            set{ temp_acquisition_ = value;}
        }

        CpFieldInfoItem field_info_item_ = null;
        public CpFieldInfoItem FieldInfoItem
        {
            get { return field_info_item_; }
            set { field_info_item_ = value; }
        }

        [SerializeField]
        private CpStageEffects stage_effect_;
        public CpStageEffects StageEffects {
            get { return stage_effect_; }
        }

        /// <summary>
        /// Both connection thresholds start at 0 and take any int on set, with no check that one is
        /// above the other.
        /// </summary>
        private int connectionstatus_threshold_notgood_ = 0;
        public int ConnectionStatusThresholdNotGood {
            get { return connectionstatus_threshold_notgood_; }
            set { connectionstatus_threshold_notgood_ = value; }
        }

        private int connectionstatus_threshold_bad_ = 0;
        public int ConnectionStatusThresholdBad {
            get { return connectionstatus_threshold_bad_; }
            set { connectionstatus_threshold_bad_ = value; }
        }
 
        // 勝利条件
        private Dictionary<int, int> victory_conditions_enemy_data_ = new Dictionary<int, int>(3);
        /// <summary>
        /// Returns the live dictionary, so callers add and remove entries in place; the capacity of
        /// 3 is only preallocation and the dictionary grows past it.
        /// </summary>
        public Dictionary<int, int> VictoryConditionsEnemyData { get { return victory_conditions_enemy_data_; } }

        // 敗北条件
        private int lose_conditions_data_ = 0;
        /// <summary>
        /// Plain int starting at 0; assignments are stored unchecked.
        /// </summary>
        public int LoseConditionsData {
            get { return lose_conditions_data_; }
            set { lose_conditions_data_ = value; }
        }

		// 表情全般管理クラス
		private CpEmotionControllerTimeOut emotion_controller_ = null;
		/// <summary>
		/// Starts null and can be replaced at any time through the setter.
		/// </summary>
		public CpEmotionControllerTimeOut EmotionController {
			get { return emotion_controller_; } 
			set { emotion_controller_ = value; }
		}

        // フィールドボスを表示するラッパーオブジェクト
        [SerializeField]
        private GameObject character_base_;
        public GameObject CharacterBase {
            get { return character_base_; }
        }

        /// <summary>
        /// kMaxShowDropItem (100) sets only the starting capacity; a List grows past it, so it
        /// doesn't cap the count.
        /// </summary>
        private List<DropItemInfo> drop_reword_ = new List<DropItemInfo>(kMaxShowDropItem);

        /// <summary>
        /// Capacity 100 preallocates storage only; adding a 101st entry makes the list grow.
        /// </summary>
        private List<string> loaded_resource_list_ = new List<string>(100);

        /// <summary>
        /// Typed as UnityEngine.Object, so readers cast it to the concrete asset type they expect.
        /// </summary>
        public UnityEngine.Object BattleBgBase { get; set; }

        [SerializeField]
        protected GameObject field_input_layer_prefab_;
        public GameObject FieldInputLayerPrefab {
            get { return field_input_layer_prefab_; }
        }
        /// <summary>
        /// Set from outside through FieldInputLayer; it is separate from the prefab field above,
        /// which only serves as its source.
        /// </summary>
        protected GameObject field_input_layer_;
        public GameObject FieldInputLayer {
            get { return field_input_layer_; }
            set { field_input_layer_ = value; }
        }

        /// <summary>
        /// Kept separately from FieldInputLayer, so the two may be set at different times and one
        /// may be null while the other isn't.
        /// </summary>
        protected CpFieldInputLayer field_input_layer_script_;
        public CpFieldInputLayer FieldInputLayerScript {
            get { return field_input_layer_script_; }
            set { field_input_layer_script_ = value; }
        }

        // バトルのUIで使用するモデル
        private int[] use_model_list_ = new int[]{
			0,0,0,0
		};
        /// <summary>
        /// Returns the array itself, not a copy, so callers change its four slots in place.
        /// </summary>
        public int[] UseModelList { get { return use_model_list_;} }

        /// <summary>
        /// Starts at 60.0f and is stored as given by the setter.
        /// </summary>
        private float backup_cam_fov_ = 60.0f;
        public float BackupCameraFov {
            get { return backup_cam_fov_; }
            set { backup_cam_fov_ = value; }
        }

        /// <summary>
        /// Public field with no property wrapper, so any code can flip it.
        /// </summary>
        public bool is_battle_ = false;

        private GameObject locator_root_ = null;
        public GameObject LocatorRoot {
            get { return locator_root_; }
            set { locator_root_ = value; }
        }

        private Transform spawn_locator_ = null;
        public Transform SpawnLocator {
            get { return spawn_locator_; }
            set { spawn_locator_ = value; }
        }

        /// <summary>
        /// Starts true, the opposite of the other flags here, which start false.
        /// </summary>
        private bool photon_disconnected_ = true;

        private float photon_init_time_limit_ = 10.0f;

        /// <summary>
        /// Public readonly instance field fixed at -1; it can't be reassigned after construction,
        /// but each instance carries its own copy, unlike a const.
        /// </summary>
        public readonly int not_user_raid_bosscondition_id = -1;

        // 共通演出アイテムポップ
        private CpCommonPopS1Btn common_pop_1btn_ = null;
        private CpCommonPopS2Btn common_pop_2btn_ = null;
        private bool is_destroyed_ = false;

        private CpQuestDropListClient client_ = null;
        private int backup_layer_ = 0;
        private SELLEVIK.Chopin.Audio.CpAudioController bgm_ = null;
        private float pause_start_time_ = 0f;
        /// <summary>
        /// Public mutable flag, starting false.
        /// </summary>
        public bool dirty_room_ = false;

        /// <summary>Luaサンドボックス</summary>
        private SELLEVIK.Chopin.Script.CpLuaSandbox lua_event_sandbox_ = null;

        //--------------------------------------------------------
        // ステートマシン初期化
        //--------------------------------------------------------

        //ステートテーブルの初期化処理
        protected override void InitStateTableImpl_() {
            // Main path on END: Initialize, Setup, JoinAreaChat, Start, ChallengeInfo,
            // StatusSyncInfo, TutorialPopup, then Exec. The same event leads to a different target
            // depending on the source state.
            state_machine_.AddTransition<InitializeState, SetupState>(eStateEvent.END);
            state_machine_.AddTransition<SetupState, JoinAreaChatState>(eStateEvent.END);
            state_machine_.AddTransition<JoinAreaChatState, StartState>(eStateEvent.END);
            state_machine_.AddTransition<StartState, ChallengeInfoState>(eStateEvent.END);
            state_machine_.AddTransition<ChallengeInfoState, StatusSyncInfoState>(eStateEvent.END);
            state_machine_.AddTransition<StatusSyncInfoState, TutorialPopupState>(eStateEvent.END);
            state_machine_.AddTransition<TutorialPopupState, ExecState>(eStateEvent.END);
            // SKIP from StartState goes straight to ExecState, bypassing ChallengeInfo,
            // StatusSyncInfo and TutorialPopup.
            state_machine_.AddTransition<StartState, ExecState>(eStateEvent.SKIP);
            // SKIP from SetupState goes to ReconnectionState; this table registers no transition
            // leaving ReconnectionState.
            state_machine_.AddTransition<SetupState, ReconnectionState>(eStateEvent.SKIP);
            // After Exec, END runs ScoreResult, then ResultState, then ExitContentFinderState.
            state_machine_.AddTransition<ExecState, ScoreResult>(eStateEvent.END);
            state_machine_.AddTransition<ScoreResult, ResultState>(eStateEvent.END);
            state_machine_.AddTransition<ResultState, ExitContentFinderState>(eStateEvent.END);
            // RETRY from SetupState or ExecState goes directly to ExitContentFinderState, skipping
            // the score and result states.
            state_machine_.AddTransition<SetupState, ExitContentFinderState>(eStateEvent.RETRY);
            state_machine_.AddTransition<ExecState, ExitContentFinderState>(eStateEvent.RETRY);
            // SKIP from ExecState or ResultState opens ChallengeAgainState.
            state_machine_.AddTransition<ExecState, ChallengeAgainState>(eStateEvent.SKIP);
            state_machine_.AddTransition<ResultState, ChallengeAgainState>(eStateEvent.SKIP);
            // END from ChallengeAgainState loops back to JoinAreaChatState, so a new attempt
            // re-runs the chat join and the start sequence; RETRY leaves for ExitState instead.
            state_machine_.AddTransition<ChallengeAgainState, JoinAreaChatState>(eStateEvent.END);
            state_machine_.AddTransition<ChallengeAgainState, ExitState>(eStateEvent.RETRY);
            // VARIATION_2, VARIATION_3 and VARIATION_4 from SetupState pick one of three tutorial
            // states. Each ends in ResultState, bypassing ExecState and ScoreResult.
            state_machine_.AddTransition<SetupState, TutorialExecState>(eStateEvent.VARIATION_2);
            state_machine_.AddTransition<TutorialExecState, ResultState>(eStateEvent.END);
            state_machine_.AddTransition<SetupState, TutorialTwoExecState>(eStateEvent.VARIATION_3);
            state_machine_.AddTransition<TutorialTwoExecState, ResultState>(eStateEvent.END);
            state_machine_.AddTransition<SetupState, TutorialTreeExec>(eStateEvent.VARIATION_4);
            state_machine_.AddTransition<TutorialTreeExec, ResultState>(eStateEvent.END);
            // ExitContentFinderState leads to JobAppealState on END; only RETRY is registered out
            // of JobAppealState, leading to ExitState.
            state_machine_.AddTransition<ExitContentFinderState, JobAppealState>(eStateEvent.END);
            state_machine_.AddTransition<JobAppealState, ExitState>(eStateEvent.RETRY);
            // Must name the first state after all transitions are added; the machine begins in
            // InitializeState.
            state_machine_.SetStartState<InitializeState>();
        }

        //**管理シーン登録**//

        /// <summary>グローで使用するシーンを作る．</summary>
        protected override void SetupGlowScene() {
            // Field and enemy glow models are reloaded with both active flags false; the field
            // background flag stays true for ShowGlowModels.
            bool enemy_is_active = false;
            bool player_is_active = false;
            bool field_bg_is_active = true;

            ApplySceneGlowSettings(CpPostGlow.SceneType.Field);

            GameObject glow_root = null;
            ReloadGlowModels(glow_root, enemy_is_active, player_is_active, PostGlow.ModelType.Field, PostGlow.ModelType.Enemy);
            // Each builder goes through SetupGlowPlayerModel, which reapplies the field glow
            // settings on every pass. Because of the as cast, a builder that isn't a
            // CpCharacterModelBuilder arrives as null and is skipped by the early return there.
            FieldCharaModelCreater.BuilderDataList.ForEach((builder_data) => {
                SetupGlowPlayerModel(builder_data.user_id_, builder_data.builder_ as CpCharacterModelBuilder);
            });
            // Runs after every player has been added, so field, enemy and player glow models are
            // shown together in one call.
            ShowGlowModels(field_bg_is_active, PostGlow.ModelType.Field, PostGlow.ModelType.Enemy, PostGlow.ModelType.Player);
        }

        /// <summary>プレイヤーだけのグローシーンを作る．</summary>
        protected void SetupGlowPlayerModel(long user_id, CpCharacterModelBuilder builder) {
            // A null builder leaves glow settings untouched, because the return comes before
            // ApplySceneGlowSettings.
            if (builder == null) return;

            bool enemy_is_active = false;
            bool player_is_active = false;
            bool field_bg_is_active = true;

            ApplySceneGlowSettings(CpPostGlow.SceneType.Field);
            
            // Reloads glow for this one user's model only; ShowGlowModels below is then limited to
            // the Player type.
            ReloadGlowModels(user_id, builder, enemy_is_active, player_is_active);
            ShowGlowModels(field_bg_is_active, PostGlow.ModelType.Player);
        }

        /// <summary>チュートリアル用のグローシーンを作る．</summary>
        protected void SetupGlowSceneTutorial() {
            // All three model groups are reloaded inactive with leave_tag false; only the
            // background flag is true.
            bool field_is_active = false;
            bool enemy_is_active = false;
            bool player_is_active = false;
            bool leave_tag = false;
            bool field_bg_is_active = true;

            ApplySceneGlowSettings(CpPostGlow.SceneType.Field);
            // Paths are searched relative to this scene object; a path that isn't found gives
            // null, which is passed on to ReloadGlowModels as it is.
            Transform field_find = gameObject.transform.Find("Field");
            Transform player_find = gameObject.transform.Find("Objects/mychara/PlaceData");
            Transform enemy_find = gameObject.transform.Find("Objects/Symbol/Data");
            GameObject field_collider = field_find != null ? field_find.gameObject : null;
            GameObject player = player_find != null ? player_find.gameObject : null;
            GameObject enemy = enemy_find != null ? enemy_find.gameObject : null;

            ReloadGlowModels(field_collider, field_is_active, leave_tag, PostGlow.ModelType.Field);
            ReloadGlowModels(player, player_is_active, leave_tag, PostGlow.ModelType.Player);
            ReloadGlowModels(enemy, enemy_is_active, leave_tag, PostGlow.ModelType.Enemy);

            ShowGlowModels(field_bg_is_active, PostGlow.ModelType.Field, PostGlow.ModelType.Enemy, PostGlow.ModelType.Player);
        }

        /// <summary>
        /// Sets the 3D camera only when the managed scene already exists, then registers the field,
        /// player, enemy and effect objects found under this scene object.
        /// </summary>
        protected override void SetupManagedModels(Camera camera3D) {
            if (managedScene_ != null) {
                managedScene_.SetCamera3D(camera3D);
            }

            bool isActive = true;
            Transform fieldFind = gameObject.transform.Find("Field");
            // This player path starts under Field, unlike the Objects/mychara path used by
            // SetupGlowSceneTutorial.
            Transform playerFind = gameObject.transform.Find("Field/Objects/mychara/PlaceData");
            Transform enemyFind = gameObject.transform.Find("Objects/FieldCharaObject(Clone)/PlaceData");
            Transform effectFind = gameObject.transform.Find("Objects/Symbol/Data");
            Transform gimmickFind = gameObject.transform.Find("Objects/Symbol/");
            GameObject fieldObject = fieldFind != null ? fieldFind.gameObject : null;
            GameObject playerObject = playerFind != null ? playerFind.gameObject : null;
            GameObject enemyObject = enemyFind != null ? enemyFind.gameObject : null;
            GameObject effectObject = effectFind != null ? effectFind.gameObject : null;
            GameObject gimmickObject = gimmickFind != null ? gimmickFind.gameObject : null;
            // GetComponentsInChildren<T>() with no argument searches the object itself and its
            // active descendants, so inactive gimmicks are not registered.
            CpSizeFitter[] gimmickList = gimmickObject != null ? gimmickObject.GetComponentsInChildren<CpSizeFitter>() : null;
           
            AddManagedModels(fieldObject, isActive, (int)CpManagedData.Model.GroupType.Field);
            AddManagedModels(playerObject, isActive, (int)CpManagedData.Model.GroupType.Player);
            // The enemy object is registered under the Player group type, so it is switched
            // together with the player models.
            AddManagedModels(enemyObject, isActive, (int)CpManagedData.Model.GroupType.Player);
            AddManagedModels(effectObject, isActive, (int)CpManagedData.Model.GroupType.Effect); 
            // Each CpSizeFitter found becomes its own Effect entry, in addition to the Symbol/Data
            // object registered above.
            if (gimmickList != null) {
                foreach (CpSizeFitter gimmick in gimmickList) {
                    GameObject gimmickEffObject = gimmick.gameObject;
                    AddManagedModels(gimmickEffObject, isActive, (int)CpManagedData.Model.GroupType.Effect);
                }
            }
        }

        /// <summary>
        /// Sets the UI camera when a managed scene exists, then registers the Canvas that contains
        /// the field input layer.
        /// </summary>
        protected override void SetupManagedUI(Camera cameraUI) {
            if (managedScene_ != null) {
                managedScene_.SetCameraUI(cameraUI);
            }

            CpGameMain gameMain = GetGameMain();
            if (gameMain != null ) {
                // FindObjectOfType returns the first active CpFieldInputLayer in the loaded
                // scenes. GetComponentInParent also checks that object itself, so the nearest
                // Canvas up the hierarchy is the one registered.
                CpFieldInputLayer inputLayer = GameObject.FindObjectOfType<CpFieldInputLayer>();
                Canvas canvas = inputLayer != null ? inputLayer.GetComponentInParent<Canvas>() : null;
                Transform trans = canvas != null ? canvas.transform : null;
                GameObject uiObj = trans != null ? trans.gameObject : null;
                bool isActive = true;
                AddManagedUI(uiObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
        }

        /// <summary>
        /// Creates the field's managed scene on first use, then sets both cameras and registers
        /// models and UI. When creation gives null, nothing is registered.
        /// </summary>
        protected override void SetupManagedScene(Camera camera3D, Camera cameraUI) {
            // シーン作成
            if (this.managedScene_ == null) {
                this.InitManagedScene(gameObject.name, (int)CpManagedData.Scene.Type.Field);
            }

            // モデルとUI登録
            if (this.managedScene_ != null) {
                this.managedScene_.SetCamera3D(camera3D);
                this.managedScene_.SetCameraUI(cameraUI);

                SetupManagedModels(camera3D);
                SetupManagedUI(cameraUI);
            }
        }

        /// <summary>
        /// Each wrapper from here to EnableManagedScene acts on models first, then UI.
        /// </summary>
        protected override void ClearManagedScene() {
            ClearManagedModels();
            ClearManagedUI();
        }

        protected override void SaveManagedScene() {
            SaveManagedModels();
            SaveManagedUI();
        }

        protected override void RestoreManagedScene() {
            RestoreManagedModels();
            RestoreManagedUI();
        }

        protected override void EnableManagedScene(bool enable) {
            EnableManagedModels(enable);
            EnableManagedUI(enable);
        }

        /// <summary>
        /// Order matters: the field scene is set up first, then the Battle, Home and Quest scenes
        /// are created, filled and have their UI disabled, so only the field UI stays in effect
        /// before culling is turned on.
        /// </summary>
        protected override void BeginManagedScene(Camera camera3D = null, Camera cameraUI = null) {
            enableSceneOptimization_ = true;
            if (!enableSceneOptimization_) {
                return;
            }

            //field設定
            SetupManagedScene(camera3D, cameraUI);
            SetupManagedScene_Battle();
            EnableManagedUI_Battle(false);

            SetupManagedScene_Home();
            EnableManagedUI_Home(false);

            SetupManagedScene_Quest();
            EnableManagedUI_Quest(false);

            //fieldへ戻る
            if (managedScene_ != null) {
                managedScene_.EnableCulling(true);
            }
        }
        
        /// <summary>
        /// Culling is switched off first. The UI of Home, Quest and Battle is restored before any
        /// scene is cleared, and the field scene is cleared last.
        /// </summary>
        protected override void EndManagedScene() {
            if (managedScene_ != null) {
                managedScene_.EnableCulling(false);
            }

            RestoreManagedUI_Home();
            RestoreManagedUI_Quest();
            RestoreManagedUI_Battle();

            ClearManagedScene_Battle();
            ClearManagedScene_Home();
            ClearManagedScene_Quest();
            ClearManagedScene();
        }

        #region HOME

        /// <summary>
        /// Gets or creates the Home managed scene, using the enum's name as the scene name.
        /// SetupManagedUI_Home then looks the same scene up again by id.
        /// </summary>
        protected void SetupManagedScene_Home() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Home);
            if (sc == null) {
                sc = SceneManager.AddScene(
                    CpManagedData.Scene.Type.Home.ToString(), (int)CpManagedData.Scene.Type.Home);
            }

            // UIを登録
            if (sc != null) {
                SetupManagedUI_Home();
            }
        }

        /// <summary>
        /// Does nothing when the Home scene hasn't been created, so calling it before
        /// SetupManagedScene_Home is harmless.
        /// </summary>
        protected void EnableManagedUI_Home(bool enable) {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Home);
            if (scene != null) {
                scene.EnableUISettings(enable);
            }
        }

        protected void RestoreManagedUI_Home() {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Home);
            if (scene != null) {
                scene.RestoreUISettings();
            }
        }

        /// <summary>
        /// Registers the HomeHeader found under the game main's CommonHeader(Clone); when the game
        /// main or either path is missing, nothing is added.
        /// </summary>
        protected void SetupManagedUI_Home() {
            // シーン取得
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Home);
            if (sc == null) {
                return;
            }

            CpGameMain gameMain = GetGameMain();
            Transform commonHeader = gameMain != null ? gameMain.transform.Find("Canvas-Foreground/CommonHeader(Clone)") : null;
            Transform trans = commonHeader != null ? commonHeader.Find("HomeHeader") : null;
            GameObject uiObj = trans != null ? trans.gameObject : null;
            bool isActive = true;
            if (uiObj != null ) {
                sc.AddUI(uiObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
        }

        /// <summary>
        /// Clears the Home scene only when it exists; a second call after the scene is gone simply
        /// returns.
        /// </summary>
        protected void ClearManagedScene_Home() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Home);
            if (sc == null) {
                return;
            }

            sc.Clear();
        }

        #endregion

        #region QUEST

        /// <summary>
        /// Same get-or-create pattern as the Home scene, for the Quest scene id.
        /// </summary>
        protected void SetupManagedScene_Quest() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Quest);
            if (sc == null) {
                sc = SceneManager.AddScene(
                    CpManagedData.Scene.Type.Quest.ToString(), (int)CpManagedData.Scene.Type.Quest);
            }

            // UIを登録
            if (sc != null) {
                SetupManagedUI_Quest();
            }
        }

        /// <summary>
        /// Enables or disables every UI group of the Quest scene, since no group id is passed.
        /// </summary>
        protected void EnableManagedUI_Quest(bool enable) {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Quest);
            if (scene != null) {
                scene.EnableUISettings(enable);
            }
        }

        protected void RestoreManagedUI_Quest() {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Quest);
            if (scene != null) {
                scene.RestoreUISettings();
            }
        }

        /// <summary>
        /// Looks up five canvases directly under the game main's transform and adds each one that
        /// exists to the Main UI group; missing ones are skipped one by one.
        /// </summary>
        protected void SetupManagedUI_Quest() {
            // シーン取得
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Quest);
            if (sc == null) {
                return;
            }
            CpGameMain gameMain = GetGameMain();
            Transform trans = gameMain != null ? gameMain.transform : null;

            Transform world_canvas = trans != null ? trans.Find("world_canvas") : null;
            Transform st_canvas = trans != null ? trans.Find("st_canvas") : null;
            Transform st_last_canvas = trans != null ? trans.Find("st_last_canvas") : null;
            Transform ship_canvas = trans != null ? trans.Find("ship_canvas") : null;
            Transform ship_area_canvas = trans != null ? trans.Find("ship_area_canvas") : null;
            GameObject uiObj = world_canvas != null ? world_canvas.gameObject : null;
            GameObject stUiObj = st_canvas != null ? st_canvas.gameObject : null;
            GameObject lastUiObj = st_last_canvas != null ? st_last_canvas.gameObject : null;
            GameObject shipObj = ship_canvas != null ? ship_canvas.gameObject : null;
            GameObject shipAreaObj = ship_area_canvas != null ? ship_area_canvas.gameObject : null;
            bool isActive = true;
            if (uiObj != null ) {
                sc.AddUI(uiObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
            if (stUiObj != null ) {
                sc.AddUI(stUiObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
            if (lastUiObj != null ) {
                sc.AddUI(lastUiObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
            if (shipObj != null ) {
                sc.AddUI(shipObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
            if (shipAreaObj != null ) {
                sc.AddUI(shipAreaObj, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
        }

        /// <summary>
        /// Returns without action when the Quest scene was never created.
        /// </summary>
        protected void ClearManagedScene_Quest() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Quest);
            if (sc == null) {
                return;
            }

            sc.Clear();
        }

        #endregion

        #region BATTLE

        /// <summary>
        /// Acts on the Battle scene's model settings only; the UI is handled by the separate
        /// methods below.
        /// </summary>
        protected void EnableManagedModels_Battle(bool enable) {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (scene != null) {
                scene.EnableModelSettings(enable);
            }
        }

        protected void RestoreManagedModels_Battle() {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (scene != null) {
                scene.RestoreModelSettings();
            }
        }

        /// <summary>
        /// Unlike the Home and Quest versions, this passes the Main group id, so only Main-group UI
        /// of the Battle scene is affected.
        /// </summary>
        protected void EnableManagedUI_Battle(bool enable) {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (scene != null) {
                scene.EnableUISettings(enable, (int)CpManagedData.UI.GroupType.Main);
            }
        }

        /// <summary>
        /// Restores only the Main UI group of the Battle scene, matching EnableManagedUI_Battle.
        /// </summary>
        protected void RestoreManagedUI_Battle() {
            CpManagedScene scene = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (scene != null) {
                scene.RestoreUISettings((int)CpManagedData.UI.GroupType.Main);
            }
        }

        /// <summary>
        /// GameObject.Find matches only active objects, so the Battle stage and effect container
        /// are registered only if Battle is active at this point.
        /// </summary>
        protected void SetupManagedModels_Battle() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (sc == null) {
                return;
            }

            bool isActive = true;

            // シーンモデル取得
            GameObject battle = GameObject.Find("Battle");
            Transform stage = battle != null ? battle.transform.Find("BattleRoot/Stage") : null;
            GameObject stageObj = stage != null ? stage.gameObject : null;
            // Called even when the stage lookup gives null; the same holds for the effect
            // container below.
            sc.AddBackgroundModels(stageObj, isActive);
            Transform container = battle != null ? battle.transform.Find("BattleRoot/EffectContainer") : null;
            GameObject containerObj = container != null ? container.gameObject : null;
            sc.AddEffectModels(containerObj, isActive);
        }

        protected void SetupManagedUI_Battle() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (sc == null) {
                return;
            }

            // GameObject.Find sees only active objects, so an inactive BattleCanvas isn't
            // registered.
            GameObject battleCanvas = GameObject.Find("BattleCanvas");
            bool isActive = true;
            if (battleCanvas != null) {
                sc.AddUI(battleCanvas, isActive, (int)CpManagedData.UI.GroupType.Main);
            }
        }

        /// <summary>
        /// Gets or creates the Battle scene, then registers its stage, effects and canvas; done
        /// once from BeginManagedScene.
        /// </summary>
        protected void SetupManagedScene_Battle() {
            // シーン作成
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (sc == null) {
                sc = SceneManager.AddScene(
                    CpManagedData.Scene.Type.Battle.ToString(), (int)CpManagedData.Scene.Type.Battle);
            }

            // モデルとUIにバトルのモデルを登録
            if (sc != null) {
                SetupManagedModels_Battle();
                SetupManagedUI_Battle();
            }
        }

        /// <summary>
        /// Clears the Battle scene if it exists; called from EndManagedScene after its UI was
        /// restored.
        /// </summary>
        protected void ClearManagedScene_Battle() {
            CpManagedScene sc = SceneManager.GetScene((int)CpManagedData.Scene.Type.Battle);
            if (sc == null) {
                return;
            }

            sc.Clear();
        }

        /// <summary>
        /// Saves the field settings first, because EndManagedScene_Battle restores from this save.
        /// Then the whole field scene is disabled, restore is called for the Main-group UI named
        /// FieldCanvas and FieldInputLayer(Clone), and last the Battle scene's models and Main UI
        /// are restored.
        /// </summary>
        protected void BeginManagedScene_Battle() {
            // モデル保存
            this.SaveManagedScene();
            // Fieldシーンモデル非表示
            this.EnableManagedScene(false);

            //クエストUI処理
            this.RestoreManagedUI((int)CpManagedData.UI.GroupType.Main, "FieldCanvas");
            // Targets one UI object by name within the Main group; both names must match the
            // objects' names in the hierarchy.
            this.RestoreManagedUI((int)CpManagedData.UI.GroupType.Main, "FieldInputLayer(Clone)");

            // バトルシーン表示
            this.RestoreManagedModels_Battle();
            this.RestoreManagedUI_Battle();
        }

        /// <summary>
        /// Reverses BeginManagedScene_Battle: hides Battle models and Main UI, then restores the
        /// field settings saved there, so it must follow a matching Begin call.
        /// </summary>
        protected void EndManagedScene_Battle() {
            // バトルシーンモデル非表示
            this.EnableManagedModels_Battle(false);
            this.EnableManagedUI_Battle(false);

            // モデル保存解除
            this.RestoreManagedScene();
        }

        #endregion
    }
}

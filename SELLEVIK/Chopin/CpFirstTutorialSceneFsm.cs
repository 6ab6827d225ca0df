/*
 * Drives the first-play tutorial as a state machine whose nested states, spread over partial
 * files, each push one scene or make a routing decision, while the transition table fixes their
 * order. States push scenes through PushTutorialScene, which hands the pushed scene two finish
 * callbacks that pop it again. The optional object result from the pushed scene is kept in
 * BeforeStateParameter. Shared data lives on this class: the job-to-quest table, the tribe and
 * gender animator index, the serialized animator controller list, the exchange equipment ids built
 * at initialization, and a lazily found download manager.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チュートリアルシーン用状態管理クラス
	/// </summary>
	public partial class CpFirstTutorialSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
        public static class JobQuestData
        {
            public class QuestData
            {
                /// <summary>
                /// The three ids are set once here and have private setters, so an entry cannot be
                /// changed after construction.
                /// </summary>
                public QuestData( int world_id, int world_area_id, int world_dungeon_id )
                {
                    WorldId = world_id;
                    WorldAreaId = world_area_id;
                    WorldDungeonId = world_dungeon_id;
                }
                
                public int WorldId { get; private set; }
                public int WorldAreaId { get; private set; }
                public int WorldDungeonId { get; private set; }
            }

            /// <summary>
            /// Keyed by job id. Job 5 and any id not listed have no entry.
            /// </summary>
            public static readonly Dictionary<int, QuestData> SelectableQuestDataDic = new Dictionary<int, QuestData>()
            {
                { 1, new QuestData( 0, 227, 20183 ) },
                { 2, new QuestData( 0, 228, 20195 ) },
                { 3, new QuestData( 0, 229, 20207 ) },
                { 4, new QuestData( 0, 230, 20219 ) },
                { 6, new QuestData( 0, 232, 20243 ) },
            };

            /// <summary>
            /// Returns the stored entry for job_id, or a new QuestData with all three ids 0 when
            /// there is none, so the result is never null. Example: job 3 gives dungeon 20207, and
            /// job 5 gives 0.
            /// </summary>
            public static QuestData GetSelectableWorldData( int job_id )
            {
                QuestData dungeon_data; 
                if( SelectableQuestDataDic.TryGetValue( job_id
                                                      , out dungeon_data ) == false )
                {
                    return new QuestData( 0, 0, 0 );
                }
                return dungeon_data;
            }
        }

        /// <summary>
        /// ステートイベント
        /// </summary>
        private enum StateEvent
        {
            /// <summary>
            /// Values are cast to byte for SendEvent and AddTransition. Their numbers follow
            /// declaration order, from Finished as 0 to ApiError as 15.
            /// </summary>
            Finished = 0,
            EndTutorial,
            ResumeTutorial,
            AdventureOne,       // 冒険シーンへ
            FieldFirst,         // 「フィールド(１回目)」シーンへ
            HomeFirst,          // 「ホーム(１回目)」シーンへ
            JobChange,          // 「ジョブチェンジ」シーンへ
            EquipmentChange,    // 「装備セット」シーンへ
            HomeSecond,         // 「ホーム(２回目)」シーンへ
            FieldSecond,        // 「フィールド(２回目)」シーンへ
            Strengthen,         // 「鍛冶屋-武器強化」シーンへ
            BlacksmithMenu,     // 「鍛冶屋メニュー」シーンへ
            ChangeAbility,      // 「アビリティ付け替え」シーンへ
            JobQuestSelect,     // 「ジョブクエスト選択」シーンへ 
            HomeThird,          // 「ホーム(３回目)」シーンへ
            ApiError, // ApiErrorへ
        }

        /// <summary>
        /// Set by PushTutorialScene before each push and cleared to null by Initialize.
        /// </summary>
        public string CurrentPushSceneName { get; set; }

        /// <summary>
        /// Written only when a pushed scene finishes through the object callback; the no-argument
        /// callback leaves the previous value in place.
        /// </summary>
        public object BeforeStateParameter { get; set; }

        /// <summary>
        /// Filled by Initialize with pairs of job id and equipment id.
        /// </summary>
        public Dictionary<int, int> ExchangeEquipmentIds { get; set; }

        /// <summary>
        /// Keys have the form tribe*10+gender, as computed by CalcTribeKey, and values are indices
        /// into list_animator_controller_. Example: tribe 3 with gender 2 gives key 32 and index 5.
        /// Both genders of tribe 4 share index 6, and both of tribe 5 share 7. A key that is not
        /// listed makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        protected Dictionary<int, int> dict_animation_index_ = new Dictionary<int, int>()
        {
            // 種族分け　.100 の位は 0=Man, 1=Woman になる
            { 11 , 0 }, // 戦士(男),
            { 12 , 1 }, // 戦士(女),
            { 21 , 2 }, // 武闘家(男),
            { 22 , 3 }, // 武闘家(女),
            { 31 , 4 }, // 暗殺者(男),
            { 32 , 5 }, // 暗殺者(女),
            { 41 , 6 }, // 占術師(男),
            { 42 , 6 }, // 占術師(女),
            { 51 , 7 }, // 妖術師(男),
            { 52 , 7 }, // 妖術師(女),
        };

        /// <summary>
        /// Serialized list. FieldState reaches indices 0 to 7 through dict_animation_index_, and
        /// AdventureEnd reads index 8 directly.
        /// </summary>
        [SerializeField] protected List<RuntimeAnimatorController> list_animator_controller_ = null;

		/// <summary>
		/// 状態遷移テーブルを初期化
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			// チュートリアルプロセス
			AddTransition<Initialize,				CheckTutorial			>( (byte)StateEvent.Finished );
			// New account: CheckTutorial leads to TribeSelect, then LoadSaveData and
			// CharacterCreate. A returning account goes from CheckTutorial straight to
			// LoadSaveData.
			AddTransition<CheckTutorial,			TribeSelect				>( (byte)StateEvent.Finished );
			AddTransition<CheckTutorial,			LoadSaveData			>( (byte)StateEvent.ResumeTutorial );
			// Every shown state that leaves on -1 pushes a scene in Enter, or in a callback
			// started from Enter.
			AddTransition<TribeSelect,				LoadSaveData			>( -1 );
			AddTransition<CharacterCreate,			CheckCharacterCreateNext>( (byte)StateEvent.Finished );
			AddTransition<CheckCharacterCreateNext,	AdventureOne			>( (byte)StateEvent.Finished );
			// A resumed account passes through PassHome, then ResumeTutorial, which picks the
			// entry point from TutorialStepNo.
			AddTransition<CheckCharacterCreateNext,	PassHome				>( (byte)StateEvent.ResumeTutorial );
			AddTransition<CheckCharacterCreateNext,	TutorialEnd				>( (byte)StateEvent.EndTutorial );
			AddTransition<PassHome,					ResumeTutorial			>( -1 );
			// ResumeTutorial
			AddTransition<ResumeTutorial,		AdventureOne		>( (byte)StateEvent.AdventureOne );
			// The FieldFirst event enters the FieldState state, and the EquipmentChange event
			// below enters EquipmentChangeTop rather than the EquipmentChange state.
			AddTransition<ResumeTutorial,		FieldState	>( (byte)StateEvent.FieldFirst );
			AddTransition<ResumeTutorial,		HomeFirst		>( (byte)StateEvent.HomeFirst );
			AddTransition<ResumeTutorial,		JobChange		>( (byte)StateEvent.JobChange );
			AddTransition<ResumeTutorial,		EquipmentChangeTop		>( (byte)StateEvent.EquipmentChange );
			AddTransition<ResumeTutorial,		HomeSecond			>( (byte)StateEvent.HomeSecond );
			AddTransition<ResumeTutorial,		FieldSecond		>( (byte)StateEvent.FieldSecond );
			AddTransition<ResumeTutorial,		Strengthen		>( (byte)StateEvent.Strengthen );
			AddTransition<ResumeTutorial,		BlacksmithMenu  >( (byte)StateEvent.BlacksmithMenu );
			AddTransition<ResumeTutorial,		ChangeAbility	>( (byte)StateEvent.ChangeAbility );
            AddTransition<ResumeTutorial,		JobQuestSelect	>( (byte)StateEvent.JobQuestSelect );
			AddTransition<ResumeTutorial,		HomeThird		>( (byte)StateEvent.HomeThird );
			// LoadSaveData branches three ways. An unfinished tutorial goes to CharacterCreate, a
			// finished one to NextScene, and a failed load to the error popup, whose OK returns
			// here to retry.
			AddTransition<LoadSaveData,			CharacterCreate			>( (byte)StateEvent.Finished );
			AddTransition<LoadSaveData,			NextScene               >( (byte)StateEvent.EndTutorial );
			AddTransition<LoadSaveData,			LoadSaveDataError		>( (byte)StateEvent.ApiError );
			AddTransition<LoadSaveDataError,    LoadSaveData            >( (byte)StateEvent.Finished );

			// The linear chain, where each step advances on -1: adventure, first field, end of
			// adventure, home, job change, equipment, second home, second field, equipment top,
			// strengthen, second equipment top, job quest, third field, third home, ability change
			// and asset check.
			AddTransition<AdventureOne,			FieldState		>( -1 );
			AddTransition<FieldState,		AdventureEnd			>( -1 );
            AddTransition<AdventureEnd,     HomeFirst               >( -1 );
			AddTransition<HomeFirst,				JobChange						>( -1 );
			AddTransition<JobChange,			EquipmentChange		>( -1 );
			AddTransition<EquipmentChange,			HomeSecond				>( -1 );
			AddTransition<HomeSecond,		FieldSecond				>( -1 );
            AddTransition<FieldSecond,      EquipmentChangeTop               >( -1 );
            AddTransition<EquipmentChangeTop,      Strengthen               >( -1 );
            AddTransition<Strengthen,      EquipmentChangeTopSecond               >( -1 );
            AddTransition<EquipmentChangeTopSecond,JobQuestSelect               >( -1 );
			AddTransition<JobQuestSelect,					FieldThird					>( -1 );
			AddTransition<FieldThird,						HomeThird					>( -1 );
			AddTransition<HomeThird,						ChangeAbility				>( -1 );
			AddTransition<ChangeAbility,		CheckAssetDownload		>( -1 );

			AddTransition<CheckAssetDownload,						StartupPhotonServerSetting	>( -1 );
			AddTransition<StartupPhotonServerSetting,						TutorialEnd	>( (byte)StateEvent.Finished );
            // After TutorialEnd, LoadSaveData runs again and branches on IsFinishedTutorial after
            // its reload.
            AddTransition<TutorialEnd,						LoadSaveData	>( (byte)StateEvent.Finished );//ロードして会話、や会話していてアプリを閉じた場合を考慮してロードにした

			// 開始ステートを指定
			SetStartState<Initialize>();
		}

		/// <summary>
		/// Wraps the caller's parameter as key 0 and adds both OnFinish_Scene overloads as keys 1
		/// and 2. The casts choose which overload each delegate binds to. The pushed scene may call
		/// either one, and both pop the scene.
		/// </summary>
		public void PushTutorialScene( string scene_name, object parameter )
		{
			Dictionary<int, object> info;
			info = new Dictionary<int, object>()
			{
				{ 0, parameter },
				{ 1, (System.Action                )OnFinish_Scene },
				{ 2, (System.Action<object>        )OnFinish_Scene },
			};

			CurrentPushSceneName = scene_name;

			// Sleeping under the pushed scene, the tutorial gets the pop's Resume (-1) that moves it on.
			PushScene( CurrentPushSceneName, info, true );

        }

		private void PopTutorialScene()
		{
			PopScene();
		}

		private void OnFinish_Scene()
		{
			PopTutorialScene();
		}

		private void OnFinish_Scene( object parameter )
		{
			BeforeStateParameter = parameter;
			PopTutorialScene();

		}

		/// <summary>
		/// Worker count applied by Initialize; CheckAssetDownload later raises it to the client
		/// setting.
		/// </summary>
		private readonly int kMaxDownloaderWorkerCnt = 1;
		CpAssetDownloadManager download_manager_ = null;
		/// <summary>
		/// Looks up the component on the game main object and caches it. If none is found, null is
		/// not kept as a result, so the lookup runs again on the next call.
		/// </summary>
		private CpAssetDownloadManager GetDownloadManager()
		{
			if( download_manager_ == null )
			{
				download_manager_ = GetGameMain().GetComponent<CpAssetDownloadManager>();
			}
			return download_manager_;
		}
    }
}

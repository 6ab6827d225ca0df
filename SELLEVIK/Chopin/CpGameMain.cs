// vim: et:ff=dos:ts=4:sb:fdm=marker:
#define UNUSE_p9x4
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using SELLEVIK.Chopin.Core;
using UniLua.Tools;
using UnityEngine;
using UnityEngine.Audio;
#if UNUSE_p9x4
using AudioListener = UnityEngine.AudioListener;
#endif
using UnityEngine.SceneManagement;
#if UNUSE_p9x4
using KeyCode = UnityEngine.KeyCode;
#endif

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// カポ本の管理下であらゆるゲームを動かすため、一番最初の管理役<br/>
	/// GameMain無しでは何もできないので、動かすなら必ずこのクラスの参照を手に入れること<br/>
	/// </summary>
	public class CpGameMain : ICpGameFacilitator
	{
		// 保存パス系初期化はApplication.persistentDataPathが初期化完了してからしないと駄目
		static string save_user_id_file_path_ = string.Empty;
		static string local_data_path_ = string.Empty;

		#region 初期化系
		/// <summary>
		/// ゲームメイン。最初にスタートした人がゲームメインを生成して子である<br/>
		/// カポ本レイヤーとGame(専用レイヤー)を作るルーチンがある。<br/>
		/// </summary>
		[RuntimeInitializeOnLoadMethod]
		static void Main()
		{
			UnityEngine.Debug.unityLogger.logEnabled = false;
			if ( SceneManager.GetActiveScene().name != "Main" ) {
				return ;
			}

			InitializeGameMain(LoadGameMain());

			// ゲームが始まった段階で一度全メモリを開放し余計なメモリを開けた状態から始める
			GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
			Resources.UnloadUnusedAssets();

			// マルチタッチは常に無効化
			Input.multiTouchEnabled = false;

			// グラフィック設定
			SetupGraphicLevelSetting(PlayerPrefs.GetInt("GraphicLevel"));

			// 各種ツールを用意
			InitLuaPrintFunction();
			SetupiCloudSetting();
			IntializeTrakingTool();
		}

		private static CpGameMain LoadGameMain()
		{
			var asset = Resources.Load<GameObject>("System/GameMain");
			var go = GameObject.Instantiate (asset) as GameObject;
			go.name = asset.name;
			go.GetComponent<Transform>().SetAsFirstSibling();
			return go.GetComponent<CpGameMain>();
		}

		private static void InitializeGameMain(CpGameMain gamemain)
		{
			gamemain.master_data_ = new CpMasterData();
			gamemain.user_info_ = new CpUserInfo();
			gamemain.game_login_info_ = new CpGameLoginInfo();
			gamemain.battle_scene_info_ = new CpBattleSceneInfo(gamemain.MasterData);

			#region GameMainを各クラスのSingletonに登録
			CpStatusCalculator.Instance.GameMain = gamemain;
			CpEquipmentBuilder.Instance.GameMain = gamemain;
			CpCharacterModelContainer.Instance.GameMain = gamemain;

			#region イベントフラグを各クラスのstaticに登録
			CpGameEventFlagAccessor.GameEventFlag = gamemain.UserInfo.GameEventFlag;
			#endregion
			#endregion

			#region テキストテーブルの初期化(マスターデータの文字列*XXXX*を一括で置換する汎用テーブル)
			TextTablePeer.SetLocale ("ja-JP");
			#endregion

			#region 全共通プレファブ読み込み
			CpItemIcon.LoadPrefab();
			CpCommonSceneTitleBinder.LoadPrefab();
			#endregion

			#region ゲーム起動
			gamemain.StartScene("Boot", null);
			#endregion
		}

		private static void SetupiCloudSetting()
		{
		}

		private static void IntializeTrakingTool()
		{
			TrackingToolSettingArgs args = new TrackingToolSettingArgs();

			args.Add(TrackingToolDefine.SettingParam.DEVELOPER_KEY, CpDefine.TrackingDeveloperKey);
			args.Add(TrackingToolDefine.SettingParam.APP_ID, CpDefine.TrackingAppID);
			args.Add(TrackingToolDefine.SettingParam.IS_DEBUG, CpDefine.TrackingDebugMode);

			AppsFlyerTrackingGenerator apps_flyer = new AppsFlyerTrackingGenerator(args);

			TrackingTool.Initialize(apps_flyer);
		}

		/// <summary>
		/// グラフィック設定
		/// </summary>
		/// <param name="level">レベル</param>
		private static void SetupGraphicLevelSetting(int level)
		{
			QualitySettings.masterTextureLimit = level;
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 30;
			is_shader_support_device = Application.platform != RuntimePlatform.Android ? true : CheckShaderSupport();

			if(is_shader_support_device)
			{
				ShaderLoad();
			}

			return ;

		}


		private static void InitLuaPrintFunction()
		{
			ULDebug.Log = ((x) => {});
			ULDebug.LogError = ((x) => {});
		}

		void Start()
		{
			CpDebug.SetDebugLogger(new CpDebugLogger());
		}
		#endregion

		public Sprite[] InternalSprites {private get; set;}


		private readonly string kUserIdKey = "Cpuserid";
		private readonly string kUuidKey = "Cpuuid";


		/// <summary>
		/// セーブマネージャで設定したセーブデータがあるかどうか
		/// </summary>
		public bool IsSavedUserId
		{
			get {
				return !string.IsNullOrEmpty(PlayerPrefs.GetString(kUserIdKey)) && !string.IsNullOrEmpty(PlayerPrefs.GetString(kUuidKey));
			}
		}
		public bool IsSavedLocalData
		{
			get {
				return File.Exists (GetLocalDataPath ());
			}
		}

		public static bool IsShaderSupportDevice {
			get {return is_shader_support_device;}
		}

		#region Android端末に対して低機能/描画負荷の軽いShaderを利用しているか

		static readonly int kShaderSupportAndroidOSAPILevel = 17;
		static readonly string kShaderPath = "Shader/Support/";
		static string[] check_support_shader_list_ = new string[] { "DepthPass", "GlowBloom", "GlowBlur", "GlowComposite" };
		static bool is_shader_support_device = true;

		static bool CheckShaderSupport()
		{
			AndroidJavaClass c_AndroidJavaClass = new AndroidJavaClass("android.os.Build$VERSION");
			int rs_SDK_INT = c_AndroidJavaClass.GetStatic<int>("SDK_INT");
			if (rs_SDK_INT >= kShaderSupportAndroidOSAPILevel)
			{
				return true;
			}
			return false;
		}

		static void ShaderLoad()
		{
			foreach (string support_shader in check_support_shader_list_)
			{
				string support_shader_path = kShaderPath + support_shader;
				Shader s_shader = Resources.Load<Shader>(support_shader_path);
				if (s_shader != null)
				{
					continue;
				}
			}
		}

		#endregion

		#region 各種情報/状態変数
		private CpUserInfo user_info_;
		/// <summary>セーブデータ。ゲーム続行時に主に使われる。</summary>
		public CpUserInfo UserInfo { get { return user_info_; } }

		private CpGameLoginInfo game_login_info_;
		/// <summary>ゲームログイン情報</summary>
		public CpGameLoginInfo GameLoginInfo { get { return game_login_info_; } }

		private CpLocalData local_data_;
		/// <summary>ローカル領域情報</summary>
		public CpLocalData LocalData { get
			{
				if (IsSavedLocalData && local_data_ == null) {
					LoadLocalData ();
				}
				if (local_data_ == null) {
					local_data_ = new CpLocalData();
					SaveLocalData ();
				}
				return local_data_;
			}
		}
		private CpBattleSceneInfo battle_scene_info_;
		/// <summary>バトル情報</summary>
		public CpBattleSceneInfo BattleSceneInfo { get { return battle_scene_info_; } }
		private CpMasterData master_data_;

		/// <summary>
		/// マスターデータ
		/// </summary>
		public CpMasterData MasterData { get { return master_data_; } }


		public CpChatClientFsm ChatClient { get; private set; }

		/// <summary>The user's containers, kept in UserInfo.</summary>
		public CpEquipmentContainer EquipmentContainer { get { return user_info_.EquipmentContainer; } }
		public CpClosetContainer ClosetContainer { get { return user_info_.ClosetContainer; } }
		public ItemContainer ItemContainer { get { return user_info_.ItemContainer; } }
		public CpQuestProgress QuestProgress { get { return user_info_.QuestProgress; } }

		public void RemoveEquipmentsFromAllContainers(List<CpEquipmentStatusInfo> esi_list)
		{
			user_info_.RemoveEquipmentsFromAllContainers(esi_list);
		}

		/// <summary>Room ids of the link shells the user belongs to; the first is the current one.</summary>
		public List<string> LinkShell { get; } = new List<string>();

		public bool JoinedLinkShell()
		{
			return LinkShell.Count > 0;
		}

		public static CpGameMain GetInstance()
		{
			return FindObjectOfType<CpGameMain>();
		}

		private AssetsUnloadStatus assets_unload_status_ = AssetsUnloadStatus.IDEL;
		private enum AssetsUnloadStatus
		{
			IDEL,
			UNLOADING,
			COMPETED,
			WAIT_DESTROY_SCENE,
		}
		private ICpScene destroy_target_scene_;
		private CpStagingBinder blacksmith_effect_model_;
		public CpStagingBinder BlacksmithEffectModel { get { return blacksmith_effect_model_; }set { blacksmith_effect_model_ = value; } }

		private bool follow_list_update_list_ = true;//お知らせ画面フォロー一覧更新フラグ

		private CpPurchaseModule puhchase_module_;

		#endregion

		#region シーン破棄に伴うアセットアンロード
		protected override bool OnAfterDestroyTopScene(int task_queue_count)
		{
			switch( assets_unload_status_ )
			{
			case AssetsUnloadStatus.IDEL:
				// 常に1つ以上は存在しなければならない
				if ( SceneStackCount < 1 ) {
					destroy_target_scene_ = TopScene;
					assets_unload_status_ = AssetsUnloadStatus.WAIT_DESTROY_SCENE;
					return false;
				}
				break;
			case AssetsUnloadStatus.WAIT_DESTROY_SCENE:
				// 置換対象が残っている場合はまだ完了しない
				if ( destroy_target_scene_ != null ) {
					return false;
				}
				// アセットのアンロード
				var resource_manager = this.GetComponent<CpResourceManager>();
				if ( resource_manager != null ) {
					assets_unload_status_ = AssetsUnloadStatus.UNLOADING;
					resource_manager.UnloadAll(CompletedAssetsUnloadCallBack);
					return false;
				}
				break;
			case AssetsUnloadStatus.UNLOADING:
				// 終了までに時間がかかる場合があるので終了するまで処理を進めない
				return false;
			default:
				assets_unload_status_ = AssetsUnloadStatus.IDEL;
				break;
			}
			return true;
		}

		private void CompletedAssetsUnloadCallBack()
		{
			assets_unload_status_ = AssetsUnloadStatus.COMPETED;
		}

		#endregion


		#region ランタイム特権メソッド
		protected override void Awake()
		{
			base.Awake();
			ChatClient = this.GetComponent<CpChatClientFsm>();
		}



		#region 保存パス類
		public static string GetSaveFileStreamPath()
		{
			string save_file_path = Application.persistentDataPath + "/tippy.bin";
			return save_file_path;
		}

		public static string GetSaveUserIdFilePath()
		{
			if (string.IsNullOrEmpty (save_user_id_file_path_)) {
				save_user_id_file_path_ = Application.persistentDataPath + "/cpuid.bin";
			}
			return save_user_id_file_path_;
		}

		public static string GetLocalDataPath()
		{
			if (string.IsNullOrEmpty (local_data_path_)) {
				local_data_path_ = Application.persistentDataPath + "/ldata.bin";
			}
			return local_data_path_;
		}
		public bool LoadUserId ()
		{
			MigrateUserId();
			if (IsSavedUserId) {
				long user_id = System.Convert.ToInt64(PlayerPrefs.GetString(kUserIdKey));
				string uuid = PlayerPrefs.GetString(kUuidKey);
				UserInfo.UserId = user_id;
				UserInfo.UserUuid = uuid;
				return true;
			}
			UserInfo.UserId = 0;
			return false;
		}

		public bool SaveUserId(bool is_force_save = false)
		{
			bool ret = true;
			if( !IsSavedUserId || is_force_save )
			{
				//バックグラウンドタスク開始
				NpBackgroundTaskController.callNative_requestStartBackgroundTask();

				try {
					PlayerPrefs.SetString(kUserIdKey, UserInfo.UserId.ToString());
					PlayerPrefs.SetString(kUuidKey, UserInfo.UserUuid);
					PlayerPrefs.Save();
					ret = true;
				} catch (IOException e) {
					if (CpChopinGameUtility.IsDiskFullException(e))
					{
						ret = false;
					}
				}

				//バックグラウンドタスク破棄
				NpBackgroundTaskController.callNative_endBackgroundTask();
			}
			return ret;
		}

		public void DeleteUserId()
		{
			PlayerPrefs.DeleteKey(kUserIdKey);
			PlayerPrefs.DeleteKey(kUuidKey);
			UserInfo.UserId = 0;
			UserInfo.UserUuid = string.Empty;
		}

		private void MigrateUserId()
		{
			string file_path = GetSaveUserIdFilePath ();
			if (File.Exists(file_path))
			{
				using (var f = new FileStream (file_path, FileMode.Open)) {
					CpUserId cpuid = CpInazumaMsgPack.Unpack<CpUserId>(f);
					PlayerPrefs.SetString(kUserIdKey, cpuid.UserId.ToString());
					PlayerPrefs.SetString(kUuidKey, cpuid.UUID);
					PlayerPrefs.Save();
				}
				File.Delete(file_path);
			}
		}

		public bool LoadLocalData ()
		{
			string file_path = GetLocalDataPath ();
			if (IsSavedLocalData) {
				using (var f = new FileStream (file_path, FileMode.Open)) {
					try {
						local_data_ = CpInazumaMsgPack.Unpack<CpLocalData>(f);
					} catch(System.Exception) {
						local_data_ = null;
						return false;
					}
					return true;
				}
			}
			return false;
		}

		public void SaveLocalData ()
		{
			//バックグラウンドタスク開始
			NpBackgroundTaskController.callNative_requestStartBackgroundTask();

			string file_path = GetLocalDataPath ();
			using (FileStream f = new FileStream(file_path,FileMode.Create)) {
				CpInazumaMsgPack.Pack(local_data_, f);
			}

			//バックグラウンドタスク破棄
			NpBackgroundTaskController.callNative_endBackgroundTask();
		}

		#endregion
#endregion

#region 購入情報・お知らせ画面フラグ

		private List<CpPurchaseProductData> purchase_product_list_   = new List<CpPurchaseProductData>();
		public  bool                        FollowUpdateListFlg      { get { return follow_list_update_list_; }    set { follow_list_update_list_ = value; } }
		public  List<CpPurchaseProductData> PurchaseProductDataList  { get { return purchase_product_list_; } set { purchase_product_list_ = value; } }
		public CpPurchaseModule PurchaseModule
		{
			get
			{
				if ( puhchase_module_ == null ) {
					puhchase_module_ = new CpPurchaseModule();
				}
				return puhchase_module_;
			}
		}

		#endregion

		static Action<object> fee = null;
		static Action<object> fef = null;

		protected override void OnDestroy()
		{
			ClearSceneStack ();
		}
	}
}

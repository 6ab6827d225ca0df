/*
 * Sets up the field scene and handles the later result and score-event steps of the same scene
 * state machine. On entry, SetupState reads the scene start parameters and the Photon room's
 * properties, configures the header, footer, cameras and field manager, and queues BGM and SE
 * paths. Outside the tutorial it then chains four server requests, each starting the next from its
 * response. Asset loading follows as a strict callback chain: locator, field map, battle map,
 * skydome model, two skydome materials, then Create(). ResultState handles the stamina shortage
 * popup, the recovery scene and the raid and home transitions, and ScoreResult shows the score
 * event popup only after a clear.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Audio;
using SELLEVIK.Chopin.Graphic;

using PhotonHashtable = ExitGames.Client.Photon.Hashtable;
using System.Linq;
using static SELLEVIK.Chopin.CpPhotonServerRequest;

using static Extensions;
//	CpSceneBaseWithTitlePanelFsm から派生することも可能
//	CpSceneBaseFsm から派生させると最小単位
//	CpSceneBaseWithFooterFsm から派生することも可能
namespace SELLEVIK.Chopin
{
public partial class CpFieldSceneFsm : CpSceneBaseWithTitlePanelFsm
{
	#region State
	//	状態遅移処理
	//-------------------------------------------------------

	//  セットアップ
	protected partial class SetupState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, 
									  ICpTransitionEventListener, 
									  ICpResourceEventListener,
									  ICpAudioManagerListener
	{
		/// <summary>
		/// Set from Owner in Enter; every other method reads it, so Enter must run before any
		/// callback in this state.
		/// </summary>
		CpFieldSceneFsm						fsm_;				//	CpFieldSceneFsm格納用
		CpResourceManager 					resource_manager_;	//	リソースマネージャ格納用
		CpGameMain							gamemain_fsm_;		//	CpGameMain格納用
		CpFieldPunEvents					pun_event_;			//	Photon格納用
		bool								load_complete_;		//	ロードに成功したかのフラグ
		/// <summary>
		/// Set to false in Enter each time the state is entered, at the same point the audio queue
		/// is rebuilt.
		/// </summary>
		bool								audio_load_complete_;
        /// <summary>
        /// Cached in Enter from FieldMapData(). LoadMapLocator and OnLoadMapLocator both build
        /// their asset paths from it, so it must be set before the load chain starts.
        /// </summary>
        MapAssetTable.MapAssetData          fieldmap_data_;
		float								photon_init_time_limit_count_ = 0f;

		/// <summary>
		/// One entry per faith whose model is being prepared. The value becomes true once that
		/// faith's controller load has finished, whether it succeeded or failed. Model creation
		/// starts when no false value remains.
		/// </summary>
		Dictionary<FaithInfo, bool>			load_faith_motion_ = new Dictionary<FaithInfo, bool>();

        bool                                is_error_popup_ = false;

        bool								is_next_scene_;

        Transform							map_root_;

        /// <summary>
        /// Holds the BGM and SE URI paths queued by AddAudio. Only paths that resolved to non-empty
        /// strings are added.
        /// </summary>
        Queue<string>						load_audio_queue_;
        ContentsFinderRecruitmentPartyResponse  response_;
        public  ContentFinderSceneFsm.UserSelectData   select_data_;
        bool create_battle_scene_;

		//	開始
		public override void Enter()
        {
            //	初期化
			fsm_ = Owner as CpFieldSceneFsm;
			// Marks the battle scene info as joined to the field before anything else reads it.
			gamemain_fsm_ = fsm_.GetGameMain();
			gamemain_fsm_.BattleSceneInfo.IsFieldJoined = true;

            // A scene object named Field must exist. Its transform becomes the parent of the
            // locator and field map instances.
            map_root_               = GameObject.Find("Field").transform;
            select_data_            = gamemain_fsm_.BattleSceneInfo.SelectData;
            // The selection is taken over and cleared at the source, so a later entry into this
            // state does not pick up the same selection again.
            gamemain_fsm_.BattleSceneInfo.SelectData = null;

            // Restores the auto mode bit flags from PlayerPrefs under a key read from the text
            // table. When nothing is stored, the default is IS_ENALBLE and IS_REPLAY combined.
            fsm_.GetGameMain().BattleSceneInfo.AutoModeFlag = (EnumDefine.QUEST_AUTO_MODE)PlayerPrefs.GetInt(TextTablePeer.GetText(TextTablePeer.KEY.AUTOMODE_SETTING), (int)(EnumDefine.QUEST_AUTO_MODE.IS_ENALBLE | EnumDefine.QUEST_AUTO_MODE.IS_REPLAY));

            fsm_.StopCurrentBGM();

            //	バトルシーンのパラメータ取得
            var dic                         = fsm_.StartParameter as Dictionary<int, System.Object>;
            // StartParameter must be a Dictionary<int, object> with key 0 holding the
            // SceneStartParameter. Key 1 is optional and, when present, supplies the finish
            // callback.
            fsm_.SceneStartParameters = dic[0] as SceneStartParameter;
			if(dic.ContainsKey(1) == true){
				fsm_.FinishCallBack = dic[1] as System.Action;
			}

            fsm_.IsTutorial         = fsm_.SceneStartParameters.is_tutorial_;
            fsm_.TutorialID = fsm_.SceneStartParameters.tutorial_id_;

            if(PhotonNetwork.room != null)
            {
                // The property is unboxed with an (int) cast, so the room must store an int there.
                // With no room, or with no such key, UserFinderID falls back to -1.
                if(PhotonNetwork.room.CustomProperties.ContainsKey("user_finder_id"))
                {
                    fsm_.UserFinderID = (int)PhotonNetwork.room.CustomProperties["user_finder_id"];
                }
                else
                {
                    fsm_.UserFinderID = -1;
                }
            }
            else
            {
                fsm_.UserFinderID = -1;
            }

            //	題クリアフラグの取得
            if(fsm_.IsTutorial == false)
            {
        	    // The cleared state comes from master data only outside the tutorial. In the
        	    // tutorial the previous value of IsClear is kept.
        	    gamemain_fsm_.BattleSceneInfo.IsClear   = gamemain_fsm_.MasterData.CheckClearedDungeon(gamemain_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId);
            }

            // キャッシュ削除抑止
            if(  fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.DUNGEON_TYPE.MONEY
                || fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.Type == (int)EnumDefine.DUNGEON_TYPE.EXP)
            {
                //キャッシュ削除したものを再度ダウンロードさせないようにする
                fsm_.GetGameMain().BattleSceneInfo.IsClear = true;
            }


            //  戦闘開始モーションをロード
            CpCharacterModelContainer.Instance.SwitchToBattleAnimationController();

			// 表情パネルの初期化
            Owner.GetFooter().RemoveChatEmotionListenerAll();
			// Listeners are removed before the footer is attached, so re-entering the scene does
			// not leave emotion handlers from an earlier entry.
			Owner.GetFooter().AttachToScene(fsm_);

            //	フィールド内のフッター設定
            fsm_.SetupFooterSetting();

            //  リソースマネージャを格納
            resource_manager_ = Owner.GetResourceManager();
            fsm_.MasterData     = gamemain_fsm_.MasterData;

            // メインカメラの位置調整
            Camera.main.transform.position    = new Vector3(0f, -1000f, 0f);
            // The main camera is parked at y = -1000 in perspective mode while the field loads.
            Camera.main.orthographic            = false;

            //  UIカメラを設定する
            if(fsm_.UICamera == null)
            {
                // The UI camera is searched for only when none is cached. If none is found, uicam
                // stays null and SetupUICamera is skipped.
                fsm_.UICamera = GameObject.FindObjectOfType<CpUICamera>();
            }
            var uicam   = fsm_.UICamera != null ? fsm_.UICamera.UICamera : null;
            if(uicam != null)
            {
                fsm_.SetupUICamera(ref uicam);
            }

            // The CpUserTp component already on the owner is reused, and one is added only when it
            // is missing.
            CpUserTp tp_model = Owner.gameObject.GetComponent<CpUserTp>();
            if(tp_model == null)
            {
                tp_model = Owner.gameObject.AddComponent<CpUserTp>();
            }
            // TP updates from the model are routed to the header's field display. The display is
            // set to 0/0 just below until the first update arrives.
            tp_model.OnUpdateTp += Owner.GetHeader().HeaderField.SetTp;

            //  Photonのイベントタスクを取得
            pun_event_ = GameObject.FindObjectOfType<CpFieldPunEvents>();

			fsm_.GetHeader().SetUp(gamemain_fsm_.UserInfo, fsm_.IsTutorial ? CpHeader.HeaderType.FieldTutorial : CpHeader.HeaderType.Field);
			fsm_.GetHeader().Open();
			fsm_.GetHeader().SetOptionBtnCallback(fsm_.OnClickOptionButton);

			//	TP表示
			fsm_.GetHeader().HeaderField.SetTp(0d,0d);

            fsm_.GetFooter().ChangeType(CpFooter.FOOTER_TYPE.FIELD);
			fsm_.GetFooter().Open();
			// Reordering runs after both the header and the footer are opened, so both take part
			// in the new order.
			fsm_.GetForeGroundCanvas().ReorderUI();

            var field_manager   = fsm_.FieldManager;
            // The enemy manager's tutorial flag and the prefabs must be assigned before Initialize
            // runs on the FieldCanvas.
            field_manager.FieldEnemyManager.IsTutorial      = fsm_.IsTutorial;
            field_manager.FieldEnemyManager.ShadowPrefab    = fsm_.ShadowPrefab;
            field_manager.OverHeadInfoPrefab                = fsm_.OverHeadInfoPrefab;
            field_manager.Initialize(fsm_.GetCanvas("FieldCanvas"));

            var model_mgr = GameObject.FindObjectOfType<CpModelManager>();
            field_manager.FieldEnemyManager.SetModelManager(model_mgr);

            //	LUA初期化
            fsm_.InitlizeLua();

            is_next_scene_      = false;
			
            fieldmap_data_   = gamemain_fsm_.BattleSceneInfo.FieldMapData();
			// Registers the handler for the Photon field init event. Exit clears it again, so the
			// handler only lives while this state is active.
			fsm_.field_punEvents.OnInitField = OnInitField;

            // FindUseBgm may return an empty key. In that case the quest clear BGM is the only BGM
            // queued.
            string   map_bgm     = fsm_.FindUseBgm();
            audio_load_complete_    = false;
            load_audio_queue_       = new Queue<string>();
            if(string.IsNullOrEmpty(map_bgm) == false)
            {
                AddAudio(map_bgm, true);
            }
            AddAudio(CpSoundEnum.kQuestClearBgmId, true);
            AddAudio(CpSoundEnum.kSeFieldButtonSlide, false);
            AddAudio(CpSoundEnum.kSeFieldStartJing, false);
            AddAudio(CpSoundEnum.kSeFieldClearIn, false);
            AddAudio(CpSoundEnum.kSeFieldClearOut, false);
            AddAudio(CpSoundEnum.kSeFieldClearJing, false);
            AddAudio(CpSoundEnum.kSeFieldClearMoog, false);
            AddAudio(CpSoundEnum.kSeFieldFaleIn, false);
            AddAudio(CpSoundEnum.kSeFieldFaleOut, false);
            AddAudio(CpSoundEnum.kSeFieldRankJing, false);
            AddAudio(CpSoundEnum.kSe_TreasureOpenId, false);

            // The current BGM reference is dropped here. StopCurrentBGM was already called above.
            fsm_.BGM                = null;

            if(fsm_.FieldInfoItem == null)
            {
                // FieldInfoItem is taken from the header only on the first entry. The quest time
                // is reset on every entry.
                fsm_.FieldInfoItem  = fsm_.GetHeader().HeaderField.FieldInfoItem;
            }
			fsm_.FieldInfoItem.ResetQuestTime();

            // The emotion controller load starts here on its own and does not wait for the map
            // load chain.
            LoadCharacterAnimation();

            // The tutorial skips every server request and goes straight to the asset chain.
            if(fsm_.IsTutorial == true)
            {
                LoadMapLocator();
            }
            else
            {
                fsm_.GetFooter().SetEmotionButtonState(true);
                // The order is dungeon conditions, quest clear rewards, stamp card, enemy pickup,
                // and then LoadMapLocator. Each step only calls the next from its own response, so
                // map loading starts only after all four requests have answered.
                RequestGetDungeonConditionsApi(
                () => 
                {
                    fsm_.RequestGetQuestClearRewardListApi(
                    () => 
                    {
                        RequestGetStampCardDataApi(
                        () => 
                        {
                            RequestEnemyPickupDataApi(
                            () => 
                            {
                                LoadMapLocator();
                            });
                        });
                    });
                });
            }
        }

        //  抜ける
		public override void Exit()
        {
            // Clears the init handler set in Enter, so no OnInitField call reaches this state
            // after it is left.
            if( fsm_.field_punEvents != null )
            {
                fsm_.field_punEvents.OnInitField = null;
            }
            // The footer auto button follows whether flag value 1 is set in the AutoModeFlag bit
            // field.
            fsm_.GetFooter().ChangeAutoButton(CpUtility.CheckBitFlag((int)gamemain_fsm_.BattleSceneInfo.AutoModeFlag, 1));

            if( fsm_.IsTutorial == false )
            {
                // Outside the tutorial, every faith character is moved to the player character's
                // position. When the network manager has no own character, they are moved to the
                // spawn locator instead.
                if( fsm_.GetPhotonNetworkManager().my_chara_ != null )
                {
                    Transform save_Transform = fsm_.GetPhotonNetworkManager().my_chara_.transform;

                    for( int i = 0; i < fsm_.FieldManager.FaithCharaControllerList.Count; ++i )
                    {
                        fsm_.FieldManager.FaithCharaControllerList[i].transform.position    = save_Transform.position;
                    }
                }
                else
                {
                    Transform save_Transform = fsm_.SpawnLocator;

                    for( int i = 0; i < fsm_.FieldManager.FaithCharaControllerList.Count; ++i )
                    {
                        fsm_.FieldManager.FaithCharaControllerList[i].transform.position    = save_Transform.position;
                    }
                }
            }
		}

        /// <summary>
        /// Stores the dungeon condition list for the current area and dungeon. A result of 0 means
        /// success. Any other result shows the response detail in a one-button popup and hands the
        /// continuation to that popup instead of calling it here.
        /// </summary>
        private void RequestGetDungeonConditionsApi(System.Action callback)
        {
            GenericClient<GetQuestDungeonConditionsRequest, GetQuestDungeonConditionsResponse>.DoRequest(
                (request) =>
                {
                    request.world_area_id = gamemain_fsm_.BattleSceneInfo.WorldAreaData.WorldAreaId;
                    request.world_dungeon_id = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
                }
                ,
                (response) =>
                {
                    if (response.result != 0)
                    {
                        fsm_.ShowCommonPopS1Btn(response.detail, callback);
                    }
                    else
                    {
                        fsm_.DungeonConditionDataList = response.dungeonConditionsList;
                        callback();
                    }
                }, true);
        }

        /// <summary>
        /// Fetches the stamp card data for the current dungeon ID. It uses the same success and
        /// failure pattern as the dungeon condition request.
        /// </summary>
        private void RequestGetStampCardDataApi(System.Action callback)
        {
            GenericClient<StampCardRequest, StampCardResponse>.DoRequest(
                (request) =>
                {
                    request.did = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
                }
                ,
                (response) =>
                {
                    if (response.result != 0)
                    {
                        fsm_.ShowCommonPopS1Btn(response.detail, callback);
                    }
                    else
                    {
                        fsm_.StampCardData = response.stampCard;
                        callback();
                    }
                }, true);
        }

        /// <summary>
        /// Requests enemy pickup data keyed by the world dungeon.
        /// </summary>
        private void RequestEnemyPickupDataApi(System.Action callback)
        {
            GenericClient<GetEnemyPickupDataRequest, GetEnemyPickupDataResponse>.DoRequest(
                (request) =>
                {
                    request.argType = (int)EnumDefine.ENEMY_PICKUP_DATA_ARG_TYPE.WORLD_DUNGEON;
                    request.targetId = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.WorldDungeonId;
                }
                ,
                (response) =>
                {
                    if (response.result != 0)
                    {
                        fsm_.ShowCommonPopS1Btn(response.detail, callback);
                    }
                    else
                    {
                        // Only the first entry of the list is kept. An empty list yields the
                        // default value.
                        fsm_.EnemyPickupData = response.enemyPickupList.FirstOrDefault();
                        callback();
                    }
                }, true);
        }
        /// <summary>
        /// Reassigns each material's shader to the one Shader.Find returns for the same name. This
        /// is done for both the per-renderer materials and the shared materials of every
        /// MeshRenderer under obj. Reading the materials property makes Unity create per-renderer
        /// material copies.
        /// </summary>
        void AttachShader(GameObject obj)
        {
            MeshRenderer[] meshlist = obj.GetComponentsInChildren<MeshRenderer>();
            if(meshlist != null)
            {
                foreach(var mesh in meshlist)
                {
                    foreach(var mat in mesh.materials)
                    {
                        mat.shader   = Shader.Find(mat.shader.name);
                    }
                    foreach(var mat in mesh.sharedMaterials)
                    {
                        mat.shader   = Shader.Find(mat.shader.name);
                    }
                }
            }
        }

		//	ロケータープレハブを読み込む
		void LoadMapLocator()
		{
            //	ロケータープレハブを読み込み
            int index = fieldmap_data_.PrefabName.LastIndexOf("/");
            // The locator path uses the folder part of PrefabName, which is everything before the
            // last '/'. For example, bundle "m1", PrefabName "a/b/field" and locator "loc" give
            // "m1/a/b/loc.prefab". PrefabName must contain a '/', because with index -1 the
            // Substring call throws.
            string uri_fieldmap_locator   = string.Format("{0}/{1}/{2}.prefab", fieldmap_data_.AssetBundleName, fieldmap_data_.PrefabName.Substring(0,index), fieldmap_data_.LocatorPrefabName);
            // Every asset path loaded in this chain is recorded in LoadedResourceList.
            fsm_.LoadedResourceList.Add(uri_fieldmap_locator);
			Delegate callback_field_map_locator	= new Delegate(OnLoadMapLocator);
            resource_manager_.LoadAsync<UnityEngine.Object>(uri_fieldmap_locator, callback_field_map_locator, this);
		}
		//	ロケータープレハブ読み込み終了
		void OnLoadMapLocator(System.Object resource)
		{
            //  ロード結果を取得
            var uri_obj = resource as UnityEngine.Object;

            //	インスタンス化
            fsm_.LocatorRoot = GameObject.Instantiate(uri_obj) as GameObject;

            //  フィールドマップのルートをセットする
            if(fsm_.LocatorRoot != null)
            {
                // The locator is parented under the Field object and renamed to Locator. If the
                // instance is not a GameObject this is skipped, and the chain still goes on to the
                // field map.
                fsm_.LocatorRoot.transform.parent   = map_root_;
                fsm_.LocatorRoot.name   = "Locator";
            }

            // The field map path is the bundle name joined to the full PrefabName.
            string uri_field_map    = string.Format("{0}/{1}", fieldmap_data_.AssetBundleName, fieldmap_data_.PrefabName);
            fsm_.LoadedResourceList.Add(uri_field_map);
			Delegate callback_field_map	= new Delegate(OnLoadFieldMap);
            resource_manager_.LoadAsync<UnityEngine.Object>(uri_field_map, callback_field_map, this);
        }
		//	フィールドマップ読み込み終了
		void OnLoadFieldMap(System.Object resource)
		{
            // MapData() describes the battle map, which is separate from the field map data cached
            // in Enter.
            var data    = gamemain_fsm_.BattleSceneInfo.MapData();

            //  ロード結果を取得
            var uri_obj = resource as UnityEngine.Object;

            //	インスタンス化
            GameObject go = GameObject.Instantiate(uri_obj) as GameObject;
            // The shaders are re-resolved before the field map instance is placed under the Field
            // root and becomes FieldBackGround.
            AttachShader(go);
            go.transform.parent = map_root_;

            fsm_.FieldBackGround 	= go.transform;
            go.name = "Field";

			//  バトルマップを読み込み
            string uri_map_request      = string.Format("{0}/{1}", data.AssetBundleName, data.PrefabName);
            fsm_.LoadedResourceList.Add(uri_map_request);
			Delegate callback_load_map 	= new Delegate(OnLoadBattleMap);
			resource_manager_.LoadAsync<UnityEngine.Object>(uri_map_request, callback_load_map, this);
        }
        /// <summary>
        /// Keeps the loaded battle map asset itself in BattleBgBase. The new instance becomes
        /// BattleBackGround and is not re-parented here.
        /// </summary>
        void OnLoadBattleMap(object resource)
        {
            fsm_.BattleBgBase       = resource as UnityEngine.Object;
            GameObject go = GameObject.Instantiate(fsm_.BattleBgBase) as GameObject;
            AttachShader(go);

            fsm_.BattleBackGround   = go.transform;

            //  スキンドームのリクエストを取り出す
            var skydome_data    = gamemain_fsm_.BattleSceneInfo.SkydomeData((int)EnumDefine.SKYDOME.BATTLE);

            // The BATTLE skydome entry supplies the dome model used for both the battle dome and
            // the field dome.
            string uri_skydome_battle    = string.Format("{0}/{1}", skydome_data.AssetBundleName, skydome_data.PrefabName);
            fsm_.LoadedResourceList.Add(uri_skydome_battle);
			Delegate callback_skydome_battle  = new Delegate(OnLoadSkyDome);
			resource_manager_.LoadAsync<UnityEngine.Object>(uri_skydome_battle, callback_skydome_battle, this);
        }

		//  スカイドームの読み込み終了
		void OnLoadSkyDome(System.Object resource)
		{
            // The dome model is stored uninstantiated as SkyModel. Each of the next two steps
            // creates its own instance of it.
            fsm_.SkyModel   = resource as GameObject;
            MapAssetTable.MapAssetData data    = gamemain_fsm_.BattleSceneInfo.MapData();
            // The material for the battle dome comes from the skydome entry named by the battle
            // map's SkydomeId.
            SkydomeTable.SkydomeData skydome_data    = gamemain_fsm_.BattleSceneInfo.SkydomeData(data.SkydomeId);

            string uri_skydome_field_material   = string.Format("{0}/{1}", skydome_data.AssetBundleName, skydome_data.PrefabName);
            fsm_.LoadedResourceList.Add(uri_skydome_field_material);
			Delegate callback_skydome_field_request  = new Delegate(OnLoadSkyDomeMaterialBattle);
			resource_manager_.LoadAsync<UnityEngine.Object>(uri_skydome_field_material, callback_skydome_field_request, this);
        }
        void OnLoadSkyDomeMaterialBattle(object resource)
        {
            // The battle dome instance is parented under BattleBackGround and given the material
            // just loaded. SkyModel must have a MeshRenderer on its root.
            GameObject  go  = GameObject.Instantiate(fsm_.SkyModel) as GameObject;
            go.name         = "skydome_btl";
            go.transform.parent = fsm_.BattleBackGround;
            var meshrenderer    = go.GetComponent<MeshRenderer>();
            meshrenderer.material  = resource as Material;

            AttachShader(go);
            fsm_.SkydomeBattle      = go;

            // The field dome uses the skydome entry of the field map's SkydomeId. This can differ
            // from the battle map's entry.
            MapAssetTable.MapAssetData data    = gamemain_fsm_.BattleSceneInfo.FieldMapData();
            SkydomeTable.SkydomeData skydome_data    = gamemain_fsm_.BattleSceneInfo.SkydomeData(data.SkydomeId);

            string uri_skydome_field_material   = string.Format("{0}/{1}", skydome_data.AssetBundleName, skydome_data.PrefabName);
            fsm_.LoadedResourceList.Add(uri_skydome_field_material);
			Delegate callback_skydome_field_request  = new Delegate(OnLoadSkyDomeMaterialField);
			resource_manager_.LoadAsync<UnityEngine.Material>(uri_skydome_field_material, callback_skydome_field_request, this);
        }

        void OnLoadSkyDomeMaterialField(object resource)
        {
            GameObject  go  = GameObject.Instantiate(fsm_.SkyModel) as GameObject;
            go.name         = "skydome_field";
            go.transform.parent = fsm_.FieldBackGround;
            var meshrenderer    = go.GetComponent<MeshRenderer>();
            meshrenderer.material  = resource as Material;
            // The field dome is marked static, and the battle dome is not.
            go.isStatic    = true;

            AttachShader(go);
            fsm_.SkydomeField    = go;
            // This is the last step of the load chain and is only reached once every earlier load
            // callback has run.
            Create();
        }
		/// <summary>
		/// Returns true right away when the battle is not solo or when no faith is set. Otherwise
		/// it starts one controller load per faith and returns false, leaving completion to the
		/// callbacks. Faiths come from the current faith set (only UserFaithId &gt; 0) plus the
		/// dungeon's guest faith when its ID is positive.
		/// </summary>
		bool LoadFaith()
		{
			if(fsm_.GetGameMain().BattleSceneInfo.IsSoloMode != true){
				return true;
			}
			var faithset_info	= gamemain_fsm_.UserInfo.FaithSetContainer.GetFaithSetInfo(gamemain_fsm_.UserInfo.CurrentCharacter.CurrentFaithSetNo.Value);
			faithset_info.CharacterFaithInfoList.ForEach(
				(CharacterFaithInfo faith_data) =>
				{
					if(faith_data.UserFaithId > 0)
					{
						FaithInfo faith_info	= gamemain_fsm_.UserInfo.FaithContainer.GetFaith(faith_data.UserFaithId);
						fsm_.FieldManager.FaithInfoList.Add(faith_info);
					}
				}
			);
			//援軍が設定されている場合はそれを表示する
			int	faith_guest_id = gamemain_fsm_.BattleSceneInfo.WorldDungeonData.FaithGuestId;
			if(faith_guest_id > 0){
			    var faith_info = FaithUtil.CreateFaithGuestInfo(faith_guest_id);

                fsm_.FieldManager.FaithInfoList.Add(faith_info);
			}
			
            if (fsm_.FieldManager.FaithInfoList.Count <= 0)
            {
                // 信仰者が設定されていない場合は早く終了
                return true;
            }

            // Each FaithInfo is added as a key with false. The same instance appearing twice in
            // FaithInfoList would make Add throw.
            load_faith_motion_.Clear();
            fsm_.FieldManager.FaithInfoList.ForEach(
                faith_info => {
                    load_faith_motion_.Add(faith_info, false);
                });

            // 信仰者のモーション情報読み込み
            var faith_list_copy = new List<FaithInfo>(load_faith_motion_.Keys);
            // Iterates a copy of the keys, because the loop writes values into load_faith_motion_
            // through its indexer. Doing that while enumerating the dictionary's own key
            // collection would invalidate the enumerator.
            foreach (var faith_info in faith_list_copy)
			{
				CpFieldCharaModelCreater.CreateData	backup_data	= new CpFieldCharaModelCreater.CreateData();
				// New faith models are placed under the parent of the player's own character.
				backup_data.transform_		= fsm_.GetPhotonNetworkManager().my_chara_.transform.parent;
				backup_data.is_faith_ 		= true;
                backup_data.data_ = new CpFieldCharaModelCreater.CreateFaithData(faith_info.UserFaithId, faith_info.FaithData);

                FaithModelTable.FaithModelData faith_model_data    = FaithModelTablePeer.GetData(faith_info.FaithData.FaithModelId);

                // A faith model with no controller name counts as loaded at once, with a null
                // controller. If it is the last pending faith, creation starts from inside the
                // loop.
                if(string.IsNullOrEmpty(faith_model_data.ControllerPrefabName) == true)
                {
                    backup_data.animator_controller_    = null;

					fsm_.FieldCharaModelCreater.ModelBuildingInfoList.Add(backup_data);
                    load_faith_motion_[faith_info] = true;
                    if (!load_faith_motion_.ContainsValue(false))
                    {
                        // 信仰者のキャラモデルを生成

                        fsm_.FieldCharaModelCreater.Create();
                        // The completion handler is assigned after Create() has been called.
                        fsm_.FieldCharaModelCreater.OnComplete = OnLoadComplete;
                    }
                }
                else
                {
                    // The FaithInfo is passed as user data and cast back in the callbacks to find
                    // the entry to mark.
                    fsm_.GetResourceManager().LoadAsync<RuntimeAnimatorController>(
                            faith_model_data.ControllerPrefabName,
                            faith_info,
                            (resource, user_data) =>
                            {
                                backup_data.animator_controller_    = resource as RuntimeAnimatorController;


						        fsm_.FieldCharaModelCreater.ModelBuildingInfoList.Add(backup_data);
                                var key = user_data as FaithInfo;
                                load_faith_motion_[key] = true;
                                if (!load_faith_motion_.ContainsValue(false))
                                { 
                                    // 信仰者のキャラモデルを生成
                                    fsm_.FieldCharaModelCreater.Create();
                                    fsm_.FieldCharaModelCreater.OnComplete = OnLoadComplete;
                                }
                            },

                            (uri, user_data) =>
                            {
                                // On a failed load the faith is still added, with a null
                                // controller, and marked done. One failed load therefore does not
                                // block model creation for the others.
                                backup_data.animator_controller_    = null;

						        fsm_.FieldCharaModelCreater.ModelBuildingInfoList.Add(backup_data);
                                var key = user_data as FaithInfo;
                                load_faith_motion_[key] = true;
                                if (!load_faith_motion_.ContainsValue(false))
                                { 
                                    // 信仰者のキャラモデルを生成
                                    fsm_.FieldCharaModelCreater.Create();
                                    fsm_.FieldCharaModelCreater.OnComplete = OnLoadComplete;
                                }
                            }
                        );
                }
            }
            return false;
		}

		void LoadCharacterAnimation()
		{
			//	コントローラー読み込み
			fsm_.GetResourceManager().LoadAsync<RuntimeAnimatorController>(
                "AssetBundle://tutorial_controller/Package/Tutorial/Character/Animation/Controller/ControllerEmotion.controller",
                null,
                (resource, user_data) =>
                {
                    // A failed load is ignored, and AnimatorController keeps whatever value it had
                    // before.
                    fsm_.FieldCharaModelCreater.AnimatorController	= resource as RuntimeAnimatorController;
                },
                (uri, user_data) =>
                {                  
                }
            );
		}

        /// <summary>
        /// Resolves the key to a BGM or an SE URI through master data. A key that resolves to an
        /// empty path is dropped without notice.
        /// </summary>
        void AddAudio(string key, bool is_bgm)
        {
            string  path    = string.Empty;

            if(is_bgm == true){
			    path   = fsm_.MasterData.GetBgmUriPath(key);
            }
            else{
			    path	= fsm_.MasterData.GetSeUriPath(key);
            }

            if(string.IsNullOrEmpty(path) == false)
            {
                load_audio_queue_.Enqueue(path);
            }
        }

	}

    protected partial class ResultState : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase, ICpTransitionEventListener
    {
        /// <summary>
        /// Returns early when the two-button popup is already open. This keeps a second call from
        /// adding its handlers again.
        /// </summary>
        void    NgStamina()
        {
            if(fsm_.GetCommonPopS2Btn().IsOpened == true){
                return;
            }
			fsm_.GetCommonPopS2Btn().SetUp(
				TextTablePeer.GetText(TextTablePeer.KEY.QUEST_23000),
				TextTablePeer.GetText(TextTablePeer.KEY.COMMON_23017),
				"回復",
				"戻る",
				false
            );

			// Both handlers remove both subscriptions before closing. Each opening therefore pairs
			// one subscription with one removal, whichever button is pressed.
			fsm_.GetCommonPopS2Btn().OnClickOkEvent		+= OnClickPopupOk;
			fsm_.GetCommonPopS2Btn().OnClickCancelEvent	+= OnClickCancel;

			fsm_.GetCommonPopS2Btn().transform.SetAsLastSibling();
			fsm_.GetCommonPopS2Btn().Open();
        }

        //	OKボタン押したときの挙動		
		void OnClickPopupOk()
        {
            fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			fsm_.GetCommonPopS2Btn().OnClickOkEvent		-= OnClickPopupOk;
			fsm_.GetCommonPopS2Btn().OnClickCancelEvent	-= OnClickCancel;
			fsm_.GetCommonPopS2Btn().Close();

            var gamemain_fsm_               = fsm_.GetGameMain();
            WorldTable.WorldData w          = new WorldTable.WorldData();
            WorldAreaTable.WorldAreaData wa = new WorldAreaTable.WorldAreaData();
            WorldDungeonTable.WorldDungeonData wd = new WorldDungeonTable.WorldDungeonData();
            // Looks up the world, area and dungeon records for the current dungeon ID through the
            // out parameters.
            gamemain_fsm_.MasterData.FindDungeonId(fsm_.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId, true, out w, out wa, out wd);

			CpRecoveryMedicineUseFsm.CpSceneStartInfo parameter	= new CpRecoveryMedicineUseFsm.CpSceneStartInfo();
			// Opens the recovery scene with purchase disabled. When it completes, the result flow
			// waits through WaitPopSceneAction before calling Next.
			parameter.FunctionType	= CpRecoveryMedicineUseFsm.FUNCTION_TYPE.DISABLE_PURCHASE;
            parameter.CompleteCallback = ()=>{ 
                fsm_.StartCoroutine(WaitPopSceneAction());
            };


			fsm_.PushScene("RecoveryMedicineUse", parameter, false);
        }

        //	取消ボタン押したときの挙動	
		void OnClickCancel()
        {
            fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
			fsm_.GetCommonPopS2Btn().OnClickOkEvent		-= OnClickPopupOk;
			fsm_.GetCommonPopS2Btn().OnClickCancelEvent	-= OnClickCancel;
			fsm_.GetCommonPopS2Btn().Close();

            // Cancel skips recovery and moves straight on to the next step.
            NextState();
        }


        /// <summary>
        /// Polls once per end of frame until the top scene is a field scene or a battle scene
        /// again, which means the pushed scene has gone, and then calls Next().
        /// </summary>
        protected IEnumerator WaitPopSceneAction()
        {
            while(fsm_.GetGameMain().TopScene as CpFieldSceneFsm == null && fsm_.GetGameMain().TopScene as CpBattleSceneFsm == null)
            {
                yield return new WaitForEndOfFrame();
            }
            Next();
        }

        /// <summary>
        /// Camera and canvas state are reset before either branch runs. Going home loads the Home
        /// scene. Otherwise the scene is popped and the state machine gets END.
        /// </summary>
        void NextState()
        {
            fsm_.ReSetCameraToCanvas();
            fsm_.ReleaseCanvas();
            if( next_home_ == true )
            {
                GoHome();
            }
            else
            {
                fsm_.PopScene();
                Fsm.SendEvent(eStateEvent.END);
            }
        }

        /// <summary>
        /// The raid emergence scene targets the arrival dungeon of the raid detail named in the
        /// result response. Its end callback stores whether to go home, clears retry when going
        /// home, and then calls Complete().
        /// </summary>
        void RaidEmergence()
        {
            var raid_emergence_param = new RaidEmergenceFsm.RaidEmergenceParam();

            RaidDetailTable.RaidDetailData    raid_detail = RaidDetailTablePeer.GetData(fsm_.ResultResponse.arrivalRaidDetailId);
            raid_emergence_param.world_dungeon_id_ = raid_detail.ArrivalWorldDungeonId;

            raid_emergence_param.end_callback = (flg)=>{
                next_home_  = flg;
                if( next_home_ == true )
                {
                    retry_      = false;
                }
                Complete();
            };

            fsm_.PushScene("RaidEmergence", raid_emergence_param, false);
        }



        void GoHome()
        {
            fsm_.FadeOut(
                () =>
                {
                    // After the fade-out, the UI layer is added to the main camera's culling mask
                    // by setting bit 1 << layer.
                    var uiLayer = LayerMask.NameToLayer("UI");
                    Camera.main.cullingMask |= 1 << uiLayer;
			        fsm_.ClearGlowModels();
			        fsm_.ShowGlowModels(false, PostGlow.ModelType.All);

                    // Disconnects only when the Photon peer has moved beyond PeerCreated.
                    if (PhotonNetwork.networkingPeer.State != ClientState.PeerCreated)
                    {
                        PhotonNetwork.Disconnect();
                    }
		            fsm_.DataDestroy();

                    fsm_.ReleaseGlowCamera();
                    // Home opens with the raid list forced open.
                    fsm_.StartScene("Home", new CpHomeSceneFsm.SceneParameter { FoceOpenType = CpHomeSceneFsm.FOCE_OPEN_TYPE.RAID_LIST });
                }
                );
        }
    }

    protected class ScoreResult : CpStateMachineBehaviour<CpSceneBaseFsm>.StateBase 
    {
        CpFieldSceneFsm fsm_;

        public override void Enter()
        {
            fsm_    = Owner as CpFieldSceneFsm;

            // The score popup is skipped and END is sent at once unless the quest was cleared,
            // outside the tutorial, with at least one event score type.
            if (fsm_.exit_type_ != CpFieldSceneFsm.ExitType.Clear || fsm_.InitResponse.EventScoreTypeList.Length <= 0 || fsm_.IsTutorial == true)
            {
                Fsm.SendEvent(eStateEvent.END);
                return;
            }

            var param = new ScoreEventPopupFsm.ScoreEventPopupSceneParam();

            // The popup receives both the init response and the result response.
            param.init_response = fsm_.InitResponse;
            param.result_response = fsm_.ResultResponse;
            param.end_callback = () => {

                // スコアイベントポップアップを明示的にポップ
                var top_scene = fsm_.GetGameMain().TopScene;
                // Pops only when the top scene is still the score popup, so a scene that has
                // already been popped is not popped again.
                if (top_scene as ScoreEventPopupFsm != null)
                    fsm_.PopScene();

                // ステートを進める
                Fsm.SendEvent(eStateEvent.END);
            };

            fsm_.PushScene("ScoreEventPopup", param, false);
        }

        public override void Exit()
        {
            // Leaving this state adds nothing to the base Exit.
            base.Exit();
        }
    }

    #endregion
}
}

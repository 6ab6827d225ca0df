/*
 * Gives an adventure-scene script one object through which it drives maps, the player, NPC and
 * enemy models, shadows, the camera, fades, effects, emotions, images, movies and several UI
 * pieces. Initialize has to run first, after the Canvas setter: it finds the AdventureMain object
 * and its controller components, subscribes to their load events, sets up the message window and
 * fades, and reads the battle motion Lua file into two clip-path maps. A load request sets a flag
 * and starts an asynchronous load in a controller; the matching event handler clears the flag,
 * wraps the loaded GameObject for Lua under a key such as "User" or "Npc_12", and adds a hidden
 * shadow, while scripts poll the IsLoading methods. Finish sets a flag on AdventureMain, and
 * OnDestroy runs the full cleanup only when that flag is still false, then unhooks the load
 * handlers.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;
using SELLEVIK.Chopin.Graphic;

using static SELLEVIK.Chopin.VideoGenerator;


namespace SELLEVIK.Chopin
{
	[CpLuaClass]
    public class CpAdventureControler : MonoBehaviour
	{
        /// <summary>
        /// Rented enemy models and every shadow made by AddShadow are parented here, so it must be
        /// assigned before any character loads.
        /// </summary>
        [SerializeField] private Transform model_location_;        //モデルを入れておくロケーションのTransform
		/// <summary>
		/// Instantiated once per Initialize into canvas_ and kept in table_view_model_, starting
		/// inactive.
		/// </summary>
		[SerializeField] private GameObject table_view_model_prefab_;
        [SerializeField] private Camera adventure_camera_;
        /// <summary>
        /// Six of these camera controllers are stopped together by CameraMotionStop; the animation
        /// controller is driven only by the CameraXxxAnimation methods and is not stopped there.
        /// </summary>
        [SerializeField] private CpAdventureCameraPanController adventure_camera_pan_controller;        
        [SerializeField] private CpAdventureCameraTiltController adventure_camera_tilt_controller;
        [SerializeField] private CpAdventureCameraZRoteteMotionController adventure_camera_z_rotate_controller;
        [SerializeField] private CpAdventureCameraLookTargetRotate adventure_camera_target_rotate_controller;
        [SerializeField] private CpAdventureCameraShakeController adventure_camera_shake_controller;
        [SerializeField] private CpAdventureCameraFieldOfViewController adventure_camera_field_of_view_controller;
        [SerializeField] private CpAdventureCameraAnimationController adventure_camera_animation_controller;
        /// <summary>
        /// Used only for the callback wait methods, and separate from adv_main_, which Initialize
        /// finds by object name.
        /// </summary>
        [SerializeField] private CpAdventureMain adventure_main;
        /// <summary>
        /// AddShadow makes one instance of this prefab for each character that finishes loading.
        /// </summary>
        [SerializeField] private CpShadowObject shadow_prefab_;
        /// <summary>
        /// AttachADVEnemyShader puts this shader on all renderers of an enemy; the shader found
        /// before the change is kept in before_enemy_shader_.
        /// </summary>
        [SerializeField] private Shader enemy_shader_;
        /// <summary>
        /// LoadMovie and LoadMovieWithBgm ask this generator for the VideoController held in
        /// video_controller_.
        /// </summary>
        [SerializeField] private VideoGenerator video_generator_;

        /// <summary>
        /// The table view instance made in Initialize; the code here only creates and hides it.
        /// </summary>
        private GameObject table_view_model_;
        /// <summary>
        /// Found in Initialize and read by GetUserName, so GetUserName needs Initialize to have
        /// run.
        /// </summary>
        private CpGameMain game_main_;
        /// <summary>
        /// Set through the Canvas property; Initialize adds the table view to it and LoadScoreUI
        /// adds the score UI, so it must be set before either runs.
        /// </summary>
        private CpCanvas canvas_;
        /// <summary>
        /// May stay null; SetBackGround then leaves the new background inactive and off any canvas.
        /// </summary>
        private CpCanvas bg_canvas_;
        /// <summary>
        /// Found by name in Initialize; most controllers below are components taken from this
        /// object.
        /// </summary>
        private CpAdventureMain adv_main_;
        /// <summary>
        /// Cached by Choice the first time a "ChoiceObject" is found.
        /// </summary>
        private CpChoiceObject choice_;
        /// <summary>
        /// When this prefab is unassigned, LoadScoreUI does nothing and IsScoreUIFinish reports
        /// true.
        /// </summary>
        [SerializeField] private UserResult result_prefab_;
        /// <summary>
        /// The single score UI instance made by LoadScoreUI; null until then.
        /// </summary>
        private UserResult result_ui_;

        //マップ
        private CpAdventureMapModelController map_controller_;        //マップを制御するContntoller
        /// <summary>
        /// Wrappers handed to Lua, keyed "Map_&lt;index&gt;", "User", "Npc_&lt;id&gt;" or
        /// "Enemy_&lt;id&gt;". Each key gets one wrapper, created on first request or on a
        /// load-complete event.
        /// </summary>
        private Dictionary<string, CpLuaGameObject> lua_gameobject_dic_ = new Dictionary<string, CpLuaGameObject>();
        /// <summary>
        /// Holds the GameObject each CpLuaGameObject.Create returns before its OriginalGameObject
        /// is swapped for the real model; DestroyAllCharacter destroys these.
        /// </summary>
        private List<GameObject> object_root_list_ = new List<GameObject>();
        private readonly string map_gameobject_name_ = "Map";
        /// <summary>
        /// The ids from the last CreateMapModel call; the load-complete handler shows the first
        /// one.
        /// </summary>
        private List<int> map_id_list_;
        /// <summary>
        /// True from CreateMapModel until the map controller reports LoadComplete.
        /// </summary>
        private bool is_map_loading_ = false;

        //プレイヤーキャラクター
        private CpAdventureUserModelController user_model_controller_;
        private readonly string user_gameobject_name_ = "User";
        /// <summary>
        /// True while a user model or weapon clip load is pending; LoadUserModel leaves it
        /// unchanged when "User" already exists.
        /// </summary>
        private bool is_user_model_loading_ = false;

        //NPC
        private CpAdventureNpcModelController npc_model_controller_;
        private readonly string npc_gameobject_name_ = "Npc";
        /// <summary>
        /// NPC id to character, filled on NPC load-complete and walked by SetCharacterMotionSpeed.
        /// </summary>
        private Dictionary<int, CpCharacter> npc_dic_ = new Dictionary<int, CpCharacter>();

        //体高変更用（スキンメッシュ専用）
        private Dictionary<SkinnedMeshRenderer, Bounds> tmp_bounds_;
        /// <summary>
        /// Character GameObject to its shadow GameObject; the shadow methods look up this map by
        /// the character's GameObject.
        /// </summary>
        private Dictionary<GameObject, GameObject> shadow_dic_ = new Dictionary<GameObject, GameObject>();

        //敵
        private CpBattleEnemyModelContainer enemy_container_;
        private readonly string enemy_gameobject_name_ = "Enemy";
        /// <summary>
        /// Monster id to rented enemy character, filled in EnemyModelLoadCallBack.
        /// </summary>
        private Dictionary<int, CpCharacter> enemy_dic_ = new Dictionary<int, CpCharacter>();
        /// <summary>
        /// The monster id of the last LoadEnemyModel call; the load callback looks up model info
        /// again with it.
        /// </summary>
        private int load_enemy_monster_id_ = 0;
        private bool is_enemy_model_loading_ = false;
        /// <summary>
        /// Shader taken from the first enemy given the ADV shader; DestroyAllCharacter and
        /// ResetEnemyShader put it back and it is cleared in DestroyAllCharacter.
        /// </summary>
        private Shader before_enemy_shader_ = null;

        //エモーション
        private CpEmotionController emotion_controller_;
        /// <summary>
        /// One shown emotion per actor name; ShowEmotion replaces an existing entry and HideEmotion
        /// removes it.
        /// </summary>
        private Dictionary<string, CpEmotionController.CpEmotion> emotion_list_ = new Dictionary<string, CpEmotionController.CpEmotion>();

        //メッセージ・クリック
        private CpMessageWindowItem messagewindow_item_;
        /// <summary>
        /// A latch: the tap callback sets it and it stays true until a script calls OffClick.
        /// </summary>
        private bool is_click_ = false;

        //画像エフェクト用
        private CpAdventureImageController adv_image_controller_;
        //フェードイン・フェードアウト
        private CpAdventureFade fade_ = null;
        private CpAdventureFade fade_under_layer_ = null;

        //シェーダー
        [SerializeField] private CpAdventureImageEffect image_effect_;

        //2D・3Dのエフェクト
        private CpAdventureEffectController effect_controller_;
        /// <summary>
        /// True from LoadEffect until any effect event arrives.
        /// </summary>
        private bool is_effect_loading_ = false;

        //クリップデータ（バトルのアニメーションデータ。プレイヤー用）
        private const string BATTLE_MOTION_LUA_PATH = "Battle/System/NormalAttackMotionList.lua";
        /// <summary>
        /// Motion base type to full attack clip path, built in Initialize from the motion Lua file.
        /// </summary>
        private Dictionary<int, string> battle_attack_name_list_ = new Dictionary<int, string>();
        /// <summary>
        /// Motion base type to full idle clip path; a type can have an attack path without an idle
        /// path when the idle table lacks its name.
        /// </summary>
        private Dictionary<int, string> battle_idle_name_list_ = new Dictionary<int, string>();

        /// <summary>
        /// A clip path is this prefix plus the clip name plus CLIP_EXTENSION.
        /// </summary>
        private const string BATTLE_IDLE_MOTION_PATH = "AssetBundle://tutorial_defaultanimation/Package/Tutorial/Battle/DefaultAnimation/Idle/";
        private const string BATTLE_ATTACK_MOTION_PATH = "AssetBundle://tutorial_defaultanimation/Package/Tutorial/Battle/DefaultAnimation/Attack/";
        private const string CLIP_EXTENSION = ".anim";

        //ジョブポップアップ
        private CpAdventureJobPopupItem adventure_job_popup_item_; 

        //====tween制御用====
        private CpAdventureTweenController tween_controller_;

        //ムービー関係
        private bool is_video_playing_ = false;
        /// <summary>
        /// The controller from the latest LoadMovie call; each load replaces it, and PlayMovie and
        /// IsMovieReady read only this one.
        /// </summary>
        private VideoController video_controller_ = null;

        //独白関係
        private CpAdventureMonologue monologue_ = null;

        //UIステータス
        private CpAdventureUiStatusController adventure_uistatus_controller;
        /// <summary>
        /// True from LoadUiStatus until the status UI controller raises its event.
        /// </summary>
        private bool is_status_ui_loading_ = false;

        //禁止文字チェック
        private CpAdventureTextCheckController adventure_text_check_controller;

        /// <summary>
        /// Taken from the message window in Initialize and set up there.
        /// </summary>
        private CpAdventureAreaText adv_area_txt_ = null;

        //データテーブル制御
        private CpLuaSandbox data_lua_ = null;

        #region カメラ
        /// <summary>
        /// Write-only; must be assigned before Initialize, which adds the table view to this
        /// canvas.
        /// </summary>
        public CpCanvas Canvas
        {
            set { canvas_ = value; }
        }

        /// <summary>
        /// Write-only; read only by SetBackGround.
        /// </summary>
        public CpCanvas BgCanvas
        {
            set { bg_canvas_ = value; }
        }

        /// <summary>
        /// The image effect component; Initialize gives it the camera and image controller, and
        /// OnDestroy calls its DestoryAll.
        /// </summary>
        public CpAdventureImageEffect ImageEffect
        {
            get { return image_effect_; }
        }

        //カメラ取得
        public Camera AdventureCamera
        {
            get { return adventure_camera_; }
        }
        #endregion


        /// <summary>
        /// Unity calls this when the object is destroyed; it relies on Initialize having filled
        /// adv_main_ and the controllers.
        /// </summary>
        void OnDestroy()
        {
            // Cleanup runs here only when the script has not already marked the scene finished
            // through Finish.
            if (!adv_main_.IsFinish) FinishDestroy();

            // Removes the handlers that Initialize added for map, user, NPC and enemy loads, after
            // any cleanup above has used those controllers.
            map_controller_.OnAdventureMapEvent -= OnAdventureMapEvent;
            user_model_controller_.OnUserModelControllerEvent -= OnUserModelControllerEvent;
            npc_model_controller_.OnNpcModelControllerEvent -= OnNpcModelControllerEvent;
            enemy_container_.OnCompleteLoadAll -= this.EnemyModelLoadCallBack;

            // Runs on every destroy, whether or not FinishDestroy ran.
            image_effect_.DestoryAll();

            // The first container entry is put back to an identity transform, hidden and detached
            // from the scene so it can be used outside this scene.
            var oto = CpCharacterModelContainer.Instance.ListContainer[0].Character;
            var oto_transform = oto.gameObject.GetComponent<Transform>();
            oto_transform.localScale = Vector3.one;
            oto_transform.position = Vector3.zero;
            oto_transform.localPosition = Vector3.zero;
            oto_transform.rotation = Quaternion.identity;
            oto_transform.gameObject.SetActive(false);
            oto_transform.SetParent(null, false);

            // Drops the reference to the data sandbox made in Initialize.
            data_lua_ = null;
        }

        //ADVが終わった時の処理
        private void FinishDestroy()
        {
            // Steps run in this order so character state is put back before the characters are
            // destroyed.
            SetSkipBtnActive(false);    //スキップボタンの表示オフ

            //シェーダーを解除
            UnityEngine.Color start_color = new UnityEngine.Color(0, 0, 0, 0);
            // Both colors are black; only alpha goes from 0 to 1.
            UnityEngine.Color end_color = new UnityEngine.Color(0, 0, 0, 1);
            // A zero-duration change leaves the fade layer opaque black straight away.
            fade_.ChangeColor(start_color, end_color, 0, 0F, null, null);

            // Has no effect when no user model is loaded, since SetCharacterMotionSpeed returns
            // early then.
            SetCharacterMotionSpeed(1);     //アニメーションの再生速度を元に戻す
            SetUserWeaponActive(true);      //武器(槍/剣/メイス/...)が外された状態を解除
            CameraMotionStop();             //tweenによるカメラ操作停止

            // Restores the skinned-mesh bounds before the characters that own those renderers are
            // destroyed.
            ClearBounds();                  //体高変更用のboundsを戻す

            // Characters are destroyed before maps; the character cleanup also restores enemy
            // shaders and sets the tween controller to null.
            DestroyAllCharacter();
            DestroyAllMap();

            
            // Unloads every sound after the scene's objects are gone.
            CpAudio.UnLoadSndAll();

            // Puts the main camera back at local origin with zero rotation for whatever uses it
            // next.
            var tmp_main = UnityEngine.Camera.main.gameObject;
            tmp_main.transform.localPosition = UnityEngine.Vector3.zero;
            tmp_main.transform.eulerAngles = UnityEngine.Vector3.zero;
        }

        /// <summary>
        /// Must run before any other command: it fills the controller fields, wires their events
        /// and builds the motion clip tables. Canvas must be set first because canvas_.AddUI is
        /// called here.
        /// </summary>
        public void Initialize()
        {
            // Later used by GetUserName; this lookup is separate from GetBgmFileName's.
            game_main_ = FindObjectOfType<CpGameMain>();

            // The field is cleared first, so the lookup by the name "AdventureMain" always runs.
            adv_main_ = null;
            if (adv_main_ == null)
            {
                adv_main_ = GameObject.Find("AdventureMain").GetComponent<CpAdventureMain>();
            }

            // Each controller below is a component on the AdventureMain object, and its
            // load-complete event is routed to a handler in this class.
            map_controller_ = adv_main_.GetComponent<CpAdventureMapModelController>();
            map_controller_.OnAdventureMapEvent += OnAdventureMapEvent;

            user_model_controller_ = adv_main_.GetComponent<CpAdventureUserModelController>();
            user_model_controller_.OnUserModelControllerEvent += OnUserModelControllerEvent;

            npc_model_controller_ = adv_main_.GetComponent<CpAdventureNpcModelController>();
            npc_model_controller_.OnNpcModelControllerEvent += OnNpcModelControllerEvent;

            enemy_container_ = adv_main_.GetComponent<CpBattleEnemyModelContainer>();
            enemy_container_.OnCompleteLoadAll += this.EnemyModelLoadCallBack;
            // The container is initialised after its callback is hooked.
            enemy_container_.Init();

            // The message window has to exist before the fades, effect locator and area text are
            // taken from it below.
            CreateMessageWindow();

            table_view_model_ = Instantiate(table_view_model_prefab_);
            // The table view is made once per Initialize and starts hidden.
            canvas_.AddUI(table_view_model_);

            table_view_model_.SetActive(false);

            emotion_controller_ = adv_main_.EmotionController;

            // Both fade layers belong to the message window item.
            fade_ = messagewindow_item_.AdvFade;
            fade_under_layer_ = messagewindow_item_.AdvFadeUnderLayer;
            // The main fade starts opaque black and the under layer transparent, so a scene opens
            // on black until a script fades in.
            fade_       .SetUp(new Color(0, 0, 0, 1));
            fade_under_layer_.SetUp(new Color(0, 0, 0, 0));

            //カメラ制御用
            adventure_camera_.gameObject.AddComponent<CpGalsalorTween>();    //tween

            //カメラrenderの場所を変更
            int ui_layer = LayerMask.NameToLayer("UI");
            // Adds the UI layer bit to the culling mask; with UI on layer 5 this ORs in 1 << 5 =
            // 32.
            adventure_camera_.cullingMask |= 1 << ui_layer;

            // Sets up the look-target rotate controller before any script can call
            // CameraTargetLookRotate.
            adventure_camera_target_rotate_controller.SetUp();

            // Shared with image_effect_.SetUp below and used by the thumbnail and image commands.
            adv_image_controller_ = adv_main_.ImageController;

            // Effect events all clear is_effect_loading_ through OnAdventureEffectEvent.
            effect_controller_ = adv_main_.GetComponent<CpAdventureEffectController>();
            effect_controller_.OnAdventureEffectEvent += OnAdventureEffectEvent;
            // 2D effects are placed under a child named "Effect2dLocater" of the message window.
            effect_controller_.Effect2dContainer = messagewindow_item_.transform.Find("Effect2dLocater").gameObject;
            // A fresh tween controller for MoveTo, RotateTo and ScaleTo; DestroyAllCharacter
            // clears and nulls it.
            tween_controller_ = new CpAdventureTweenController();

            //制作ゲームADVエリア演出設定
            this.adv_area_txt_ = messagewindow_item_.AdvAreaText;
            // The area text is ready for SetAreaText, ShowAreaText and HideAreaText after this.
            this.adv_area_txt_.SetUp();


            //UIステータス
            adventure_uistatus_controller = adv_main_.GetComponent<CpAdventureUiStatusController>();
            // The status UI event clears is_status_ui_loading_.
            adventure_uistatus_controller.OnAdventureStatusUiEvent += this.OnAdventureStatusUiEvent;

            //禁止文字チェック
            adventure_text_check_controller = FindObjectOfType<CpAdventureTextCheckController>();

            //データテーブル
            CpScriptEngine cpse = FindObjectOfType<CpScriptEngine>();
            // Without a script engine or sandbox, the motion tables stay empty and
            // GetMotionBaseType cannot call Lua.
            if (cpse == null) return;

            // The sandbox is kept in data_lua_ for later GetMotionBaseType calls.
            data_lua_ = cpse.GetNewSandbox();
            if (data_lua_ == null) return;

            // The cast gives the DoFile call below on the sandbox.
            var now_t = (CpLuaSandbox)data_lua_;
            // Two slots receive the script's two return values.
            object[] lua_datas = new object[2];
            // DoFile puts the two tables the script returns into lua_datas: the attack table
            // first, then the idle table. An early return here, or at the two checks above, also
            // skips the image effect setup and the monologue assignment below.
            if (!now_t.DoFile(BATTLE_MOTION_LUA_PATH, lua_datas)) return;

            // These two locals are reused across the loop: lua_path for each built path and
            // attack_name first for the attack clip name, then for the idle clip name.
            string lua_path = string.Empty;
			string attack_name = string.Empty;
			// Any exception in the loop, such as a result that is not a CpLuaTable giving null and
			// failing on Keys, is swallowed; entries already added remain and setup carries on
			// below.
			try{
				var attack_table = lua_datas[0] as CpLuaTable;
				var idle_table = lua_datas[1] as CpLuaTable;

				int key_id = 0;
				// Builds two maps from motion base type to clip path. For example, key "3" whose
				// attack entry is "Swing" gives BATTLE_ATTACK_MOTION_PATH + "Swing.anim", and the
				// idle entry keyed "Swing" gives the idle path for type 3. Keys that do not parse
				// as int are skipped.
				foreach (string key in attack_table.Keys)
				{
					// TryParse handles keys such as "3" and skips names like "default".
					if (!int.TryParse(key, out key_id)) continue;

					// An id already present keeps its first path.
					if (!battle_attack_name_list_.ContainsKey(key_id))
					{
						attack_name = attack_table[key].ToString();
						lua_path = BATTLE_ATTACK_MOTION_PATH + attack_name + CLIP_EXTENSION;
						battle_attack_name_list_[key_id] = lua_path;
					}

					// The idle table is keyed by the attack name, not by the numeric id, so the
					// idle lookup depends on attack_name set above.
					if (!idle_table.ContainsKey(attack_name)) continue;

					if (!battle_idle_name_list_.ContainsKey(key_id))
					{
						// attack_name is reused here to hold the idle clip name.
						attack_name = idle_table[attack_name].ToString();
						lua_path = BATTLE_IDLE_MOTION_PATH + attack_name + CLIP_EXTENSION;
						battle_idle_name_list_[key_id] = lua_path;
					}
				}
			}
			catch (System.Exception)
			{
			}

            // Runs only when the script engine, sandbox and motion file checks above passed.
            image_effect_.SetUp(adventure_camera_, adv_image_controller_);

            //独白
            monologue_ = adv_main_.Monologue;
        }

        /// <summary>
        /// Sets the ready flag on AdventureMain for code elsewhere to read.
        /// </summary>
        public void Ready()
        {
            adv_main_.IsReady = true;
        }

        /// <summary>
        /// Once this flag is set, OnDestroy skips FinishDestroy.
        /// </summary>
        public void Finish()
        {
            adv_main_.IsFinish = true;
        }

        #region MessageWindow

        [CpLuaIgnoreBind]
        public void CreateMessageWindow()
        {
            // The window item is found once and cached; the tap callback is registered again on
            // each call.
            if (messagewindow_item_ == null)
            {
                messagewindow_item_ = FindObjectOfType<CpMessageWindowItem>();
            }

            // Taps on the window go to OnTapBtnCallback, which sets the is_click_ latch.
            messagewindow_item_.SetTapBtnCallback(OnTapBtnCallback);

            // The job popup item is found the same way and used by the JobPopUp commands.
            if (adventure_job_popup_item_ == null)
            {
                adventure_job_popup_item_ = FindObjectOfType<CpAdventureJobPopupItem>();
            }
        }

        public void OnTapBtnCallback()
        {
            // Stays true until OffClick, so a script polling IsClick sees a tap even if it checks
            // after the tap.
            is_click_ = true;
        }

        public void OpenMessageWindow()
        {
            messagewindow_item_.Open();
        }

        public void CloseMessageWindow()
        {
            messagewindow_item_.Close();
        }

        public void SetActiveMessageWindow(bool flg)
        {
            messagewindow_item_.SetMessageWindowActive(flg);
        }

        public void SetSpeakerName(string name)
        {
            messagewindow_item_.SetSpeakerName(name);
        }

        public void SetSpeakerNameActive(bool flg)
        {
            messagewindow_item_.SetSpeakerNameActive(flg);
        }

        /// <summary>
        /// Passes the text to the window's SetMessage, the same call SetMessage makes.
        /// </summary>
        public void AddMessage(string str)
        {
            messagewindow_item_.SetMessage(str);
        }

        public void SetMessage(string str)
        {
            messagewindow_item_.SetMessage(str);
        }

        public void SetActiveMessage(bool flg)
        {
        }

        public bool IsClick()
        {
            // Reports the latch set by a tap; it is not cleared here.
            return is_click_;
        }


        public void SetSkipBtnActive(bool flg)
        {
            // FinishDestroy calls this with false when the scene ends.
            messagewindow_item_.SkipBtn.gameObject.SetActive(flg);
        }

        /// <summary>
        /// Clears the tap latch so the next IsClick waits for a new tap.
        /// </summary>
        public void OffClick(){ is_click_ = false; }

        public void SetActiveIconEjection(bool flg)
        {
            // Shows or hides the AdvPage object of the message window.
            messagewindow_item_.AdvPage.gameObject.SetActive(flg);
        }
        #endregion

        #region Map

        //チョイスオブジェクト取得
        [CpLuaIgnoreBind]
        public CpChoiceObject Choice()
        {
            // Searched by the name "ChoiceObject" only while the cache is null; if none is found,
            // null is returned and the search repeats next call.
            if (choice_ == null)
            {
                GameObject object_choice = GameObject.Find("ChoiceObject");
                if (object_choice != null)
                {
                    choice_ = object_choice.GetComponent<CpChoiceObject>();
                }
            }

            return choice_;
        }

        //マップを作成
        public void CreateMapModel(CpLuaTable index_list)
        {
            // The flag is set before the load starts; OnAdventureMapEvent clears it on
            // LoadComplete.
            is_map_loading_ = true;
            // The ids are kept so the load-complete handler can show the first one.
            map_id_list_ = ConvetToIntList(index_list);
            map_controller_.LoadMap(map_id_list_);
        }

        //背景を取得
        public CpLuaGameObject GetMapModel(int index)
        {
            // One wrapper per map index, keyed like "Map_2"; later calls return that wrapper.
            CpLuaGameObject lua_gameobject = null;
            var key = map_gameobject_name_ + "_" + index;
            if (!lua_gameobject_dic_.ContainsKey(key))
            {
                // The object Create makes is kept in object_root_list_ for destruction, and the
                // wrapper is then pointed at the loaded map.
                lua_gameobject = CpLuaGameObject.Create(key);
                //リスト格納
                object_root_list_.Add(lua_gameobject.OriginalGameObject);
                // The map is fetched when the wrapper is first made, so the map for this index
                // should be loaded by then.
                lua_gameobject.OriginalGameObject = map_controller_.GetMap(index);
                lua_gameobject_dic_[key] = lua_gameobject;
            }
            else
            {
                lua_gameobject = lua_gameobject_dic_[key];
            }

            return lua_gameobject;
        }

        public void ChangeMapModel(int index)
        {
            // Switches the shown map to this index.
            map_controller_.ShowMap(index);
        }

        public bool IsLoadingMap()
        {
            // Scripts poll this after CreateMapModel until the map load completes.
            return is_map_loading_;
        }

        void OnAdventureMapEvent(object sender, CpAdventureMapModelController.CpEvent event_object)
        {
            // Only LoadComplete is handled; other event types do nothing.
            switch (event_object.EventType) 
            {
                case CpAdventureMapModelController.CpEvent.CpEventType.LoadComplete: 
                {
                    is_map_loading_ = false;
                    // Shows the first id of the requested list once all maps are loaded; this
                    // relies on CreateMapModel having been given a non-empty table.
                    map_controller_.ShowMap(map_id_list_[0]);
                }
                break;
            }
        }

        #endregion

        #region User
        //ユーザー名を取得
        public string GetUserName()
        {
            // Reads the user name held by CpGameMain's user info.
            return game_main_.UserInfo.UserName.Value;
        }

        public void LoadUserModel(CpLuaTable animation_id_list = null)
        {
            // A user model that is already loaded is kept, and the loading flag is left untouched.
            if (lua_gameobject_dic_.ContainsKey(user_gameobject_name_)) return;

            // Cleared again by the user controller's LoadComplete event.
            is_user_model_loading_ = true;
            // A missing or empty animation table is passed as null.
            user_model_controller_.Load(ConvetToIntList(animation_id_list));
        }

        //ユーザーの武器の待機アニメーション読み込み
        public void LoadUserWeaponIdleClip()
        {
            // Shares the flag with the user model load, so IsLoadingUserModel also covers this
            // clip load.
            is_user_model_loading_ = true;

            // The weapon kind is turned into a motion base type by the Lua sandbox; a failed call
            // gives 0, which then needs a 0 key in the table.
            int base_type = GetMotionBaseType(user_model_controller_.WeaponKind);
            // The base type must be a key read from the motion Lua file, or the dictionary lookup
            // throws.
            user_model_controller_.LoadAnimationWeaponIdle(battle_idle_name_list_[base_type]);
        }

        //ユーザーの武器の攻撃アニメーション読み込み
        public void LoadUserWeaponAttackClip()
        {
            // Same flow as the idle clip, using the attack path table instead.
            is_user_model_loading_ = true;

            int base_type = GetMotionBaseType(user_model_controller_.WeaponKind);
			user_model_controller_.LoadAnimationWeaponAttack(battle_attack_name_list_[base_type]);
        }

        /// <summary>
        /// Asks the Lua sandbox to map a weapon kind to a motion base type. Returns 0 when the call
        /// fails or its result is not an integer.
        /// </summary>
        public int GetMotionBaseType(int model_type)
        {
            // The weapon kind is the single argument; args2 has one slot with a default of 0 for
            // the result.
            var args1 = new object[]{ model_type };
            var args2 = new object[]{ 0 };
            // args2 receives the Lua return value and args1 carries the argument.
            if (!data_lua_.CallLuaFunction("GetMotionBaseType", args2, args1))
                return 0;

            int ret = 0;
            // The result is turned to text and parsed, so a Lua number 3 gives 3, while a value
            // such as "2.5" fails to parse and gives 0.
            if (!int.TryParse(args2[0].ToString(), out ret))
                return 0;

            return ret;
        }
        public int GetUserWeaponKind()
        {
            // The weapon kind as held by the user model controller.
            return user_model_controller_.WeaponKind;
        }

        public CpLuaGameObject GetUserModel()
        {
            // Null until the user LoadComplete event has registered "User".
            if (!lua_gameobject_dic_.ContainsKey(user_gameobject_name_))
            {
                return null;
            }

            return lua_gameobject_dic_[user_gameobject_name_];
        }

        public bool IsLoadingUserModel()
        {
            // Polled by scripts after LoadUserModel or a weapon clip load.
            return is_user_model_loading_;
        }
                
        public void AnimateUser(int action_id, bool isCompleteIdle = true)
        {
            // isCompleteIdle is passed through to the controller with the action id.
            user_model_controller_.Action(action_id, isCompleteIdle);
        }

        public void AnimateWeaponIdleUser()
        {
            user_model_controller_.WeponIdleAction();
        }

        public void AnimateWeaponAttackUser()
        {
            user_model_controller_.WeponAttackAction();
        }

        public void CancelAnimateUser()
        {
            user_model_controller_.CancelAction();
        }

        public bool IsAnimatingUser()
        {
            // True while the controller reports an action playing.
            return user_model_controller_.IsPlayingAction();
        }

        void OnUserModelControllerEvent(object sender, CpAdventureUserModelController.CpEvent event_object)
        {
            switch (event_object.EventType)
            {
                // Only LoadComplete is handled.
                case CpAdventureUserModelController.CpEvent.CpEventType.LoadComplete: 
                {
                    // Duplicate load-complete events are ignored, so one user model and one shadow
                    // exist at most.
                    if (!lua_gameobject_dic_.ContainsKey(user_gameobject_name_))
                    {
                        // The object Create made is kept for destruction, and the wrapper then
                        // points at the loaded character.
                        CpLuaGameObject lua_gameobject = CpLuaGameObject.Create(user_gameobject_name_);
                        //リスト格納
                        object_root_list_.Add(lua_gameobject.OriginalGameObject);
                        lua_gameobject.OriginalGameObject = event_object.CharacterModelBuilder.Character.gameObject;
                        lua_gameobject_dic_.Add(user_gameobject_name_, lua_gameobject);
                        // The shadow starts hidden; ShadowSetActive shows it.
                        AddShadow(event_object.CharacterModelBuilder.Character);
                    }
    
                    // The flag is cleared for every load-complete event, including those for the
                    // weapon clip loads.
                    is_user_model_loading_ = false;
                }
                break;
            }
        }

        public void SetUserWeaponActive(bool flg)
        {
            // FinishDestroy calls this with true to restore the weapon.
            user_model_controller_.SetWeaponActive(flg);
        }

        public int GetUserModelTribe()
        {
            // Returns the tribe held by the user model controller.
            return user_model_controller_.Tribe;
        }

        #endregion

        #region アニメーション

        public int GetUserMotionId(int action_id)
        {
            // Maps an action id to a motion id through the user controller.
            return user_model_controller_.GetMotionId(action_id);
        }

        /// <summary>
        /// Sets one playback speed on the user, every enemy and every NPC; 1 is normal speed.
        /// Nothing changes when no user model is loaded.
        /// </summary>
        public void SetCharacterMotionSpeed(float speed)
        {
            CpLuaGameObject target = GetUserModel();
            if (target == null) return;

			// The user, each enemy and each NPC must have an Animator, since its speed is set
			// without a null check.
			var user_animation = target.OriginalGameObject.GetComponent<Animator>();
            user_animation.speed = speed;
            //アニメーションの速度を変化させる

            //ユーザー以外の動きも変える
            foreach( var data in enemy_dic_ )
            {
				// Enemy and NPC speeds change only when a user model exists, because of the return
				// above.
				var enemy_animation = data.Value.GetComponent<Animator>();
                enemy_animation.speed = speed;
            }

            foreach (var data in npc_dic_)
            {
				var npc_animation = data.Value.GetComponent<Animator>();
                npc_animation.speed = speed;
            }
        }

        public void SetUserCharacterMotionSpeed(float speed)
        {
            // Changes only the user's Animator and, unlike SetCharacterMotionSpeed, does nothing
            // if that Animator is missing.
            if (GetUserModel() == null)
            {
                return;
            }
			var user_animation = GetUserModel().OriginalGameObject.GetComponent<Animator>();
			if (user_animation == null) return;

			user_animation.speed = speed;
            //アニメーションの速度を変化させる
        }

        //キャラクター毎の発声
        public void UserCharacterSePlay(int type, CpLuaTable name)
        {
            // The name table becomes a string list, or null when it is missing or empty.
            user_model_controller_.CharacterSePlay(type, ConvetToStringList(name));
        }

        public void UserCharacterSeStop(int type)
        {
            user_model_controller_.CharacterSeStop(type);
        }
        #endregion


        public string GetNpcName(int npc_id)
        {
            // Looks up the NPC row by primary key and returns its name, or an empty string when
            // there is no row.
            var result = NpcTablePeer.GetByPk(npc_id);
            var str = string.Empty;
            if (result != null)
            {
                str = result.Name;
            }

            return str;
        }

        #region 体高用
        /// <summary>
        /// RendererのVert頂点に対してオブジェクト拡大したっぽいBoundsをかける
        /// ※オブジェクト単位でかけます
        /// </summary>
        public void SetBounds(GameObject actor, CpLuaTable center, float size)
        {
            // Only direct children of actor are scanned, not deeper descendants.
            if (tmp_bounds_ == null) tmp_bounds_ = new Dictionary<SkinnedMeshRenderer, Bounds>();

            // Each skinned renderer found gets the same center and size from the arguments.
            foreach (Transform obj in actor.transform)
            {
                var child = obj.gameObject;
                SkinnedMeshRenderer skin_renderer = child.GetComponent<SkinnedMeshRenderer>();
                // Only the first original bounds per renderer are stored, so after several calls
                // ClearBounds restores the bounds from before the first one.
                if (skin_renderer != null)
                {
                    //もともとのサイズを保管
                    if (!tmp_bounds_.ContainsKey(skin_renderer)) tmp_bounds_[skin_renderer] = skin_renderer.localBounds;

                    // size is a half-extent: size 1.5 gives a cube 3 units wide around the given
                    // center.
                    skin_renderer.localBounds = new Bounds(new Vector3(Convert.ToSingle(center["x"]), Convert.ToSingle(center["y"]), Convert.ToSingle(center["z"])), Vector3.one * size * 2);
                }
            }
        }

        ///<summary>
        ///必要サイズを渡すと自分のCenterからの拡大図をだします
        ///centerはrendererから求める
        ///</summary>
        public void ChangeBoundsSize(GameObject actor, float size)
        {
            // Shares tmp_bounds_ with SetBounds, so either method's first change is what
            // ClearBounds restores.
            if (tmp_bounds_ == null) tmp_bounds_ = new Dictionary<SkinnedMeshRenderer, Bounds>();

            foreach (Transform obj in actor.transform)
            {
                var child = obj.gameObject;
                SkinnedMeshRenderer skin_renderer = child.GetComponent<SkinnedMeshRenderer>();
                if (skin_renderer != null)
                {
                    //もともとのサイズを保管
                    if (!tmp_bounds_.ContainsKey(skin_renderer)) tmp_bounds_[skin_renderer] = skin_renderer.localBounds;

                    // The center is taken from the renderer's current bounds, and the width is
                    // twice size.
                    skin_renderer.localBounds = new Bounds(skin_renderer.bounds.center , Vector3.one * size * 2);
                }
            }
        }

        //体高をもとに戻す
        public void ClearBounds()
        {
            // Nothing has been changed since the last clear, so there is nothing to restore.
            if (tmp_bounds_ == null) return;

            foreach(var data in tmp_bounds_)
            {
                // Each renderer gets back the bounds it had before its first change.
                data.Key.localBounds = data.Value;
            }

            tmp_bounds_.Clear();
            // Setting the map to null makes the next bounds call create a fresh one.
            tmp_bounds_ = null;
        }
        #endregion

        #region NPC

        public void LoadNpcModel(int npc_id, CpLuaTable animation_id_list = null)
        {
            // NPCs are keyed as "Npc_" plus the id, for example "Npc_12"; an NPC already loaded is
            // not loaded again.
            if (lua_gameobject_dic_.ContainsKey(npc_gameobject_name_ + "_" + npc_id)) return;

            // Differs from LoadNpcModelLow only in the second argument, false here and true there.
            npc_model_controller_.Load(npc_id, false, ConvetToIntList(animation_id_list));
        }

        public void LoadNpcModelLow(int npc_id, CpLuaTable animation_id_list = null)
        {
            if (lua_gameobject_dic_.ContainsKey(npc_gameobject_name_ + "_" + npc_id)) return;

            npc_model_controller_.Load(npc_id, true, ConvetToIntList(animation_id_list));
        }

        public CpLuaGameObject GetNpcModel(int npc_id)
        {
            // Null until the NPC's LoadComplete event has registered "Npc_<id>".
            if (!lua_gameobject_dic_.ContainsKey(npc_gameobject_name_ + "_" + npc_id))
            {
                return null;
            }

            return lua_gameobject_dic_[npc_gameobject_name_ + "_" + npc_id];
        }

        public bool IsLoadingNpcModel(int npc_id)
        {
            // Loading state is kept per NPC id by the controller, not in a flag here.
            return npc_model_controller_.IsLoading(npc_id);
        }

        public void AnimateNpc(int npc_id, int action_id, bool isCompleteIdle = true)
        {
            npc_model_controller_.Action(npc_id, action_id, isCompleteIdle);
        }

        public void ListAnimateNpc(int npc_id, CpLuaTable action_id_list)
        {
            // The action ids become a list read from "i_1" upward, or null when the table is
            // empty.
            npc_model_controller_.ListAction(npc_id, ConvetToIntList(action_id_list));
        }

        public void CancelAnimateNpc(int npc_id)
        {
            npc_model_controller_.CancelAction(npc_id);
        }

        public bool IsAnimatingNpc(int npc_id)
        {
            var ret = npc_model_controller_.IsPlayingAction(npc_id);
            
            return ret;
        }



        void OnNpcModelControllerEvent(object sender, CpAdventureNpcModelController.CpEvent event_object)
        {
            switch (event_object.EventType)
            {
                case CpAdventureNpcModelController.CpEvent.CpEventType.LoadComplete:
                {
                    // The key matches the one LoadNpcModel and GetNpcModel build, for example
                    // "Npc_7".
                    var key = npc_gameobject_name_ + "_" + event_object.NpcId;
                    // A second LoadComplete for an NPC already registered adds nothing, which also
                    // keeps npc_dic_.Add from meeting a duplicate id.
                    if (!lua_gameobject_dic_.ContainsKey(key))
                    {
                        CpLuaGameObject lua_gameobject = CpLuaGameObject.Create(key);
                        //リスト格納
                        object_root_list_.Add(lua_gameobject.OriginalGameObject);
                        lua_gameobject.OriginalGameObject = event_object.CharacterModelBuilder.Character.gameObject;
                        lua_gameobject_dic_.Add(key, lua_gameobject);
                        AddShadow(event_object.CharacterModelBuilder.Character);

                        // npc_dic_ is what SetCharacterMotionSpeed walks to change NPC animation
                        // speed.
                        npc_dic_.Add(event_object.NpcId, event_object.CharacterModelBuilder.Character);
                    }
                }
                break;
            }
        }

        public void SetNpcWeaponActive(int npc_id, bool flg)
        {
            npc_model_controller_.SetWeaponActive(npc_id, flg);
        }


        //キャラクター毎の発声
        public void NpcCharacterSePlay(int npc_id, int type, CpLuaTable name)
        {
            npc_model_controller_.CharacterSePlay(npc_id, type, ConvetToStringList(name));
        }

        public void NpcCharacterSeStop(int npc_id, int type)
        {
            npc_model_controller_.CharacterSeStop(npc_id, type);
        }

		//武器のidle clipをLoad
		public void LoadNpcWeaponIdleClip(int npc_id)
		{
			// The NPC's weapon kind is turned into a motion base type by the Lua sandbox, as for
			// the user.
			var Is_putOn = npc_model_controller_.WeaponKind(npc_id);
			var base_type = GetMotionBaseType(Is_putOn);
			// The base type has to be a key in the idle path table or this lookup throws.
			npc_model_controller_.LoadAnimationWeaponIdle(npc_id, battle_idle_name_list_[base_type]);
		}
		//武器のattack clipをLoad
		public void LoadNpcWeaponAttackClip(int npc_id)
		{
			var Is_putOn = npc_model_controller_.WeaponKind(npc_id);
			var base_type = GetMotionBaseType(Is_putOn);
			// The base type has to be a key in the attack path table or this lookup throws.
			npc_model_controller_.LoadAnimationWeaponAttack(npc_id, battle_attack_name_list_[base_type]);
		}
		//NPCの待機モーションをロードして入れ替える
		public void LoadNpcIdleAnimation(int npc_id,int animation_id)
		{
			// Passes the NPC id and animation id to the controller.
			npc_model_controller_.LoadIdleAnimation(npc_id, animation_id);
		}
        //Npcの武器情報を判別のために
        public int GetNpcWeaponKind(int npc_id)
        {
            // Both branches give the same value the controller returns, so -1 is returned as -1.
            var get_weapon = npc_model_controller_ . WeaponKind( npc_id);
            if (get_weapon != -1)
            {
                return get_weapon;
            }
            else
            {
                return -1;
            }
        }

		//Npcの武器の待機モーションを行う
		public void AnimateWeaponIdleNpc(int npc_id)
		{
			// Plays the NPC's weapon idle motion through the controller.
			npc_model_controller_.WeponIdleAction(npc_id);
		}
		//Npcの武器の攻撃モーションを行う
		public void AnimateWeaponAttackNpc(int npc_id)
		{
			npc_model_controller_.WeponAttackAction(npc_id);
		}
        #endregion

        #region THUMBNAIL

        public void LoadTalkThumbnail(int npc_id)
        {
            // Thumbnails are loaded per NPC id; IsTalkThumbnailLoading reports when one is ready
            // to show.
            adv_image_controller_.LoadTalkNpcThumb(npc_id);
        }

        public void ShowTalkThumbnail(int npc_id)
        {
            adv_image_controller_.ShowThumbnail(npc_id);
        }

        public bool IsTalkThumbnailLoading(int npc_id)
        {
            return adv_image_controller_.IsTalkThumbLoading(npc_id);
        }

        #endregion

        #region 敵

        public string GetEnemyName(int monster_id)
        {
            EnemyCharacterTable.EnemyCharacterData data = null;
            // Returns an empty string when no enemy data exists for the id.
            if (CpEnemyDataAccessor.GetEnemy(monster_id, out data) == false)
            {
                return string.Empty;
            }

            return data.Name;
        }

        public void LoadEnemyModel(int monster_id)
        {
            // When no model info exists for the id, nothing loads and the loading flag stays as it
            // was.
            ModelEnemyTable.ModelEnemyData output_data = null;
            if (CpEnemyDataAccessor.GetModelInfoByEnemyID(monster_id, out output_data) == false)
            {
                return;
            }

            // Only one pending enemy id is tracked, so a second load before the callback replaces
            // the first id.
            load_enemy_monster_id_ = monster_id;
            enemy_container_.Load(output_data);
            // Cleared in EnemyModelLoadCallBack.
            is_enemy_model_loading_ = true;
        }

        public CpLuaGameObject GetEnemyModel(int monster_id)
        {
            // Returns null until EnemyModelLoadCallBack has added the enemy; then one wrapper per
            // id, keyed like "Enemy_5", is made on first request.
            CpLuaGameObject lua_gameobject = null;
            CpCharacter character           = null;

            if (enemy_dic_.ContainsKey(monster_id))
            {
                character = enemy_dic_[monster_id];
            }


            if (character != null)
            {
                var key = enemy_gameobject_name_ + "_" + monster_id;
                if (!lua_gameobject_dic_.ContainsKey(key))
                {
                    // The object Create made is kept for destruction, and the wrapper then points
                    // at the rented character.
                    lua_gameobject = CpLuaGameObject.Create(key);
                    //リスト格納
                    object_root_list_.Add(lua_gameobject.OriginalGameObject);
                    lua_gameobject.OriginalGameObject = character.gameObject;
                    lua_gameobject_dic_[key] = lua_gameobject;
                }
                else
                {
                    lua_gameobject = lua_gameobject_dic_[key];
                }
            }

            return lua_gameobject;
        }

        public bool IsLoadingEnemyModel()
        {
            // Polled by scripts after LoadEnemyModel.
            return is_enemy_model_loading_;
        }

        public void AnimateEnemy(int monster_id, string animation_name)
        {
            CpCharacter character = null;
            if (enemy_dic_.ContainsKey(monster_id)) {
                character = enemy_dic_[monster_id];
            }


            if ( character != null ) {
                // Sets an Animator bool parameter of that name to true; an unknown monster id does
                // nothing.
                character.gameObject.GetComponent<Animator>().SetBool(animation_name, true);
            }
        }

        public void CancelAnimateEnemy(int monster_id, string animation_name)
        {
            CpCharacter character = null;
            if (enemy_dic_.ContainsKey(monster_id)) {
                character = enemy_dic_[monster_id];
            }
            

            // The bool is cleared only when it is set, and an unknown monster id does nothing.
            if ( character != null && character.gameObject.GetComponent<Animator>().GetBool(animation_name) ) {
                character.gameObject.GetComponent<Animator>().SetBool(animation_name, false);
            }
        }

        /// <summary>
        /// Runs when the container finishes loading. The enemy is looked up again by the stored id
        /// to rent its model.
        /// </summary>
        void EnemyModelLoadCallBack(CpBattleEnemyModelContainer loader)
        {
            // The flag is cleared first, so a failed lookup below still ends the loading state.
            this.is_enemy_model_loading_ = false;

            ModelEnemyTable.ModelEnemyData output_data = null;
            if (CpEnemyDataAccessor.GetModelInfoByEnemyID(load_enemy_monster_id_, out output_data) == false)
                return;

            // The model is rented from the container by the model id found for the stored monster
            // id; a null result adds nothing.
            var character = enemy_container_.RentModel(output_data.ModelId);
            if (character != null)
            {
                // Dictionary.Add throws if this monster id is already present, as when the same
                // enemy finishes loading twice before DestroyAllCharacter.
                enemy_dic_.Add(load_enemy_monster_id_, character);
                // The rented model stays hidden under model_location_ until a script shows it.
                character.transform.SetParent(this.model_location_);
                character.gameObject.SetActive(false);
                AddShadow(character);
            }
        }

        public void AttachADVEnemyShader(int monster_id)
        {
            // An id not yet loaded leaves everything unchanged.
            CpCharacter character = null;
            if (enemy_dic_.ContainsKey(monster_id)) {
                character = enemy_dic_[monster_id];
            }

            if ( character != null )
            {
                // The original shader is captured only from the first enemy changed, and every
                // later reset uses that one shader.
                if (before_enemy_shader_ == null) 
                {
                    before_enemy_shader_ = GetShader(character.gameObject);
                }    

                // Puts enemy_shader_ on all renderers of the character; the last argument is
                // passed through unchanged.
                CpChopinGameUtility.AttachShaderForRendererAll(character.gameObject, enemy_shader_, false);
            }
        }

        public void ResetEnemyShader(int enemy_id)
        {
            CpCharacter character = null;
            if (enemy_dic_.ContainsKey(enemy_id))
            {
                character = enemy_dic_[enemy_id];
            }

            // An enemy that is not loaded leaves everything unchanged.
            if (character == null) return;
            // Without a shader captured by AttachADVEnemyShader there is nothing to restore to.
            if (before_enemy_shader_ == null) return;

            CpChopinGameUtility.AttachShaderForRendererAll(character.gameObject, before_enemy_shader_, false);
        }

        #endregion

        #region 影

        public void ShadowSetActive(CpLuaGameObject character, bool flg)
        {
            // Only characters loaded through the user, NPC or enemy paths have an entry here.
            var shadow = shadow_dic_[character.OriginalGameObject];
            // Looks up this map by the wrapper's OriginalGameObject, so the wrapper must point at
            // the character that got the shadow.
            shadow.SetActive(flg);
        }

        void AddShadow(CpCharacter character)
        {
            // The character's transform is handed to the shadow, and the same local then holds the
            // shadow's transform.
            var chara_tranform = character.transform;

            // Each shadow follows its character, lives under model_location_, starts hidden and is
            // keyed by the character's GameObject.
            CpShadowObject shadow = Instantiate(shadow_prefab_);
            // The second argument is passed as null.
            shadow.SetShadow(chara_tranform, null);
            chara_tranform = shadow.transform;
            chara_tranform.SetParent(model_location_);
            // Dictionary.Add throws if this character already has a shadow.
            shadow_dic_.Add(character.gameObject, shadow.gameObject);
            shadow.gameObject.SetActive(false);
        }

        public void SetShadowOffsetY(GameObject character , float offset_y)
        {
            // The character must have a shadow entry or the lookup throws.
            var tmp_shadow = shadow_dic_[character].GetComponent<CpShadowObject>();
            tmp_shadow.OffsetY = offset_y;
        }
        
        public void SetShodowScale(GameObject character, float scale_x, float scale_z)
        {
            // Scale is set on the x and z axes, the ground plane of the shadow.
            var tmp_shadow = shadow_dic_[character].GetComponent<CpShadowObject>();
            tmp_shadow.SetScale(scale_x, scale_z);
        }

        //今は子供の座標を取る
        [CpLuaMultiReturn]
        public float[] GetPositionToFindChild(GameObject gobj, string target_name)
        {
			//もうアバター変わらなそうなのでベタ打ちにする
            var foot_child = gobj.transform.Find("Offset/Main/DeformationSystem/Root_M/BackA_M/Chest_M/Neck_M/" + target_name);
            // A missing bone yields {0, 0, 0}.
            if (foot_child == null) return new float[3];

            var position = foot_child.position;
            // World position, not local.
            return new float[] { position.x, position.y, position.z };
        }
        #endregion

        //作ったオブジェクトをすべて削除
        public void DestroyAllCharacter()
        {
            // Original shaders go back on enemies before their models are released and destroyed.
            if (before_enemy_shader_ != null)
            {
                // Runs only when AttachADVEnemyShader captured a shader.
                foreach(var data in enemy_dic_)
                {
                    CpChopinGameUtility.AttachShaderForRendererAll(data.Value.gameObject, before_enemy_shader_, false);
                }
            }

            // These are the objects CpLuaGameObject.Create made; the loaded models themselves are
            // released through their controllers below.
            foreach (GameObject gobj in object_root_list_)
            {
                Destroy(gobj);
            }

            // Shadows are destroyed here and the map is cleared further down.
            foreach (var data in shadow_dic_)
            {
                Destroy(data.Value);
            }

            // The tween controller is created in Initialize only, so tweens are not available
            // after this cleanup.
            tween_controller_.Clear();
            tween_controller_ = null;

            // User and NPC models are released through their controllers after the wrappers are
            // gone.
            user_model_controller_.UnLoad();
            npc_model_controller_.UnLoadAll();
            shadow_dic_.Clear();
            lua_gameobject_dic_.Clear();
            object_root_list_.Clear();
            // The captured shader is cleared, so the next AttachADVEnemyShader captures a new one.
            before_enemy_shader_ = null;
            npc_dic_.Clear();

            //キャラクターは終了時モデルごと破棄
            enemy_container_.UnLoadModels();
			foreach (var data in enemy_dic_)
			{
				Destroy(data.Value.gameObject);
			}
            enemy_dic_.Clear();
        }

        //作ったマップをすべて削除
        public void DestroyAllMap()
        {
            // Map cleanup goes through the map controller.
            map_controller_.Clear();
        }

        #region Fade
        public void FadeChangeColor(CpLuaTable from_color, CpLuaTable to_color, float sec, float delay, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // Each color is read from table keys r, g, b and a as floats, normally 0 to 1.
            UnityEngine.Color color1 = new UnityEngine.Color(Convert.ToSingle(from_color["r"]), Convert.ToSingle(from_color["g"]), Convert.ToSingle(from_color["b"]), Convert.ToSingle(from_color["a"]));
            UnityEngine.Color color2 = new UnityEngine.Color(Convert.ToSingle(to_color["r"]), Convert.ToSingle(to_color["g"]), Convert.ToSingle(to_color["b"]), Convert.ToSingle(to_color["a"]));

            // The ease type from Lua becomes the tween ease; the fourth argument is passed as
            // null.
            fade_.ChangeColor(color1, color2, sec, delay, null, CpLuaModuleGalsalorTween.Ease(ease));
        }

        //背景用のフェード
        public void FadeUnderLyaerChangeColor(CpLuaTable from_color, CpLuaTable to_color, float sec, float delay, CpLuaModuleGalsalorTween.EaseType ease)
        {
            UnityEngine.Color color1 = new UnityEngine.Color(Convert.ToSingle(from_color["r"]), Convert.ToSingle(from_color["g"]), Convert.ToSingle(from_color["b"]), Convert.ToSingle(from_color["a"]));
            UnityEngine.Color color2 = new UnityEngine.Color(Convert.ToSingle(to_color["r"]), Convert.ToSingle(to_color["g"]), Convert.ToSingle(to_color["b"]), Convert.ToSingle(to_color["a"]));

            // Same as FadeChangeColor but on the under layer, which starts transparent.
            fade_under_layer_.ChangeColor(color1, color2, sec, delay, null, CpLuaModuleGalsalorTween.Ease(ease));
        }
        #endregion

        #region パス制御

        public void SetParent(GameObject par, GameObject ch)
        {
            // A null child does nothing.
            if (ch == null) return;

            if (par != null)
            {
                // Setting Transform.parent keeps the child's world position, so its local values
                // change.
                ch.transform.parent = par.transform;
            }
            else
            {
                // A null parent detaches the child to the scene root.
                ch.transform.parent = null;
            }
        }

        public void ReSetParent(GameObject actor)
        {
            // Detaches the actor to the scene root, keeping its world position.
            actor.transform.parent = null;
        }

        #endregion

        public void SetWorldPosition(GameObject actor, CpLuaTable pos)
        {
            // Sets the world position from table keys x, y and z.
            actor.transform.position = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
        }

        public void SetLocalPosition(GameObject actor, CpLuaTable pos)
        {
            // Sets the position relative to the parent from table keys x, y and z.
            actor.transform.localPosition = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
        }

        #region カメラ

        public void CameraShake(float x, float y)
        {
            // Passes the two shake amounts to the shake controller.
            adventure_camera_shake_controller.Shake(x, y);
        }

        public void CameraPan(float to_pna_euler_angle, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // Pans to the given angle over sec seconds with the mapped ease; no completion
            // callback.
            adventure_camera_pan_controller.Pan(to_pna_euler_angle, sec, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        public void CameraTilt(float to_tilt_euler_angle, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            adventure_camera_tilt_controller.Tilt(to_tilt_euler_angle, sec, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        public void CameraZRotate(float to_euler_angle, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            adventure_camera_z_rotate_controller.Rotate(to_euler_angle, sec, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        /// <summary>
        /// 対象に向かってカメラが追尾して旋回
        /// </summary>
        /// <param name="target">注目対象</param>
        /// <param name="add_angle">追尾角度(カメラの正面 + 追尾角度)  ※増減で左右を決める マイナスの値なら左から右へ180度 プラスなら右から左へ180度移動する＆注目対象に近づくように移動</param>
        /// <param name="add_distance">注目対象と追尾地点距離</param>
        public void CameraTargetLookRotate(CpLuaTable target,float add_angle, float add_distance, float add_y, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // The target position is read from table keys x, y and z.
            Vector3 target_pos = new Vector3(Convert.ToSingle(target["x"]), Convert.ToSingle(target["y"]), Convert.ToSingle(target["z"]));

            adventure_camera_target_rotate_controller.TargetLookRotate(target_pos, add_angle, add_distance, add_y , sec,
                CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        public void CameraMotionStop()
        {
            // Stops each tween-driven camera controller; camera animations are left running.
            adventure_camera_target_rotate_controller.Stop();
            adventure_camera_tilt_controller.Stop();
            adventure_camera_pan_controller.Stop();
            adventure_camera_z_rotate_controller.Stop();
            adventure_camera_shake_controller.Stop();
            adventure_camera_field_of_view_controller.Stop();
        }

        public float GetDistance(CpLuaTable _pos1, CpLuaTable _pos2)
        {
            // Builds both points from x, y and z keys; for example (0,0,0) and (3,4,0) give 5.
            Vector3 pos1 = new Vector3(Convert.ToSingle(_pos1["x"]), Convert.ToSingle(_pos1["y"]), Convert.ToSingle(_pos1["z"]));
            var pos2 = new Vector3(Convert.ToSingle(_pos2["x"]), Convert.ToSingle(_pos2["y"]), Convert.ToSingle(_pos2["z"]));

            return Vector3.Distance(pos1, pos2);
        }

        public void CameraFieldOfViewDefault(float time, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // -1 asks the controller for its default field of view.
            adventure_camera_field_of_view_controller.SetFieldOfView(-1, time, CpLuaModuleGalsalorTween.Ease(ease));
        }

        public void CameraFieldOfViewSet(float value, float time, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // Clamps the field of view to 1 to 179 degrees; 200 becomes 179 and 0.5 becomes 1.
            if (value < 1.0f)
            {
                value = 1.0f;
            }
            else if (value > 179.0f)
            {
                value = 179.0f;
            }

            adventure_camera_field_of_view_controller. SetFieldOfView(value, time, CpLuaModuleGalsalorTween.Ease(ease));
        }

        /// <summary>
        /// Sets the field of view at once, with zero time and no ease, and without the clamp
        /// CameraFieldOfViewSet uses.
        /// </summary>
        public void SetCameraFieldOfView(float value)
        {
            adventure_camera_field_of_view_controller.SetFieldOfView(value, 0.0f, null);
        }

        public void CameraLoadAnimation(int id)
        {
            // The animation is loaded by id and then played, paused or stopped by name.
            adventure_camera_animation_controller.LoadAnimation(id);
        }

        public void CameraPlayAnimation(string name, bool loop_flag = false)
        {
            adventure_camera_animation_controller.PlayAnimation(name, loop_flag);
        }

        public void CameraStopAnimation(string name)
        {
            adventure_camera_animation_controller.StopAnimation(name);
        }

        public void CameraPauseAnimation(string name)
        {
            adventure_camera_animation_controller.PauseAnimation(name);
        }

        public void CameraRizumuAnimation(string name)
        {
            adventure_camera_animation_controller.RizumuAnimation(name);
        }

        public void CameraResetAnimation()
        {
            adventure_camera_animation_controller.ResetAnimation();
        }

        public void CameraSetBackGroundColor(float r,float g,float b)
        {
            // The three-argument Color constructor sets alpha to 1.
            adventure_camera_.backgroundColor = new Color(r,g,b);
        }
        #endregion

        #region エフェクト

        public void LoadEffect(CpLuaTable index_list)
        {
            // Cleared by the next effect event of any type.
            is_effect_loading_ = true;

            var id_list = ConvetToIntList(index_list);
            // An empty or missing table becomes null.
            effect_controller_.LoadEffect(id_list);
        }

        public void EffectSetPosition(int effect_id, CpLuaTable pos)
        {
            // Position is read from table keys x, y and z.
            effect_controller_.SetPosition(effect_id, new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"])));
        }

        public void EffectSetScale(int effect_id, CpLuaTable scale)
        {
            effect_controller_.SetScale(effect_id, new Vector3(Convert.ToSingle(scale["x"]), Convert.ToSingle(scale["y"]), Convert.ToSingle(scale["z"])));
        }

        public void EffectSetRotation(int effect_id, CpLuaTable rot)
        {
            effect_controller_.SetRotation(effect_id, new Vector3(Convert.ToSingle(rot["x"]), Convert.ToSingle(rot["y"]), Convert.ToSingle(rot["z"])));
        }

        public void PlayEffect(int effect_id)
        {
            effect_controller_.Play(effect_id);
        }

        public void HideEffect(int effect_id)
        {
            effect_controller_.Hide(effect_id);
        }

        public void SetEffectColor(int effect_id, CpLuaTable start_color)
        {
            // Color is read from table keys r, g, b and a.
            Color color = new Color(Convert.ToSingle(start_color["r"]), Convert.ToSingle(start_color["g"]), Convert.ToSingle(start_color["b"]),Convert.ToSingle(start_color["a"]));
            effect_controller_.SetEffectColor(effect_id, color);
        }
        
        //3Dエフェクト専用
        public void MoveTo3dEffect(int effect_id, CpLuaTable to_pos, float sec, float delay, CpLuaModuleGalsalorTween.EaseType ease)
        {
            Vector3 pos = new Vector3(Convert.ToSingle(to_pos["x"]), Convert.ToSingle(to_pos["y"]), Convert.ToSingle(to_pos["z"]));
            // Moves the 3D effect to the target over sec seconds after delay, with no completion
            // callback.
            effect_controller_.MoveTo3dEffect(effect_id, pos, sec, delay, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        public void EffectColorMotion(int effect_id, CpLuaTable from_color, CpLuaTable to_color, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            Color color1 = new Color(Convert.ToSingle(from_color["r"]), Convert.ToSingle(from_color["g"]), Convert.ToSingle(from_color["b"]), Convert.ToSingle(from_color["a"]));
            Color color2 = new Color(Convert.ToSingle(to_color["r"]), Convert.ToSingle(to_color["g"]), Convert.ToSingle(to_color["b"]), Convert.ToSingle(to_color["a"]));

            // Tweens the effect color between the two colors; the fifth argument is passed as
            // null.
            effect_controller_.ChangeTweenColor(effect_id, color1, color2, sec, null, CpLuaModuleGalsalorTween.Ease(ease));
        }

        public bool IsLoadingEffect()
        {
            return is_effect_loading_;
        }

        /// <summary>
        /// Any effect event clears the loading flag, whatever its type.
        /// </summary>
        void OnAdventureEffectEvent(object sender, CpAdventureEffectController.CpEvent event_object)
        {
            // The event object is not inspected.
            is_effect_loading_ = false;
        }

        public void SetEffectSpeed(int effect_id, float speed)
        {
            // Sets the playback speed of one effect.
            effect_controller_.SetSpeed(effect_id, speed);
        }
        #endregion

        #region エモーション
        public void ShowEmotion(GameObject actor, CpLuaTable world_pos, int emotion_id, float scale,bool is_poistion_update)
        {
            // Emotions are keyed by actor name, so two actors with the same name share one slot,
            // and showing a new one replaces the old.
            if (emotion_list_.ContainsKey(actor.name))
            {
                HideEmotion(actor);
            }

            Vector3 pos = new Vector3(Convert.ToSingle(world_pos["x"]), Convert.ToSingle(world_pos["y"]), Convert.ToSingle(world_pos["z"]));
            // The emotion is shown at the world position, and is_poistion_update is passed on
            // unchanged.
            var emotion = emotion_controller_.Show(emotion_id, pos,is_poistion_update);
            // Scale is uniform: 2 gives (2,2,2).
            emotion.EmotionObject.transform.localScale = Vector3.one * scale;
            emotion_list_.Add(actor.name, emotion);
        }

        public void ShowEmotionSetPosition(GameObject actor,CpLuaTable pos_, int emotion_id, float scale_ = 1F)
        {
            if (emotion_list_.ContainsKey(actor.name))
            {
                HideEmotion(actor);
            }

            // Only x and y are read from the table.
            Vector2 pos = new Vector2(Convert.ToSingle(pos_["x"]), Convert.ToSingle(pos_["y"]));
            var emotion = emotion_controller_.ShowSetPosition(emotion_id, pos);
            emotion.EmotionObject.transform.localScale = Vector3.one * scale_;
            emotion_list_.Add(actor.name, emotion);
        }

        public void HideEmotion(GameObject actor)
        {
            // Call this only while an emotion is shown for the actor.
            var emo = emotion_list_[actor.name];
            // The emotion is hidden by its view id and then forgotten for this actor.
            emotion_controller_.Hide(emo.ViewID);
            emotion_list_.Remove(actor.name);
        }
        #endregion

        #region 画像エフェクト

        public void LoadImage(int image_id)
        {
            // Images are loaded per id; IsLoadingImage reports when one is ready.
            adv_image_controller_.LoadImage(image_id);
        }

        public bool IsLoadingImage(int image_id)
        {
            return adv_image_controller_.IsLoading(image_id);
        }

        public void ShowImage(int image_id, float alpha = 1F)
        {
            // The image is shown first, then its alpha and position are set.
            adv_image_controller_.Show(image_id);
            // The color passed keeps red, green and blue at 0 and sets only alpha.
            if (alpha != 1)
            {
                Color color;
                color = new Color();
                color.a = alpha;
                adv_image_controller_.SetColor(image_id, color);
            }
            // Each show puts the image back at the origin.
            adv_image_controller_.SetPosition(image_id, new Vector3(0F, 0F, 0F));
        }

        public void HideImage(int image_id)
        {
            // Hides the image for this id.
            adv_image_controller_.Hide(image_id);
        }

        public void ChangeImageColorMotion(int image_id, CpLuaTable from_color, CpLuaTable to_color, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            Color color1 = new Color(Convert.ToSingle(from_color["r"]), Convert.ToSingle(from_color["g"]), Convert.ToSingle(from_color["b"]), Convert.ToSingle(from_color["a"]));
            Color color2 = new Color(Convert.ToSingle(to_color["r"]), Convert.ToSingle(to_color["g"]), Convert.ToSingle(to_color["b"]), Convert.ToSingle(to_color["a"]));
            // Tweens the image color between the two table colors; the fifth argument is passed as
            // null.
            adv_image_controller_.ChangeImageColorMotion(image_id, color1, color2, sec, null, CpLuaModuleGalsalorTween.Ease(ease));
        }

        public void ChangeImagePositionMotion(int image_id, CpLuaTable to_position, float sec, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // The target position is read from table keys x, y and z.
            adv_image_controller_.ChangeImagePositionMotion(image_id, new Vector3(Convert.ToSingle(to_position["x"]), Convert.ToSingle(to_position["y"]), Convert.ToSingle(to_position["z"])), sec, null, CpLuaModuleGalsalorTween.Ease(ease));
        }

        //サイズが違うときは使わないください
        public void SetScaleScreenWidthRatio(int image_id , float ratio)
        {
        }
        #endregion

        //制作ゲームADVエリア演出追加
        public void SetAreaText(string area_name)
        {
            // Sets the text that ShowAreaText then shows.
            this.adv_area_txt_.SetText(area_name);
        }

        public void ShowAreaText(float sec = 1.0f)
        {
            // sec defaults to 1 second for both show and hide.
            this.adv_area_txt_.Show(sec);
        }
        public void HideAreaText(float sec = 1.0f)
        {
            this.adv_area_txt_.Hide(sec);
        }

        //シェーダー
        private Shader GetShader(GameObject model)
        {
            // モデルが持ってるシェーダーを保存
            Shader shader = null;

            // Returns null when neither the model nor its children have a renderer with materials,
            // and AttachADVEnemyShader then tries again on its next call.
            SkinnedMeshRenderer skin_renderer = model.GetComponent<SkinnedMeshRenderer>();
            if (skin_renderer != null)
            {
                // The shader returned is the last one met; child renderers are scanned last, and
                // GetComponentsInChildren includes the model itself.
                foreach (Material skin_mat in skin_renderer.sharedMaterials)
                {
                    shader = skin_mat.shader;
                }
            }

            MeshRenderer mesh_renderer = model.GetComponent<MeshRenderer>();
            if (mesh_renderer != null)
            {
                foreach (Material mesh_mat in mesh_renderer.sharedMaterials)
                {
                    shader = mesh_mat.shader;
                }
            }


            SkinnedMeshRenderer[] skin_list = model.GetComponentsInChildren<SkinnedMeshRenderer>();
            if (skin_list.Length > 0)
            {
                foreach(var skin_child in skin_list)
                {
                    foreach (Material child_skin_mat in skin_child.sharedMaterials)
                    {
                        shader = child_skin_mat.shader;
                    }
                }
            }

            MeshRenderer[] mesh_list = model.GetComponentsInChildren<MeshRenderer>();
            if (mesh_list.Length > 0)
            {
                foreach(var mesh_child in mesh_list)
                {
                    foreach (Material child_mesh_mat in mesh_child.sharedMaterials)
                    {
                        shader = child_mesh_mat.shader;
                    }
                }
            }
            

            return shader;
        }

		[CpLuaIgnoreBind]
		private GameObject Create(string asset_name)
		{
			// The asset is loaded from Resources by path; a missing asset gives null.
			var ready_object = Resources.Load(asset_name);
			if (ready_object == null) return null;

			// An asset that is not a GameObject gives null through the as cast.
			var instantiate_player = Instantiate(ready_object) as GameObject;
			if (instantiate_player == null) return null;

			var p_transform = instantiate_player.GetComponent<Transform>();

			// The instance stays inactive at local origin until the caller turns it on.
			instantiate_player.SetActive(false);
			p_transform.localPosition = new Vector3(0f, 0f, 0f);

			return instantiate_player;
		}

        private List<int> ConvetToIntList(CpLuaTable lua_int_list)
        {
            List<int> cs_int_list = null;
            // A null or empty table gives null, not an empty list.
            if (lua_int_list != null && lua_int_list.Count > 0)
            {
                cs_int_list = new List<int>();
                int count = lua_int_list.Count;

                for (int i = 0; i < count; i++)
                {
					// Entries are read from keys "i_1" to "i_" + count, so a table of 3 reads i_1,
					// i_2 and i_3.
					cs_int_list.Add(Convert.ToInt32(lua_int_list["i_"+(i+1)]));
                }
            }

            return cs_int_list;
        }

        private List<string> ConvetToStringList(CpLuaTable lua_str_list)
        {
            List<string> cs_str_list = null;
            // Same key scheme as ConvetToIntList, with each value turned to a string.
            if (lua_str_list != null && lua_str_list.Count > 0)
            {
                cs_str_list = new List<string>();
                int count = lua_str_list.Count;

                for (int i = 0; i < count; i++)
                {
                    cs_str_list.Add(Convert.ToString(lua_str_list["i_" + (i + 1)]));
                }
            }

            return cs_str_list;

        }

        /// <summary>
        /// advのコールバック発火用
        /// </summary>
        /// <param name="time"></param>
        /// <param name="id"></param>
        public void SetAdvCallbackWait(float time , int id)
        {
            // Goes to the serialized adventure_main, not to adv_main_.
            adventure_main.SetAdvCallbackWait(time , id);
        }

        /// <summary>
        /// advのコールバック用キャンセル
        /// </summary>
        /// <param name="id"></param>
        public void CancelAdvCallbackWait(int id)
        {
            adventure_main.CancelAdvCallbackWait(id);
        }

        //普通に動かす
        public void MoveTo(GameObject actor, CpLuaTable to_pos, float sec, float delay, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // The target is read from table keys x, y and z; the tween controller is null after
            // DestroyAllCharacter.
            Vector3 pos = new Vector3(Convert.ToSingle(to_pos["x"]), Convert.ToSingle(to_pos["y"]), Convert.ToSingle(to_pos["z"]));
            tween_controller_.MoveTo(actor, pos, sec, delay, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        //動かす動作を停止させる
        public void MoveStop(GameObject actor)
        {
            // Stops the position tween on this actor.
            tween_controller_.MoveStop(actor);
        }

        //Rotateを徐々に変化させる
        public void RotateTo(GameObject actor, CpLuaTable to_rot, float sec, float delay, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // The target rotation is read from table keys x, y and z as Euler angles.
            Vector3 pos = new Vector3(Convert.ToSingle(to_rot["x"]), Convert.ToSingle(to_rot["y"]), Convert.ToSingle(to_rot["z"]));
            tween_controller_.RotateTo(actor, pos, sec, delay, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        //Rotateを徐々に変化を止める
        public void RotateStop(GameObject actor)
        {
            tween_controller_.RotateStop(actor);
        }

        //Scaleを徐々に変化させる
        public void ScaleTo(GameObject actor, CpLuaTable to_scale, float sec, float delay, CpLuaModuleGalsalorTween.EaseType ease)
        {
            // The target scale is read from table keys x, y and z.
            Vector3 pos = new Vector3(Convert.ToSingle(to_scale["x"]), Convert.ToSingle(to_scale["y"]), Convert.ToSingle(to_scale["z"]));
            tween_controller_.ScaleTo(actor, pos, sec, delay, CpLuaModuleGalsalorTween.Ease(ease), null);
        }

        //Scaleを徐々に変化を止める
        public void ScaleStop(GameObject actor)
        {
            tween_controller_.ScaleStop(actor);
        }

        //ステータスUI読み込み
        public void LoadUiStatus(int id)
        {
            // Cleared when the status UI controller raises its event.
            is_status_ui_loading_ = true;
            adventure_uistatus_controller.LoadUiStatus(id);
        }

        public bool IsLoadingUiStatus()
        {
            return is_status_ui_loading_;
        }

        //ステータスUIのIDが定義されたものを表示
        public void ShowUiStatusId(int id, int statusid, CpLuaTable pos)
        {
            // The position is read from table keys x, y and z and passed with the status id.
            Vector3 vec = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
            adventure_uistatus_controller.Show(id, statusid, vec);
        }

        //ステータスUIの表示Textを直打ちで表示
        public void ShowUiStatusText(int id, string text, CpLuaTable pos)
        {
            Vector3 vec = new Vector3(Convert.ToSingle(pos["x"]), Convert.ToSingle(pos["y"]), Convert.ToSingle(pos["z"]));
            adventure_uistatus_controller.Show(id, text, vec);
        }

        public void HideUiStatus(int id)
        {
            adventure_uistatus_controller.Hide(id);
        }

        void OnAdventureStatusUiEvent()
        {
            // Any status UI event clears the flag.
            is_status_ui_loading_ = false;
        }
        #region 禁止文字

        public string TextCheckInterdiction(string str)
        {
            // Passes the text to the text check controller found in Initialize and returns its
            // result.
            return this.adventure_text_check_controller.TextCheckInterdiction(str);
        }

        #endregion

        #region JobPopUp

        public void SetupJobPopupIcon(CpLuaTable name, string text)
        {
            // The id table becomes an int list, or null when it is missing or empty.
            adventure_job_popup_item_.Setup(ConvetToIntList(name), text);
        }

        public bool IsLoadEndJobPopupIcon()
        {
            return adventure_job_popup_item_.IsLoadEnd();
        }

        public void ShowJobPopupIcon()
        {
            // Plays the popup animation set up by SetupJobPopupIcon.
            adventure_job_popup_item_.Play();
        }

        public void HideJobPopupIcon()
        {
            adventure_job_popup_item_.Skip();
        }

        public bool IsPlayEnd()
        {
            // Returns the item's IsAnimation value as it is.
            return adventure_job_popup_item_.IsAnimation;
        }

        public bool GetJobPopupIconShowFlag(int id)
        {
            return adventure_job_popup_item_.ShowFlag(id);
        }

        #endregion

        #region 独白

        public void MonologueSetBg(int image_id)
        {
            // monologue_ is set at the end of Initialize only, after the motion file checks.
            monologue_.SetBg(image_id);
        }

        /// <summary>
        /// bgのサイズを比率で変える
        /// </summary>
        /// <param name="ratio"></param>
        public void MonologueSetBgSizeRatio(float ratio)
        {
            monologue_.SetBgSizeRatio(ratio);
        }

        public void MonologueAddTextData(string text)
        {
            monologue_.AddTextData(text);
        }

        public void MonologuePlay()
        {
            monologue_.Play();
        }

        public bool IsMonologuePlaying()
        {
            // True while the monologue reports it is playing.
            return monologue_.IsPlaying();
        }

        public bool IsLoadingMonologueBg()
        {
            return monologue_.IsBgLoading();
        }

        #endregion

        #region ムービー再生
        public void LoadMovie(string url)
        {
            // The movie plays against the main camera, with default player audio settings.
            NearCameraVideoArgument v_arg = new NearCameraVideoArgument();
            v_arg.URL = this.GenerateMoviePath(url);
            // When playback ends, the playing flag is cleared and the controller is released.
            v_arg.OnPlayEnd = (VideoController v) => { 
                this.is_video_playing_ = false;
                v.Release(); 
            };
            // Load and error callbacks are empty; IsMovieReady polls the controller instead.
            v_arg.OnLoadComplete = (VideoController v) => { };
            v_arg.OnError = (VideoController v, string msg) => { };
            v_arg.cam = Camera.main;

            VideoPlayerAudio.VideoPlayerAudioArgument v_p_arg = new VideoPlayerAudio.VideoPlayerAudioArgument();
            v_arg.AudioArgs = v_p_arg;

            // The new controller replaces any earlier one in video_controller_.
            this.video_controller_ = this.video_generator_.GenerateVideoController(v_arg);
        }
        /// <summary>
        /// Same as LoadMovie except the audio comes from the BGM file found for bgm_name; an
        /// unknown key gives an empty path.
        /// </summary>
        public void LoadMovieWithBgm(string url, string bgm_name)
        {
            NearCameraVideoArgument v_arg = new NearCameraVideoArgument();
            v_arg.URL = this.GenerateMoviePath(url);
            v_arg.OnPlayEnd = (VideoController v) => {
                this.is_video_playing_ = false;
                v.Release();
            };
            v_arg.OnLoadComplete = (VideoController v) => { };
            v_arg.OnError = (VideoController v, string msg) => { };
            v_arg.cam = Camera.main;

            GameAudio.GameAudioArgument v_p_arg = new GameAudio.GameAudioArgument();
            v_p_arg.path_ = this.GetBgmFileName(bgm_name);
            v_arg.AudioArgs = v_p_arg;

            this.video_controller_ = this.video_generator_.GenerateVideoController(v_arg);
        }
        private string GetBgmFileName( string key_name )
        {
            // CpGameMain is looked up here rather than reading game_main_.
            CpGameMain gmain = FindObjectOfType<CpGameMain>();
            if (gmain == null)
            {
                return string.Empty;
            }

            AllBgmTable all_bgm_tbl = gmain.MasterData.AllBgmTable;
            if (all_bgm_tbl == null)
            {
                return string.Empty;
            }

            // Takes the first entry with this key that is not flagged deleted. Returns an empty
            // string when none is found.
            AllBgmTable.AllBgmData find_data = all_bgm_tbl.GetAllData.Find(bgm => (bgm.BgmKey == key_name && !bgm.DeleteFlg));
            if (find_data == null)
            {
                return string.Empty;
            }

            return find_data.Filename;
        }
        public bool IsMovieReady()
        {
            // False until a movie has been loaded and the controller reports it loaded.
            if (this.video_controller_ == null)
            {
                return false;
            }

            return this.video_controller_.IsLoaded();
        }
        public bool PlayMovie()
        {
            // Returns false without playing when nothing is loaded or the load is not done.
            if (this.video_controller_ == null)
            {
                return false;
            }
            if (IsMovieReady() == false)
            {
                return false;
            }
            // The playing flag is set only once the movie has loaded and started.
            this.is_video_playing_ = true;
            this.video_controller_.Play();

            return true;
        }
        public bool IsPlayMovie()
        {
            // True from a successful PlayMovie until its OnPlayEnd callback runs.
            return this.is_video_playing_;
        }
        private string GenerateMoviePath(string file)
        {
            // The download manager maps the file name to a movie path.
            CpAssetDownloadManager casdm = FindObjectOfType<CpAssetDownloadManager>();
            if(casdm == null)
            {
                // Without a download manager, the name is used as the path unchanged.
                return file; 
            }
            return casdm.GetMoviePath(file);
        }
        #endregion

        // スコアUI関係 
        public void LoadScoreUI(float time)
        {
            // The score UI is made at most once and stays hidden until StartScoreUI.
            if (this.result_prefab_ != null && this.result_ui_ == null)
            {
                // The score UI is added to canvas_ and handed this controller and the time.
                this.result_ui_ = Instantiate(this.result_prefab_);
                this.canvas_.AddUI(this.result_ui_.gameObject);
                this.result_ui_.gameObject.SetActive(false);
                this.result_ui_.SetUp(this, time);
                // Sibling index 0 draws it behind the other UI on the canvas.
                this.result_ui_.transform.SetSiblingIndex(0);
            }
        }

        public void StartScoreUI()
        {
            if (this.result_ui_ != null)
            {
                // Does nothing before LoadScoreUI has made the UI.
                this.result_ui_.gameObject.SetActive(true);
            }
        }

        public bool IsScoreUIFinish()
        {
            if (this.result_ui_ != null)
            {
                return this.result_ui_.FinishUI;
            }

            // With no score UI loaded this reports finished, so scripts waiting on it carry on.
            return true;
        }

        // 背景クイズ
        public void SetBackGround(string path)
        {
            // Create returns the instance inactive at local origin, or null when the asset is
            // missing.
            var background = Create(path);

            // The background is shown only when a background canvas has been set.
            if (background != null && bg_canvas_ != null)
            {
                background.SetActive(true);
                bg_canvas_.AddUI(background);
            }
        }
    }

}

/*
 * Keeps the field scene's characters, enemy symbols and their floating UI in step. Initialize
 * builds fixed pools under one root added to the canvas: 24 player overhead items, 4 faith items,
 * 15 enemy items and 24 chat balloons. It also starts loading job icon sprites into job_icons_.
 * AddPlayer binds each character to a free pool item by ID, and OnCreateActive fills that item in
 * once the model exists. SpawnSymbol starts enemy setup, and OnLoadCompleteEnemyModelAction then
 * binds enemy items by symbol index, so SpawnSymbol must come first. Exec drives the enemy manager
 * and every character AI.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System;
using ExitGames.Client.Photon;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    public class CpFieldManager : MonoBehaviour
    {
        /// <summary>
        /// Set from CpGameMain in Initialize, so every method that reads master data needs
        /// Initialize to have run first.
        /// </summary>
        private CpMasterData master_data_ = null;
        [SerializeField]
        private CpBalloonChatItem balloonchat_item_ = null;
        [SerializeField]
        private CpFieldEnemyManager enemy_manager_ = null;
        /// <summary>
        /// Template for every overhead info item. It must be set through OverHeadInfoPrefab before
        /// the first Initialize, which instantiates it 43 times (24 + 4 + 15).
        /// </summary>
        private GameObject over_head_info_prefab_ = null;
        /// <summary>
        /// Doubles as the initialized flag: once it is non-null, Initialize only resets the player
        /// items and does not build the pools again.
        /// </summary>
        private GameObject over_head_info_root_ = null;
        private int battle_entmy_id_ = -1;
        public CpFieldEnemyManager FieldEnemyManager { get { return enemy_manager_; } }
        public int BattleEnemyID { get { return battle_entmy_id_; } set { battle_entmy_id_ = value; } }
        /// <summary>
        /// Holds non-faith characters only; faith characters go to faith_chara_controller_list_.
        /// The capacity is a starting size, not a limit.
        /// </summary>
        private List<CpCharacterController> chara_controller_list_ = new List<CpCharacterController>(FIELD_USER_MAX);
        public List<CpCharacterController> CharaControllerList { get { return chara_controller_list_; } }
        private List<CpCharacterController> faith_chara_controller_list_ = new List<CpCharacterController>(FAITH_MAX);
        public List<CpCharacterController> FaithCharaControllerList { get { return faith_chara_controller_list_; } }
        /// <summary>
        /// These pools are sized once in Initialize. A player or faith item counts as free while
        /// its ID is negative, and an enemy item belongs to the symbol at the same index.
        /// </summary>
        private List<CpFieldCharaInfoItem> player_over_head_info_list_ = new List<CpFieldCharaInfoItem>(FIELD_USER_MAX);
        private List<CpFieldCharaInfoItem> enemy_over_head_info_list_ = new List<CpFieldCharaInfoItem>(FIELD_USER_MAX);
        private List<CpFieldCharaInfoItem> faith_over_head_info_list_ = new List<CpFieldCharaInfoItem>(FAITH_MAX);
        /// <summary>
        /// Pool of free chat balloons. OpenBallonChat takes from the front and ResetBallonChat puts
        /// them back.
        /// </summary>
        private Queue<CpBalloonChatItem> balloonchat_list_ = new Queue<CpBalloonChatItem>(FIELD_USER_MAX);

        public GameObject OverHeadInfoPrefab { set { over_head_info_prefab_ = value; } }
        public bool IsReadySYmbol { get { return is_ready_symbol_; } }
        private static readonly string kStrEffectInbattle = "Package/Graphic/Effect/InBattleAnime";
        private static readonly string kGuildRankPath = "UI/Guild/GuildRankIcon";
        private static readonly string kBeginnerRankPath = "UI/Guild/BeginnerGuildRankIcon";
        /// <summary>
        /// Raised by OnLoadCompleteEnemyModelAction once all enemy symbol UI is bound, and exposed
        /// through IsReadySYmbol.
        /// </summary>
        private bool is_ready_symbol_ = false;
        private CpMakeItemThumbnailURI make_thumbnail_uri_ = null;
        private CpSpriteManager sprite_manager_ = null;
        /// <summary>
        /// These caps fix the pool sizes built in Initialize.
        /// </summary>
        public const int FIELD_USER_MAX = 24;
        public const int FIELD_ENEMY_MAX = 15;
        public const int FIELD_NPC_MAX = 2;
        public const int BATTLE_PARTY_MAX = 4;
        public const int FAITH_MAX = 4;
        /// <summary>
        /// Indices of the two guild rank locators that each player item receives in Initialize;
        /// GetGuildIdx picks one per character.
        /// </summary>
        private enum GUILD_ICON_IDX{
            Defual,
            Beginner,
        }

        /// <summary>
        /// Symbol id to keep hidden when symbols are bound. A value of 0 or below means no symbol
        /// is hidden.
        /// </summary>
        private int ignore_id_ = -1;

        private CpCharacterController MyCharacterController { get; set; } // 自分のキャラクター

        private EnemyCharacterTable.EnemyCharacterData RaidBossData { get; set; } // レイドボスのパラメータ取得用

        public RaidBossGage BossGage { get; set; }

        /// <summary>
        /// 自分のキャラクターを取得
        /// </summary>
        /// <returns></returns>
        private CpCharacterController GetMyCharacterController()
        {
            // The search runs only while nothing is cached. If no controller reports IsMyne, a
            // newly constructed controller is returned instead.
            if (MyCharacterController == null)
            {
                MyCharacterController = chara_controller_list_.Find(controller => {
                    bool is_mine = true;
                    return controller.IsMyne() == is_mine;
                }) ?? new CpCharacterController();
            }
            return MyCharacterController;
        }

        // バトルしているキャラクター一覧
        private List<BattleInfo> battle_info_ = new List<BattleInfo>(15);
        public List<BattleInfo> BattleInfos { get { return battle_info_; } }

        /// <summary>
        /// 加護リスト
        /// </summary>
        public List<FaithInfo> FaithInfoList { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(CpCanvas canvas)
        {
            // Master data is refreshed and the raid boss data cleared on every call, including the
            // reset-only path below.
            master_data_ = FindObjectOfType<CpGameMain>().MasterData;
            RaidBossData = null;
            // On later calls the pools already exist, so only the player items are reset. Faith
            // items, enemy items and the balloon queue are left as they are.
            if (over_head_info_root_ != null) {
                player_over_head_info_list_.ForEach(info => {
                    info.Reset();
                });
                return;
            }
            over_head_info_root_ = new GameObject();

            over_head_info_root_.AddComponent<RectTransform>();
            make_thumbnail_uri_ = FindObjectOfType<CpMakeItemThumbnailURI>();
            sprite_manager_ = FindObjectOfType<CpSpriteManager>();
            FaithInfoList = new List<FaithInfo>(CpFieldManager.FAITH_MAX);
            BossGage = new RaidBossGage();
            // The raid boss gauge sits under the same root, so SetActiveOverHeadInfo shows and
            // hides it together with the character info.
            GameObject raid_obj = Instantiate(Resources.Load<GameObject>("UI/Raid/RaidBossFieldGage"));
            BossGage.Initialize(raid_obj.transform, 1f);
            raid_obj.transform.SetParent(over_head_info_root_.transform);
            for (int i = 0; i < FIELD_USER_MAX; i++) {
                CpFieldCharaInfoItem item = Instantiate(over_head_info_prefab_).GetComponent<CpFieldCharaInfoItem>();
                item.gameObject.SetActive(false);
                // Parked far above the view until a character binds it.
                item.transform.position = new Vector3(0f, 1000f, 0f);
                player_over_head_info_list_.Add(item);
                item.GetComponent<Transform>().SetParent(over_head_info_root_.transform);

                // Each player item carries both guild rank icons, at locator indices 0 and 1, so
                // the icon can be switched per character later without loading again.
                GameObject rank = Instantiate(Resources.Load<GameObject>(kGuildRankPath));
                item.SetParentGuildLocator(rank.transform, (int)GUILD_ICON_IDX.Defual);

                GameObject beginner_rank = Instantiate(Resources.Load<GameObject>(kBeginnerRankPath));
                item.SetParentGuildLocator(beginner_rank.transform, (int)GUILD_ICON_IDX.Beginner);

                // One chat balloon exists per possible player, so at most 24 balloons can be out
                // at once.
                CpBalloonChatItem chat_item = Instantiate(balloonchat_item_);
                chat_item.gameObject.SetActive(false);
                balloonchat_list_.Enqueue(chat_item);
                chat_item.GetComponent<Transform>().SetParent(over_head_info_root_.transform);
            }

            for (int i = 0; i < FAITH_MAX; i++) {
                CpFieldCharaInfoItem item = Instantiate(over_head_info_prefab_).GetComponent<CpFieldCharaInfoItem>();
                item.gameObject.SetActive(false);
                faith_over_head_info_list_.Add(item);
                item.GetComponent<Transform>().SetParent(over_head_info_root_.transform);
            }

            for (int i = 0; i < FIELD_ENEMY_MAX; i++) {
                CpFieldCharaInfoItem item = Instantiate(over_head_info_prefab_).GetComponent<CpFieldCharaInfoItem>();
                item.gameObject.SetActive(false);
                enemy_over_head_info_list_.Add(item);
                item.GetComponent<Transform>().SetParent(over_head_info_root_.transform);
            }

            canvas.AddUI(over_head_info_root_);

            // Icons are requested for every job that has a thumbnail URI, and the job id travels
            // as user data so OnSpriteLoadSuccess can key the sprite. Loading is asynchronous, so
            // a character set up by OnCreateActive before its job's icon arrives gets no job icon.
            List<JobTable.JobData> job_list = master_data_.JobTable.GetAllData;
            string uri = string.Empty;
            foreach (JobTable.JobData d in job_list) {
                uri = make_thumbnail_uri_.FindJobURI(d.JobId, true);
                if (string.IsNullOrEmpty(uri)) {
                    continue;
                }
                sprite_manager_.Load(uri,
                    d.JobId, success => {
                        OnSpriteLoadSuccess(success.LoadedSpriteList, success.UserData);
                    }, failed => {
                        OnSpriteLoadFailed(new CpResourceURI(failed.URI), failed.UserData);
                    });
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Destruction()
        {
            // Undoes the OnFinishdFade subscriptions made in OnLoadCompleteEnemyModelAction. It
            // walks the same symbol indices and skips slots that have no model.
            CpSymbolModelContainer container = enemy_manager_.SymbolModelContainer;
            for (int i = 0; i < enemy_manager_.EnemySymbolDataList.Count; i++) {
                GameObject a_model = container.GetModel(i);
                if (a_model == null) continue;
                a_model.GetComponent<CpSymbolData>().AiComponent.OnFinishdFade -= OnFinishdFade;
            }
        }

        /// <summary>
        /// Toggles the whole overhead root, including the boss gauge, and the faith characters with
        /// it. When showing, each player item also refreshes its guild icon.
        /// </summary>
        public void SetActiveOverHeadInfo(bool flg)
        {
            over_head_info_root_.SetActive(flg);
            SetActiveFaith(flg);
            if (flg) {
                player_over_head_info_list_.ForEach(info => {
                    info.ChangeGuildIcon();
                });
            }

        }
        /// <summary>
        /// Binds the controller to the first pool item whose ID is negative and stamps that item
        /// with the controller's ID. If every item is taken, the controller is still listed but has
        /// no overhead info. Faith characters also get the OnChangeActive subscription, although
        /// OnChangeActive searches only player items.
        /// </summary>
        public void AddPlayer(CpCharacterController controller)
        {
            controller.OnChangeActive += OnChangeActive;
            if (controller.IsFaith){
                faith_chara_controller_list_.Add(controller);
                for (int i = 0; i < faith_over_head_info_list_.Count; i++) {
                    if (faith_over_head_info_list_[i].ID >= 0)continue;
                    faith_over_head_info_list_[i].SetModelCreatedCallBack(controller);
                    faith_over_head_info_list_[i].SetId(controller.ID);
                    break;
                }
            } else {
                chara_controller_list_.Add(controller);
                for (int i = 0; i < player_over_head_info_list_.Count; i++) {
                    if (player_over_head_info_list_[i].ID >= 0)continue;
                    player_over_head_info_list_[i].SetModelCreatedCallBack(controller);
                    player_over_head_info_list_[i].SetId(controller.ID);
                    break;
                }
            }
        }

        /// <summary>
        /// Compares with Equals, so the result follows CpCharacterController's definition of
        /// equality. A null controller returns false.
        /// </summary>
        public bool FindPlayer(CpCharacterController controller)
        {
            if (controller == null) return false;
            for (int i = 0; i < chara_controller_list_.Count; i++) {
                if (chara_controller_list_[i].Equals(controller))return true;
            }

            return false;
        }

        /// <summary>
        /// Matches by ID only, and returns null when no player item carries the controller's ID.
        /// </summary>
        public CpFieldCharaInfoItem FindPlayerOverHeadInfo(CpCharacterController controller)
        {
            for (int i = 0; i < player_over_head_info_list_.Count; i++) {
                if (player_over_head_info_list_[i].ID == controller.ID) return player_over_head_info_list_[i];
            }

            return null;
        }

        /// <summary>
        /// The handler is always detached first. The controller leaves chara_controller_list_ only
        /// when a player item with its ID exists; resetting that item frees it for AddPlayer.
        /// </summary>
        public void RemovePlayer(CpCharacterController controller)
        {
            controller.OnChangeActive -= OnChangeActive;
            for (int i = 0; i < player_over_head_info_list_.Count; i++) {
                if (player_over_head_info_list_[i].ID == controller.ID) {
                    chara_controller_list_.Remove(controller);
                    if(player_over_head_info_list_[i]!=null) player_over_head_info_list_[i].Reset();
                    break;
                }
            }
        }

        /// <summary>
        /// The icon is applied only when the load produced at least one sprite. The first sprite
        /// goes to the job icon slot given by id.
        /// </summary>
        private void ChangeIcon(CpFieldCharaInfoItem item,int id,SpriteLoadResult success_result)
        {
            if (success_result == null){
                return;
            }
            if (success_result.LoadedSpriteList == null) {
                return;
            }
            if (success_result.LoadedSpriteList.Length > 0) {
                item.SetJobicon(id, success_result.LoadedSpriteList[0], false, false, false);
            }
        }

        /// <summary>
        /// Members of the beginner group get locator index 1 and everyone else index 0, matching
        /// the icons attached in Initialize.
        /// </summary>
        private int GetGuildIdx(CpCharacterController controller)
        {
            return (controller.SharedData.save_data_photon_.Guild.user_group_id == CpDefine.BEGINNER_USER_GROUP) ? (int)GUILD_ICON_IDX.Beginner : (int)GUILD_ICON_IDX.Defual;
        }

        /// <summary>
        /// Fills in the pool item that AddPlayer stamped with the same ID. A faith item gets its
        /// thumbnail loaded on demand. A player item gets its name, group info, guild icon and a
        /// job icon taken from job_icons_.
        /// </summary>
        public void OnCreateActive(CpCharacterController controller)
        {
            int job_id = 0;
            CpFieldCharaInfoItem info_item = null;
            if (controller.IsFaith){
                for (int i = 0; i < faith_over_head_info_list_.Count; i++) {
                    if (faith_over_head_info_list_[i].ID != controller.ID) continue;
                    info_item = faith_over_head_info_list_[i];
                    faith_over_head_info_list_[i].SetUp(controller.SharedData.save_data_photon_.Name, null, CpFieldCharaInfoItem.InfoType.Faith);
                    // The faith entry is found by matching UserFaithId against the controller's
                    // FaithID. Its SmallThumbPath serves as both the URI and the load's user data,
                    // and load failures are ignored.
                    FaithInfo info = FaithInfoList.Find(data => {
                        return data.UserFaithId == controller.FaithID;
                    });
                    int slot = i;
                    sprite_manager_.Load(info.FaithData.SmallThumbPath
                                      , info.FaithData.SmallThumbPath
                                      , success_result => {
                                          // The lambda captures slot, a copy of the slot index
                                          // taken for this iteration.
                                          ChangeIcon(info_item,slot, success_result);
                                      }
                                      , failed_result => {
                                      });
                }
            } else {
                for (int i = 0; i < player_over_head_info_list_.Count; i++) {
                    if (player_over_head_info_list_[i].ID != controller.ID) continue;
                    player_over_head_info_list_[i].SetUp(controller.SharedData.save_data_photon_.Name, null, CpFieldCharaInfoItem.InfoType.Player);
                    // Here the character's own party group id is passed, whereas OnChangeGroupInfo
                    // passes the local player's party id.
                    player_over_head_info_list_[i].SetGroupInfo(controller.SharedData.save_data_photon_, controller.SharedData.save_data_photon_.Party.user_group_id);
                                                    
                    StartCoroutine(player_over_head_info_list_[i].DelayEnter(GetGuildIdx(controller)));
                    // The job comes from the saved main job when present, and otherwise from the
                    // battle parameters.
                    if (controller.SharedData.save_data_photon_.MainJob != null) {
                        job_id = controller.SharedData.save_data_photon_.MainJob.JobId;
                    } else {
                        job_id = controller.SharedData.battle_param_.PersonalData.main_job_;
                    }

                    // Only icons already loaded since Initialize can be shown. The pool index i is
                    // passed as the icon position.
                    foreach (JobIconData obj in job_icons_) {
                        if (obj.job_id_ == job_id) {
                            player_over_head_info_list_[i].SetJobicon(i, obj.sprite, false, false, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a controller's active state to its player item; faith items are not searched.
        /// </summary>
        private void OnChangeActive(CpCharacterController controller,bool flg)
        {
            for (int i = 0; i < player_over_head_info_list_.Count; i++) {
                if (player_over_head_info_list_[i].ID != controller.ID) continue;
                player_over_head_info_list_[i].IsActive = flg;
            }
        }

        /// <summary>
        /// Recomputes group info against the local player's party, then restarts the guild icon
        /// coroutine for that character.
        /// </summary>
        public void OnChangeGroupInfo(CpCharacterController controller)
        {
            for (int i = 0; i < player_over_head_info_list_.Count; i++) {
                if (player_over_head_info_list_[i].ID != controller.ID) continue;
                player_over_head_info_list_[i].SetGroupInfo(controller.SharedData.save_data_photon_, GetMyCharacterController().SharedData.save_data_photon_.Party.user_group_id);
                StartCoroutine(player_over_head_info_list_[i].DelayEnter(GetGuildIdx(controller)));
            }
        }       
        /// <summary>
        /// Applies the same update to every registered player, skipping players without a bound
        /// item.
        /// </summary>
        public void OnChangeGroupInfoForAllUser()
        {
            foreach (CpCharacterController controller in CharaControllerList) {
                CpFieldCharaInfoItem find = player_over_head_info_list_.Find(info => { 
                    return info.ID == controller.ID;
                });
                if (find != null) {
                    find.SetGroupInfo(controller.SharedData.save_data_photon_, GetMyCharacterController().SharedData.save_data_photon_.Party.user_group_id);
                    StartCoroutine(find.DelayEnter(GetGuildIdx(controller)));
                }
            }
        }

        /// <summary>
        /// シンボルを配置する準備
        /// </summary>
        /// <param name="data"></param>
        public void SpawnSymbol(WorldDungeonTable.WorldDungeonData data ,int ignore_id = -1)
        {
            // The raid boss data is read before the empty-map check, so BossGage.MaxHp is set even
            // when the map has no enemies.
            RaidBossData = master_data_.GetRaidBossEnemyData(data.FieldMapAssetId);
            BossGage.MaxHp = RaidBossData.Hp;
            // Only map asset rows that have the field's map asset id and DeleteFlg 0 count.
            var enmery_map_list = master_data_.MapAssetTable.GetAllData.Where(n => {
                return n.MapAssetId == data.FieldMapAssetId && n.DeleteFlg == 0;
            });
            // マップにエネミーがいない場合は処理を終わる
            if (enmery_map_list.Count() == 0) {
                // Returning here leaves ignore_id_ and the load handler as they were set by the
                // previous spawn.
                return;
            }

            enemy_manager_.Setup(enmery_map_list.First().MapAssetId);
            // The handler removes itself when it runs, so each spawn triggers a single bind pass.
            enemy_manager_.OnLoadCompleteEnemyModel += OnLoadCompleteEnemyModelAction;
            // Stored for the bind pass that runs when the models finish loading.
            ignore_id_ = ignore_id;
        }

        /// <summary>
        /// 配置されたシンボルと同期する
        /// </summary>
        /// <param name="data"></param>
        public void Synchronism(CpFieldEnemyManager.EnemySymbolData[] data)
        {
            enemy_manager_.Synchronism(data);
            enemy_manager_.Placement();
        }

        /// <summary>
        /// Per-tick driver. It advances the enemy manager, then the AI of every player and faith
        /// controller, skipping controllers that have no AI.
        /// </summary>
        public void Exec()
        {
            enemy_manager_.Exec();
            chara_controller_list_.ForEach(chara_controller => {
                if (chara_controller.AI != null) chara_controller.AI.Exec();
            });
            faith_chara_controller_list_.ForEach(chara_controller => {
                if (chara_controller.AI != null) chara_controller.AI.Exec();
            });
        }

        /// <summary>
        /// Runs once per SpawnSymbol, when the enemy models finish loading. Symbol i uses enemy
        /// info item i, so the symbol count must stay within FIELD_ENEMY_MAX (15).
        /// </summary>
        public void OnLoadCompleteEnemyModelAction()
        {
            CpSymbolModelContainer container = enemy_manager_.SymbolModelContainer;
            for (int i = 0; i < enemy_manager_.EnemySymbolDataList.Count; i++) {
                ModelSymbolTable.ModelSymbolData data = null;
                CpSymbolModelContainer.ModelData model_data = container.GetModelData(i);
                // Slots whose model has not been created are skipped, and their item stays hidden.
                if (model_data == null || model_data.model_ == null) continue;
                GameObject a_model = model_data.model_;

                CpFieldSymbolAI ai = a_model.GetComponent<CpSymbolData>().AiComponent;
                ai.OnFinishdFade += OnFinishdFade;
                // The in-battle effect is created only once per AI, so repeated bind passes reuse
                // it.
                if (ai.EffectInBattle == null) {
                    ai.EffectInBattle = Instantiate(Resources.Load(kStrEffectInbattle)) as GameObject;
                }
                // The info anchors to a child named UILocator when the model has one, and to the
                // model itself otherwise.
                Transform raid_locator = CpUtility.FindTransform(a_model.transform, "UILocator");
                CpEnemyDataAccessor.GetSymbolModelInfoByIndex(enemy_manager_.EnemySymbolDataList[i].symbol_id_, out data);
                // For example, a symbol with lv_ 12 is labelled with its model name followed by "
                // : Lv12".
                string name = string.Format("{0} : Lv{1}", data.ModelName, enemy_manager_.EnemySymbolDataList[i].lv_);

                enemy_over_head_info_list_[i].SetUp(name, (raid_locator != null) ? raid_locator.gameObject : a_model, enemy_manager_.EnemySymbolDataList[i].id_, CpFieldCharaInfoItem.InfoType.Enemy);
                enemy_over_head_info_list_[i].name = string.Format("en_{0}", i);
                enemy_over_head_info_list_[i].gameObject.SetActive(true);
                // On raid maps (EnemyCharacterId above 0), the symbol with spawn_id_ 1 is the
                // boss. Its item shows only the shared boss gauge, its capsule collider is
                // destroyed, and the show and ignore rules below are skipped.
                if (RaidBossData.EnemyCharacterId > 0) {
                    if (enemy_manager_.EnemySymbolDataList[i].spawn_id_ == 1) {
                        enemy_over_head_info_list_[i].HideContent();
                        enemy_over_head_info_list_[i].SetParentBossGage(BossGage.Target);
                        Destroy(a_model.GetComponent<CapsuleCollider>());
                        BossGage.SetEnable();
                        continue;
                    }
                }
                // Visible symbols get their item and shadow shown, except the one matching
                // ignore_id_. That symbol is idled, its effect and shadow are hidden and it is
                // deactivated. Symbols whose show_ is not 1 keep their item off.
                if (enemy_manager_.EnemySymbolDataList[i].show_ == 1) {
                    // An ignore_id_ of 0 or -1 hides nothing. The comparison uses the model's
                    // symbol_id_.
                    if (ignore_id_ > 0) {
                        if (model_data.symbol_id_ != ignore_id_) {
                            enemy_over_head_info_list_[i].gameObject.SetActive(true);
                            enemy_over_head_info_list_[i].Open();
                            ai.ShadowObject.gameObject.SetActive(true);
                        } else {
                            ai.Idle();
                            ai.HideEffect(false);
                            ai.ShadowObject.gameObject.SetActive(false);
                            ai.Gobj.SetActive(false);
                            enemy_over_head_info_list_[i].gameObject.SetActive(false);
                        }
                    } else {
                        enemy_over_head_info_list_[i].gameObject.SetActive(true);
                        enemy_over_head_info_list_[i].Open();
                        ai.ShadowObject.gameObject.SetActive(true);
                    }
                } else {
                    enemy_over_head_info_list_[i].gameObject.SetActive(false);
                }
            }

            // The ready flag is raised only after every slot is bound. The handler then detaches,
            // so a later model load does not rebind without a new SpawnSymbol.
            is_ready_symbol_ = true;
            enemy_manager_.OnLoadCompleteEnemyModel -= OnLoadCompleteEnemyModelAction;
        }


        /// <summary>
        /// Matches by the symbol's id_ rather than its index, and re-shows the info item at that
        /// index once the model's fade ends.
        /// </summary>
        public void OnFinishdFade(int id)
        {
            for (int i = 0; i < enemy_manager_.EnemySymbolDataList.Count; i++) {
                if (enemy_manager_.EnemySymbolDataList[i].id_ != id) continue;
                enemy_over_head_info_list_[i].gameObject.SetActive(true);

            }
        }

        /// <summary>
        /// id is an index into the enemy info pool, the same index as the symbol's.
        /// </summary>
        public void HideJobiconBattleParty(int id)
        {
            enemy_over_head_info_list_[id].HideJobicons();
        }

        /// <summary>
        /// Fills the job icons over enemy item id with the party listed in pllist; slot i belongs
        /// to the i-th user id. Each user is found by scanning Photon views whose owner's UserId
        /// custom property equals the id as text, so 1234 matches "1234". The flags mark the same
        /// party (only when the local party id is above 0), the same guild (when the local guild id
        /// is 0 or more) and beginner guild membership.
        /// </summary>
        public void ChangeJobiconBattleParty(int id, long[] pllist)
        {
            int job_id = 1;
            HideJobiconBattleParty(id);
            CpCharacterController chara_controller;
            // The local player's ids are read once and compared against each party member.
            int party_id = GetMyCharacterController().SharedData.save_data_photon_.Party.user_group_id;
            int guild_id = GetMyCharacterController().SharedData.save_data_photon_.Guild.user_group_id; 

            for (int i = 0; i < pllist.Length; i++) {
                foreach (KeyValuePair<int, PhotonView> view in PhotonNetwork.networkingPeer.photonViewList) {
                    ExitGames.Client.Photon.Hashtable otherProperties = view.Value.owner.CustomProperties;
                    if ((string)otherProperties["UserId"] == pllist[i].ToString()) {
                        chara_controller = view.Value.GetComponent<CpCharacterController>();
                        if (chara_controller == null) continue;
                        if (chara_controller != null) {
                            if (chara_controller.SharedData == null) continue;
                            if (chara_controller.SharedData.save_data_photon_ == null) continue;
                            if (chara_controller.SharedData.save_data_photon_.MainJob != null) {
                                job_id = chara_controller.SharedData.save_data_photon_.MainJob.JobId;
                            } else {
                                job_id = chara_controller.SharedData.battle_param_.PersonalData.main_job_;
                            }
                        }

                        foreach (JobIconData obj in job_icons_) {
                            if (obj.job_id_ == job_id) {
                                enemy_over_head_info_list_[id].SetJobicon(i, obj.sprite, party_id > 0 ? (chara_controller.SharedData.save_data_photon_.Party.user_group_id == party_id) : false, guild_id >= 0 ? (chara_controller.SharedData.save_data_photon_.Guild.user_group_id == guild_id) : false, chara_controller.SharedData.save_data_photon_.JoinedBeginnerGuild());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// id serves as both the model index and the info item index. The call does nothing when
        /// the container, the model or the item is missing.
        /// </summary>
        public void SetActiveSymbolUI(int id, bool flg)
        {
            CpSymbolModelContainer container = enemy_manager_.SymbolModelContainer;
            if (container == null) {
                return;
            }
            GameObject model = container.GetModel(id);
            if (model == null) {
                return;
            }
            if (enemy_over_head_info_list_[id] == null) {
                return;
            }
            enemy_over_head_info_list_[id].gameObject.SetActive(flg);
        }

        /// <summary>
        /// When showing, symbols that are waiting in battle or waiting to respawn stay hidden.
        /// Hiding applies to every symbol that has a model.
        /// </summary>
        public void SetActiveSymbolUI(bool flg)
        {
            CpSymbolModelContainer container = enemy_manager_.SymbolModelContainer;
            for (int i = 0; i < enemy_manager_.EnemySymbolDataList.Count; i++) {
                GameObject model = container.GetModel(i);
                if (model == null) continue;
                CpFieldSymbolAI ai = model.GetComponent<CpSymbolData>().AiComponent;
                if (flg) {
                    if(ai.GetActionType != CpFieldSymbolAI.ActionType.ActionBattleIdle && ai.GetActionType != CpFieldSymbolAI.ActionType.ActionRespawnWait) 
                        enemy_over_head_info_list_[i].gameObject.SetActive(flg);
                } else { 
                    enemy_over_head_info_list_[i].gameObject.SetActive(flg);
                }
            }
        }

        /// <summary>
        /// Any balloon already open for this character is closed and returned first, then a fresh
        /// one is taken from the pool, with ResetBallonChat handed over as the return callback.
        /// With all 24 balloons out, Queue.Dequeue throws InvalidOperationException.
        /// </summary>
        public void OpenBallonChat(CpCharacterController chara_controller, long user_id, string message)
        {
            if (chara_controller.BalloonChatItem != null) {
                chara_controller.BalloonChatItem.Close();
                ResetBallonChat(chara_controller.BalloonChatItem);
            }
            chara_controller.BalloonChatItem = balloonchat_list_.Dequeue();
            chara_controller.BalloonChatItem.gameObject.SetActive(true);
            chara_controller.BalloonChatItem.SetUp(chara_controller, message, chara_controller.gameObject, 0, ResetBallonChat);
            chara_controller.BalloonChatItem.Open();
        }

        /// <summary>
        /// Returns a balloon to the pool and clears it. It serves as the close callback and also
        /// runs when a character's balloon is replaced.
        /// </summary>
        public void ResetBallonChat(CpBalloonChatItem ballon)
        {
            balloonchat_list_.Enqueue(ballon);
            ballon.Reset();
        }

        /// <summary>
        /// Pairs a loaded job icon sprite with its job id for the lookups in OnCreateActive and
        /// ChangeJobiconBattleParty.
        /// </summary>
        private class JobIconData{
            public Sprite sprite = null;
            public int job_id_ = -1 ;
            public JobIconData(Sprite sp, int id) {
                sprite = sp;
                job_id_ = id;
            }
        }
        /// <summary>
        /// Filled asynchronously by OnSpriteLoadSuccess. Entries are appended, so a job loaded
        /// twice has two entries and both are applied.
        /// </summary>
        private List<JobIconData> job_icons_ = new List<JobIconData>();

        /// <summary>
        /// A job whose icon fails to load simply has no entry in job_icons_.
        /// </summary>
        public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
        {
        }

        /// <summary>
        /// user_data is the job id passed as user data in Initialize, and only the first sprite of
        /// the result is kept.
        /// </summary>
        public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
        {
            JobIconData job_icon = new JobIconData(sprite_list[0] , (int)user_data);
            job_icons_.Add(job_icon);
        }

        /// <summary>
        /// シンボルのでーた
        /// </summary>
        private class SymbolData
        {
            public int id_ = -1; //id
            public float wait_;
        }

        public class FieldParticipant
        {
            public CpBattleCharaParameter parameter_;
            public int playerid_ = -1;
            public int enemyid_ = -1;
        }

        // バトルの情報出す
        public class BattleInfo
        {
            /// <summary>
            /// Pairs enemy_id_ with the player ids in player_list_, whose starting capacity is
            /// BATTLE_PARTY_MAX (4).
            /// </summary>
            public int enemy_id_;
            public List<int> player_list_ = new List<int>(BATTLE_PARTY_MAX);
        };

        /// <summary>
        /// 加護を表示/非表示
        /// </summary>
        /// <param name="flg"></param>
        public void SetActiveFaith(bool flg)
        {
            // Each faith character's AI is idled before its object is toggled.
            FaithCharaControllerList.ForEach(controller => {
                controller.AI.Idle();
                controller.gameObject.SetActive(flg);
            });
        }

        /// <summary>
        /// Linear search by FaithID; returns null when no faith character has that id.
        /// </summary>
        public CpCharacterController GetFaithController(ulong user_faith_id)
        {
            for (int i = 0; i < faith_chara_controller_list_.Count; i++) {
                if (faith_chara_controller_list_[i].FaithID == user_faith_id) return faith_chara_controller_list_[i];
            }
            return null;
        }
    }
}

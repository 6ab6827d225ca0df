/*
 * Builds the field's enemy symbols from the encounter table and places them as their models finish
 * loading. Setup finds the locator and symbol roots, clears encount_data_ and calls
 * SetEncountList. SetEncountList uses Lottery to keep one entry per spawn point, gathers each
 * entry's parties and requests its symbol model. It appends each surviving entry to symbol_list_,
 * spawn_point_ and encount_data_ in step. Each load returns through OnModelLoadSuccess, which
 * positions the symbol with SetParamater, attaches its AI and effect, and counts down the pending
 * symbol loads until OnLoadCompleteEnemyModel is raised. Exec then runs path search and every
 * placed symbol's AI once per frame.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Places enemy symbol markers on the field and records which enemy parties count toward
    /// victory. Setup must run after SetModelManager and after WorldEnemyEncountData and
    /// VictoryConditionsEnemyData are assigned, because SetEncountList reads all of them.
    /// </summary>
    public class CpFieldEnemyManager : MonoBehaviour, ICpModelManagerListener
    {
        /// <summary>
        /// Resource path loaded with Resources.Load in OnModelLoadSuccess to give a symbol's AI its
        /// in-battle effect object.
        /// </summary>
        private static readonly string kStrEffectInbattle = "Package/Graphic/Effect/InBattleAnime";

        /// <summary>
        /// Per-symbol state. It is serializable, so Synchronism can hand saved copies back for
        /// placement after a battle.
        /// </summary>
        [System.Serializable]
        public struct EnemySymbolData
        {
            /// <summary>
            /// Index of the matching entry in Lottery's list; it is also the model id passed to
            /// LoadModel and looked up again in SetParamater.
            /// </summary>
            public int id_;
            /// <summary>
            /// Spawn point number from the encounter entry; GetLocator turns it into a "spawn_NNN"
            /// locator and the AI receives it as SpawnID.
            /// </summary>
            public int spawn_id_;
            public int symbol_id_;
            /// <summary>
            /// Highest Level among all parties gathered for the entry; it starts at 0, so parties
            /// whose levels are all 0 or below leave it at 0.
            /// </summary>
            public int lv_;
            public Vector3 position_;
            public Vector3 target_;
            /// <summary>
            /// 1 when the entry became a symbol, 0 otherwise; SetParamater activates the model only
            /// when this is 1.
            /// </summary>
            public int show_;
            public int action_type_;
            public int chain_type_;
            /// <summary>
            /// Field names keep the table spelling "renge" so they match the WorldEnemyEncountData
            /// members they copy from.
            /// </summary>
            public int chain_renge_;
            public int target_renge_;
            public int view_angle_;
            public int move_speed_;
            public int text_title_id_;
            public int text_body_id_;
        }

        /// <summary>
        /// Enemy models that belong to one encounter entry. It is kept only if at least one member
        /// counts toward victory.
        /// </summary>
        public class EnemyPartyData
        {
            /// <summary>
            /// Copied from the symbol's id_, so it is 0 for entries that did not become symbols.
            /// </summary>
            public int id_;
            public int spawn_locator_id_;
            /// <summary>
            /// EnemyModel of each matched enemy character, in table order; repeated characters add
            /// repeated entries.
            /// </summary>
            public List<int> chara_list_ = new List<int>();
        }

        public List<EnemySymbolData> EnemySymbolDataList
        {
            get { return symbol_list_; }
        }

        public CpSymbolModelContainer SymbolModelContainer
        {
            get { return model_container_; }
        }

        public CpSymbolModelContainer EnemyModelContainer
        {
            get { return enemy_model_container_; }
        }

        public List<EnemyPartyData> EnemyPartyList
        {
            get { return enemy_party_list_; }
        }

        public float EnemySymbolSizeCoefficient
        {
            get { return enemy_symbol_size_coefficient_; }
            set { enemy_symbol_size_coefficient_ = value; }
        }

        /// <summary>
        /// Read only in tutorial mode, indexed by encounter Type minus 1; the default three entries
        /// cover Types 1 to 3.
        /// </summary>
        public float[] RepopWait
        {
            get { return repop_wait_; }
            set { repop_wait_ = value; }
        }

        /// <summary>
        /// Copied into each AI's IdleWait when the symbol is placed, so it must be set before
        /// models finish loading.
        /// </summary>
        public float IdleTime { get { return idle_time_; } set { idle_time_ = value; } }
        /// <summary>
        /// Must be set before placement, because every SetParamater call instantiates it.
        /// </summary>
        public GameObject ShadowPrefab { set { shadow_prefab_ = value; } }

        public bool IsTutorial
        {
            get { return is_tutorial_; }
            set { is_tutorial_ = value; }
        }

        /// <summary>
        /// Keys are compared with EnemyCharacterTable's EnemyModel values; the values are not read
        /// here.
        /// </summary>
        public Dictionary<int, int> VictoryConditionsEnemyData { get; set; }

        private void OnEnable()
        {
            // Caches the master data that SetEncountList reads its party and enemy character
            // tables from.
            master_data_ = FindObjectOfType<CpGameMain>().MasterData;
        }

        public void SetModelManager(CpModelManager manager)
        {
            model_manager_ = manager;
        }

        /// <summary>
        /// The encounter entries that Lottery and SetEncountList walk; must be assigned before
        /// Setup.
        /// </summary>
        public List<WorldEnemyEncountTable.WorldEnemyEncountData> WorldEnemyEncountData { get; set; }

        /// <summary>
        /// When this is set, placement uses the saved positions and visibility instead of the spawn
        /// locators. The array is indexed in the same order as symbol_list_, so it must have at
        /// least as many entries.
        /// </summary>
        public void Synchronism(EnemySymbolData[] data)
        {
            // Passing null returns placement to the spawn locators.
            synch_datas_ = data;
        }

        // 毎フレームのAI更新.
        //--------------------------------------------------------
        public void Exec()
        {
            // Pending path searches are processed before any symbol AI runs in this frame.
            CpPathfinder.ExecSearchPath();

            SymbolModelContainer.ModelList.ForEach(
                (CpSymbolModelContainer.ModelData model_data) =>
                {
                    // ai_ stays null until SetParamater places the loaded model, so symbols still
                    // loading are skipped.
                    if (model_data.ai_ != null)
                    {
                        model_data.ai_.Exec();
                    }
                }
            );
        }


        // フィードの敵設定.
        //--------------------------------------------------------
        public void Setup(int map_id)
        {
            // Both containers are started before SetEncountList adds load requests to them.
            model_container_.Start();
            enemy_model_container_.Start();

            // GameObject.Find returns null for a missing or inactive object, so both paths must
            // exist in the scene before Setup.
            locator_root_ = GameObject.Find("Field/Locator").GetComponent<Transform>();
            symbol_root_ = GameObject.Find("Field/Objects/Symbol/Data").GetComponent<Transform>();

            encount_data_.Clear();
            // encount_data_ is cleared first, but symbol_list_, spawn_point_ and enemy_party_list_
            // are only appended to here.
            SetEncountList(map_id);
        }


        // エンカウントするシンボルをリストアップする.
        //--------------------------------------------------------
        public List<WorldEnemyEncountTable.WorldEnemyEncountData> Lottery(int map_id)
        {
            // Used as a set of spawn points already taken; max_spawn_count is only the starting
            // capacity.
            Dictionary<int, int> empty_spawn_id_list = new Dictionary<int, int>(max_spawn_count);
            List<WorldEnemyEncountTable.WorldEnemyEncountData> select_spawn_list = new List<WorldEnemyEncountTable.WorldEnemyEncountData>(max_spawn_count);

            // The first entry for each spawn point wins. For spawn points 3, 5, 3 the result keeps
            // entries 0 and 1 and drops entry 2.
            for (int i = 0; i < WorldEnemyEncountData.Count; i++)
            {
                if (!empty_spawn_id_list.ContainsKey(WorldEnemyEncountData[i].SpawnPoint))
                {
                    empty_spawn_id_list.Add(WorldEnemyEncountData[i].SpawnPoint, WorldEnemyEncountData[i].SpawnPoint);
                    select_spawn_list.Add(WorldEnemyEncountData[i]);
                }
            }
            
            return select_spawn_list;
        }


        // ロケーター取得.
        //--------------------------------------------------------
        public Transform GetLocator(int point)
        {
            Transform locator = null;
            // Each point is looked up in the hierarchy once and then served from locator_list.
            if (!locator_list.ContainsKey(point))
            {
                // D3 pads to three digits: point 7 looks for "spawn_007", and 1234 gives
                // "spawn_1234".
                locator = locator_root_.transform.Find(string.Format("spawn_{0:D3}", point));
                if (locator == null)
                {
                    // A missing locator falls back to spawn_000, and that fallback, or null if
                    // spawn_000 is absent too, is cached under the requested point.
                    locator = locator_root_.transform.Find(string.Format("spawn_{0:D3}", 0));
                }
                locator_list.Add(point, locator);
            }
            else
            {
                locator = locator_list[point];
            }
            return locator;
        }


        // エンカウントするシンボルのリストを作成する.
        //--------------------------------------------------------
        private void SetEncountList(int map_id)
        {
            // Entries are removed from this list below, so indices found later refer to the list
            // as it stands at that moment.
            List<WorldEnemyEncountTable.WorldEnemyEncountData> encount_list = Lottery(map_id);

            for (int i = 0; i < WorldEnemyEncountData.Count; i++)
            {
                WorldEnemyEncountTable.WorldEnemyEncountData symbol_data = WorldEnemyEncountData[i];
                // Created fresh for each entry, so parties never carry over between entries.
                List<WorldEnemyPartyTable.WorldEnemyPartyData> all_data = new List<WorldEnemyPartyTable.WorldEnemyPartyData>(32);

                // Type 1 takes its parties from the party group. Every other type flattens all the
                // waves of its chain battle group.
                if (symbol_data.Type == 1)
                {
                    // FindAll returns a new list that replaces the preallocated one.
                    all_data = master_data_.WorldEnemyPartyTable.GetAllData.FindAll((WorldEnemyPartyTable.WorldEnemyPartyData party_data) =>
                    {
                        return symbol_data.WorldEnemyPartyGroup == party_data.WorldEnemyPartyGroup;
                    });
                }
                else
                {
                    // One inner list per wave of the chain battle group.
                    List<List<WorldEnemyPartyTable.WorldEnemyPartyData>> chain_data = master_data_.GetChainBattleEnemyParty(symbol_data.EnemyChainBattleGroup);
                    foreach (List<WorldEnemyPartyTable.WorldEnemyPartyData> list in chain_data)
                    {
                        foreach (WorldEnemyPartyTable.WorldEnemyPartyData data in list)
                        {
                            all_data.Add(data);
                        }
                    }
                }

                if (all_data.Count == 0)
                {
                    // Also dropped from the survivors, so later ids stay in step with symbol_list_.
                    encount_list.Remove(symbol_data);
                    continue;
                }
                
                EnemySymbolData enemy_symbol_data = new EnemySymbolData();
                // Explicitly 0 so an entry that fails the matching loop below stays hidden.
                enemy_symbol_data.show_ = 0;

                // 最大レベル探索.
                for (int party = 0; party < all_data.Count; party++)
                {
                    // For party levels 3, 7 and 5, lv_ ends as 7.
                    int enemy_level = all_data[party].Level;
                    if (enemy_symbol_data.lv_ < enemy_level)
                    {
                        enemy_symbol_data.lv_ = enemy_level;
                    }
                }

                // An entry becomes a symbol only if it is the survivor of Lottery for its spawn
                // point and has the same party group. Otherwise show_ stays 0 and the party's id_
                // stays 0.
                for (int list = 0; list < encount_list.Count; list++)
                {
                    if (encount_list[list].SpawnPoint == symbol_data.SpawnPoint &&
                        encount_list[list].WorldEnemyPartyGroup == symbol_data.WorldEnemyPartyGroup)
                    {
                        // id_ is the index in encount_list, but symbol_list_, spawn_point_ and
                        // encount_data_ are appended together. Their indices line up with each
                        // other, and later code relies on that.
                        enemy_symbol_data.id_       = list;
                        enemy_symbol_data.spawn_id_ = symbol_data.SpawnPoint;
                        // The symbol model comes from the first gathered party only.
                        enemy_symbol_data.symbol_id_= all_data[0].Symbol;
                        enemy_symbol_data.action_type_ = symbol_data.ActionType;
                        enemy_symbol_data.chain_type_ = symbol_data.ChainType;
                        enemy_symbol_data.chain_renge_ = symbol_data.ChainRenge;
                        enemy_symbol_data.target_renge_ = symbol_data.TargetRenge;
                        enemy_symbol_data.view_angle_ = symbol_data.ViewAngle;
                        enemy_symbol_data.move_speed_ = symbol_data.MoveSpeed;
                        enemy_symbol_data.text_title_id_ = symbol_data.TextJaJpIdTitle;
                        enemy_symbol_data.text_body_id_ = symbol_data.TextJaJpIdText;
                        enemy_symbol_data.show_ = 1;
                        // list is stored as the ModelData's model_id_, which OnModelLoadSuccess
                        // uses to find this symbol's spawn point and data.
                        LoadModel(model_container_, all_data[0].Symbol, list, true);
                        symbol_list_.Add(enemy_symbol_data);

                        // spawn_point_ and encount_data_ grow in step with symbol_list_, and
                        // Placement and OnModelLoadSuccess index all three the same way.
                        spawn_point_.Add(GetLocator(symbol_data.SpawnPoint));
                        encount_data_.Add(symbol_data);
                    }
                }

                // A party record is built for every entry that has parties, including entries that
                // did not become symbols.
                EnemyPartyData enemy_party   = new EnemyPartyData();
                enemy_party.id_              = enemy_symbol_data.id_;
                enemy_party.spawn_locator_id_= symbol_data.SpawnPoint;
                bool contain_victory_condition = false;
                for (int party = 0; party < all_data.Count; party++)
                {
                    int enemy_id = all_data[party].EnemyCharacterId;
                    // Parties with EnemyCharacterId 0 are skipped.
                    if (enemy_id == 0)
                    {
                        continue;
                    }

                    // Scans the whole enemy character table for each party; every matching row
                    // adds its EnemyModel.
                    for (int enemy = 0; enemy < master_data_.EnemyCharacterTable.GetAllData.Count; enemy++)
                    {
                        // (0:ない  1:ある).
                        if (enemy_id == master_data_.EnemyCharacterTable.GetAllData[enemy].EnemyCharacterId &&
                            symbol_data.DeleteFlg == 0)
                        {
                            enemy_party.chara_list_.Add(master_data_.EnemyCharacterTable.GetAllData[enemy].EnemyModel);
                            // An empty condition map means every live enemy qualifies.
                            if (VictoryConditionsEnemyData.Count == 0 ||    // テュートリアルの場合、敵に撃破条件が設定されない.
                                VictoryConditionsEnemyData.ContainsKey(master_data_.EnemyCharacterTable.GetAllData[enemy].EnemyModel))
                            {
                                contain_victory_condition = true;
                            }
                        }
                    }
                }
                // A party is recorded only when at least one of its enemies qualifies; entries
                // with DeleteFlg other than 0 never qualify.
                if (contain_victory_condition)
                {
                    enemy_party_list_.Add(enemy_party);
                }
            }
        }


        // ロケーターにモデル.
        //--------------------------------------------------------
        private void LoadModel(CpSymbolModelContainer container, int id, int index, bool is_symbol)
        {
            CpSymbolModelContainer.ModelData load_data = new CpSymbolModelContainer.ModelData();
            // Identifies the symbol by its encount_list index, not by its table id.
            load_data.model_id_ = index;
            load_data.symbol_id_ = id;
            if (is_symbol)
            {
                ModelSymbolTable.ModelSymbolData model_symbol_data = null;
                CpEnemyDataAccessor.GetSymbolModelInfoByIndex(id, out model_symbol_data);
                // uri_ is set only in this symbol branch; OnModelLoadFailed relies on an empty
                // uri_ to recognise enemy loads.
                string resource_uri = string.Empty;
                resource_uri = string.Format("{0}/{1}", model_symbol_data.AssetBundleName, model_symbol_data.PrefabName);
                load_data.uri_ = resource_uri;

                // ModelData is added to the container after Load is called. If the manager reports
                // success synchronously, the listener already has the object through user_data.
                model_manager_.Load(resource_uri, this, load_data);
                model_container_.ModelList.Add(load_data);
                // One count per symbol request; EndSymbolLoad takes it back on success or failure.
                load_request_symbol_counter_++;
            }
            else
            {
                ModelEnemyTable.ModelEnemyData model_enemy_data = null;
                CpEnemyDataAccessor.GetModelInfoByIndex(id, out model_enemy_data);
                string resource_uri = string.Empty;
                resource_uri = string.Format("{0}/{1}", model_enemy_data.AssetBundleName, model_enemy_data.PrefabName);

                model_manager_.Load(resource_uri, this, load_data);
                // Enemy loads do not change load_request_symbol_counter_ and leave uri_ empty.
                enemy_model_container_.ModelList.Add(load_data);
            }
        }


        // モデルがロードされた時のコールバック.
        //--------------------------------------------------------
        private void OnModelLoadComplete(int data)
        {
            // Without synch data this places symbols at their spawn locators; with it, Placement
            // uses the saved data.
            if (synch_datas_ == null)
            {
                for (int i = 0; i < symbol_list_.Count; i++)
                {
                    SetParamater(symbol_list_[i].id_,
                                 spawn_point_[i].position,
                                 spawn_point_[i].rotation,
                                 symbol_list_[i].show_,
                                 encount_data_[i].Type,
                                 symbol_list_[i]);
                }
            }
            else
            {
                Placement();
            }
            if (OnLoadCompleteEnemyModel != null)
            {
                OnLoadCompleteEnemyModel();
            }
        }

        private void OnEnemyModelLoadComplete(int data)
        {

        }


        /// <summary>
        /// Raised by EndSymbolLoad when the pending symbol load count falls to zero or below.
        /// </summary>
        public System.Action OnLoadCompleteEnemyModel;


        // モデル配置.
        //--------------------------------------------------------
        public void Placement()
        {
            // Each call goes through SetParamater again, which creates another shadow and AI
            // component and multiplies the model scale again.
            if (synch_datas_ != null)
            {
                // 再戦闘の場合、保存された位置に配置する.
                for (int i = 0; i < symbol_list_.Count; i++)
                {
                    // The saved position is used, but rotation still comes from the spawn locator.
                    SetParamater(synch_datas_[i].id_,
                                 synch_datas_[i].position_,
                                 spawn_point_[i].rotation,
                                 synch_datas_[i].show_,
                                 encount_data_[i].Type,
                                 symbol_list_[i]);
                }
            }
            else
            {
                // バトルに入る前の場合、スポーン地点に配置する.
                for (int i = 0; i < symbol_list_.Count; i++)
                {
                    SetParamater(symbol_list_[i].id_,
                                 spawn_point_[i].position,
                                 spawn_point_[i].rotation,
                                 symbol_list_[i].show_,
                                 encount_data_[i].Type,
                                 symbol_list_[i]);
                }
            }
        }


        // モデルのパラメーター設定.
        //--------------------------------------------------------
        private void SetParamater(int id, Vector3 position, Quaternion rotation, int show, int type, EnemySymbolData enemy_symbol_data)
        {
            // The shadow is created and parented to symbol_root_ even when no model is found for
            // id.
            GameObject shadow = GameObject.Instantiate(shadow_prefab_);
            CpShadowObject shadow_object = shadow.GetComponent<CpShadowObject>();
            CpShadowAttachRoot shadow_attach_root = null;

            shadow.transform.SetParent(symbol_root_);

            // id is the symbol's id_ (or the saved id_), matching the model_id_ given in
            // LoadModel.
            GameObject model = model_container_.GetModel(id);
            CpSymbolModelContainer.ModelData model_data = model_container_.GetModelData(id);
            if (model != null)
            {
                model.transform.position = position;
                model.transform.rotation = rotation;
                // Multiplies the current scale, so a coefficient of 1.5 applied once turns a scale
                // of 1 into 1.5.
                model.transform.localScale *= enemy_symbol_size_coefficient_;
                model.transform.SetParent(symbol_root_);
                shadow_attach_root = model.GetComponent<CpShadowAttachRoot>();

                if (shadow_object != null)
                {
                    if (shadow_attach_root != null)
                    {
                        shadow_object.SetShadow(model.transform, shadow_attach_root.AttachRoot);
                    }
                    else
                    {
                        shadow_object.SetShadow(model.transform, null);
                    }

                    // The shadow starts hidden. The AI receives it and controls when it appears.
                    shadow_object.gameObject.SetActive(false);
                }

                // Any show value other than 1 leaves the model inactive.
                model.SetActive(show == 1);

                // OnModelLoadSuccess reads the AI back from this component after placement.
                CpSymbolData symbol_data = model.AddComponent<CpSymbolData>();
                CpFieldSymbolAI symbol_ai = null;
                // The AI component goes on the parent of the symbol root, not on the model, so one
                // object collects every symbol's AI.
                symbol_ai = symbol_root_.parent.gameObject.AddComponent<CpFieldSymbolAI>();
                symbol_ai.IsTutorial     = IsTutorial;
                symbol_ai.Gobj           = model;
                symbol_ai.SpawnPosition  = position;
                symbol_ai.StartPosition  = position;
                symbol_ai.ID             = id;
                symbol_ai.Animator       = model.GetComponent<Animator>();
                symbol_ai.ShadowObject   = shadow_object;
                symbol_ai.IdleWait       = IdleTime;
                if (IsTutorial)
                {
                    // テュートリアル用の敵が倒されたあとの出現間隔.
                    symbol_ai.RespawnTime    = RepopWait[type - 1];
                }
                symbol_ai.SpawnID        = enemy_symbol_data.spawn_id_;
                symbol_ai.Movetype       = enemy_symbol_data.action_type_;
                symbol_ai.ChainType      = enemy_symbol_data.chain_type_;
                symbol_ai.ChainRenge     = enemy_symbol_data.chain_renge_;
                symbol_ai.TargetRenge    = enemy_symbol_data.target_renge_;
                symbol_ai.ViewAngle      = enemy_symbol_data.view_angle_;
                symbol_ai.MoveSpeed      = enemy_symbol_data.move_speed_;
                symbol_data.AiComponent  = symbol_ai;
                // Once ai_ is set, Exec starts running this symbol's AI every frame.
                model_data.ai_           = symbol_ai;
            }
        }

        /// <summary>
        /// Raised once per symbol load request and lowered by EndSymbolLoad.
        /// </summary>
        int load_request_symbol_counter_ = 0;   // 各モデルのロードをリクエストしたカウント.


        #region ICpModelManagerListener member
        // ICpModelManagerListenerのインターフェイス定義.
        //--------------------------------------------------------
        public void OnModelLoadSuccess(string model_name, object user_data)
        {
            // Loads that arrive before Setup has found symbol_root_ return here without calling
            // EndSymbolLoad.
            if (symbol_root_ == null)
            {
                return;
            }

            // 各ロケーターにsymbolとそのshadowを配置する.
            CpSymbolModelContainer.ModelData model_data = (CpSymbolModelContainer.ModelData)user_data;

            // A failed Create also returns without calling EndSymbolLoad.
            GameObject new_model = model_manager_.Create(model_name);
            if(new_model == null)
            {
                return;
            }

            // user_data is the ModelData that LoadModel passed to Load, so the instance is stored
            // on that request's data.
            model_data.model_ = new_model;

            CpChopinGameUtility.ReAttachShaderForRendererAll(new_model, false);

            // Names containing "_LOD" take the symbol path; every other name is treated as an
            // enemy character.
            if (model_name.IndexOf("_LOD") >= 0)
            {
                // model_id_ is the encount_list index given in LoadModel, and it is used directly
                // as an index into spawn_point_, encount_data_ and symbol_list_.
                int id = model_data.model_id_;

                // 初期化されていないにも関わらずモデルのロードが発生してしまった場合.
                if (spawn_point_[id] == null)
                {
                    // This return and the next one skip EndSymbolLoad, so the pending count stays
                    // raised for this symbol.
                    return;
                }

                if (encount_data_[id] == null)
                {
                    return;
                }
                if (synch_datas_ != null)
                {
                    // 再戦闘の場合、保存された位置に配置する.
                    SetParamater(synch_datas_[id].id_,
                                 synch_datas_[id].position_,
                                 spawn_point_[id].rotation,
                                 synch_datas_[id].show_,
                                 encount_data_[id].Type,
                                 symbol_list_[id]);
                }
                else
                {
                    SetParamater(symbol_list_[id].id_,
                                 spawn_point_[id].position,
                                 spawn_point_[id].rotation,
                                 symbol_list_[id].show_,
                                 encount_data_[id].Type,
                                 symbol_list_[id]);
                }

                // Reads the AI that SetParamater attached through the CpSymbolData it added to
                // this model.
                CpFieldSymbolAI ai = new_model.GetComponent<CpSymbolData>().AiComponent;
                if (ai == null)
                {
                    return;
                }
                // The effect is loaded only when the AI has none yet, so a repeat call does not
                // create a duplicate.
                ai.OnFinishdFade += this.OnFinishdFade;
                if (ai.EffectInBattle == null)
                {
                    // Resources.Load is cast to GameObject after instantiation; a null result
                    // leaves EffectInBattle unset.
                    GameObject gobj = UnityEngine.Object.Instantiate(Resources.Load(kStrEffectInbattle)) as GameObject;
                    if (gobj != null)
                    {
                        ai.EffectInBattle = gobj;
                    }
                }

                // Reached only after placement and AI setup succeeded for this symbol.
                EndSymbolLoad();
            }
            else
            {
                new_model.AddComponent<CpEnemyCharacter>();
                // Enemy character models are kept inactive after the CpEnemyCharacter component is
                // added.
                new_model.SetActive(false);
            }
        }

        // ロード失敗したら.
        public void OnModelLoadFailed(CpResourceURI uri, object user_data)
        {
            // シンボルのロード要求のみカウントを減らす.
            CpSymbolModelContainer.ModelData model_data = (CpSymbolModelContainer.ModelData)user_data;
            // Enemy loads have an empty uri_ and leave the counter untouched.
            if (string.IsNullOrEmpty(model_data.uri_))
            {
                return;
            }
            // A failed symbol load still counts as finished, so the completion callback is not
            // held back.
            EndSymbolLoad();
        }
        #endregion

        // シンボルのロードが終わったらフィールドのロードに進む.
        void EndSymbolLoad()
        {
            // With three symbol requests, the callback fires when the third load finishes or
            // fails.
            load_request_symbol_counter_--;
            if (load_request_symbol_counter_ <= 0 &&
                OnLoadCompleteEnemyModel != null)
            {
                OnLoadCompleteEnemyModel();
            }
        }

        public void OnFinishdFade(int id)
        {

        }

        /// <summary>
        /// True when every symbol uses action type 4 or 5, the conversation symbols, and also when
        /// there are no symbols at all.
        /// </summary>
        public bool IsTalkSymbolOnly()
        {
            // Starts true, so an empty list returns true.
            bool value = true;
            // モデルが揃ってから実行すること.
            for(int i = 0; i < EnemySymbolDataList.Count; i++)
            {
                // 会話用シンボル.
                if(EnemySymbolDataList[i].action_type_ == (int)CpFieldSymbolAI.SYMBOL_ACTION_TYPE.TALK ||
                   EnemySymbolDataList[i].action_type_ == (int)CpFieldSymbolAI.SYMBOL_ACTION_TYPE.TALK_AND_MOVE)
                {
                    continue;
                }
                // Any symbol that is not a talk type sets false, and no later symbol can set it
                // back to true.
                value = false;
            }
            return value;
        }

        // メンバ変数.
        //--------------------------------------------------------
        private List<EnemySymbolData> symbol_list_               = new List<EnemySymbolData>(32);
        /// <summary>
        /// Assigned in OnEnable.
        /// </summary>
        private CpMasterData          master_data_;
        private CpSymbolModelContainer model_container_          = new CpSymbolModelContainer();
        private CpSymbolModelContainer enemy_model_container_    = new CpSymbolModelContainer();
        private List<EnemyPartyData>   enemy_party_list_         = new List<EnemyPartyData>(32);
        /// <summary>
        /// Default 1.5, applied multiplicatively to each model's scale in SetParamater.
        /// </summary>
        private float     enemy_symbol_size_coefficient_ = 1.5f;
        /// <summary>
        /// Three entries, indexed by encounter Type minus 1.
        /// </summary>
        private float[]   repop_wait_                    = new float[3];
        private float     idle_time_;
        /// <summary>
        /// Parallel to symbol_list_ and spawn_point_; the three lists share indices.
        /// </summary>
        private List<WorldEnemyEncountTable.WorldEnemyEncountData> encount_data_ = new List<WorldEnemyEncountTable.WorldEnemyEncountData>();

        private Transform locator_root_;
        private Transform symbol_root_;
        private GameObject shadow_prefab_;
        private CpModelManager model_manager_;

        /// <summary>
        /// Used only as an initial capacity; it does not limit the count.
        /// </summary>
        private readonly int             max_spawn_count = 16;              // 1度に出現するシンボルの数.

        /// <summary>
        /// One locator per symbol, in the same order as symbol_list_.
        /// </summary>
        private List<Transform>     spawn_point_    = new List<Transform>(32);

        /// <summary>
        /// Cache for GetLocator, keyed by spawn point number.
        /// </summary>
        private Dictionary<int, Transform> locator_list = new Dictionary<int, Transform>();

        private bool is_tutorial_;

        /// <summary>
        /// Null means symbols are placed at their spawn locators.
        /// </summary>
        private EnemySymbolData[] synch_datas_;
    }
}

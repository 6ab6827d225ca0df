/*
 * Loads per-weapon idle animation clips through a Lua sandbox and applies them to a character's
 * animator. RequestSetup starts a coroutine that waits until a CpScriptEngine and a
 * CpResourceManager can be found, then creates the dictionary, the load queue and the sandbox; the
 * other methods use these without null checks, so they can only be called after that.
 * LoadCharacterMotion and LoadCharacterMotionAll ask Lua for motion file names, and ParseMotion
 * turns the answer into one dictionary entry per key plus queued load requests. LoadMotionRoutine
 * then loads those requests one at a time, waiting on this object's resource listener methods. The
 * update methods ask Lua which key and which layer weights apply, and push the stored clips and
 * weights to the overrider and builder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクタのモーション進行状態を管理する
    /// </summary>
    public class CpCharacterMotionManager : MonoBehaviour, SELLEVIK.Chopin.Core.ICpResourceEventListener
    {
        /// <summary>
        /// One queued load: the dictionary key whose entry receives the clip, the asset path to
        /// load, and the callback that stores the clip into slot A, B or C of that entry.
        /// </summary>
        protected class MotionRequestInfo
        {
            protected System.Action<string, AnimationClip> callback_func_;
            protected string target_kind_ = string.Empty;
            protected string asset_bundle_path_ = string.Empty;

            public MotionRequestInfo(string kind, string path, System.Action<string, AnimationClip> callback)
            {
                this.target_kind_ = kind;
                this.asset_bundle_path_ = path;
                this.callback_func_ = callback;
            }

            public string TargetKind { get { return target_kind_; } }
            public string AssetBundlePath { get { return asset_bundle_path_; } }
            public System.Action<string, AnimationClip> CallbackFunction { get { return callback_func_; } }
        }

        /// <summary>
        /// Animator state names whose clips are replaced by a key's A, B and C clips in both
        /// UpdateCharacterMotion and UpdateCharacterMotionByEquipmentId.
        /// </summary>
        private static readonly string kOverrideAnimationStateNameA = "EQ_base_Idle_A";
        private static readonly string kOverrideAnimationStateNameB = "EQ_base_Idle_B";
        private static readonly string kOverrideAnimationStateNameC = "EQ_base_Idle_C";

        /// <summary>
        /// Set only by LoadCharacterMotionAll. It runs there at once when nothing was queued, or at
        /// the end of LoadMotionRoutine. LoadCharacterMotion leaves it unchanged, so a callback set
        /// by an earlier LoadCharacterMotionAll also fires when a queue started by
        /// LoadCharacterMotion drains.
        /// </summary>
        private System.Action LoadMotionCallback;
        protected CpResourceManager resource_manager_;
        protected CpScriptEngine script_engine_;
        protected CpLuaSandbox lua_sandbox_motion_;
        /// <summary>
        /// Length of arguments_ and returned_, which are created in SetupLuaEnvironment. Every Lua
        /// call here shares these two arrays, so each call overwrites the previous results, and
        /// only slot 0 is written from this class.
        /// </summary>
        protected const int kArgsLimitArrayCount = 16;
        protected object[] arguments_;
        protected object[] returned_;

        // 武器名, 対応モーション
        private Dictionary<string, CpCharacterMotionStateInfo> dict_weapon_motion_;
        /// <summary>
        /// The request being loaded stays at the head of the queue until its callback has run
        /// (Peek, then Dequeue). Count therefore stays above zero until the last clip has been
        /// handled.
        /// </summary>
        protected Queue<MotionRequestInfo> motion_load_queue_;
        /// <summary>
        /// Set to true when loading starts and again for each request. OnResourceLoadSuccess and
        /// OnResourceLoadFailed clear it, which ends the wait in LoadMotionRoutine.
        /// </summary>
        protected bool is_requesting_load_motion_;
        /// <summary>
        /// Resource handed over by OnResourceLoadSuccess. It is cleared before each request, so
        /// after a failed load it is still null and the request's callback receives a null clip.
        /// </summary>
        protected object loaded_motion_;

        /// <summary>
        /// Non-null while LoadMotionRoutine is running. A further load call then only adds to the
        /// queue and does not start a second routine.
        /// </summary>
        protected IEnumerator motion_load_coroutine_;

        /// <summary>
        /// Must be called before any other method. Setup completes over one or more frames, so poll
        /// IsReady before using the other methods.
        /// </summary>
        public void RequestSetup()
        {
            StartCoroutine(ReadyCoroutine());
        }

        public bool IsReady()
        {
            return (null != this.lua_sandbox_motion_);
        }

        /// <summary>
        /// Passes deltaTime in slot 0 to the Lua function UpdateWeaponMotion and ignores whether it
        /// fails. It then calls GetActiveWeightParam with slot 0 unchanged, and applies each
        /// key/value pair of the returned table as a layer weight. For example, a key "k" with the
        /// Lua number 0.25 becomes ChangeAnimatorLayerWeight("k", 0.25f).
        /// </summary>
        public void UpadateWeaponMotion(float deltaTime, CpCharacterModelBuilder builder)
        {
            // このフレームの経過時間を格納する
            arguments_[0] = deltaTime;

            // 呼出しを行う.
            if(!lua_sandbox_motion_.CallLuaFunction("UpdateWeaponMotion", this.returned_, this.arguments_)) {
            }

            // 終了判定フラグを元に, 残り重みと紐づけて, ウェイトを仮変更する
            if(!lua_sandbox_motion_.CallLuaFunction("GetActiveWeightParam", this.returned_, this.arguments_)) {
                // On failure slot 0 is cleared, so LuaReturned does not expose a table left over
                // from an earlier call.
                returned_[0] = null;
            }
            else {
                CpLuaTable lua_table = returned_[0] as SELLEVIK.Chopin.Script.CpLuaTable;

                foreach(KeyValuePair<string, object> pair in lua_table) {
                    string key = System.Convert.ToString(pair.Key);
                    float weight = (float)System.Convert.ToDouble(pair.Value);    // Lua関数から引数で値が返される前提
                    builder.ChangeAnimatorLayerWeight(key, weight);
                }
            }
        }

        /// <summary>
        /// キャラクタの次のモーションを決定する
        /// </summary>
        public void UpdateCharacterMotion(CpAnimationOverrider animation_overrider, int index_character = 0)
        {
            // そのキャラクタに装備されたモーションアニメ再生を行う.
            this.arguments_[0] = index_character;

            // 呼出しを行う.
            if(!lua_sandbox_motion_.CallLuaFunction("SwitchActiveMotion", this.returned_, this.arguments_)) {
            }

            // 武器IDを取り出し, モデル情報を更新する
            if(!lua_sandbox_motion_.CallLuaFunction("GetNowWeaponAnimationName", this.returned_, this.arguments_)) {
            }
            else {
                // The key comes from GetNowWeaponAnimationName, which runs after
                // SwitchActiveMotion has received the character index in slot 0. The key is
                // converted to a string to match the dictionary's string keys, so a returned 3
                // looks up "3". Nothing is overridden when no entry exists. An existing entry can
                // still hold null clips if its loads have not finished or have failed.
                string master_equipment_id_str = System.Convert.ToString(returned_[0]);
                if(dict_weapon_motion_.ContainsKey(master_equipment_id_str)) {
                    animation_overrider.OverrideAnimation(kOverrideAnimationStateNameA, dict_weapon_motion_[master_equipment_id_str].AnimationClipStateA);
                    animation_overrider.OverrideAnimation(kOverrideAnimationStateNameB, dict_weapon_motion_[master_equipment_id_str].AnimationClipStateB);
                    animation_overrider.OverrideAnimation(kOverrideAnimationStateNameC, dict_weapon_motion_[master_equipment_id_str].AnimationClipStateC);
                }
            }
        }

        /// <summary>
        /// Sends the equipment's ModelType to GetMotionFileName, takes the first key of the
        /// returned table, and returns that key's dictionary entry. It returns null when the Lua
        /// call fails or the key has not been parsed by an earlier load call; this method itself
        /// never queues loads.
        /// </summary>
        public CpCharacterMotionStateInfo UpdateCharacterMotionInfoByEquipmentId(int equipment_id, int index_character = 0)
        {
            // An equipment id that has no table row is passed to Lua as model type 0.
            this.arguments_[0] = EquipmentTablePeer.GetByPk(equipment_id) == null ? 0 : EquipmentTablePeer.GetByPk(equipment_id).ModelType;
            if (!lua_sandbox_motion_.CallLuaFunction("GetMotionFileName", this.returned_, this.arguments_)) {
            }
            else {
                string key = null;
                CpLuaTable table = this.returned_[0] as CpLuaTable;
                // Only the first key the iteration yields is used. An empty table leaves key null,
                // and Dictionary.ContainsKey(null) throws ArgumentNullException.
                foreach(KeyValuePair<string, object> m in table) { // 1件のみのはずなので、switchとかで場合分けするより総当りする方が楽
                    key = m.Key;
                    break;
                }
                if(this.dict_weapon_motion_.ContainsKey(key)) {
                    return this.dict_weapon_motion_[key];
                }
            }
            return null;
        }

        /// <summary>
        /// Applies the entry found by UpdateCharacterMotionInfoByEquipmentId to the three override
        /// states, and does nothing when that lookup returns null.
        /// </summary>
        public void UpdateCharacterMotionByEquipmentId(CpAnimationOverrider animation_overrider, int equipment_id, int index_character = 0)
        {
            CpCharacterMotionStateInfo motion_info = this.UpdateCharacterMotionInfoByEquipmentId(equipment_id, index_character);
            if(motion_info != null) {
                animation_overrider.OverrideAnimation(kOverrideAnimationStateNameA, motion_info.AnimationClipStateA);
                animation_overrider.OverrideAnimation(kOverrideAnimationStateNameB, motion_info.AnimationClipStateB);
                animation_overrider.OverrideAnimation(kOverrideAnimationStateNameC, motion_info.AnimationClipStateC);
            }
        }

        /// <summary>
        /// Sends weapon_kind to GetMotionFileName and records the returned motions. Keys that are
        /// already in the dictionary are skipped by ParseMotion, so a second call for the same kind
        /// queues nothing and starts no routine.
        /// </summary>
        public void LoadCharacterMotion(int weapon_kind)
        {
            // 装備されている武器に応じた遷移アニメ名情報を取得する
            arguments_[0] = weapon_kind;

            // 呼出しを行う.
            if(lua_sandbox_motion_.CallLuaFunction("GetMotionFileName", returned_, arguments_)) {
                CpLuaTable lua_table = returned_[0] as CpLuaTable;
                this.ParseMotion(lua_table);
            }

            // ローディングキューが存在しなければ直ちに終了する
            if(this.motion_load_queue_.Count > 0) {
                // Set before the routine starts, so IsFinishedLoadMotion reports false from this
                // point on.
                this.is_requesting_load_motion_ = true;
                // A routine that is already running picks up the new entries, because it loops
                // until the queue is empty.
                if(null == this.motion_load_coroutine_) {
                    motion_load_coroutine_ = this.LoadMotionRoutine();
                    StartCoroutine(motion_load_coroutine_);
                }
            }
        }

        /// <summary>
        /// Works like LoadCharacterMotion but calls GetMotionFileNameList with whatever arguments_
        /// currently holds. _callback runs synchronously when nothing new is queued; otherwise it
        /// runs when LoadMotionRoutine finishes.
        /// </summary>
        public void LoadCharacterMotionAll(System.Action _callback = null)
        {
            this.LoadMotionCallback = _callback;

            // 装備されている武器に応じた遷移アニメ名情報を取得する
            if(lua_sandbox_motion_.CallLuaFunction("GetMotionFileNameList", returned_, arguments_)) {
                CpLuaTable lua_table = returned_[0] as CpLuaTable;
                this.ParseMotion(lua_table);
            }

            // ローディングキューが存在しなければ直ちに終了する
            if(this.motion_load_queue_.Count > 0) {
                this.is_requesting_load_motion_ = true;
                if(null == this.motion_load_coroutine_) {
                    this.motion_load_coroutine_ = this.LoadMotionRoutine();
                    StartCoroutine(motion_load_coroutine_);
                }
                // Returning here keeps the callback from running now; LoadMotionRoutine invokes it
                // once the queue has drained.
                return;
            }

            if (null != this.LoadMotionCallback) {
                this.LoadMotionCallback();
            }
        }

        /// <summary>
        /// ローディングしたいモーションを記録する
        /// </summary>
        protected void ParseMotion(CpLuaTable lua_table)
        {
            // Each new table key gets an entry with three null clips, plus one queued request for
            // each of "A", "B" and "C" found in its sub-table. For example, a key "k" with only A
            // and C produces two requests, and slot B stays null. Keys already present are skipped
            // entirely, so their clips are neither reloaded nor refreshed until RemoveAllMotion
            // has cleared them.
            foreach(KeyValuePair<string, object> pair in lua_table) {
                CpLuaTable weapon_cell_table = pair.Value as CpLuaTable;

                if(!dict_weapon_motion_.ContainsKey(pair.Key)) {
                    // The entry must exist before its loads finish, since the load callbacks drop
                    // a clip whose entry is missing.
                    this.dict_weapon_motion_.Add(pair.Key, new CpCharacterMotionStateInfo(null, null, null));

                    // ローディングするデータを記録
                    if(weapon_cell_table.ContainsKey("A")) {
                        string motion_path = System.Convert.ToString(weapon_cell_table["A"]);
                        motion_load_queue_.Enqueue(new MotionRequestInfo(pair.Key, motion_path,
                                                                         this.Callback_LoadMotionStateA));
                    }

                    if(weapon_cell_table.ContainsKey("B")) {
                        string motion_path = System.Convert.ToString(weapon_cell_table["B"]);
                        motion_load_queue_.Enqueue(new MotionRequestInfo(pair.Key, motion_path,
                                                                         this.Callback_LoadMotionStateB));
                    }

                    if(weapon_cell_table.ContainsKey("C")) {
                        string motion_path = System.Convert.ToString(weapon_cell_table["C"]);
                        motion_load_queue_.Enqueue(new MotionRequestInfo(pair.Key, motion_path,
                                                                         this.Callback_LoadMotionStateC));
                    }
                }
            }
        }

        /// <summary>
        /// Only empties the dictionary; queued requests remain. Their callbacks then drop the
        /// clips, because the keys are no longer present.
        /// </summary>
        public void RemoveAllMotion()
        {
            dict_weapon_motion_.Clear();
        }

        /// <summary>
        /// Returns true only when no request is flagged and the queue is empty. Because the head
        /// request is dequeued after its callback, this also covers the clip currently being
        /// loaded.
        /// </summary>
        public bool IsFinishedLoadMotion()
        {
            if(this.is_requesting_load_motion_) {
                return(false);
            }

            // ローディングキューが存在しなければ直ちに終了する
            return(this.motion_load_queue_.Count < 1);
        }

        /// <summary>
        /// モーションローディング処理
        /// </summary>
        private IEnumerator LoadMotionRoutine()
        {
            // For each head request: clear the previous result, start an async load with this
            // object as listener, and wait frame by frame until a listener method clears the flag.
            // It then passes the clip to the request's callback (null on failure or when the
            // resource is not an AnimationClip) and dequeues the request.
            CpResourceManager resource_manager = GetResourceManager();

            // ローディングキューが空になるまでループ.
            while(0 < this.motion_load_queue_.Count) {
                // 毎フレームローディング結果を取得するため, 事前クリアする
                this.loaded_motion_ = null;
                this.is_requesting_load_motion_ = true;

                // Peek rather than Dequeue, so that IsFinishedLoadMotion stays false while this
                // request is loading.
                MotionRequestInfo mri = this.motion_load_queue_.Peek();
                resource_manager.LoadAsync<AnimationClip>(mri.AssetBundlePath, null, this);
                while(this.is_requesting_load_motion_) {
                    yield return new WaitForEndOfFrame();
                }

                // 読み込み完了!
                mri.CallbackFunction(mri.TargetKind, this.loaded_motion_ as AnimationClip);

                this.motion_load_queue_.Dequeue();
            }

            if(null != this.LoadMotionCallback) {
                this.LoadMotionCallback();  // ロード完了したら呼び出されるコールバックを実行
            }

            // Clearing the handle lets the next load call start a new routine.
            motion_load_coroutine_ = null;

            yield break;
        }

        /// <summary>
        /// The A, B and C callbacks store the clip only if the key still has an entry. A null clip
        /// from a failed load overwrites the slot with null.
        /// </summary>
        protected void Callback_LoadMotionStateA(string container_key, AnimationClip clip)
        {
            if(this.dict_weapon_motion_.ContainsKey(container_key)) {
                this.dict_weapon_motion_[container_key].AnimationClipStateA = clip;
            }
        }

        protected void Callback_LoadMotionStateB(string container_key, AnimationClip clip)
        {
            if(this.dict_weapon_motion_.ContainsKey(container_key)) {
                this.dict_weapon_motion_[container_key].AnimationClipStateB = clip;
            }
        }

        protected void Callback_LoadMotionStateC(string container_key, AnimationClip clip)
        {
            if(this.dict_weapon_motion_.ContainsKey(container_key)) {
                this.dict_weapon_motion_[container_key].AnimationClipStateC = clip;
            }
        }

        /// <summary>
        /// Creates a fresh sandbox and runs the motion script. If that fails, it returns before the
        /// argument arrays are created. Otherwise it calls SetupEquipmentMotionEnvironment and logs
        /// the sandbox's last error if that call fails.
        /// </summary>
        protected void SetupLuaEnvironment()
        {
            CpScriptEngine script_engine = GetScriptEngine();

            this.lua_sandbox_motion_ = script_engine.GetNewSandbox();
            if(!this.lua_sandbox_motion_.DoFile("Equipment/equipment_motion.lua", null)) {
                return;
            }

            // The arrays are created after the script file has run and before the first function
            // call, which needs them.
            this.arguments_ = new object[kArgsLimitArrayCount];
            this.returned_ = new object[kArgsLimitArrayCount];

            // キャラクタのモーション情報をロードする.
            if(!this.lua_sandbox_motion_.CallLuaFunction("SetupEquipmentMotionEnvironment", this.returned_, this.arguments_)) {
                script_engine.LogError(lua_sandbox_motion_.LastErrorMessage);
            }
        }

        /// <summary>
        /// LuaArguments and LuaReturned return the same arrays every Lua call here writes to, so
        /// their contents change with the next call.
        /// </summary>
        public object[] LuaArguments {
            get { return arguments_; }
        }

        public object[] LuaReturned {
            get { return returned_; }
        }

        /// <summary>
        /// Called by the resource manager for requests started in LoadMotionRoutine. Clearing the
        /// flag ends that routine's wait.
        /// </summary>
        public void OnResourceLoadSuccess(object resource, object user_data)
        {
            this.loaded_motion_ = resource;
            this.is_requesting_load_motion_ = false;
        }

        public void OnResourceLoadFailed(string uri, object user_data)
        {
            this.is_requesting_load_motion_ = false;
        }

        /// <summary>
        /// Caches the first CpResourceManager found. Until one exists, FindObjectOfType returns
        /// null and the search is repeated on every call.
        /// </summary>
        protected CpResourceManager GetResourceManager()
        {
            if(null == this.resource_manager_) {
                resource_manager_ = FindObjectOfType(typeof(CpResourceManager)) as CpResourceManager;
            }
            return this.resource_manager_;
        }

        /// <summary>
        /// Caches the first CpScriptEngine found, searching again on each call while none exists.
        /// </summary>
        protected CpScriptEngine GetScriptEngine()
        {
            if(null == script_engine_) {
                script_engine_ = FindObjectOfType(typeof(CpScriptEngine)) as CpScriptEngine;
            }
            return this.script_engine_;
        }

        //! アイドリング用装備アニメ設定
        private IEnumerator ReadyCoroutine()
        {
            // 他のコンポーネントの初期化完了を待つ.
            while(null == this.GetScriptEngine()) {
                // Polls once per frame until a script engine can be found, then does the same for
                // the resource manager.
                yield return new WaitForEndOfFrame();
            }

            while(null == this.GetResourceManager()) {
                yield return new WaitForEndOfFrame();
            }

            // キャラクタのモーションを定義しているファイルをロードする.
            dict_weapon_motion_ = new Dictionary<string, CpCharacterMotionStateInfo>();
            motion_load_queue_ = new Queue<MotionRequestInfo>();

            // The sandbox is assigned last, so by the time IsReady turns true the dictionary and
            // queue already exist.
            this.SetupLuaEnvironment();

            yield break;
        }
    }
}

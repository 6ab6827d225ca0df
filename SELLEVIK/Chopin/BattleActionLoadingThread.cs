/*
 * Loads battle ability and enemy event actions from Lua scripts on a background thread and caches
 * them by ability ID or event ID. Callers queue work with RequestAbility and RequestEvent. The
 * loop in GenerateLuaAction serves at most one pending event and then one pending ability per
 * pass, and sleeps 50 ms between passes. Each script runs in a fresh sandbox, and the script's
 * AddLuaRequest calls reach AddAction through the static BattleActionLuaFunction.ActionContainer
 * that Start sets. GetAction brackets each Lua call with OrderNewWrok and TakeWork on the shared
 * generator, so the actions gathered during one call become one ActionInfo. The queues, caches,
 * generator and engine are each locked on their own object because the caller's thread and the
 * loader both reach them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using UniLua;

namespace SELLEVIK.Chopin
{
    // ActionContainerクラス
    public class BattleActionLoadingThread
    {
        // 本当はGenerator側で管理したかったけど、さすがに分かりにくかったので、一旦こっちで
        private Dictionary<string, CpBattleResourcePath.ResourceType> resource_tag_ = new Dictionary<string, CpBattleResourcePath.ResourceType>
        {
            {AUDIO_TAG,CpBattleResourcePath.ResourceType.AUDIO},
            {MOTION_TAG,CpBattleResourcePath.ResourceType.ANIMATIONCLIP},
            {EFFECT_TAG,CpBattleResourcePath.ResourceType.EFFECT},
            {CAMERA_TAG,CpBattleResourcePath.ResourceType.CAMERA}
        };
        // スレッド Luaの処理
        private Script.CpScriptEngine engine_;
        /// <summary>
        /// Created in Start and ended in Finish; when it is null, Finish only clears the static
        /// container reference.
        /// </summary>
        private Thread loading_thread_;
        /// <summary>
        /// Shared with the Lua callbacks: AddAction adds to it while a script function runs on the
        /// loader thread, and both AddAction and the Init call lock on it.
        /// </summary>
        private BattleActionGenerator generator_;

        /// <summary>
        /// Maps an ability ID to its loaded ActionInfo. Only the loader thread adds entries;
        /// IsLoaded, GetExecuter and GetResource read it under lock.
        /// </summary>
        private Dictionary<int, BattleActionGenerator.ActionInfo> container_;
        /// <summary>
        /// Maps an event ID to that event's actions, keyed by the n of each Event_n function that
        /// produced one.
        /// </summary>
        private Dictionary<int, Dictionary<int, BattleActionGenerator.ActionInfo>> event_container_;
        private static readonly int THREAD_FPS = 20;
        /// <summary>
        /// 1000 / 20 = 50 ms of sleep after every pass of the loader loop.
        /// </summary>
        private static readonly int THREAD_LOOP_INTERVAL = 1000 / THREAD_FPS;

        // リクエストしたAbilityID
        private Queue<int> request_ability_id_queue_;
        // リクエストしたイベント
        private EventQueue<IEventLoadArgument> request_event_queue_;

        /// <summary>
        /// Ability 7 gives "Battle/Ability/Ability_0007.lua"; D4 pads to four digits but does not
        /// cut longer IDs.
        /// </summary>
        private static readonly string AbilityPathFormat = "Battle/Ability/Ability_{0:D4}.lua";
        /// <summary>
        /// No padding here: event 12 gives "Battle/Event/Enemy/EnemyEvent_12.lua".
        /// </summary>
        private static readonly string EventPathFormat = "Battle/Event/Enemy/EnemyEvent_{0}.lua";

        /// <summary>
        /// Names of the Lua globals read as resource lists; they are also the keys of
        /// resource_tag_, so GetResourceData only accepts these.
        /// </summary>
        private static readonly string AUDIO_TAG = "Sounds";
        private static readonly string MOTION_TAG = "Motions";
        private static readonly string EFFECT_TAG = "Effects";
        private static readonly string CAMERA_TAG = "Cameras";

        /// <summary>
        /// Formatted with 1, 2, 3 and so on to name the event functions in turn.
        /// </summary>
        private static readonly string EVENT_FUNCTION_NAME = "Event_{0}";


        public BattleActionLoadingThread()
        {
            container_ = new Dictionary<int, BattleActionGenerator.ActionInfo>();
            event_container_ = new Dictionary<int, Dictionary<int, BattleActionGenerator.ActionInfo>>();
            request_ability_id_queue_ = new Queue<int>();
            request_event_queue_ = new EventQueue<IEventLoadArgument>();
            generator_ = new BattleActionGenerator();
        }


        /// <summary>
        /// engine_ must be non-null before the thread starts, because GenerateSandBox locks on it.
        /// </summary>
        public void Start(Script.CpScriptEngine engine)
        {
            engine_ = engine;
            // Set before the thread starts, so that AddLuaRequest already reaches AddAction from
            // the first script.
            BattleActionLuaFunction.ActionContainer = this;

            loading_thread_ = new Thread(GenerateLuaAction);
            loading_thread_.Start();
        }

        public void Finish()
        {
            // Cleared first, so any later AddLuaRequest calls are dropped instead of reaching this
            // object.
            BattleActionLuaFunction.ActionContainer = null;
            if (loading_thread_ == null)
            {
                return;
            }

            // The loop runs while this field holds its thread.
            Thread thread = loading_thread_;
            // Nulling the field makes the loop condition false. Join then waits for the current
            // pass, including its Lua work and the 50 ms sleep, to finish.
            loading_thread_ = null;
            thread.Join();
        }

        public void RequestAbility(int ability_id)
        {
            // ログ出力
            AddLog(string.Format("LuaThread : RequestAbiity {0}.", ability_id));

            // Already cached IDs are not queued again.
            if (IsLoaded(ability_id))
            {
                return;
            }

            lock (request_ability_id_queue_)
            {
                // The loader peeks and only dequeues after it has stored the result, so an ID that
                // is still loading stays in the queue and is rejected here too.
                if (request_ability_id_queue_.Contains(ability_id))
                {
                    return;
                }

                request_ability_id_queue_.Enqueue(ability_id);
            }
        }

        public void RequestEvent(IEventLoadArgument args)
        {
            // 生成済みのイベントだった場合
            lock (event_container_)
            {
                // A cached event calls OnFinish at once on the caller's thread, and passes the
                // same dictionary instance that is held in the cache.
                if (event_container_.ContainsKey(args.GetEventID()))
                {
                    args.OnFinish(event_container_[args.GetEventID()]);
                    return;
                }
            }

            // イベントでもとりあえず追加 リクエスト条件はいらない
            lock (request_event_queue_)
            {
                // Duplicates are allowed. GetEventProduct serves a repeat from the cache, and it
                // then calls OnFinish on the loader thread.
                request_event_queue_.Enqueue(args);
            }
        }

        public bool IsLoaded(int abilityid)
        {
            lock (container_)
            {
                return container_.ContainsKey(abilityid);
            }
        }

        public List<BattleActionGenerator.ActionExecuter> GetExecuter(int ability_id)
        {
            lock (container_)
            {
                if (!container_.ContainsKey(ability_id))
                {
                    // An unknown or still-loading ID gives a new empty list instead of null.
                    return new List<BattleActionGenerator.ActionExecuter>();
                }

                return container_[ability_id].GetExecuter();
            }
        }

        public List<CpBattleResourcePath> GetResource(int ability_id)
        {
            lock (container_)
            {
                if (!container_.ContainsKey(ability_id))
                {
                    return new List<CpBattleResourcePath>();
                }

                return container_[ability_id].Resource;
            }
        }

        public void AddAction(ILuaState lua, Script.CpLuaTable table)
        {
            lock (generator_)
            {
                // Called from Lua during CallLuaFunction on the loader thread; a null request
                // table is ignored.
                if (table == null) { return; }

                generator_.AddProcess(lua, table);
            }
        }

        public string GetLog()
        {
            string log = string.Empty;

            return log;
        }

        private void GenerateLuaAction()
        {
            lock (generator_)
            {
                // Resets the generator under its lock before the first script runs.
                generator_.Init();
            }

            AddLog("LuaThread : Start.");

            BattleActionGenerator.ActionInfo action = null;
            string error = string.Empty;
            // Runs until Finish replaces the field, and it also stops if Start is called again and
            // a new thread takes its place.
            while (loading_thread_ == Thread.CurrentThread)
            {

                // イベント発生してたら、優先して生成 
                IEventLoadArgument event_args = null;
                lock (request_event_queue_)
                {
                    if (request_event_queue_.Count > 0)
                    {
                        // Peek rather than Dequeue: the request stays at the head while it is
                        // served outside the lock, so RequestEvent can still enqueue during a slow
                        // Lua load.
                        event_args = request_event_queue_.Peek();
                    }
                }
                if (event_args != null)
                {
                    Dictionary<int, BattleActionGenerator.ActionInfo> get_event = GetEventProduct(event_args);

                    event_args.OnFinish(get_event);
                    lock (request_event_queue_)
                    {
                        // Removed only after OnFinish has returned; that callback runs on this
                        // thread.
                        request_event_queue_.Dequeue();
                    }
                }

                // Reqest Ability
                int ability_id = -1;
                lock (request_ability_id_queue_)
                {
                    if (request_ability_id_queue_.Count > 0)
                    {
                        ability_id = request_ability_id_queue_.Peek();
                    }
                }

                if (ability_id != -1)
                {
                    // An ID that reached the cache between request and processing is just
                    // dequeued.
                    if (!container_.ContainsKey(ability_id))
                    {
                        Script.CpLuaSandbox lua = LoadSandbox(string.Format(AbilityPathFormat, ability_id), out error);
                        if (lua != null)
                        {
                            // 必要な引数をセットする
                            lua["Actor"] = BattleActionGenerator.Actor;
                            lua["AbilityID"] = ability_id;
                            lua["Target"] = BattleActionGenerator.Target;

                            action = null;
                            action = GetAction(lua, "OnUpdate", ability_id);
                            AddLog(string.Format("LuaThread : AbilityID[{0}] Action[{1}]", ability_id, action));

                            lock (container_)
                            {
                                container_.Add(ability_id, action);
                            }

                            lua = null;
                        }
                        else
                        {
                            // On a failed load the ID is still dequeued without a cache entry, so
                            // a later RequestAbility queues it again.
                            AddLog(string.Format("LuaThread : Error AbilityID[{0}] : {1} .", ability_id, error));
                        }
                    }

                    lock (request_ability_id_queue_)
                    {
                        request_ability_id_queue_.Dequeue();
                    }
                }



                // At most one event and one ability per pass, so a backlog of N abilities takes at
                // least N × 50 ms.
                Thread.Sleep(THREAD_LOOP_INTERVAL);
            }
        }

        /// <summary>アビリティIDに基づきパスを取得してActionを取得する</summary>
        private BattleActionGenerator.ActionInfo GetAction(Script.CpLuaSandbox lua, string function,int id)
        {
            // 戻り値はBattleActionLuaFunctionにて管理

            Script.CpLuaSandbox ability = lua;

            // Actionをオーダーを指示する （重複を防ぐためにオーダーした順にActionを登録していく)
            generator_.OrderNewWrok(ability);

            // One-element argument and return arrays for CallLuaFunction; the return value is not
            // read.
            object[] args = new object[1];
            object[] retrun = new object[1];
            // On failure ClearWork drops the partly gathered work. The sandbox is then nulled, so
            // AddResourcePath adds no tagged resources and skips the sound scan.
            if (!ability.CallLuaFunction(function, args, retrun))
            {
                AddLog(string.Format("LuaThread : CallLuaFunction : {0} Function[{1}]", ability.LastErrorMessage, function));
                generator_.ClearWork(ability);
                ability = null;
            }

            // Returns what the AddAction calls made since OrderNewWrok for this sandbox.
            BattleActionGenerator.ActionInfo action = generator_.TakeWork(ability);
            AddResourcePath(action, ability, id);

            return action;
        }

        private void AddResourcePath(BattleActionGenerator.ActionInfo action, Script.CpLuaSandbox lua,int abilityid)
        {
            // This first list is only a placeholder; every GetResourceData call returns a new
            // list.
            List<CpBattleResourcePath> resources = new List<CpBattleResourcePath>();

            // Order of resources: effects, then motions, then cameras, then sounds.
            resources = GetResourceData(action, lua, EFFECT_TAG, abilityid);
            foreach (CpBattleResourcePath resource in resources)
            {
                AddLog(string.Format("Effect Resource {0} : {1}", abilityid, resource.path_));
                action.AddResource(resource);
            }

            resources = GetResourceData(action, lua, MOTION_TAG, abilityid);
            foreach (CpBattleResourcePath resource in resources)
            {
                AddLog(string.Format("Motion Resource {0} : {1}", abilityid, resource.path_));
                action.AddResource(resource);
            }

            resources = GetResourceData(action, lua, CAMERA_TAG, abilityid);
            foreach (CpBattleResourcePath resource in resources)
            {
                AddLog(string.Format("Camera Resource {0} : {1}", abilityid, resource.path_));
                action.AddResource(resource);
            }

            // 無にする
            resources.Clear();


            if (lua != null)
            {
                // Sound paths do not come from the Sounds global. They come from the SeData
                // entries in the built action itself.
                resources = GetSoundData(action, AUDIO_TAG, abilityid);
            }

            foreach (CpBattleResourcePath resource in resources)
            {
                action.AddResource(resource);
            }
        }


        /// <summary>
        /// Sandboxを生成
        /// </summary>
        private Script.CpLuaSandbox LoadSandbox(string path,out string error)
        {
            error = string.Empty;

            // アビリティファイル作成
            Script.CpLuaSandbox lua = GenerateSandBox();
            if (lua == null)
            {
                error = "Null Sandbox";
                return null;
            }

            // DoFile runs the script's top-level code, which defines its globals and functions. On
            // failure the sandbox is dropped and the Lua error text is returned.
            if (!lua.DoFile(path, null))
            {
                error = lua.LastErrorMessage;
                return null;
            }

            return lua;
        }

        /// <summary>
        /// イベントのデータ取得
        /// </summary>
        private Dictionary<int, BattleActionGenerator.ActionInfo> GetEventProduct(IEventLoadArgument ev)
        {
            BattleActionGenerator.ActionInfo action = null;
            bool get_already = false;
            string error = string.Empty;
            Dictionary<int, BattleActionGenerator.ActionInfo> get_event = new Dictionary<int, BattleActionGenerator.ActionInfo>();

            lock (event_container_)
            {
                // Catches duplicate requests queued before the first one finished.
                if (event_container_.ContainsKey(ev.GetEventID()))
                {
                    get_event = event_container_[ev.GetEventID()];
                    get_already = true;
                }
            }

            if (!get_already)
            {
                AddLog(string.Format("LuaThread : EventGroup[{0}]",ev.GetEventID()));

                // イベントは複数のファイルからなるので、まずはファイルを生成
                Script.CpLuaSandbox lua = LoadSandbox(string.Format(EventPathFormat, ev.GetEventID()),out error);
                // If the load fails nothing is cached. The caller gets an empty dictionary, and
                // the next request retries the file.
                if (lua != null)
                {
                    // 必要な引数をセットする
                    lua["Actor"] = BattleActionGenerator.Actor;
                    lua["Target"] = BattleActionGenerator.Target;

                    // ひとつ目のイベントを取得
                    int index = 1;
                    do
                    {
                        // Event_1, Event_2 ...と読んで行くので ここではそのデータを取得
                        action = GetAction(lua, string.Format(EVENT_FUNCTION_NAME, index), -1);
                        AddLog(string.Format("LuaThread : Event[{0}] Action[{1}]", index, action));

                        if (action != null)
                        {
                            get_event.Add(index, action);
                        }
                        index++;
                    } while (action != null);

                    lock (event_container_)
                    {
                        // The same instance that is returned here to the first caller becomes the
                        // cached value for all later requests.
                        event_container_.Add(ev.GetEventID(), get_event);
                    }
                }
                else
                {
                    AddLog(string.Format("LuaThread : {0}", error));
                }
            }

            return get_event;

        }

        /// <summary>Sandbox生成</summary>
        private Script.CpLuaSandbox GenerateSandBox()
        {
            // The engine is locked because the caller's thread can use it too. Each sandbox gets a
            // new Lua thread as its owner.
            lock (engine_)
            {
                SELLEVIK.Chopin.Script.CpLua thread = engine_.GetNewThread();
                SELLEVIK.Chopin.Script.CpLuaSandbox sandbox = engine_.GetNewSandbox();
                sandbox.OwnerThread = thread;
                return sandbox;
            }
        }


        /// <summary>リソース名を一覧にする</summary>
        private string GetResourceList(Script.CpLuaSandbox ability, string tag)
        {
            // A global of ["a","b"] under Sounds gives "[Sounds]:a,b,\n"; a missing global gives
            // an empty string.
            string log = string.Empty;

            if (ability[tag] == null)
            {
                return log;
            }

            object[] datas = ability[tag] as object[];

            log = "[" + tag + "]:";

            foreach (object data in datas)
            {
                log += string.Format("{0},", data.ToString());
            }
            log += "\n";

            return log;
        }

        /// <summary>Lua上のテーブルからリソースデータを取得する</summary>
        private List<CpBattleResourcePath> GetResourceData(BattleActionGenerator.ActionInfo action, Script.CpLuaSandbox ability, string tag, int abilityid)
        {
            if (ability == null)
            {
                return new List<CpBattleResourcePath>();
            }

            // One CpBattleResourcePath per array entry, with no removal of duplicates, unlike the
            // sound scan.
            List<CpBattleResourcePath> list = new List<CpBattleResourcePath>();

            object[] datas = ability[tag] as object[];


            // A missing global, or one that does not convert to object[], gives an empty list.
            if (datas == null)
            {
                return new List<CpBattleResourcePath>();
            }

            CpBattleResourcePath path = null;
            foreach (object data in datas)
            {
                path = new CpBattleResourcePath();
                // The resource type comes from the tag, for example Effects gives EFFECT.
                path.resource_type_ = resource_tag_[tag];
                path.path_ = data.ToString();
                path.ability_id_ = abilityid;
                list.Add(path);
                path = null;
            }

            return list;
        }

        /// <summary>Action内のSEを取得</summary>
        private List<CpBattleResourcePath> GetSoundData(BattleActionGenerator.ActionInfo action, string tag, int abilityid)
        {
            List<CpBattleResourcePath> list = new List<CpBattleResourcePath>();

            CpBattleResourcePath path = null;
            BattleActionGenerator_PlaySe.SeData se = null;

            // 重複して読み込まないよう
            foreach (BattleActionGenerator.ActionData callback in action.Action)
            {
                if (callback as BattleActionGenerator_PlaySe.SeData == null)
                {
                    continue;
                }

                se = callback as BattleActionGenerator_PlaySe.SeData;

                // Names are matched without regard to case. The entries "se_hit", "SE_HIT" and
                // "se_step" give two paths, and the first one's resource_count_ is incremented
                // once.
                path = list.Find(x => x.path_.Equals(se.name_, System.StringComparison.InvariantCultureIgnoreCase));
                if (path == null)
                {
                    path = new CpBattleResourcePath();
                    path.resource_type_ = resource_tag_[tag];
                    path.path_ = se.name_;
                    path.ability_id_ = abilityid;
                    list.Add(path);
                }
                else
                {
                    path.resource_count_++;
                }

                path = null;
            }

            return list;
        }

        private void AddLog(string message)
        {
        }

        /// <summary>Queueの代わり</summary>
        public class EventQueue<T> : List<T>
        {
            public EventQueue()
            {
            }

            public void Enqueue(T p)
            {
                Add(p);
            }

            public T Dequeue()
            {
                if (this.Count <= 0)
                {
                    return default(T);
                }

                T result = this[0];
                RemoveAt(0);

                return result;
            }

            public T Peek()
            {
                if (this.Count <= 0)
                {
                    return default(T);
                }

                return this[0];
            }
        }

        /// <summary>
        /// OnFinish may run on the requesting thread when the event is cached, or on the loader
        /// thread when it is not.
        /// </summary>
        public interface IEventLoadArgument
        {
            int GetEventID();

            void OnFinish(Dictionary<int, BattleActionGenerator.ActionInfo> product);
        }
    }
}

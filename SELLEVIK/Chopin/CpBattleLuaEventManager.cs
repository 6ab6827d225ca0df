/*
 * Runs battle event scripts written in Lua, each in its own sandbox and thread, and gives those
 * scripts battle operations to call. LoadEvent creates one executer per script and gives it a
 * sequential ID; InitEvent calls each script's OnInit, and ExecEvent is polled to resume each
 * script's OnExec, which yields a wait time and a keep-battling flag. A script passes its ID to
 * Load to request a prefab, the async success callback routes the object to the executer with that
 * ID, and CreateObject later clones it. FinishEvent destroys the clones and unloads every recorded
 * URI. Event flags, command-button settings and the wait flags are shared state: scripts set them
 * and the battle scene reads them or clears them through the callback methods.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Script;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// マップイベントシステムクラスです.
    /// </summary>
    [CpLuaClass]
	public class CpBattleLuaEventManager : ICpLoadCountResourceListner
	{
        public enum EventFlgKey
        {
            Initialize = 0,
        }

        /// <summary>
        /// Names of the script functions: OnInit is called by InitEvent, and OnExec is resumed by
        /// ExecEvent after each wait.
        /// </summary>
        private const string OnInit = "OnInit";
        private const string OnExec = "OnExec";

        /// <summary>
        /// マップイベントLUAクラスです.
        /// </summary>
        private class LuaExecuter
        {
            /// <summary>
            /// イベント実行LUAスレッドインスタンス.
            /// </summary>
            private CpLua thread_;

            /// <summary>
            /// イベントLUAサンドボックスインスタンス.
            /// </summary>
            private CpLuaSandbox event_;

            /// <summary>
            /// マップイベント管理クラスのインスタンス.
            /// </summary>
            private CpBattleLuaEventManager manager_;

            /// <summary>
            /// 管理するID.
            /// </summary>
            private int id_;

            /// <summary>
            /// Seconds left before OnExec is resumed again; it starts at 0, so the first ExecEvent
            /// only subtracts deltaTime. With a yielded 1.5 and frames of 0.5 s it goes 1.5, 1.0,
            /// 0.5, 0.0, -0.5, and the script resumes on the fifth call.
            /// </summary>
            private float timer_;

            /// <summary>
            /// Value handed back to the manager on every call, including while waiting; it keeps
            /// its last value when the script yields nil in the second slot.
            /// </summary>
            private bool battle_loop_;

            /// <summary>
            /// Set when OnExec yields nil as its first value; from then on ExecEvent reports
            /// finished, and the manager's DeleteCheck removes this executer.
            /// </summary>
            private bool delete_;

            /// <summary>
            /// 戻り値配列.
            /// </summary>
            private object[] lua_return_ = new object[2];

            /// <summary>
            /// Prefabs delivered by the manager's load-success callback; these are templates and
            /// are only cloned, never shown themselves.
            /// </summary>
            private List<GameObject> resource_list_ = new List<GameObject>();

            /// <summary>
            /// Clones made by GetObject, found again by the name given to them; ReleaseObject
            /// destroys them.
            /// </summary>
            private List<GameObject> instance_list_ = new List<GameObject>();

            public bool IsDelete { get{ return delete_; } }

            public int ID { get{ return id_; } }

            /// <summary>
            /// Destroys the clones only; the templates in resource_list_ are assets that the
            /// manager unloads through its URI list.
            /// </summary>
            public void ReleaseObject()
            {
                for ( int i = 0; i < instance_list_.Count; ++i )
                {
                    UnityEngine.Object.Destroy(instance_list_[i]);
                }
            }

            /// <summary>
            /// 指定パスのLUAファイルをロード/実行し、スレッドを起動します.
            /// </summary>
            /// <param name="path">LUAファイルパス</param>
            /// <param name="parent"></param>
            public void Load(string path, CpBattleLuaEventManager parent)
            {
                // The thread is created only once, so a repeated Load reuses it.
                if (thread_ == null)
                    thread_ = parent.engine_.GetNewThread();

                // Once a sandbox exists, further Load calls on this executer return before doing
                // anything else.
                if (event_ != null)
                    return ;

                manager_ = parent;
                event_ = parent.engine_.GetNewSandbox();
                event_.OwnerThread = thread_;

                // The ID is taken before the file runs, so an executer whose file fails still
                // holds an ID of its own and never collides with a script loaded after it; only
                // Manager/Self are left unbound then.
                id_ = parent.GenID();
                if (!event_.DoFile(path))
                    return ;

                // Storing the manager and the ID in the thread under Manager and Self lets the
                // script call back with its own ID, for example Load(path, Self) or
                // CreateObject(name, obj_name, Self).
                thread_["Manager"] = parent;
                thread_["Self"] = id_;
            }

            public void InitEvent()
            {
                // The outcome of OnInit is not used; a failed call only ends this method early,
                // the same as success.
                if (!event_.CallLuaFunction(OnInit))
                {
                    return;
                }
            }

            /// <summary>
            /// LUAスレッドを実行します.
            /// </summary>
            public bool ExecEvent()
            {
                // An executer that never got a sandbox counts as finished, so it does not hold the
                // battle.
                if (event_ == null)
                    return true;

                if (delete_)
                    return true;

                // While waiting, the script is not resumed, and the last loop flag is reported.
                if (timer_ >= 0.0f)
                {
                    timer_ -= Time.deltaTime;
                    return battle_loop_;
                }

                // A failed resume counts as finished for this frame but does not set delete_, so
                // the resume is tried again on the next call.
                if (!event_.CallLuaResume(OnExec, lua_return_))
                    return true;

                // The first yielded value is the next wait in seconds, parsed from its text form;
                // nil ends the script and marks it for deletion.
                if (lua_return_[0] != null)
                    timer_ = float.Parse( lua_return_[0].ToString() );
                else
                    delete_ = true;

                // The second yielded value replaces the loop flag only when present;
                // Convert.ToBoolean turns it into a bool.
                if (lua_return_[1] != null)
                    battle_loop_ = Convert.ToBoolean(lua_return_[1]);
                
                return battle_loop_;
            }

            public void AddObject(GameObject obj)
            {
                resource_list_.Add( obj );
            }

            /// <summary>
            /// 取得したリストからオブジェクトを検索し、生成する
            /// </summary>
            /// <param name="name"></param>
            /// <param name="obj_name"></param>
            /// <returns></returns>
            public GameObject GetObject(string name, string obj_name)
            {
                // An existing clone with obj_name is returned first, and name is then ignored, so
                // repeated calls give the same object; IsActive relies on this by passing a null
                // name.
                GameObject inst = instance_list_.Find( x => x.name.Equals( obj_name ) );
                if ( inst != null )
                {
                    return inst;
                }

                // If no template matches, for example when name is null, nothing is created and
                // null is returned.
                inst = resource_list_.Find(x => x.name.Equals(name));
                if ( inst == null )
                {
                    return null;
                }

                // The clone is renamed to obj_name so the lookup above finds it next time, and it
                // is made active even if the template was inactive.
                GameObject copy_inst = GameObject.Instantiate( inst );
                copy_inst.name = obj_name;
                copy_inst.SetActive( true );

                // Only objects with a RectTransform are handed to the canvas, and they are then
                // reset to zero position, no rotation and unit scale.
                RectTransform rect = copy_inst.GetComponent<RectTransform>();
                if ( rect != null )
                {
                    manager_.canvas_.AddUI( rect.gameObject );

                    rect.localPosition = Vector3.zero;
                    rect.localRotation = Quaternion.identity;
                    rect.localScale = Vector3.one;
                }

                instance_list_.Add( copy_inst );

                return copy_inst;
            }
        }

        private CpScriptEngine engine_;

        /// <summary>
        /// マップイベントLUAクラスインスタンスのリスト.
        /// </summary>
		private List<LuaExecuter> event_list_ = new List<LuaExecuter>(DEFAULT_CAP);

        /// <summary>
        /// デフォルトのリストキャパシティ.
        /// </summary>
		private const int DEFAULT_CAP = 4;

        private CpResourceManager resource_manager_;

        /// <summary>
        /// Next executer ID; the post-increment gives 0 to the first script, then 1 and so on, and
        /// -1 is never produced.
        /// </summary>
        private int generate_id_;

        private CpCanvas canvas_;

        private CpBattleSceneFsm scene_;

        /// <summary>
        /// Command-button settings keyed by int, filled by scripts and read by the battle through
        /// GetCommandBtnEnable.
        /// </summary>
        private Dictionary<int, int> command_btn_enable_event_ = new Dictionary<int, int>();

        /// <summary>
        /// Script event flags; a key that was never set reads as 0 in GetEventFlg.
        /// </summary>
        private Dictionary<int, int> event_flag_ = new Dictionary<int, int>();

        /// <summary>
        /// True from ShowTutorialPopUp until the popup's close callback runs.
        /// </summary>
        private bool show_pop_up_;

        /// <summary>
        /// Set by a script to start waiting for the command idle to end, and cleared by
        /// CommandIdleCallBack.
        /// </summary>
        private bool command_idle_finsh_wait_;

        /// <summary>
        /// Set by a script to start waiting for a command button press, and cleared by
        /// CommandSelectedCallBack.
        /// </summary>
        private bool command_button_push_wait_;

        private CpTutorialProgressFsm tutorial_progress_fsm_;

        private Action<int> exception_callback_;

        /// <summary>
        /// Distinct URIs of prefabs that loaded successfully, unloaded by FinishEvent.
        /// </summary>
        private List<string> uri_list_ = new List<string>();

        [CpLuaIgnoreBind]
        public CpCanvas Canvas { set { canvas_ = value; } }

        [CpLuaIgnoreBind]
        public void SetExceptionCallBack( Action<int> function )
        {
            exception_callback_ = function;
        }

        /// <summary>
        /// 起動時に呼ばれます.
        /// </summary>
        [CpLuaIgnoreBind]
        void Start()
        {
            // Finds the script engine, resource manager and battle scene; the scene must exist,
            // because its TutorialProgressFsm is read without a null check.
            engine_ = FindObjectOfType<CpScriptEngine>();

            resource_manager_ = FindObjectOfType<CpResourceManager>();

            scene_ = FindObjectOfType<CpBattleSceneFsm>();
            tutorial_progress_fsm_ = scene_.TutorialProgressFsm;
        }

        [CpLuaIgnoreBind]
        private int GenID()
        {
            return generate_id_++;
        }

        [CpLuaIgnoreBind]
        public void FinishEvent()
        {
            // Clones are destroyed before the list is cleared; after Clear, GetExecuter finds
            // nothing, so a load that completes later has its object dropped.
            for (int i = 0; i < event_list_.Count; ++i)
            {
                event_list_[i].ReleaseObject();
            }

            event_list_.Clear();

            for ( int i = 0; i < uri_list_.Count; ++i )
            {
                if ( resource_manager_ != null )
                {
                    resource_manager_.Unload( uri_list_[i] );
                }
            }

        }

        [CpLuaIgnoreBind]
        public void LoadEvent(string path)
        {
            // The executer is added even when its file failed to run; it then has an ID but no
            // Manager or Self.
            LuaExecuter inst = new LuaExecuter();

            inst.Load(path, this);
            event_list_.Add(inst);
        }

        [CpLuaIgnoreBind]
        public void InitEvent()
        {
            for ( int i = 0; i < event_list_.Count; ++i )
            {
                event_list_[i].InitEvent();
            }
        }

        /// <summary>
        /// 登録しているスクリプトを振動させます/
        /// </summary>
        [CpLuaIgnoreBind]
        public bool ExecEvent()
        {
            // Executers flagged during one call are removed at the start of the next, before any
            // other script runs.
            DeleteCheck();

            // Reports true only when every executer reports true, and true for an empty list; with
            // one script yielding true and another false, the result is false.
            bool finish = true;
            for (int i = 0; i < event_list_.Count; ++i )
            {
                if ( !event_list_[i].ExecEvent() )
                {
                    finish = false;
                }
            }
            return finish;
        }

        /// <summary>
        /// 削除対象チェック
        /// </summary>
        [CpLuaIgnoreBind]
        private void DeleteCheck()
        {
            List<LuaExecuter> delete_list = event_list_.FindAll( x => x.IsDelete );
            for (int i = 0; i < delete_list.Count; ++i)
            {
                delete_list[i].ReleaseObject();
            }
            // Only the temporary list is cleared here; the executers leave event_list_ through the
            // RemoveAll below.
            delete_list.Clear();

            event_list_.RemoveAll( x => x.IsDelete );
        }

        [CpLuaIgnoreBind]
        public override void OnResourceLoadFailed(string uri, object user_data)
        {
            // The failure is reported to the exception callback with the event-load code, and an
            // exception naming the URI is then thrown.
            base.OnResourceLoadFailed(uri, user_data);

            if (exception_callback_ != null)
            {
                exception_callback_((int)CpBattleSceneFsm.ExceptionCode.BATTLE_EVENT_LOAD_FAILED);
            }

            throw new CpBattleException("【CpBattleLuaEventManager】 ResourceLoadFailed : " + uri);
        }

        [CpLuaIgnoreBind]
        public override void OnResourceLoadSuccess(object resource, object user_data)
        {
            base.OnResourceLoadSuccess(resource, user_data);
            GameObject obj = resource as GameObject;
            LoadSetting setting = user_data as LoadSetting;
            // Without a LoadSetting the ID stays -1, which GenID never gives out, so the object
            // finds no executer and is dropped.
            int id = -1;
            if ( setting != null )
            {
                id = setting.id_;

                // The URI is recorded for unloading even when its executer is already gone.
                AddURI( setting.uri_ );
            }

            LuaExecuter exec = GetExecuter( id );
            if ( exec != null )
            {
                exec.AddObject( obj );
            }
        }

        private class LoadSetting
        {
            public int id_ = -1;
            public string uri_ = string.Empty;
        }

        [CpLuaIgnoreBind]
        private void AddURI( string uri )
        {
            // Each URI is stored only once, so FinishEvent unloads it once even if it was loaded
            // several times.
            if ( uri_list_.Contains( uri ) )
            {
                return;
            }
            uri_list_.Add( uri );
        }
        
        [CpLuaIgnoreBind]
        public bool CheckLoading()
        {
            // Returns IsLoading, so true means loading is still in progress.
            return IsLoading;
        }

        /// <summary>
        /// ロード開始
        /// </summary>
        public void Load( string path, int id )
        {
            // base.Load is called before the async request, so the base class knows of the load
            // before any callback can arrive; the LoadSetting carries the script ID and URI back
            // to OnResourceLoadSuccess.
            base.Load( path );

            LoadSetting setting = new LoadSetting();
            setting.id_ = id;
            setting.uri_ = path;

            resource_manager_.LoadAsync<GameObject>( path, setting, this );
        }

        /// <summary>
        /// オブジェクトの生成
        /// </summary>
        /// <param name="name"></param>
        /// <param name="obj_name"></param>
        /// <param name="id"></param>
        public GameObject CreateObject( string name, string obj_name, int id )
        {
            // An unknown ID gives null instead of creating anything.
            LuaExecuter exec = GetExecuter( id );
            if ( exec == null )
            {
                return null;
            }

            return exec.GetObject( name, obj_name );
        }

        /// <summary>
        /// 指定IDのLUA側が持つオブジェクトがアクティブかどうか
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool IsActive( string name, int id )
        {
            GameObject target = null;
            LuaExecuter exec = GetExecuter( id );
            if ( exec == null )
            {
                return false;
            }
            // A null template name means only an existing clone is found; nothing is ever created
            // here.
            target = exec.GetObject( null, name );

            if ( target == null )
            {
                return false;
            }

            return target.activeSelf;
        }

        /// <summary>
        /// チュートリアルポップアップ表示要求
        /// </summary>
        public void ShowTutorialPopUp( string key )
        {
            // The flag is set before the popup is requested, so a close callback that runs
            // straight away still leaves it false.
            show_pop_up_ = true;
            scene_.TutorialPopUp( key, OnClosePopUp, false );
        }

        /// <summary>
        /// チュートリアルポップアップ表示判定
        /// </summary>
        /// <returns></returns>
        public bool IsShowTutorialPopUp()
        {
            return show_pop_up_;
        }
        
        /// <summary>
        /// チュートリアル進行要求
        /// </summary>
        public void TutorialProgressRequest( int key )
        {
            // The int from the script is checked against TutorialProgress, and undefined values
            // are ignored.
            if ( !Enum.IsDefined( typeof(TutorialProgress), key) )
            {
                return;
            }
            if ( tutorial_progress_fsm_ != null )
            {
                tutorial_progress_fsm_.Request( (TutorialProgress)key );
            }
        }
        
        private LuaExecuter GetExecuter( int id )
        {
            // IDs come from GenID and are unique, so at most one executer matches; null means none
            // does.
            return event_list_.Find( x => x.ID == id );
        }

        private void OnClosePopUp()
        {
            show_pop_up_ = false;
        }

        /// <summary>
        /// 入力制限リセット
        /// </summary>
        public void ClearCommandBtnEnableSetting()
        {
            command_btn_enable_event_.Clear();
        }

        public void AddCommandBtnEnable( int key, int val )
        {
            // Adds the key if missing and then overwrites it, so the last value set for a key
            // wins.
            if ( !command_btn_enable_event_.ContainsKey(key) )
            {
                command_btn_enable_event_.Add(key, 0);
            }

            command_btn_enable_event_[key] = val;
        }

        /// <summary>
        /// ターゲットにヘイトをセット
        /// </summary>
        /// <param name="target"></param>
        public void SetHate( CpBattleCharaAccessor target )
        {
            // Each other member of the target's party turns toward the target and updates its hate
            // toward the target's ID.
            if ( target == null )
            {
                return;
            }

            CpBattleLuaPartyContainer.BattleParty party = scene_.PartyContainer.GetPartyByCharacter( target, false );

            if ( party == null )
            {
                return;
            }

            CpBattleCharaAccessor[] members = party.GetMember();

            CpBattleCharaModelControl control = null;
            CpBattleHateSystem ctrl = null;
            for ( int i = 0; i < members.Length; ++i )
            {
                if ( members[i] == null )
                {
                    continue;
                }

                // 自分自身は除外
                if ( members[i].GetID() == target.GetID() )
                {
                    continue;
                }

                control = members[i].GetModelControl();
                if ( control == null )
                {
                    // A member with no model control is skipped entirely, so its hate is not
                    // updated either.
                    continue;
                }
                control.LookTarget( target, 1.0f );

                ctrl = members[i].GetHateSystem();
                if ( ctrl == null )
                {
                    continue;
                }
                ctrl.UpdateHate( members[i].GetID(), target.GetID() );
            }
        }

        [CpLuaIgnoreBind]
        public int GetEventFlg( int key )
        {
            if (event_flag_.ContainsKey(key))
            {
                return event_flag_[key];
            }

            return 0;
        }

        public void SetEventFlg( int key, int val )
        {
            if (!event_flag_.ContainsKey(key))
            {
                event_flag_.Add(key, 0);
            }

            event_flag_[key] = val;
        }

        [CpLuaIgnoreBind]
        public Dictionary<int, int> GetCommandBtnEnable()
        {
            // The live dictionary is returned, so changes made by the caller change this manager's
            // state.
            return command_btn_enable_event_;
        }

        /// <summary>
        /// コマンド待機終了チェック開始
        /// </summary>
        public void StartCheckCommandIdleFinish()
        {
            command_idle_finsh_wait_ = true;
        }

        /// <summary>
        /// コマンド待機終了チェック待ち
        /// </summary>
        /// <returns></returns>
        public bool IsCommandIdleFinishWait()
        {
            return command_idle_finsh_wait_;
        }

        /// <summary>
        /// コマンド待機指示待ちセット
        /// </summary>
        [CpLuaIgnoreBind]
        public void CommandIdleCallBack()
        {
            command_idle_finsh_wait_ = false;
        }

        /// <summary>
        /// コマンドボタン押下チェック開始
        /// </summary>
        public void StartCheckCommandButtonPush()
        {
            command_button_push_wait_ = true;
        }

        /// <summary>
        /// コマンドボタン押下チェック待ち
        /// </summary>
        /// <returns></returns>
        public bool IsCommanButtonPushWait()
        {
            return command_button_push_wait_;
        }

        /// <summary>
        /// コマンドボタン押下セット
        /// </summary>
        [CpLuaIgnoreBind]
        public void CommandSelectedCallBack()
        {
            command_button_push_wait_ = false;
        }

        /// <summary>
        /// ドロップデータを作成する
        /// </summary>
        /// <param name="itemid"></param>
        /// <param name="itemtype"></param>
        /// <param name="count"></param>
        /// <param name="rank"></param>
        /// <param name="targetid"></param>
        public void CreateDropData( int itemid, int itemtype, int count, int rank, long targetid, int gil, int exp )
        {
            if ( scene_ == null )
            {
                return ;
            }

            if ( scene_.BattleSystem == null )
            {
                return ;
            }

            // The treasure request is made only when the target ID matches a character, but the
            // result entry below is added in either case.
            CpBattleCharaAccessor character = scene_.PartyContainer.GetCharacterByID( targetid, false );
            if ( character != null )
            {
                scene_.BattleSystem.RequestTreasure( character, rank );
            }

            // CreateResultData always returns a new object, so the result is always added here.
            CpBattleCommand_SyncResult.SendData sendData = CreateResultData( itemid, itemtype, count, gil, exp, rank );
            if ( sendData != null )
            {
                scene_.BattleSystem.AddResult( sendData );
            }
        }

        [CpLuaIgnoreBind]
        CpBattleCommand_SyncResult.SendData CreateResultData( int itemid, int itemtype, int count, int gil, int exp, int rank )
        {
            CpBattleCommand_SyncResult.SendData sendData = new CpBattleCommand_SyncResult.SendData();

            sendData.get_gil_      = gil;
            sendData.get_job_exp_  = exp;

            SELLEVIK.Chopin.CpPhotonServerRequest.ItemInfo itemInfo = new SELLEVIK.Chopin.CpPhotonServerRequest.ItemInfo();
            itemInfo.AssetCategoryId = itemtype;
            itemInfo.AssetId         = itemid;
            itemInfo.Num             = count;
            itemInfo.Rarity          = rank;

            // The result carries a one-element drop list for this single item, with its gil and
            // job experience.
            sendData.drop_list_ = new SELLEVIK.Chopin.CpPhotonServerRequest.ItemInfo[]{ itemInfo };
            return sendData;
        }

        public long ConvertNumberToLong( double number)
        {
            // The cast truncates toward zero: 3.9 becomes 3 and -3.9 becomes -3.
            return (long)number;
        }
    }
}

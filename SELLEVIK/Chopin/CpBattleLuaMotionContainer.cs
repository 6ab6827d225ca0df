/*
 * Loads animation clips asynchronously and keeps them in two lists: a temporary list that Reset
 * empties and a cached list kept until OnDestroy. Initialize runs a Lua data file whose two
 * returned tables map model types to attack clip names and attack names to idle clip names, and it
 * preloads each of these clips into the cached list. Lookups by model type first ask the script's
 * GetMotionBaseType for a base type. Each load request gets a LoadCallBack tied to a user ID; it
 * forwards the result to the container, runs the caller's action and removes itself, and
 * CancelLoader lets a user drop its actions. While a clip name is reserved during its load,
 * further requests for it are refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Script;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// バトルロジック上のモーション管理コンテナクラスです.
    /// </summary>
    public class CpBattleLuaMotionContainer : ICpLoadCountResourceListner
    {
        /// <summary>
        /// chache_ chooses which clip list receives the loaded clip; uri_ is recorded so OnDestroy
        /// can unload it.
        /// </summary>
        private class LoadSetting
        {
            public bool chache_;
            public string uri_ = string.Empty;
        }

        /// <summary>
        /// モーション読み込みに際する情報を保持したコールバック機能を持つ.
        /// </summary>
        private class LoadCallBack : ICpResourceEventListener
        {
            /// <summary>
            /// 親クラスです.
            /// </summary>
            private CpBattleLuaMotionContainer parent_;

            /// <summary>
            /// ID of the user who requested this load, matched by CancelLoader.
            /// </summary>
            private long user_id_;

            /// <summary>
            /// コールバック関数.
            /// </summary>
            private Action callback_;
            /// <summary>
            /// The callback is given to the resource manager as the load listener and forwards
            /// every result to the container.
            /// </summary>
            public LoadCallBack(CpBattleLuaMotionContainer container)
            {
                parent_ = container;
            }
            
            public void SetCallBack(Action callback)
            {
                callback_ = callback;
            }

            public void SetUserId( long userid )
            {
                user_id_ = userid;
            }

            public bool IsLoader( long userid )
            {
                return user_id_ == userid;
            }
            
            public void OnResourceLoadFailed(string uri, object user_data)
            {
                // Order on failure: the container's base class is told first, then the caller's
                // action runs, then OnFailed subscribers get the URI, and the callback removes
                // itself last.
                parent_.OnResourceLoadFailed(uri, user_data);
                
                if(callback_ != null)callback_();
                
                parent_.FailedCallBack( uri );
                
                parent_.RemoveLoadCallBack(this);
            }
            
            public void OnResourceLoadSuccess(object resource, object user_data)
            {
                // The clip is stored by the container before the caller's action runs, so the
                // action can already find it with GetClip.
                parent_.OnResourceLoadSuccess(resource, user_data);

                if(callback_ != null)callback_();

                parent_.RemoveLoadCallBack(this);
            }
        }

        /// <summary>
        /// Clips for the current level, emptied by Reset.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<UnityEngine.AnimationClip> tmp_animation_clip_;
        
        /// <summary>
        /// Clips loaded with cache set, such as the normal attack and idle motions, kept until
        /// OnDestroy.
        /// </summary>
        [UnityEngine.SerializeField]
        private List<UnityEngine.AnimationClip> cached_animation_clip_;

        private const string CLIP_EXTENSION = ".anim";

        /// <summary>
        /// Positions in model_type_motion_name_list_: one dictionary for attack clip names and one
        /// for idle clip names.
        /// </summary>
        private enum ContainerIndex
        {
            Attack = 0,
            Idle,
        }

        private List<Dictionary<int, string>> model_type_motion_name_list_;

        /// <summary>
        /// File names of clips whose load is still pending.
        /// </summary>
        private List<string> reserve_load_anim_;

        private CpResourceManager resource_manager_;

        private string base_path_;

        /// <summary>
        /// Callbacks of pending loads, searched by CancelLoader.
        /// </summary>
        private List<LoadCallBack> callback_list_;

        private List<string> uri_list_;

        private static readonly string NormalAttackMotionLuaPath = "Battle/System/NormalAttackMotionList.lua";

        private CpLuaSandbox data_lua_;
        
        public CpBattleLuaMotionContainer()
        {
            tmp_animation_clip_ = new List<UnityEngine.AnimationClip>();
            cached_animation_clip_ = new List<UnityEngine.AnimationClip>();
            model_type_motion_name_list_ = new List<Dictionary<int, string>>();
            // Exactly two dictionaries are added, in the order of ContainerIndex, so Attack and
            // Idle can index them.
            model_type_motion_name_list_.Add( new Dictionary<int, string>() );
            model_type_motion_name_list_.Add( new Dictionary<int, string>() );
            reserve_load_anim_ = new List<string>();
            base_path_ = string.Empty;
            callback_list_ = new List<LoadCallBack>();
            uri_list_ = new List<string>();
        }

        [CpLuaIgnoreBind]
        public string BasePath { set { base_path_ = value; } }

        /// <summary>
        /// For a base path of "X/" this gives "X/Attack/", and the property below gives "X/Idle/".
        /// </summary>
        public string ATTACK_MOTION_PATH { get { return base_path_ + "Attack/"; } }

        public string IDLE_MOTION_PATH { get { return base_path_ + "Idle/"; } }

        public event Action<string> OnFailed;

        [CpLuaIgnoreBind]
        public void FailedCallBack( string uri )
        {
            if (OnFailed != null)
                OnFailed(uri);
        }

        /// <summary>
	    /// 設定ファイルの初期化.
	    /// </summary>
        public void Initialize()
        {
            // Any early return below leaves data_lua_ unset or the tables empty, and lookups by
            // model type then find nothing.
            resource_manager_ = FindObjectOfType<CpResourceManager>();

            CpScriptEngine engine = FindObjectOfType<CpScriptEngine>();
            if (engine == null)
            {
                return;
            }

            data_lua_ = engine.GetNewSandbox();

            if (data_lua_ == null)
            {
                return;
            }

            // Two slots for the two tables the data file returns: attack names first, then idle
            // names.
            object[] ret = new object[2];

            if (!data_lua_.DoFile(NormalAttackMotionLuaPath, ret))
            {
                return;
            }

            string clip_name = string.Empty;
            string idle_clip_name = string.Empty;

            try
            {
                // If a returned value is not a table, the first access throws, the catch ends
                // Initialize, and the entries added so far are kept.
                CpLuaTable attack = (ret[0] as CpLuaTable);
                CpLuaTable idle = (ret[1] as CpLuaTable);
                int model_type = 0;
                // Table keys arrive as strings, and keys that are not integers are skipped.
                foreach(string key in attack.Keys)
                {
                    if (!int.TryParse(key, out model_type))
                    {
                        continue;
                    }

                    // Only the first entry for a model type is used.
                    if ( !model_type_motion_name_list_[(int)ContainerIndex.Attack].ContainsKey( model_type ) )
                    {
                        // Here idle_clip_name holds the attack clip name, because it is also the
                        // key into the idle table; for example key "3" with value "AtkA" loads
                        // Attack/AtkA.anim, and idle["AtkA"] = "IdlA" then loads Idle/IdlA.anim.
                        idle_clip_name = attack[key].ToString();
                        clip_name = ATTACK_MOTION_PATH + idle_clip_name + CLIP_EXTENSION;

                        model_type_motion_name_list_[(int)ContainerIndex.Attack].Add(model_type, idle_clip_name);

                        LoadClip(clip_name, true);

                        // An attack clip with no idle entry is still registered and loaded.
                        if (!idle.ContainsKey(idle_clip_name))
                        {
                            continue;
                        }
                        idle_clip_name = idle[idle_clip_name].ToString();
                        clip_name = IDLE_MOTION_PATH + idle_clip_name + CLIP_EXTENSION;

                        model_type_motion_name_list_[(int)ContainerIndex.Idle].Add(model_type, idle_clip_name);

                        LoadClip(clip_name, true);
                    }
                }
            }
            catch ( Exception )
            {
                return;
            }

        }

        /// <summary>
        /// クリップを取得します.
        /// </summary>
        /// <param name="name">クリップ名</param>
        /// <returns></returns>
        public UnityEngine.AnimationClip GetClip(string name)
        {
            // The temporary list is searched first, then the cached one; null means the clip is
            // not loaded yet.
            UnityEngine.AnimationClip ac = tmp_animation_clip_.Find( x => x.name.CompareTo( name ) == 0 );
            if ( ac == null )
            {
                ac = cached_animation_clip_.Find( x => x.name.CompareTo( name ) == 0 );
            }
            return ac;
        }

        /// <summary>
        /// クリップを取得します.
        /// </summary>
        /// <param name="model_type">モデルタイプ</param>
        /// <returns></returns>
        public UnityEngine.AnimationClip GetNormalAttackClip(int model_type)
        {
            // Entries are stored under the key from the data file, so the model type is first
            // mapped to its base type by the script.
            int base_type = GetMotionBaseType(model_type);

            if ( !model_type_motion_name_list_[(int)ContainerIndex.Attack].ContainsKey(base_type))
            {
                return null;
            }

            return GetClip( model_type_motion_name_list_[(int)ContainerIndex.Attack][base_type] );
        }

        /// <summary>
        /// クリップを取得します.
        /// </summary>
        /// <param name="model_type">モデルタイプ</param>
        /// <returns></returns>
        public UnityEngine.AnimationClip GetNormalIdleClip(int model_type)
        {
            int base_type = GetMotionBaseType(model_type);

            if (!model_type_motion_name_list_[(int)ContainerIndex.Idle].ContainsKey(base_type))
            {
                return null;
            }

            return GetClip(model_type_motion_name_list_[(int)ContainerIndex.Idle][base_type]);
        }

        private int GetMotionBaseType(int model_type)
        {
            // A failed call or a result that is not an integer gives 0, which is then looked up
            // like any other type.
            object[] argument = { model_type };
            object[] result = { 0, };
            if (!data_lua_.CallLuaFunction("GetMotionBaseType", result, argument))
            {
                return 0;
            }

            int model_base_type = 0;
            if (!int.TryParse(result[0].ToString(), out model_base_type))
            {
                return 0;
            }

            return model_base_type;
        }

        public bool LoadClip(string path, bool cache)
        {
            // Requests through this overload use user ID 1 and no action, so CancelLoader(1)
            // applies to them.
            return LoadClip(path, 1, null, cache);
        }

        /// <summary>
        /// クリップを読み込みます.
        /// （呼び出した後、User.CheckLoadFinish()にて読み込み完了を判定する）
        /// </summary>
        /// <param name="path">クリップパス</param>
        /// <param name="userid">読み込みを予約するUserのユニークID</param>
        /// <param name="call">コールバック関数</param>
        /// <param name="cache">キャッシュするかどうか</param>
        /// <returns></returns>
        public bool LoadClip(string path, long userid, Action call, bool cache)
        {
            // A false return means no new request was started: the path is empty, the clip is
            // already pending, or it is already loaded.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            // Reservations use only the file name, so clips with the same name in different
            // folders count as one.
            string clip_name = Path.GetFileNameWithoutExtension(path);
            //予約済みならそのまま待つ
            string reserved_name = reserve_load_anim_.Find(x => x.Equals(clip_name));
            // A request for a clip that is already pending registers no callback, so only the
            // first requester's action runs.
            if ( !string.IsNullOrEmpty( reserved_name ) )
            {
                return false;
            }

            //取得できたらそのまま正常終了
            UnityEngine.AnimationClip clip = GetClip(clip_name);
            if ( clip != null )
            {
                return false;
            }

            //ここでカウントアップ
            LoadCallBack callback = new LoadCallBack( this );
            callback.SetCallBack(call);
            callback.SetUserId(userid);

            return LoadClipImple(path, callback, cache);
        }
        
        /// <summary>
        ///読み込み関数
        /// </summary>
        /// <param name="path"></param>
        /// <param name="callback"></param>
        /// <param name="cache"></param>
        /// <returns></returns>
        private bool LoadClipImple(string path, LoadCallBack callback, bool cache)
        {
            // The name is reserved before the request is made, so another request for it is
            // refused while this one is pending.
            reserve_load_anim_.Add(Path.GetFileNameWithoutExtension(path));
        
            // The extension is forced to .anim: "Idle/Foo" becomes "Idle/Foo.anim", and the same
            // path is used for the base count and the URI.
            path = Path.ChangeExtension(path, CLIP_EXTENSION);
        
            base.Load(path);

            // The callback is kept here so CancelLoader can find it while the load is in flight.
            callback_list_.Add( callback );

            LoadSetting setting = new LoadSetting();
            setting.chache_ = cache;
            setting.uri_ = path;

            // The listener is the callback, not the container; the callback passes the result on
            // to the container's handlers.
            resource_manager_.LoadAsync<UnityEngine.AnimationClip>(path, setting, callback);

            return true;
        }
        
        public override void OnResourceLoadFailed(string uri, object user_data)
        {
            base.OnResourceLoadFailed(uri, user_data);
        }
        
        public override void OnResourceLoadSuccess(object resource, object user_data)
        {
            base.OnResourceLoadSuccess(resource, user_data);

            LoadSetting setting = user_data as LoadSetting;
            bool cache = false;
            if (setting != null)
            {
                cache = setting.chache_;

                // The URI is recorded once so OnDestroy can unload it.
                AddURI(setting.uri_);
            }
            UnityEngine.AnimationClip ac = resource as UnityEngine.AnimationClip;
            if (ac != null)
            {
                if (!cache)
                {
                    tmp_animation_clip_.Add( ac );
                }
                else
                {
                    cached_animation_clip_.Add( ac );
                }
                // The reservation is released by the asset's name, which matches the key from
                // LoadClipImple when the clip is named after its file.
                reserve_load_anim_.Remove(ac.name);
            }
        }

        public void AddURI( string uri )
        {
            if ( uri_list_.Contains( uri ) )
            {
                return ;
            }
            uri_list_.Add( uri );
        }

        /// <summary>
        /// 次のレベルを読み込む時点で、前回分の削除するのが望ましい
        /// </summary>
        public void Reset()
        {
            // Only the temporary clips are dropped; cached clips and recorded URIs stay.
            for ( int i = 0; i < tmp_animation_clip_.Count; ++i )
            {
                tmp_animation_clip_[i] = null;
            }

            tmp_animation_clip_.Clear();
        }

        private void RemoveLoadCallBack(LoadCallBack callback)
        {
            callback_list_.Remove(callback);
        }

        public void CancelLoader(long userid)
        {
            // Actions are cleared before removal because in-flight loads still hold these
            // callbacks; when those loads finish, the result still reaches the container but no
            // action runs.
            List<LoadCallBack> remove_list = callback_list_.FindAll( x => x.IsLoader(userid));

            for ( int i = 0; i < remove_list.Count; ++i )
            {
                remove_list[i].SetCallBack( null );
            }

            callback_list_.RemoveAll(x => x.IsLoader(userid));
        }

        public void OnDestroy()
        {
            // Clears all lists and unloads every recorded URI; afterwards the resource manager and
            // data script are unset, so Initialize must run again before any further load or
            // lookup by model type.
            reserve_load_anim_.Clear();

            callback_list_.Clear();

            tmp_animation_clip_.Clear();
            cached_animation_clip_.Clear();

            for ( int i = 0; i < uri_list_.Count; ++i )
            {
                if ( resource_manager_ != null )
                {
                    resource_manager_.Unload( uri_list_[i] );
                }
            }

            resource_manager_ = null;

            data_lua_ = null;
        }
    }
}

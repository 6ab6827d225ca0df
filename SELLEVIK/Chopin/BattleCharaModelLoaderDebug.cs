//-----------------------------------------------------------------------------
//  BattleCharaModelLoaderのデバッグ用クラス
//  inspector上で手動でモデル変えて着せ替えロードする
//-----------------------------------------------------------------------------
using UnityEngine;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin{
    /// <summary>
    /// Test hook driven from the inspector: ticking exec_ runs one BattleCharaLoader load with the
    /// serialized user id and index.
    /// </summary>
    public class BattleCharaModelLoaderDebug:MonoBehaviour{
        /// <summary>
        /// 実行も
        /// </summary>
        [SerializeField]
        bool exec_ = false;
        
        [SerializeField]
        /// <summary>
        /// ロードデータのID
        /// </summary>
        long user_id_ = 0;
        
        [SerializeField]
        /// <summary>
        /// インデックス
        /// </summary>
        int index_ = 0;
        public void Update(){
            
            if(exec_==false) return;
            // Cleared at once, so a single tick triggers exactly one load.
            exec_ = false;

            // Each run adds a new loader component to this object, and earlier ones stay attached.
            BattleCharaLoader loader = gameObject.AddComponent<BattleCharaLoader>();
            BattleCharaLoader.LoaderSetting setting = new BattleCharaLoader.LoaderSetting();
            setting.audio_container_ = FindObjectOfType<CpBattleAudioContainer>();
            setting.effect_container_ = FindObjectOfType<CpBattleEffectContainer>();
            setting.index_ = index_;
            // The model container comes from its singleton; the other containers are found in the
            // scene, and any that are missing are passed as null.
            setting.model_container_ = CpCharacterModelContainer.Instance;
            setting.motion_container_ = FindObjectOfType<CpBattleLuaMotionContainer>();
            // The Photon id is fixed at 3 for this test load.
            setting.photon_id_ = 3;
            setting.system_ = FindObjectOfType<CpBattleLuaSystem>();
            setting.user_id_ = user_id_;
            loader.Load(setting);
            
        }
    }
}

/*
 * Loads enemy and symbol model prefabs through a CpModelManager and keeps the created models,
 * inactive, under a symbol transform for lookup by model id. Each Load call builds a ModelLoader
 * that turns the table's prefab name into a resource path and asks the manager for it. The manager
 * answers through the loader's success or failure callback, which hands the loader back to
 * LoadCallBack. LoadCallBack stores a ModelData for each success, counts the pending loads down,
 * and raises OnCompleteLoadAll once none remain. Start must run before any Load, and UnLoadModels
 * or OnDestroy destroy the models and unload their resources.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK.Chopin {
    public class CpSymbolModelContainer {
        /// <summary>
        /// One loaded model: its id, the resource path needed to unload it, and the created
        /// GameObject.
        /// </summary>
        public class ModelData{
            public int           model_id_  = -1;
            public int           symbol_id_ = -1;
            public string        uri_       = string.Empty;
            public GameObject    model_     = null;
            public CpFieldSymbolAI  ai_;
            
            // 破棄
            public void Destroy(CpModelManager model_manager) {
                // Resets the id so lookups stop matching this entry, destroys the GameObject if
                // there is one, and unloads the stored path when a manager is given.
                model_id_ = -1;
                if (model_ != null) {
                    Object.Destroy(model_);
                    model_ = null;
                }
                if (model_manager != null) {
                    model_manager.Unload(uri_);
                }
            }
        }
        /// <summary>
        /// Handles one model request; the manager calls back on this object, and the object passes
        /// itself on through OnCreateCompleted.
        /// </summary>
        private class ModelLoader : ICpModelManagerListener {

            public int                      model_id_           = -1;
            public CpEnemyCharacter         character_;
            public string                   uri_                = string.Empty;
            public RuntimeAnimatorController    animater_;

            private CpModelManager       model_manager_;

            public event System.Action<ModelLoader> OnCreateCompleted;

            public ModelLoader(CpModelManager manager) {
                model_manager_  = manager;
            }
            /// <summary>
            /// Clears the references and the event subscribers, so the loader holds nothing after
            /// its callback.
            /// </summary>
            public void Final() {
                character_      = null;
                animater_       = null;
                model_id_       = -1;
                OnCreateCompleted   = null;
            }

            // モデルロードを開始する
            public void LoadModel(ModelSymbolTable.ModelSymbolData info, int id) {

                model_id_   = id;

                // The name needs a "/" and a ".prefab"; if either is missing, LastIndexOf gives -1
                // and Substring throws.
                int start_index = info.PrefabName.LastIndexOf("/");
                int end_index = info.PrefabName.LastIndexOf(".prefab");

                // The folder part drops four more characters than the enemy version does. For
                // "m/Foo_sym.prefab", start is 1 and end is 9, so this takes "/Foo" and the path
                // ends in "Enemy/Foo/Foo_sym.prefab".
                string temp = info.PrefabName.Substring(start_index, (end_index - start_index) - 4);

                string path = string.Format("{0}/Package/Graphic/Model/Enemy{1}{2}", "Resources:/", temp, info.PrefabName.Substring(start_index));
                // The path is also passed as user data and comes back in OnModelLoadSuccess as
                // uri_, which ModelData.Destroy later unloads.
                model_manager_.Load(path, this, path);
            }

            // モデルロードを開始する
            public void LoadModel(ModelEnemyTable.ModelEnemyData info, int id) {

                model_id_   = id;
                                
                int start_index = info.PrefabName.LastIndexOf("/");
                int end_index   = info.PrefabName.LastIndexOf(".prefab");

                // For "m/Foo.prefab" this takes "/Foo", so the path ends in
                // "Enemy/Foo/Foo.prefab".
                string temp = info.PrefabName.Substring(start_index, end_index - start_index);
                
                string path = string.Format("{0}/Package/Graphic/Model/Enemy{1}{2}", "Resources:/", temp, info.PrefabName.Substring(start_index));
                model_manager_.Load(path, this, path);
            }

            // モデルロードコールバック
            public void OnModelLoadFailed(CpResourceURI uri, object user_data) {
                // A failure still raises OnCreateCompleted, with a null character_, so the
                // container counts the load as finished without storing a model.
                character_ = null;
                if (OnCreateCompleted != null) {
                    OnCreateCompleted(this);
                }
            }
            // モデルロード完了コールバック
            public void OnModelLoadSuccess(string model_name, object user_data) {

                uri_   = user_data as string;
                // エネミーモデル作成

                character_      = model_manager_.Create(model_name).gameObject.AddComponent<CpEnemyCharacter>();
                if (OnCreateCompleted != null) {
                    OnCreateCompleted(this);
                }
            }
        }

        [SerializeField]
        private Transform        symbol_;

        private List<ModelData>  model_list_ = new List<ModelData>();

        private CpModelManager   model_manager_;
        /// <summary>
        /// Number of loads started but not yet answered; LoadCallBack counts it down.
        /// </summary>
        private int              count_; 
        
        /// <summary>
        /// Returns the live list. UnLoadModels swaps in a new list, so a reference kept from before
        /// then points at the emptied old one.
        /// </summary>
        public List<ModelData>  ModelList {
            get { return model_list_; }
        }
        
        public event System.Action<CpSymbolModelContainer> OnCompleteLoadAll;
        /// <summary>
        /// This is a plain method on a class Unity does not call into, so the owner must call it
        /// before Load; otherwise each loader gets a null manager.
        /// </summary>
        public void Start() {
            model_manager_ = GameObject.FindObjectOfType<CpModelManager>();
        }

        // モデルの読み込みを開始する.
        public void Load(ModelSymbolTable.ModelSymbolData info, int index) {
            ModelLoader loader  = new ModelLoader(model_manager_);
            if (loader != null) {
                loader.OnCreateCompleted    += LoadCallBack;
                loader.LoadModel(info, index);
                count_++;
            }
        }

        // モデルの読み込みを開始する.
        public void Load(ModelEnemyTable.ModelEnemyData info, int index) {
            ModelLoader loader  = new ModelLoader(model_manager_);
            if (loader != null) {
                loader.OnCreateCompleted    += LoadCallBack;
                loader.LoadModel(info, index);
                count_++;
            }
        }

        // モデル読み込みコールバック
        private void LoadCallBack(ModelLoader loader) {

            // Failed loads arrive with character_ null and add nothing, but they still count down
            // below.
            ModelData model_data  = new ModelData();
            if (model_data != null && loader.character_ != null) {
                model_data.model_id_   = loader.model_id_;
                model_data.model_      = loader.character_.gameObject;
                model_data.model_.transform.parent     = this.symbol_;
                // Stored hidden under symbol_, so whoever uses the model must activate it.
                model_data.model_.SetActive(false);
                model_data.uri_                        = loader.uri_;
                if(model_data.model_.GetComponent<CpAlphaValueSetUpper>() == null) {
                    model_data.model_.AddComponent<CpAlphaValueSetUpper>();
                }
                if (model_list_ != null) {
                    model_list_.Add(model_data);
                } else {
                    model_data.Destroy(model_manager_);
                }
            }
            
            loader.OnCreateCompleted -= LoadCallBack;
            loader.Final();
            count_--;
            // Fires once the last pending load answers, whether that load succeeded or not.
            if (count_ <= 0) {
                if(OnCompleteLoadAll != null) {
                    OnCompleteLoadAll(this);
                }
            }
        }

        /// <summary>
        /// Returns the first model whose id matches, or null; with duplicate ids, the later entries
        /// are never returned.
        /// </summary>
        public GameObject GetModel(int model_id) {
            for(int i = 0; i < model_list_.Count; ++i) {
                if(model_list_[i].model_id_ == model_id) {
                    return model_list_[i].model_;
                }
            }
            return null;
        }

        public ModelData GetModelData(int model_id) {
            for (int i = 0; i < model_list_.Count; ++i) {
                if (model_list_[i].model_id_ == model_id) {
                    return model_list_[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns positions in model_list_, not model ids, for every entry whose symbol_id_
        /// matches; symbol_id_ starts at -1.
        /// </summary>
        public List<int> ChangeEnableSymbolModel(int symbol_id) {
            List<int> battle_list = new List<int>();
            for (int i = 0; i < model_list_.Count; ++i) {
                if (model_list_[i].symbol_id_ == symbol_id) {
                    battle_list.Add(i);
                }
            }
            return battle_list;
        }

        // モデルを返す.
        public void ReturnModel(CpCharacter model, Transform t) {
            // Only reparents the character under t; a null model is ignored.
            if (model != null) {
                model.transform.parent  = t;
            }
        }

        // モデルをクリアする
        public void UnLoadModels() {

            for (int i = 0; i < model_list_.Count; ++i) {
                if (model_list_[i] != null) {
                    // Entries without a GameObject are skipped, so their resource is not unloaded
                    // here.
                    if (model_list_[i].model_ != null) {
                        model_list_[i].Destroy(model_manager_);
                    }
                }
            }
            int count = model_list_.Count;
            model_list_.Clear();

            // Starts a fresh list, using the old count as its capacity.
            model_list_ = new List<ModelData>(count);
        }

        // 破棄する前に呼び出す
        public void OnDestroy() {
            // モデルをクリアする.
            UnLoadModels();
            // A Load callback that comes after this destroys its model instead of storing it.
            model_list_     = null;
        }

    }
}

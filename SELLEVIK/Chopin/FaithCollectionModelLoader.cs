/*
 * Loads a character model for each slot of a page into scene anchors, one at a time through the
 * shared CpCharacterModelContainer, and caches the resulting builders by slot. LoadAll refuses to
 * overlap a running load. Otherwise it releases the cached models, hides every anchor and starts
 * the LoadModel_All coroutine, which reports success or failure through the stored completion
 * callback. ReleaseModel and ReleaseAllModel take cached builders out of the container's list,
 * destroy their models and reset the slot's faith id to 0, which GetLoadFaithIds then returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SELLEVIK.Chopin {

    public class FaithCollectionModelLoader : MonoBehaviour {

        /// <summary>
        /// 指定SlotID がない場合 に常時返却するIDです。
        /// </summary>
        protected static readonly int kInvalidSlotId = -1;
        
        /// <summary>
        /// モデル位置設定用トランスフォーム
        /// </summary>
        [SerializeField]
        UnityEngine.Transform[] model_transform_;

        /// <summary>
        /// キャラクターモデルローダー
        /// </summary>
        CpCharacterModelContainer model_loader_;

        /// <summary>
        /// 一括ロード対象の情報リスト
        /// </summary>
        List<FaithInfo> req_load_all_faith_info_list_;

        /// <summary>
        /// モデルロード完了情報
        /// </summary>
        Dictionary<int, int> load_faith_id_dic_ = new Dictionary<int, int>();

        /// <summary>
        /// ロード完了したモデルビルダ(モデルキャッシュ)
        /// </summary>
        Dictionary<int, CpModelBuilder> load_complete_model_builder_dic_ = new Dictionary<int, CpModelBuilder>();

        /// <summary>
        /// モデルロード中かどうか
        /// </summary>
        bool is_model_loading_ = false;

        /// <summary>
        /// 完了イベント
        /// </summary>
        System.Action<bool> OnLoadComplete = null;

        
        /// <summary>
        /// colectionのキャラクターモデルを、一括でロードします。
        /// </summary>
        /// <param name="faith_info_list"></param>
        /// <param name="load_complte_callback"></param>
        public void LoadAll(List<FaithInfo> faith_info_list, System.Action<bool> load_complte_callback) {

            // 処理途中なら、ここで終了
            // The callback is replaced only when a load starts, so a call that arrives mid-load
            // reports false through its own callback and the running coroutine keeps reporting
            // through the original callback.
            if (is_model_loading_) {
                if (load_complte_callback != null) {
                    load_complte_callback(false);
                }
                return;

            } else {
                OnLoadComplete = load_complte_callback;
                // ロードを開始します。
                req_load_all_faith_info_list_ = faith_info_list;
                // Releasing first matters because LoadModel_All adds a builder only when the slot
                // has no cache entry. Without it, new builders would not be cached for slots
                // loaded before.
                ReleaseAllModel();
                // Anchors stay hidden until every model is placed, and they stay hidden if loading
                // ends early with false.
                for(int i=0; i < model_transform_.Length; ++i) model_transform_[i].gameObject.SetActive(false);
                StartCoroutine("LoadModel_All");
            }
        }

        /// <summary>
        /// Collectionのキャラクターモデルを設置位置にロードします。
        /// </summary>
        /// <returns></returns>
        IEnumerator LoadModel_All() {

            // The flag is set here rather than in LoadAll. StartCoroutine runs the body up to its
            // first yield at once, so the flag is already true when LoadAll returns.
            is_model_loading_ = true;
            if (model_loader_ == null) {
                model_loader_ = CpCharacterModelContainer.Instance;
            }

            for (int i = 0; i < req_load_all_faith_info_list_.Count; ++i) {

                // 最大数に到達していたら終了
                if(i >= model_transform_.Length) break;

                // リストの要素がすっからかんなら抜ける
                if (req_load_all_faith_info_list_[i] == null) continue;
                // Null entries and FaithId 0 mark empty slots; they are skipped, and that anchor
                // is left empty.
                if (req_load_all_faith_info_list_[i].FaithId == 0) continue;

                // モデルの読み込み指示
                FaithTable.FaithData faith_data = FaithTablePeer.GetData(req_load_all_faith_info_list_[i].FaithId);
                // Models load one by one: the container's build info is set to this faith, a
                // reload is requested, and the loop waits for it before moving on.
                model_loader_.ForceUpdateBuildInfo(req_load_all_faith_info_list_[i].FaithId, faith_data);
                model_loader_.RequestModelReload();

                // ロードが完了するまで待つ
                while (!model_loader_.IsFinishedLoadModel()) {
                    yield return new WaitForEndOfFrame();
                }

                // ロード終わったモデルを取得し、設置場所に移動
                int bidx = model_loader_.ListContainer.FindIndex(x => x.BuilderIndex == req_load_all_faith_info_list_[i].FaithId);
                if (bidx == -1) {
                    // 指定したモデルが存在しない
                    is_model_loading_ = false;
                    if (OnLoadComplete != null) {
                        OnLoadComplete(false);
                    }
                    yield break;
                }
                // worldPositionStays false makes the model take the anchor's local space.
                model_loader_.ListContainer[bidx].Character.transform.SetParent(model_transform_[i],false);
                model_loader_.ListContainer[bidx].Character.transform.localScale = Vector3.one;
                model_loader_.ListContainer[bidx].Character.gameObject.SetActive(true);

                // キャッシュしておく。次回読み込み時には、こいつを表示させるだけで済むように
                if (!load_complete_model_builder_dic_.ContainsKey(i)) {
                    load_complete_model_builder_dic_.Add(i, model_loader_.ListContainer[bidx]);
                }
                // スロットとFaithIDのキャッシュもしておく
                load_faith_id_dic_[i] = req_load_all_faith_info_list_[i].FaithId;                
            }
            for (int i = 0; i < model_transform_.Length; ++i) model_transform_[i].gameObject.SetActive(true);

            // ロードリストモデルクリア
            req_load_all_faith_info_list_.Clear();
            is_model_loading_ = false;
            if (OnLoadComplete != null) {
                OnLoadComplete(true);
            }
        }

        /// <summary>
        /// 存在するモデルを解放する
        /// </summary>
        /// <param name="slot_id"></param>
        public void ReleaseModel(int slot_id) {            
            // Does nothing for a slot with no cached builder. Otherwise it drops the builder from
            // the container's list, then destroys its model.
            if (load_complete_model_builder_dic_.ContainsKey(slot_id)) {
                model_loader_.ListContainer.Remove(load_complete_model_builder_dic_[slot_id]);
                load_complete_model_builder_dic_[slot_id].DestroyModel();
                load_complete_model_builder_dic_.Remove(slot_id);
                load_faith_id_dic_[slot_id] = 0;
            }
        }

        /// <summary>
        /// 存在するモデルを解放する
        /// </summary>
        public void ReleaseAllModel() {
            // キャッシュがあれば解放
            for (int i = 0; i < model_transform_.Length; ++i) {
                // Only slots below the anchor count are checked, and those are the only keys
                // LoadModel_All can add.
                if (load_complete_model_builder_dic_.ContainsKey(i)) {
                    model_loader_.ListContainer.Remove(load_complete_model_builder_dic_[i]);
                    load_complete_model_builder_dic_[i].DestroyModel();
                    load_complete_model_builder_dic_.Remove(i);
                    load_faith_id_dic_[i] = 0;
                }
            }
        }

        public Transform[] GetModelPosition() {
            return model_transform_;
        }

        /// <summary>
        /// モデル置き場のTransformを取得します。
        /// </summary>
        /// <param name="slot_id"></param>
        /// <returns></returns>
        public Transform GetModelPosition(int slot_id) {
            if (slot_id >= model_transform_.Length) {
                return null;
            }
            return model_transform_[slot_id];
        }

        /// <summary>
        /// 読み込み済みの信仰IDを取得します。
        /// キャッシュされていない場合は、0を返却します。
        /// </summary>
        /// <param name="slot_id"></param>
        /// <returns></returns>
        public int GetLoadFaithIds(int slot_id) {
            // 0 covers both a slot never loaded and one that was released.
            int faith_id = 0;
            if (load_faith_id_dic_.ContainsKey(slot_id)) {
                faith_id = load_faith_id_dic_[slot_id];
            }
            return faith_id;
        }

    }
}

/*
 * Loads 3D faith models one at a time through the shared CpCharacterModelContainer and places each
 * one under a slot transform. LoadSingle replaces the model in one slot, and LoadAll reloads every
 * slot. Each stores its request in fields and starts a coroutine that asks the container to
 * rebuild, polls until it finishes, then finds the new builder by faith id. The busy flags keep
 * the two paths apart: LoadSingle is refused while either coroutine runs, while LoadAll cancels a
 * single load and restarts itself. Two dictionaries keyed by slot index record each placed builder
 * and its faith id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class FaithModelLoader : MonoBehaviour
    {
        /// <summary>
        /// Marks that no single-slot request is pending.
        /// </summary>
        protected static readonly int kInvalidSlotId = -1;

        /// <summary>
        /// One parent per slot; the slot id is the array index, and LoadAll maps list position i to
        /// slot i.
        /// </summary>
        [SerializeField] private Transform[] model_transform_;

        /// <summary>
        /// These request fields are written before a coroutine starts and read inside it, because
        /// the coroutines take no parameters.
        /// </summary>
        private int req_load_single_slot_id_ = kInvalidSlotId;
        private FaithInfo req_load_single_faith_info_;
        private List<FaithInfo> req_load_all_faith_info_list_;

        private bool is_all_model_loading_;
        private bool is_single_model_loading_;


        /// <summary>
        /// Maps slot index to loaded faith id; releasing a slot sets its entry to 0 instead of
        /// removing it.
        /// </summary>
        private Dictionary<int, int> load_faith_id_dic_ = new Dictionary<int, int>();
        /// <summary>
        /// Maps slot index to the builder placed in that slot, so the builder can later be removed
        /// from the container and destroyed.
        /// </summary>
        private Dictionary<int, CpModelBuilder> load_complete_model_builder_dic_ = new Dictionary<int, CpModelBuilder>();
        /// <summary>
        /// Fetched lazily by the coroutines. The release methods only use it when the builder
        /// dictionary has entries, and only a coroutine that has already set this field adds
        /// entries.
        /// </summary>
        private CpCharacterModelContainer model_loader_;
        IEnumerator load_single_coroutine_;
        IEnumerator load_all_coroutine_;

        /// <summary>
        /// フェイスを1人だけ、キャラスロット位置に生成するコルーチンを実行する
        /// otherの生成を停止する
        /// </summary>
        /// <param name="slot_id"></param>
        /// <param name="faith_info"></param>
        public void LoadSingle(int slot_id, FaithInfo faith_info)
        {
            // make_allコルーチン中はsingleを生成しない
            if (is_all_model_loading_ || is_single_model_loading_)
            {
                // A rejected call is dropped, not queued.
                return;
            }

            req_load_single_slot_id_ = slot_id;
            req_load_single_faith_info_ = faith_info;

            // 現在のモデルは非表示に
            model_transform_[req_load_single_slot_id_].gameObject.SetActive(false);

            load_single_coroutine_ = null;
            load_single_coroutine_ = LoadModel_Single();
            StartCoroutine(load_single_coroutine_);
        }
        public void CancelLoadSingle()
        {
            if (load_single_coroutine_ != null)
            {
                StopCoroutine(load_single_coroutine_);
                load_single_coroutine_ = null;
            }
            // The flag is cleared even when no coroutine was stored, so the next LoadSingle is
            // accepted.
            is_single_model_loading_ = false;
        }



        private IEnumerator LoadModel_Single()
        {
            // FaithId 0 means no faith, so nothing is loaded and the busy flag is never set.
            if (req_load_single_faith_info_.FaithId == 0)
            {
                yield break;
            }

            is_single_model_loading_ = true;

            if (model_loader_ == null)
            {
                model_loader_ = CpCharacterModelContainer.Instance;
            }

            var faith_data = FaithTablePeer.GetData(req_load_single_faith_info_.FaithId);
            // The container receives this faith's table data and is asked to rebuild, then it is
            // polled once per frame end until it reports that it has finished.
            model_loader_.ForceUpdateBuildInfo(req_load_single_faith_info_.FaithId, faith_data);
            model_loader_.RequestModelReload();
            while (!model_loader_.IsFinishedLoadModel())
            {
                yield return new WaitForEndOfFrame();
            }

            // The loaded builder is found by matching BuilderIndex to the faith id; -1 means no
            // match, and the request ends with the busy flag cleared.
            var bidx = model_loader_.ListContainer.FindIndex(x => x.BuilderIndex == req_load_single_faith_info_.FaithId);
            if (bidx == -1)
            {
                is_single_model_loading_ = false;
                yield break;
            }

            // With worldPositionStays set to false, the model takes the slot's local frame, and
            // its scale is reset to 1.
            model_loader_.ListContainer[bidx].Character.transform.SetParent(model_transform_[req_load_single_slot_id_], false);
            model_loader_.ListContainer[bidx].Character.transform.localScale = Vector3.one;
            model_loader_.ListContainer[bidx].Character.gameObject.SetActive(true);

            // An earlier builder in the slot is released and replaced by the new one, so the new
            // builder becomes the one ReleaseModel removes.
            var new_builder = model_loader_.ListContainer[bidx];
            if (load_complete_model_builder_dic_.ContainsKey(req_load_single_slot_id_) && load_complete_model_builder_dic_[req_load_single_slot_id_] != new_builder)
            {
                ReleaseModel(req_load_single_slot_id_);
            }
            if (load_complete_model_builder_dic_.ContainsKey(req_load_single_slot_id_) == false)
            {
                load_complete_model_builder_dic_.Add(req_load_single_slot_id_, new_builder);
            }
            load_faith_id_dic_[req_load_single_slot_id_] = req_load_single_faith_info_.FaithId;

            // 変更したモデルを表示
            model_transform_[req_load_single_slot_id_].gameObject.SetActive(true);

            req_load_single_slot_id_ = kInvalidSlotId;
            req_load_single_faith_info_ = null;

            is_single_model_loading_ = false;
        }



        /// <summary>
        /// 全てのフェイスをキャラスロット位置に生成するコルーチンを実行する
        /// </summary>
        /// <param name="faith_info_list"></param>
        public void LoadAll(List<FaithInfo> faith_info_list)
        {
            if (is_single_model_loading_)
            {
                CancelLoadSingle();
            }
            // A running LoadAll is stopped and restarted with the new list instead of being
            // refused.
            if (is_all_model_loading_)
            {
                is_all_model_loading_ = false;
                StopCoroutine(load_all_coroutine_);
            }

            req_load_all_faith_info_list_ = faith_info_list;
            // Old models are destroyed before the new list is loaded, so every slot starts empty.
            ReleaseAllModel();

            // 全てのモデルを非表示に
            for (int i = 0; i < model_transform_.Length; i++)
            {
                model_transform_[i].gameObject.SetActive(false);
            }

            load_all_coroutine_ = null;
            load_all_coroutine_ = LoadModel_All();
            StartCoroutine(load_all_coroutine_);
        }

        private IEnumerator LoadModel_All()
        {
            is_all_model_loading_ = true;

            if (model_loader_ == null)
            {
                model_loader_ = CpCharacterModelContainer.Instance;
            }

            for (int i = 0; i < req_load_all_faith_info_list_.Count; i++)
            {
                // List entries past the last slot are ignored.
                if (i >= model_transform_.Length)
                {
                    break;
                }

                // Null and FaithId 0 entries leave their slot empty; for example, [A, null, B]
                // loads only slots 0 and 2.
                if (req_load_all_faith_info_list_[i] == null) { continue; } // nullのslotは表示しない
                if (req_load_all_faith_info_list_[i].FaithId == 0) { continue; } // Noneのslotは表示しない

                var faith_data = FaithTablePeer.GetData(req_load_all_faith_info_list_[i].FaithId);
                model_loader_.ForceUpdateBuildInfo(req_load_all_faith_info_list_[i].FaithId, faith_data);
                model_loader_.RequestModelReload();
                while (!model_loader_.IsFinishedLoadModel())
                {
                    yield return new WaitForEndOfFrame();
                }

                var bidx = model_loader_.ListContainer.FindIndex(x => x.BuilderIndex == req_load_all_faith_info_list_[i].FaithId);
                // A missing builder ends the whole load, so later entries are not loaded.
                if (bidx == -1)
                {
                    is_all_model_loading_ = false;
                    yield break;
                }

                model_loader_.ListContainer[bidx].Character.transform.SetParent(model_transform_[i], false);
                model_loader_.ListContainer[bidx].Character.transform.localScale = Vector3.one;
                model_loader_.ListContainer[bidx].Character.gameObject.SetActive(true);

                // ReleaseAllModel emptied this dictionary before the coroutine began, so each slot
                // is normally added here only once.
                if (load_complete_model_builder_dic_.ContainsKey(i) == false)
                {
                    load_complete_model_builder_dic_.Add(i, model_loader_.ListContainer[bidx]);
                }
                load_faith_id_dic_[i] = req_load_all_faith_info_list_[i].FaithId;
            }

            // 全てのモデルを表示
            for (int i = 0; i < model_transform_.Length; i++)
            {
                // Every slot is shown again, including the ones left empty.
                model_transform_[i].gameObject.SetActive(true);
            }

            // This clears the list object the caller passed to LoadAll, since only its reference
            // was stored.
            req_load_all_faith_info_list_.Clear();
            is_all_model_loading_ = false;
        }

        /// <summary>
        /// シーン破棄時の停止
        /// </summary>
        public void Cancel()
        {
            // Stops both paths and clears both busy flags so later loads are accepted.
            CancelLoadSingle();
            if (load_all_coroutine_ != null)
            {
                StopCoroutine(load_all_coroutine_);
                load_all_coroutine_ = null;
            }
            is_all_model_loading_ = false;
        }

        /// <summary>
        /// モデルの削除
        /// </summary>
        /// <param name="slot_id"></param>
        public void ReleaseModel(int slot_id)
        {
            // Slots with no recorded builder are left untouched.
            if (load_complete_model_builder_dic_.ContainsKey(slot_id) == true)
            {
                // The builder is taken out of the container's list, its model is destroyed, then
                // the slot is forgotten and its faith id set to 0.
                model_loader_.ListContainer.Remove(load_complete_model_builder_dic_[slot_id]);
                load_complete_model_builder_dic_[slot_id].DestroyModel();
                load_complete_model_builder_dic_.Remove(slot_id);
                load_faith_id_dic_[slot_id] = 0;
            }
        }
        public void ReleaseAllModel()
        {
            // Only indices below the slot count are checked, using the same steps as ReleaseModel.
            for (int i = 0; i < model_transform_.Length; i++)
            {
                if (load_complete_model_builder_dic_.ContainsKey(i) == true)
                {
                    model_loader_.ListContainer.Remove(load_complete_model_builder_dic_[i]);
                    load_complete_model_builder_dic_[i].DestroyModel();
                    load_complete_model_builder_dic_.Remove(i);
                    load_faith_id_dic_[i] = 0;
                }
            }
        }

        // スロット位置取得(部屋ではカメラ位置にこのオブジェクトを載せるので、モデル位置座標の取得のインターフェースは必要なので)
        public Transform[] GetModelPosition() { return model_transform_; }

        public int GetLoadFaithIds(int slot_id)
        {
            // Returns 0 for slots that were never loaded or have already been released.
            int fid = 0;
            if (load_faith_id_dic_.ContainsKey(slot_id))
            {
                fid = load_faith_id_dic_[slot_id];
            }
            return fid;
        }


    }
}

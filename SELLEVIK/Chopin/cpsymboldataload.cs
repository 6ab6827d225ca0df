/*
 * Loads one enemy or symbol model into a CpSymbolModelContainer and raises OnLoadComplete with 0
 * when the container reports it is done. Load resets a counter. LoadModel subscribes to the
 * container, looks up the model info by id, starts the load and then counts it. The container's
 * completion callback unsubscribes and counts down, and reaching zero fires the event.
 */
using UnityEngine;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
    public class CpSymbolDataLoad {
        public event System.Action<int> OnLoadComplete;

        private int load_counter_       = 0;

        // 初期化
        public void Load(CpSymbolModelContainer container, int id, int index, bool is_symbol) {
            load_counter_   = 0;
            // モデルをロード.
            LoadModel(container, id, index, is_symbol);
        }

        // 読み込み完了
        private void CompleteLoad(string name) {

            load_counter_--;
            if (load_counter_ == 0) {
                FinishLoad(0);
            }
        }
        // 読み込み終了
        private void FinishLoad(int state) {

            if(OnLoadComplete != null) {
                OnLoadComplete(state);
            }

        }

        // モデルをロードする
        private void LoadModel(CpSymbolModelContainer container, int id, int index, bool is_symbol) {

            container.OnCompleteLoadAll += EnemyModelLoadCallBack;
            if (is_symbol) {
                ModelSymbolTable.ModelSymbolData info = null;
                CpEnemyDataAccessor.GetSymbolModelInfoByIndex(id, out info);
                // index becomes the model id the container stores, which GetModel later matches.
                container.Load(info, index);
            }
            else {
                ModelEnemyTable.ModelEnemyData info = null;
                CpEnemyDataAccessor.GetModelInfoByIndex(id, out info);
                container.Load(info, index);
            }
            // CompleteLoad relies on this count of 1 being in place before the container's
            // completion arrives.
            load_counter_++;
        }

        // モデルロード完了
        private void EnemyModelLoadCallBack(CpSymbolModelContainer loader) {
            // Unsubscribing first means a later OnCompleteLoadAll from the same container does not
            // count down here again.
            loader.OnCompleteLoadAll -= EnemyModelLoadCallBack;
            CompleteLoad("EnemyModel");
        }


    }
}

/*
 * Queues the item-drop group IDs used by the enemies of one map asset, then registers one matching
 * drop table per frame with CpDropSelector. Awake caches the selector and master data from the
 * scene. Load fills the queue with distinct group IDs, and Update hands each ID to
 * ResistDropTable, which gathers that group's rows.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpDropTableLoader : MonoBehaviour
    {
        private CpMasterData master_data_;

        private CpDropSelector selector_;

        // 処理が走っているフレームでこけるので、キューに入れて毎フレーム処理
        private Queue<int> load_queue_ = new Queue<int>();

        private void Awake()
        {
            selector_ = FindObjectOfType<CpDropSelector>();
            master_data_ = FindObjectOfType<CpGameMain>().MasterData;
        }

        // mapasset_idに紐づくアイテムドロップテーブルを登録する
        public void Load(int mapassetid)
        {
            // Load does nothing if Awake obtained no master data.
            if (master_data_ == null)
            {
                return;
            }

            var encounter_list = master_data_.WorldEnemyEncountTable.GetAllData.FindAll(x => x.map_asset_id_ == mapassetid);
            // Clearing discards IDs still pending from an earlier Load; groups already handed to
            // the selector are kept.
            load_queue_.Clear();

            List<EnemyCharacterTable.EnemyCharacterData> enemy = null;
            for (int i = 0; i < encounter_list.Count; i++)
            {
                // Each encounter's party group resolves to enemy rows, and their
                // TreasureboxLotGroup values serve as drop group IDs.
                enemy = master_data_.GetEnemyPartyParam(encounter_list[i].WorldEnemyPartyGroup);
                for (int j = 0; j < enemy.Count; j++)
                {
                    // 既に登録済みのキーの場合は無視する
                    if (load_queue_.Contains(enemy[j].TreasureboxLotGroup))
                    {
                        continue;
                    }

                    load_queue_.Enqueue(enemy[j].TreasureboxLotGroup);
                }
            }
        }

        private void Update()
        {
            if (load_queue_.Count == 0)
            {
                return;
            }

            ResistDropTable();
        }

        // ドロップテーブルをCpDropSelectorに登録する
        private void ResistDropTable()
        {
            // Only called when the queue is non-empty, so Dequeue has an item.
            int groupid = load_queue_.Dequeue();

            var all = master_data_.ItemDropTable.GetAllData;
            var table = all.FindAll(x => x.ItemDropGroupId == groupid);

            // Without a selector, the dequeued group is consumed without being registered.
            if (selector_ != null)
            {
                selector_.AddDropTable(groupid, table);
            }
        }
    }
}

/*
 * Drives the player's field movement toward an enemy symbol while the battle root is inactive.
 * Each tick it picks a target symbol tied to the first victory-condition entry whose value is
 * above zero. It broadcasts a move RPC to all players with that target's position. Then it clicks
 * away the stamp card, quest clear, quest result, result popup and the field's two-button popup.
 * The target is recomputed every tick, so a null result simply skips movement.
 */
using System.Linq;
using UnityEngine;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
    public class FieldBot : IBot
    {
        [SerializeField] GameObject target_;

        /// <summary>
        /// Symbols at or within this distance of the camera target are excluded from selection.
        /// </summary>
        [SerializeField] float near_distance_ = 1.0f;      // 敵シンボルに近づける距離


        /// <summary>
        /// 移動更新処理
        /// </summary>
        void MoveUpdate()
        {
            CpPhotonNetworkManager network_manager = FindObjectOfType<CpPhotonNetworkManager>();
            // Every lookup must succeed; a missing network manager, target or field FSM skips
            // movement for this tick.
            if (network_manager == null) { return; }
            if (target_ == null) { return; }
            CpFieldSceneFsm fieldScene = FindObjectOfType<CpFieldSceneFsm>();
            if (fieldScene == null) { return; }

            Vector3 pos = target_.transform.position;

            object[] param = { pos };
            // The position is boxed into a one-element parameter array and sent to
            // PhotonTargets.All, and the field's IsTutorial flag is passed through to RequestRPC.
            network_manager.RequestRPC(CpPhotonNetworkManager.CommandType.CommandMove, PhotonTargets.All, param, fieldScene.IsTutorial);

        }

        /// <summary>
        /// 定期更新処理
        /// </summary>
        protected override void IntervalUpdate()
        {
            // 次に近づく目標を決める
            target_ = GetQuestTarget();

            // 移動処理(RPCで全員に送信する)
            MoveUpdate();

            // スタンプカード表示を閉じる
            CloseStampCard();

            // 攻略クリアの表示を閉じる
            CloseQuestClear();

            CloseQuestResult();

            // リザルトポップアップ
            CloseResultPopupItem();

            // もーぐの風見鶏表示を閉じる
            CloseMoogWindow();
        }

        protected override bool IsEnable()
        {
            // Unlike BattleBot, a missing battle FSM or Root also returns false, so the field bot
            // runs only when a battle FSM exists with its root inactive.
            CpBattleSceneFsm battle_scene_fsm = FindObjectOfType<CpBattleSceneFsm>();
            if (battle_scene_fsm == null) { return false; }
            if (battle_scene_fsm.Root == null) { return false; }
            return !battle_scene_fsm.Root.gameObject.activeSelf;
        }

        public override string BotDescription() { return "フィールド自動化"; }

        GameObject GetQuestTarget()
        {
            // No target while Photon is disconnected, so MoveUpdate sends nothing.
            if (!PhotonNetwork.connected) { return null; }

            CpFieldSceneFsm field = FindObjectOfType<CpFieldSceneFsm>();
            if (field == null) { return null; }

            CpFieldEnemyManager manager = field.FieldManager.FieldEnemyManager;
            CpSymbolModelContainer model_container = manager.SymbolModelContainer;

            float shortest_distance = 10000;
            int enemy_world_id = -1;
            GameObject select_symbol = null;

            // 敵オブジェクトを探す
            for (int i = 0; i < field.VictoryConditionsEnemyData.Count; ++i)
            {
                // Picks the key of the first entry, in dictionary enumeration order, whose value
                // is above zero; if none qualifies, enemy_world_id stays -1.
                if (field.VictoryConditionsEnemyData.ElementAt(i).Value <= 0) { continue; }
                enemy_world_id = field.VictoryConditionsEnemyData.ElementAt(i).Key;
                break;
            }
            for (int i = 0; i < manager.EnemySymbolDataList.Count; ++i) {
                bool contain_target = false;
                GameObject symbol_model = model_container.GetModel(i);
                if( symbol_model == null ) { continue; }

                // ダンジョンが一致するシンボルか
                CpFieldEnemyManager.EnemyPartyData enemy_spawn_data = null;
                for (int j = 0; j < field.FieldManager.FieldEnemyManager.EnemyPartyList.Count; ++j) {
                    enemy_spawn_data = field.FieldManager.FieldEnemyManager.EnemyPartyList[j];
                    // A symbol counts when a party spawned at its locator lists enemy_world_id
                    // among its characters.
                    if (manager.EnemySymbolDataList[i].spawn_id_ == enemy_spawn_data.spawn_locator_id_) {
                        for (int k = 0; k < enemy_spawn_data.chara_list_.Count; ++k) {
                            if (enemy_world_id == enemy_spawn_data.chara_list_[k]) {
                                contain_target = true;
                            }
                        }
                    }
                }

                // When the current dungeon id equals enemy_world_id, this marks every symbol in
                // the loop as a candidate.
                if (field.GetGameMain().BattleSceneInfo.WorldDungeonData.WorldDungeonId == enemy_world_id) {
                    contain_target = true;
                }
                if (contain_target) {
                    // A missing camera target aborts the whole search with null, not just this
                    // symbol.
                    if (field.CameraTarget == null || symbol_model == null) { return null; }
                    float distance = Vector3.Distance(field.CameraTarget.transform.position, symbol_model.transform.position);

                    // 距離が近くて、近すぎない距離なら
                    if (shortest_distance > distance && near_distance_ < distance) {
                        CpFieldSymbolAI symbol_ai = symbol_model.GetComponent<CpSymbolData>().AiComponent;
                        if (symbol_model.activeSelf &&
                          symbol_ai.AlphaValueSetUpper.AlphaValue < 1.0f) {
                            shortest_distance = distance;
                        }
                        select_symbol = symbol_model;
                    }
                }
            }
            return select_symbol;
        }


        /// <summary>
        /// スタンプカードの表示を閉じる
        /// </summary>
        void CloseStampCard()
        {
            // Each Close method below follows one pattern: find the single instance, skip if it is
            // missing or inactive, then trigger its close or OK handler.
            CpStampCardItem stamp_card = FindObjectOfType<CpStampCardItem>();
            if (stamp_card == null) { return; }
            if (!stamp_card.activeSelf) { return; }
            stamp_card.OnClickCloseBtn();
        }

        // クエスト終了時のリザルトを閉じる
        void CloseQuestResult()
        {
            CpResultUiItem result = FindObjectOfType<CpResultUiItem>();
            if (result == null) { return; }
            if (!result.activeSelf) { return; }
            result.OnClickCloseBtn();
        }

        // 攻略クリアの表示を閉じる
        void CloseQuestClear()
        {
            CpFieldButonItem item = FindObjectOfType<CpFieldButonItem>();
            if (item == null) { return; }
            if (!item.gameObject.activeSelf) { return; }
            item.OnClick();
        }

        // リザルトポップアップ表示を閉じる
        void CloseResultPopupItem()
        {
            CpResultPopupItem item = FindObjectOfType<CpResultPopupItem>();
            if (item == null) { return; }
            if (!item.activeSelf) { return; }
            item.OnClick();
        }


        // もーぐの風見鶏表示を閉じる
        void CloseMoogWindow()
        {
            CpFieldSceneFsm field = FindObjectOfType<CpFieldSceneFsm>();
            if (field == null) { return; }
            CpCommonPopS2Btn peron = field.CommonPopS2Btn;
            if (peron == null) { return; }
            if (!peron.gameObject.activeSelf) { return; }
            // SendMessage uses the default options, so a popup without an OnClickOk receiver logs
            // an error.
            peron.SendMessage("OnClickOk");
        }
    }
}

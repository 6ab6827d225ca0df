/*
 * Sends and carries out ability uses for party characters. Send checks the actor and ability,
 * packs player, ability, slot index, asset category, target ids and seed, and hands the bytes to
 * the container's SendBattleCommand. Received bytes go through AddCommand, which wraps them as
 * RecieveData and parks them with AddAbilityCommand instead of the general queue. When
 * UpdateAbilityCommand matches the player and action count, Run starts the ability function,
 * updates the status and command UIs and may start the field stopwatch.
 */
using System.Collections.Generic;

//--------------------------------------------------------
// 使用アビリティをパーティに送る
//--------------------------------------------------------

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_UseAbility : CpBattleCommandContainer.CommandBase
    {
        CpBattleLuaPartyContainer party_;
        CpBattleUI ui_;
        CpFieldSceneFsm field_fsm_;
        CpBattleLuaSystem system_;
        /// <summary>
        /// Unlike the base constructor, this one reads system.PartyContainer, so system must not be
        /// null. The UI and scene lookups may find nothing at this point. GetUI retries the UI
        /// lookup later, but field_fsm_ is only looked up here.
        /// </summary>
        public CpBattleCommand_UseAbility(CpBattleLuaSystem system) : base(system)
        {
            ui_ = UnityEngine.Object.FindObjectOfType<CpBattleUI>();
            field_fsm_ = UnityEngine.Object.FindObjectOfType<CpFieldSceneFsm>();
            party_ = system.PartyContainer;
            system_ = system;
        }

        /// <summary>
        /// Caches the first CpBattleUI found. While none exists it returns null and searches again
        /// on each call.
        /// </summary>
        private CpBattleUI GetUI()
        {
            if (ui_ != null)
            {
                return ui_;
            }
            ui_ = UnityEngine.Object.FindObjectOfType<CpBattleUI>();
            return ui_;
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            var recieve = new RecieveData();
            recieve.Data = data;
            // Tagging the data with this handler's TypeID lets UpdateAbilityCommand find this
            // handler again for Run.
            recieve.SetID(TypeID);
            container_.AddAbilityCommand(recieve);
        }

        /**
         * @brief アビリティの送信
         * @param[in] player プレイヤーID
         * @param[in] ability アビリティ情報
         * @param[in] targets ターゲット
         * @param[in] seed シード
         */
        public bool Send(long player,
            CpBattleLuaAbilityContainer.BattleLuaAbility ability,
                CpBattleCharaAccessor[] targets, int seed, int index)
        {
            // Returns false without sending for a null target array, an actor rejected by the
            // party check, or an ability id of zero or less. An empty array is allowed and sends
            // no targets.
            if(targets == null)
            {
                return false;
            }

            if (!party_.IsResist(player, false)) {
                // 生存チェック
                return false;
            }

            if (ability.GetData().AbilityId <= 0)
            {
                return false;
            }

            // データを作る
            var data = new SendData();
            data.player_id_ = player;
            data.ability_id_ = ability.GetData().AbilityId;
            data.index_ = index;
            data.asset_category_ = (int)ability.GetData().AssetCategory;
            var target_list = new System.Collections.Generic.List<long>();
            // Only ids are sent, in the given order, and each element must be non-null since GetID
            // is called on it. For example, targets for characters 101 and 205 become target_list_
            // [101, 205].
            for (int i = 0; i < targets.Length; i++) {
                target_list.Add(targets[i].GetID());
            }

            data.target_list_ = target_list.ToArray();
            data.seed_ = seed;
            // Returns true once the bytes are handed over; whether the server or the tutorial path
            // then accepts them is not reported back.
            container_.SendBattleCommand(this.TypeID,
                    CpPhotonServerRequest.ClassToPack<SendData>(data));
            return true;
        }

        /**
         * @brief アビリティ使用行動
         */
        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            // Each lookup below returns early on failure, which also skips the UI updates and the
            // stopwatch at the end.
            var ability = data as RecieveData;
            if (ability == null)
            {
                return;
            }
            var data_struct = ability.Data;
            // 発動者
            var battle_chara = party_.GetCharacterByID(data_struct.player_id_, false);
            if (battle_chara == null)
            {
                return;
            }

            var status_ui_enemy = GetUI().GetEnemyStatusContainer();
            var status_ui_player = GetUI().GetPlayerStatusContainer();
            var command_ui = GetUI().GetCommandControl();

            var container = battle_chara.GetAbilityContainer();
            if (container == null)
            {
                return;
            }

            // The ability is chosen by the slot index sent with the command, not by ability_id_.
            var abil = container.GetAbilityByIndex(data_struct.index_);
            if (abil == null)
            {
                return;
            }
            var func_class = abil.GetAbilityFunction();
            if (func_class == null)
            {
                return;
            }

            var command = new CpBattleCommandContainer.BattleCommand();

            var target_list = data_struct.target_list_;
            for (int i = 0; i < target_list.Length; i++)
            {
                command.target_list_.Add(target_list[i]);
            }

            // StartAbility receives the same action count that UpdateAbilityCommand matched this
            // entry on.
            func_class.StartAbility(data_struct.action_count_);

            if (status_ui_enemy != null)
            {
                status_ui_enemy.SetAbilityName(abil, data_struct.player_id_);
            }

            if(status_ui_player != null)
            {
                status_ui_player.SetAbilityName(abil, data_struct.player_id_);
            }

            // 系統攻撃エフェクトを再生停止状態にする
            var effect = battle_chara.SystemEffect;
            if(effect != null)
            {
                effect.Remove(0);
            }

            // Only the local player's own ability use moves the command UI selection to the used
            // slot.
            if (system_.GetSelfID() == data_struct.player_id_)
            {
                if (command_ui != null)
                {
                    command_ui.SetSelectUI(data_struct.index_);
                }
            }

            ExecFieldStopWatch();
        }

        void ExecFieldStopWatch()
        {
            if(field_fsm_ == null)
            {
                return;
            }

            // The stopwatch starts only when the scene's init response lists an event score type
            // of 1, and only if it is not already running, so repeated ability uses do not call
            // StartStopwatch again.
            bool is_battle_stop = false;
            if (field_fsm_.InitResponse != null)
            {
                foreach(var score_event in field_fsm_.InitResponse.EventScoreTypeList)
                {
                    if(score_event.eventScoreType == 1)
                    {
                        is_battle_stop = true;
                        break;
                    }
                }
            }

            if (!is_battle_stop)
            {
                return;
            }

            if (!field_fsm_.FieldInfoItem.IsRunningStopWatch())
            {
                field_fsm_.FieldInfoItem.StartStopwatch();
            }
        }
        /**
         * @brief 受信用データ局
         */
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        /**
         * @brief 送信用データ局
         */
        public class SendData
        {
            public int asset_category_;
            public long[] target_list_;
            /// <summary>
            /// UpdateAbilityCommand matches parked entries on this value together with player_id_.
            /// </summary>
            public int action_count_;
            public long player_id_ = -1;
            public int ability_id_ = -1;
            public int seed_ = -1;
            public int index_ = -1;
        }
    }
}

/*
 * Brings one character's HP, status effects and hate target in line with a snapshot received from
 * the network. AddCommand unpacks SendData and queues it on the container. Run overwrites max and
 * current HP and compares the character's active statuses with ailment_list_ in two passes. It
 * then updates hate, facing and name colour.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_SyncParam : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {

        }

        public class SendData
        {
            public int[] ailment_list_ = null;
            public long player_id_ = -1;
            public long current_hp_ = -1;
            public long current_max_hp_ = -1;
            public long hate_target_id_ = -1;
        }

        CpBattleLuaPartyContainer party_ = null;
        CpBattleCharaStatusExecuter executer_ = null;
        /// <summary>
        /// Local player id, read once at construction and used for name colouring in Run.
        /// </summary>
        long self_id_ = 0L;

        /// <summary>
        /// Shared request with time -1. Its ID is overwritten for each status that Run adds, so
        /// afterwards it holds only the last ID used.
        /// </summary>
        CpBattleCharaStatus.BattleStatusRequest status_request_ = new CpBattleCharaStatus.BattleStatusRequest();

        public CpBattleCommand_SyncParam(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
            self_id_ = system.GetSelfID();
            status_request_.SetTime(-1);
            var scene = UnityEngine.Object.FindObjectOfType<CpBattleSceneFsm>();
            if (scene != null)
            {
                executer_ = scene.StatusExecuter;
            }
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            var recv_data = new RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            container_.AddCommand(recv_data);
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            CpBattleCommand_SyncParam.RecieveData recv = data as CpBattleCommand_SyncParam.RecieveData;
            if (recv == null)
            {
                return;
            }
            SendData send = recv.Data;
            // Player ids that are not in the party are ignored.
            CpBattleCharaAccessor target = party_.GetCharacterByID(send.player_id_, false);
            if (target == null)
            {
                return;
            }
            var paramater = target.GetParameter();
            paramater.SetCurrentMaxHp(send.current_max_hp_);
            paramater.SetCurrentHp(send.current_hp_);

            //ステータス同期処理
            //今の状態と比較し、今にあって送られ手きたレコードにないステータスは取り除くリクエストを作る
            var status = target.GetStatus();
            var now_state_list = status.GetList();
            var new_state_list = send.ailment_list_;
            int stid = -1;
            // First pass: every currently valid status whose ID is absent from ailment_list_ gets
            // a remove request. Example: with active statuses {3, 5} and a list of [5, 7], status
            // 3 is removed.
            for (int i = 0; i < now_state_list.Count; ++i)
            {
                stid = now_state_list[i].ID;
                if (!status.IsValid(stid))
                {
                    continue;
                }
                if (Array.FindIndex(new_state_list, x => x == stid) != -1)
                {
                    continue;
                }
                status.AddRemoveRequest(stid);
            }

            //送られたステータスを走査し、今の状態に１つも無ければ追加する
            for (int i = 0; i < new_state_list.Length; ++i)
            {
                // Second pass: IDs in the list that are not already valid are added through the
                // status executer. With the example above, 7 is added and 5 is left alone.
                if (status.IsValid(new_state_list[i]))
                {
                    continue;
                }
                status_request_.SetID(new_state_list[i]);
                executer_.AddStatus(target, status_request_);
            }

            // The hate pair is recorded even when the hate target is not in the party. Only the
            // facing turn needs hate_target to resolve, and the name colour is refreshed either
            // way.
            var hate_system = target.GetHateSystem();
            hate_system.UpdateHate(send.player_id_, send.hate_target_id_);
            var modelctrl = target.GetModelControl();
            var hate_target = party_.GetCharacterByID(send.hate_target_id_, false);
            if (hate_target != null)
            {
                modelctrl.LookTarget(hate_target, 1.0f);
            }
            party_.UpdatePlayerNameColor(self_id_, target, send.hate_target_id_);
        }
    }
}

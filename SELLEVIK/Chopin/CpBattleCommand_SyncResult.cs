/*
 * Receives the battle result synced over the network and records it locally, along with rewards.
 * Send packs a SendData and passes it to the container under this command's TypeID. On receipt,
 * AddCommand unpacks the data and calls Run at once. Run writes a result only when the stored one
 * allows it, maps win_team_ to a result code and stores the whole payload. It then adds dropped
 * items and gil through the network item manager.
 */
using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_SyncResult : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        public class ItemData
        {
            public int item_id_ = -1;
            public int category_id_ = 0;
            public int count_ = 0;
            public int container_id_ = -1;
            public int rank_ = 1;
        }

        /// <summary>
        /// Result payload. win_team_ holds a CpBattleCommand_SetPlayerVictory.WinTeam value as an
        /// int and defaults to None.
        /// </summary>
        public class SendData
        {
            public int get_job_exp_ = 0;
            public int total_job_exp_ = 0;
            public int get_gil_ = 0;
            public CpPhotonServerRequest.ItemInfo[] drop_list_ = null;
            public CpPhotonServerRequest.FaithExp[] faith_data_list_ = null;
            public int clan_count_ = 0;
            public int group_count_ = 0;
            public int happy_power_ = 0;
            public int win_team_ = (int)CpBattleCommand_SetPlayerVictory.WinTeam.None;
        }

        CpBattleLuaSystem system_ = null;
        CpBattleSceneFsm scene_ = null;

        public CpBattleCommand_SyncResult(CpBattleLuaSystem system)
            : base(system)
        {
            system_ = system;
            scene_ = UnityEngine.Object.FindObjectOfType<CpBattleSceneFsm>();
        }

        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            var recv_data = new RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            Run(recv_data);
        }

        /// <summary>
        /// A null payload sends nothing.
        /// </summary>
        public void Send(SendData data)
        {
            if (data == null)
            {
                return;
            }
            container_.SendBattleCommand(TypeID, CpPhotonServerRequest.ClassToPack<SendData>(data));
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            var res_header = data as CpBattleCommand_SyncResult.RecieveData;
            if (res_header == null)
            {
                return;
            }
            var res_data = res_header.Data;
            int current_result = system_.GetBattleResult();
            // Only a stored result of 0 or -5 may be replaced. Any other stored value is kept, and
            // this synced data, including its items and gil, is not applied.
            if (current_result != 0 && current_result != -5)
            {
                return;
            }
            //結果は基本プレイヤー予め上書きや中断指定されていなければプレイヤー側にする
            //パーティが負けたら負け、
            int result = 0;

            // Player maps to 1 and Enemy to -1. Both, and any other value including None, map to
            // -2 and mark the scene as finished with an error: the reason is BadDestroy for Both
            // and BadFinish otherwise. Example: win_team_ Enemy stores -1 with no error flag.
            if (res_data.win_team_ == (int)CpBattleCommand_SetPlayerVictory.WinTeam.Player)
            {
                result = 1;
            }
            else if (res_data.win_team_ == (int)CpBattleCommand_SetPlayerVictory.WinTeam.Enemy)
            {
                result = -1;
            }
            else if (res_data.win_team_ == (int)CpBattleCommand_SetPlayerVictory.WinTeam.Both)
            {
                scene_.Setting.reason_ = CpBattleSafeGuard.ErrorCode.BadDestroy;
                scene_.Setting.finish_with_error_ = true;
                result = -2;//失敗扱い
            }
            else
            {
                scene_.Setting.reason_ = CpBattleSafeGuard.ErrorCode.BadFinish;
                scene_.Setting.finish_with_error_ = true;
                result = -2;//失敗扱い
            }
            // The result code is set first, then the payload is stored and rewards are granted.
            // All three happen for every accepted sync, error results included.
            system_.SetBattleResult(result);
            system_.AddResult(res_data);
            AddResultItem(res_data);
        }

        /// <summary>
        /// Adds drops and gil to the network manager's item manager; with no network manager or
        /// item manager, nothing is granted. A null drop list skips the items, but gil is still
        /// added.
        /// </summary>
        private void AddResultItem(CpBattleCommand_SyncResult.SendData result)
        {
            var network = UnityEngine.Object.FindObjectOfType<CpPhotonNetworkManager>();
            if (network == null)
            {
                return;
            }

            var manager = network.ItemManager;
            if (manager == null)
            {
                return;
            }
            if (result.drop_list_ != null)
            {
                manager.AddItem(result.drop_list_);
            }
            manager.PlusGil(result.get_gil_);
        }
    }
}

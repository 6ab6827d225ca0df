/*
 * Requests a player's battle parameters from the Photon server and, when the reply arrives as
 * packed bytes, applies it to the local party. AddCommand unpacks the reply into SendData and
 * queues it on the shared command container. Run acts only when request_character_ matches the
 * local player's id. It then walks three optional arrays in turn: HP and combat-power sync, status
 * effects, and hate targets. An entry naming a character that is not in the party is skipped on
 * its own, and the rest of the update still applies.
 */
using UnityEngine;
using System;

namespace SELLEVIK.Chopin
{
    public class CpBattleCommand_RequestBattleParam : CpBattleCommandContainer.CommandBase
    {
        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        /// <summary>
        /// One hate entry: the character with Id turns to and hates the character with Target. Both
        /// default to -1 and must resolve to party members, or Run skips the entry.
        /// </summary>
        public class HateSingleData
        {
            public long Id = -1;
            public long Target = -1;
        }

        /// <summary>
        /// One status to apply in Run: status_id_ goes on the character target_id_ with time_ as
        /// the request's time.
        /// </summary>
        public class StatusSingleData
        {
            public long target_id_ = -1;
            public int status_id_ = -1;
            public float time_ = 0.0f;
            public float value_ = 0.0f;
        }

        /// <summary>
        /// Per-character sync record: Run writes mhp_ and hp_ into the character's current
        /// parameters, total_power_ into the player status UI and request_number_ into the
        /// character's request count.
        /// </summary>
        public class CharaSyncData
        {
            public long hp_ = 0;
            public long mhp_ = 0;
            public int total_power_ = 0;
            public int request_number_ = 0;
            public long id_ = -1L;
        }

        /// <summary>
        /// Whole reply payload. Any of the three arrays may be null, and Run then skips that
        /// section. request_character_ names the player who asked, and only that client applies the
        /// data.
        /// </summary>
        public class SendData
        {
            public CharaSyncData[] sync_data_ = null;
            public StatusSingleData[] status_data_ = null;
            public HateSingleData[] hate_data_ = null;
            public long request_character_ = -1L;
        }

        CpBattleLuaPartyContainer party_ = null;
        CpBattleLuaSystem system_ = null;
        CpBattleCharaStatusExecuter status_executer_ = null;

        /// <summary>
        /// The battle scene object must already exist when this command is built, because its
        /// StatusExecuter is read from it directly and cached for Run.
        /// </summary>
        public CpBattleCommand_RequestBattleParam(CpBattleLuaSystem system)
            : base(system)
        {
            party_ = system.PartyContainer;
            system_ = system;
            CpBattleSceneFsm scene = UnityEngine.Object.FindObjectOfType<CpBattleSceneFsm>();
            status_executer_ = scene.StatusExecuter;
        }

        /// <summary>
        /// A payload that unpacks to null is dropped. Otherwise it is wrapped with this command's
        /// TypeID and handed to container_ rather than run here; Run below casts it back to
        /// RecieveData.
        /// </summary>
        public override void AddCommand(byte[] command)
        {
            var data = CpPhotonServerRequest.ClassToUnPack<SendData>(command);
            if (data == null)
            {
                return;
            }
            var recv_data = new RecieveData();
            recv_data.Data = data;
            recv_data.SetID(TypeID);
            container_.AddCommand(recv_data);
        }

        /// <summary>
        /// Asks the server for the battle parameters of playerid in the current battle. In tutorial
        /// battles nothing is sent, so no reply follows.
        /// </summary>
        public void Send(long playerid)
        {
            if (container_.IsTutorial)
            {
                return;
            }
            CpPhotonServerRequest.OpRequestBattleParam(container_.BattleID, playerid);
        }

        /// <summary>
        /// Builds a sync record from a live character, filling only hp_ and id_; mhp_, total_power_
        /// and request_number_ keep their default of 0.
        /// </summary>
        private CharaSyncData MakeCharacterSyncData(CpBattleCharaAccessor character)
        {
            var response = new CharaSyncData();
            var paramater = character.GetParameter();
            response.hp_ = paramater.GetCurrentHp();
            response.id_ = character.GetID();
            return response;
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {
            //自身宛でないならなにもしない
            var request_data = data as CpBattleCommand_RequestBattleParam.RecieveData;
            // Command data of any other type is ignored.
            if (request_data == null)
            {
                return;
            }
            var command_data = request_data.Data;
            long self_id = system_.GetSelfID();
            // Every client can receive the reply; only the one whose self id equals
            // request_character_ applies it. For example, with self id 42 and request_character_
            // 17, Run returns here.
            if (self_id != command_data.request_character_)
            {
                return;
            }
            CpBattleCharaAccessor character = null;
            CpBattleCharaCurrentParameter character_parameter = null;
            // Looked up once per Run. If no player status UI exists, combat power is skipped, but
            // HP and the request count still sync.
            var container = UnityEngine.Object.FindObjectOfType<CpBattleUIPlayerStatusContainer>();
            //パラメータ同期
            var sync_datas = command_data.sync_data_;
            if (sync_datas != null)
            {
                for (int i = 0; i < sync_datas.Length; ++i)
                {
                    character = party_.GetCharacterByID(sync_datas[i].id_);
                    if (character == null)
                    {
                        continue;
                    }
                    character_parameter = character.GetParameter();
                    character_parameter.SetCurrentMaxHp(sync_datas[i].mhp_);
                    character_parameter.SetCurrentHp(sync_datas[i].hp_);
                    if (container != null)
                    {
                        container.SetTotalCombatPower(sync_datas[i].id_, sync_datas[i].total_power_);
                    }
                    character.UpdateRequestCount(sync_datas[i].request_number_);
                }
            }

            //ステータス処理
            CpBattleCharaStatus.BattleStatusRequest request = null;
            var status_datas = command_data.status_data_;
            if (status_datas != null)
            {
                for (int i = 0; i < status_datas.Length; ++i)
                {
                    character = party_.GetCharacterByID(status_datas[i].target_id_);
                    if (character == null)
                    {
                        continue;
                    }
                    // A fresh request is made per entry, so each AddStatus call gets its own ID
                    // and time.
                    request = new CpBattleCharaStatus.BattleStatusRequest();
                    request.SetID(status_datas[i].status_id_);
                    request.SetTime(status_datas[i].time_);
                    status_executer_.AddStatus(character, request);
                }
            }

            //ヘイトとデフォルト攻撃力
            var hate_datas = command_data.hate_data_;
            CpBattleHateSystem hate_system = null;
            CpBattleCharaAccessor hate_target = null;
            CpBattleCharaModelControl model_control = null;
            if (hate_datas != null)
            {
                for (int i = 0; i < hate_datas.Length; ++i)
                {
                    character = party_.GetCharacterByID(hate_datas[i].Id);
                    hate_target = party_.GetCharacterByID(hate_datas[i].Target);
                    // Both ends must be in the party. A hate entry whose character or target is
                    // unknown is skipped entirely: there is no turn, no hate update and no
                    // name-colour refresh.
                    if (character == null || hate_target == null)
                    {
                        continue;
                    }
                    model_control = character.GetModelControl();
                    // Turns the model toward the hate target, then records the hate pair and
                    // refreshes name colouring relative to the local player.
                    model_control.LookTarget(hate_target, 1.0f);
                    hate_system = character.GetHateSystem();
                    hate_system.UpdateHate(hate_datas[i].Id, hate_datas[i].Target);
                    party_.UpdatePlayerNameColor(system_.GetSelfID(), character, hate_datas[i].Target);
                }
            }
        }
    }
}

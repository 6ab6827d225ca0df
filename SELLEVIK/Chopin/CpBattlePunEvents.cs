//
// バトルパート用PUNイベントハンドリングクラス.
// battle_systemコンポーネントと同一階層にアタッチすること.
//
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Routes Photon events received during the battle scene by event code. Most cases are first
    /// filtered to the local battle by spawn ID. Each one then feeds a command instance, updates
    /// the Lua battle system, or starts loading a player's character model.
    /// </summary>
    public class CpBattlePunEvents : MonoBehaviour
    {
        /// <summary>
        /// These sibling components are looked up once in Awake and never fetched again, so they
        /// must already be on this GameObject when Awake runs.
        /// </summary>
        CpBattleCommandContainer command_container_;
        CpBattleLuaSystem battle_system_;
        CpBattleSceneFsm battle_scene_;
        /// <summary>
        /// Loaders waiting for a RequestUserSetUpData reply. Each reply goes to the first loader
        /// whose UserId matches, and that loader is then removed, so it is served at most once.
        /// </summary>
        List<BattleCharaModelLoader> model_loader_list_ = new List<BattleCharaModelLoader>();

        // バトルログ処理
        public event System.Action<byte[]> OnBattleSessionLog;

        void Awake()
        {
            // アタッチしているゲームオブジェクトからコンポーネント検索
            command_container_ = this.gameObject.GetComponent<CpBattleCommandContainer>();
            battle_system_ = this.gameObject.GetComponent<CpBattleLuaSystem>();
            battle_scene_ = this.gameObject.GetComponent<CpBattleSceneFsm>();
        }

        // Use this for initialization
        void Start()
        {
            // Events raised before Start are not seen by this handler. The matching unsubscribe in
            // OnDestroy stops the static Photon event from calling into this component after it is
            // destroyed.
            PhotonNetwork.OnEventCall += this.OnEvent;
        }

        void OnDestroy()
        {
            PhotonNetwork.OnEventCall -= this.OnEvent;
        }

        public void AddModelLoader(BattleCharaModelLoader loader)
        {
            model_loader_list_.Add(loader);
        }

        /// <summary>
        /// content is the raw payload, normally a byte[] that each case unpacks with ClassToUnPack;
        /// senderid is not used. Since nothing follows the switch, a return inside a case ends
        /// handling just as break does.
        /// </summary>
        void OnEvent(byte event_code, object content, int senderid)
        {
            switch (event_code)
            {
                // バトルコマンド実行通知
                case CpPhotonServerRequest.EventCode.BattleCommand:
                    var command_response
                        = CpPhotonServerRequest.ClassToUnPack
                        <CpPhotonServerRequest.CpBattleCommandRequest>
                        (content as byte[]);

                    // Commands for another spawn are dropped, so only the battle this client
                    // belongs to receives them.
                    if (battle_system_.GetSpawnID() != command_response.SpawnId) return;

                    // The response Id picks which command instance gets the packed command. An
                    // unknown Id gives null, and the event is ignored.
                    var command = command_container_.GetCommandInstance(command_response.Id);

                    if (command != null)
                    {
                        command.AddCommand(command_response.Command);
                    }
                    break;

                // 戦闘状態異常通知
                case CpPhotonServerRequest.EventCode.StartEnemyStatus:

                    // Unlike BattleCommand, this payload is handed over still packed, and the
                    // spawn ID is not checked.
                    var abnormal_response = command_container_.GetCommandInstance<CpBattleCommand_StartEnemyStatus>
                        (CpBattleCommandContainer.CommandType.StartEnemyStatus);

                    if (abnormal_response != null)
                    {
                        abnormal_response.AddCommand(content as byte[]);
                    }
                    break;

                // バトルセッション通信応答
                case CpPhotonServerRequest.EventCode.StartBattleSession:
                    var start_response
                    = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpStartBattleSessionResponse>(content as byte[]);

                    // A null unpack result, a different spawn ID, or a battle result other than
                    // BATTLERESULT_NODEF or BATTLERESULT_TRANS skips loading. The nested ifs
                    // together accept exactly those two results.
                    if (start_response == null) return;
                    if (start_response.SpawnId != battle_system_.GetSpawnID()) return;
                    if (battle_system_.GetBattleResult() != CpBattleLuaSystem.BATTLERESULT_NODEF)
                    {
                        if (battle_system_.GetBattleResult() != CpBattleLuaSystem.BATTLERESULT_TRANS) return;
                    }

                    LoadCharacter(start_response.PlayerId);
                    break;

                // バトルセッション通信応答
                case CpPhotonServerRequest.EventCode.LeavePlayerBattleSession:
                    var player_response
                    = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpLeavePlayerBattleSessionResponse>(content as byte[]);

                    // spawn idが違えば処理しない
                    if (battle_system_.GetSpawnID() != player_response.SpawnID) return;

                    // メンバー削除
                    battle_system_.PartyContainer.AddRemoveMember(player_response.PlayerID);
                    break;

                // バトル前ステータス取得コマンド
                case CpPhotonServerRequest.EventCode.RequestBattleParam:
                    // Same pattern as StartEnemyStatus: the raw bytes go to the RequestBattleParam
                    // command instance without unpacking or a spawn check.
                    var param_command = command_container_.GetCommandInstance<CpBattleCommand_RequestBattleParam>
                        (CpBattleCommandContainer.CommandType.RequestBattleParam);

                    if (param_command != null)
                    {
                        param_command.AddCommand(content as byte[]);
                    }
                    break;

                // バトル開始通知
                case CpPhotonServerRequest.EventCode.BattleStartInfo:
                    var battle_start_info
                        = CpPhotonServerRequest.ClassToUnPack<BattleStartInfomation>(content as byte[]);

                    if (battle_start_info == null) return;
                    // Enemy group type and ability list are applied as received; this event has no
                    // spawn ID check.
                    battle_system_.SetEnemyGroupType(battle_start_info.GroupType);
                    battle_system_.UpdateTpInfomation(battle_start_info.AbilityList);
                    break;

                // ロードリスト比較
                case CpPhotonServerRequest.EventCode.CompareLoadingList:
                    var response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpCompareLodingListResponse>
                        (content as byte[]);

                    // A different spawn or a null SubList ends handling. Each ID in SubList goes
                    // through LoadCharacter, which skips players that have no loader.
                    if (battle_system_.GetSpawnID() != response.SpawnId) return;
                    if (response.SubList == null) return;

                    for (int i = 0; i < response.SubList.Length; i++)
                    {
                        LoadCharacter(response.SubList[i]);
                    }
                    break;

                // エラーレスポンス
                case CpPhotonServerRequest.EventCode.ServerError:
                    var error_response
                        = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpServerErrorResponse>(content as byte[]);

                    // The result is read before ResetLoader, and ResetLoader runs for every server
                    // error whatever its message.
                    var result = battle_system_.GetBattleResult();
                    battle_system_.ResetLoader();

                    // is_battle is the same NODEF-or-TRANS test that gates character loading in
                    // StartBattleSession.
                    var is_battle = result == CpBattleLuaSystem.BATTLERESULT_NODEF
                        || result == CpBattleLuaSystem.BATTLERESULT_TRANS;

                    // 先にセッションを抜けられたとき
                    if (error_response.ErrorMessage.Equals("BattleCommand : You are not joined battle session.")
                        && is_battle)
                    {
                        // Only these two exact message texts, and only while is_battle holds, turn
                        // the result into UNEXPECTED_ERROR. The reason written into the scene's
                        // Setting records which of the two messages arrived.
                        battle_system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR);
                        // battle_scene_ is null when no CpBattleSceneFsm sits on this GameObject;
                        // the battle result is still set in that case.
                        if (battle_scene_ != null)
                        {
                            battle_scene_.Setting.reason_ = (int)CpBattleSceneFsm.ERRORREASON.ERROR_CODE_RECIEVE;
                        }
                    }
                    else if (error_response.ErrorMessage.Equals("LifeCycle End")
                        && is_battle)
                    {
                        battle_system_.SetBattleResult(CpBattleLuaSystem.BATTLERESULT_UNEXPECTED_ERROR);
                        if (battle_scene_ != null)
                        {
                            battle_scene_.Setting.reason_ = (int)CpBattleSceneFsm.ERRORREASON.TIMEOUT_FINISH_RECIEVE;
                        }
                    }
                    break;

                case CpPhotonServerRequest.EventCode.BattleSessionLog:
                    // The log bytes are forwarded unparsed; with no subscribers the
                    // null-conditional call does nothing.
                    OnBattleSessionLog?.Invoke(content as byte[]);
                    break;

                case CpPhotonServerRequest.EventCode.BattleSystemMessage:
                    var systemmessage_response = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpBattleSystemMessage>(content as byte[]);
                    if (systemmessage_response != null)
                    {
                        // This searches the whole scene rather than using battle_scene_, so the
                        // FSM does not have to live on this GameObject.
                        var battle_scene = GameObject.FindObjectOfType<CpBattleSceneFsm>();
                        battle_scene.ShowBattleSystemMessage(systemmessage_response.MessageID);
                    }
                    break;

                case CpPhotonServerRequest.EventCode.RequestUserSetUpData:
                    var user_setup_data = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpResponseUserSetUpData>(content as byte[]);
                    if (user_setup_data != null)
                    {
                        // Matches a loader registered through AddModelLoader by UserId. Because it
                        // is removed after SetPhotonCharaInfo, a second reply for the same user
                        // reaches the next matching loader, if any, or is ignored.
                        var loader = model_loader_list_.Find(x => x.UserId == user_setup_data.UserId);
                        if (loader != null)
                        {
                            loader.SetPhotonCharaInfo(user_setup_data);
                            model_loader_list_.Remove(loader);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts loading a joining player's character with the battle system's shared audio,
        /// effect, model and motion containers. A missing loader ends quietly; once LoadingPermit
        /// is false, the loader is destroyed instead of used.
        /// </summary>
        void LoadCharacter(long playerid)
        {
            // guiloaderを取得
            var gui_loader = battle_system_.GetLoader(playerid);

            // 取得できなければ終了(先にセッションを抜けているので当たり前だが)
            if (gui_loader == null) return;

            // シーンを抜けていたら、characterはロードしない
            if (battle_system_.LoadingPermit == false)
            {
                GameObject.Destroy(gui_loader);
                return;
            }

            // エントリー時はステージに表示する
            gui_loader.EntryMode = BattleCharaLoader.Mode.ENTER_STAGE;

            // ロード設定
            var setting = new BattleCharaLoader.LoaderSetting();
            setting.audio_container_ = battle_system_.AudioContainer;
            setting.effect_container_ = battle_system_.EffectContainer;
            setting.index_ = battle_system_.GetBuilderIndex();
            setting.model_container_ = CpCharacterModelContainer.Instance;
            setting.motion_container_ = battle_system_.GetMotionContainer();
            setting.system_ = battle_system_;
            setting.user_id_ = playerid;
            // user_type_ is fixed at 0 for every player loaded through this path.
            setting.user_type_ = 0;

            // ロード開始
            gui_loader.Load(setting);
        }
    }
}

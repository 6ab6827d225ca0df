/*
 * Builds a debug request that applies a status-ailment group to one team and sends it to the
 * battle. SendAddStatus packs the inspector fields into CommandData and wraps those bytes with
 * command ID 2 in SendData. SendCommand then packs the wrapper again and sends it under the
 * current spawn ID. Nothing is sent when the scene has no CpBattleLuaSystem, because the spawn ID
 * is then -1.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugAddStatus : MonoBehaviour {
	public enum DEBUG_COMMAND {
		AddStatus = 2,
	};

	[SerializeField]
	int status_ailment_group_id_;
	
	[SerializeField]
	float value_;
	
	[SerializeField]
	float time_;

	[SerializeField]
	CpBattleSceneFsm.TeamIndex team_ = CpBattleSceneFsm.TeamIndex.Player;

	/*! @brief	更新 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	public void SendAddStatus() {
		CommandData data = new CommandData();
		// The team enum is sent as its integer value.
		data.party_id_ = (int)team_;
		data.value_ = value_;
		data.time_ = time_;
		data.id_ = status_ailment_group_id_;
		
		// The payload is packed first and stored as bytes inside the wrapper; SendCommand packs
		// the wrapper a second time.
		byte[] pack_data = CpPhotonServerRequest.ClassToPack<CommandData>( data );
		CpBattleCommand_DebugRequest.SendData req_data = new CpBattleCommand_DebugRequest.SendData();
		req_data.command_id_ = (int)DEBUG_COMMAND.AddStatus;
		req_data.command_data_ = pack_data;
		SendCommand(req_data);
	}

	/*! @brief	BattleLoaderにデータ送信 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	void SendCommand(CpBattleCommand_DebugRequest.SendData data) {
		int spawnId = -1;
		spawnId = GetSpawnID();
		
		// SpawnIdが取得できない場合は送らない
		// バトル中のみ送られてくるので
		if (spawnId == -1) {
			return;
		}
		
		byte[] packData = CpPhotonServerRequest.ClassToPack< CpBattleCommand_DebugRequest.SendData >( data );
		
		CpPhotonServerRequest.OpBattleCommand(29, spawnId, packData);
	}
	
	/*! @brief	SpawnIDの取得 */
	private int GetSpawnID() {
		// The scene is searched on every send, so this component works once a battle exists, even
		// if it was created before the battle loaded.
		CpBattleLuaSystem luaSystem = FindObjectOfType<CpBattleLuaSystem>();
		
		// バトルロードが始まっていないとき
		if (luaSystem == null) {
			return -1;
		}
		
		return luaSystem.GetSpawnID();
	}


	/*! @brief	データクラス */
	public class CommandData {
		/// <summary>
		/// SendAddStatus sets all four fields, so these defaults are not what it sends.
		/// </summary>
		public int party_id_ = 1;
		public float value_;
		public float time_;
		public int id_ = -1;
    }

	// データクラス
	public class CpBattleCommand_DebugRequest {
		// 送信用データ
		public class SendData {
			// デバッグコマンドIut
        	public int command_id_ = -1;

			// パックデータ
        	public byte[] command_data_;
		}
	}
}
}

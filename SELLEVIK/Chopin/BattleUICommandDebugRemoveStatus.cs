/*
 * Sends a debug request that removes a status-ailment group from one team, with an optional force
 * setting. SendRemoveStatus fills CommandData from inspector fields and wraps it with command ID
 * 9. SendCommand packs the wrapper again and sends it with the current spawn ID. The request is
 * dropped when the scene has no CpBattleLuaSystem.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugRemoveStatus : MonoBehaviour {
	public enum DEBUG_COMMAND {
		RemoveStatus = 9,
	};

	[SerializeField]
	int status_ailment_group_id_;

	[SerializeField]
	bool force_;

	[SerializeField]
	CpBattleSceneFsm.TeamIndex team_ = CpBattleSceneFsm.TeamIndex.Player;
	
	/*! @brief	更新 */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	public void SendRemoveStatus() {
		CommandData data = new CommandData();
		data.party_id_ = (int)team_;
		// The bool is sent as an int, 1 for true and 0 for false.
		data.force_ = force_ ? 1 : 0;
		data.id_ = status_ailment_group_id_;

		// The inner payload becomes bytes inside SendData, and SendCommand packs the whole wrapper
		// a second time.
		byte[] pack_data = CpPhotonServerRequest.ClassToPack<CommandData>( data );
		CpBattleCommand_DebugRequest.SendData req_data = new CpBattleCommand_DebugRequest.SendData();
		req_data.command_id_ = (int)DEBUG_COMMAND.RemoveStatus;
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
		// The battle system is looked up afresh on each send, so a missing battle only blocks that
		// one request.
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
		/// SendRemoveStatus overwrites all three fields, so these -1 defaults are not what it
		/// sends.
		/// </summary>
		public int party_id_ = -1;
		public int id_ = -1;
		public int force_ = -1;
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

/*
 * Sends a debug battle command, chosen by request_command_ in the inspector, that carries the
 * local user's ID and the selected target's ID. SendRequest reads both IDs from scene objects,
 * packs them into CommandData, and wraps them with the command ID in SendData. SendCommand packs
 * that again and sends it under the current spawn ID. The request is dropped when the scene has no
 * CpBattleLuaSystem.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugAutoMata : MonoBehaviour {
	[SerializeField]
	int request_command_;

	/*! @brief	リクエスト */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	public void SendRequest() {
		CommandData data = new CommandData();
		// Falls back to 0 when no battle system exists, but that case never reaches the network,
		// because SendCommand then gets a spawn ID of -1.
		data.user_id_ = GetUserID();
		// Falls back to -1 when no CpBattleLuaTargetSystem exists. Unlike the user ID fallback,
		// this value can still be sent, because the spawn ID depends only on CpBattleLuaSystem.
		data.target_id_ = GetTargetID();

		byte[] pack_data = CpPhotonServerRequest.ClassToPack<CommandData>( data );
		CpBattleCommand_DebugRequest.SendData req_data = new CpBattleCommand_DebugRequest.SendData();
		// The command ID comes from the inspector, so this one class can issue any request whose
		// payload is a user and a target.
		req_data.command_id_ = request_command_;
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
		CpBattleLuaSystem luaSystem = FindObjectOfType<CpBattleLuaSystem>();
		
		// バトルロードが始まっていないとき
		if (luaSystem == null) {
			return -1;
		}
		
		return luaSystem.GetSpawnID();
	}
	
	/*! @brief	ユーザーID取得 */
	private long GetUserID() {
		CpBattleLuaSystem luaSystem = FindObjectOfType<CpBattleLuaSystem>();
		
		// バトルロードが始まっていないとき
		if (luaSystem == null) {
			return 0;
		}
		
		return luaSystem.GetSelfID();
	}

	/*! @brief	ターゲット取得 */
	private long GetTargetID() {
		CpBattleLuaTargetSystem targetSystem = FindObjectOfType<CpBattleLuaTargetSystem>();
		
		// バトルロードが始まっていないとき
		if (targetSystem == null) {
			return -1;
		}
		
		return targetSystem.GetSelectID();
	}

	/*! @brief	データクラス */
	public class CommandData {
		/// <summary>
		/// SendRequest overwrites both fields, so these defaults are not what it sends.
		/// </summary>
		public long user_id_ = 1;
		public long target_id_;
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

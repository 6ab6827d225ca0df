/*
 * Sends an inspector-chosen debug battle command whose only payload is the local user's ID.
 * SendRequest packs CommandData, wraps it with request_command_ in SendData, and passes it to
 * SendCommand. SendCommand packs the wrapper again and sends it under the current spawn ID. Both
 * IDs come from the scene's CpBattleLuaSystem, so without one the request is never sent.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
/*! @brief	デバッグコマンド呼び出しクラス */
public class BattleUICommandDebugRequestCommand : MonoBehaviour {
	[SerializeField]
	int request_command_;

	/*! @brief	リクエスト */
	[System.Diagnostics.Conditional("DEV_DEBUG")]
	public void SendRequest() {
		CommandData data = new CommandData();
		// Returns 0 when no battle system exists; that value cannot reach the network, because
		// SendCommand then gets a spawn ID of -1.
		data.user_id_ = GetUserID();

		byte[] pack_data = CpPhotonServerRequest.ClassToPack<CommandData>( data );
		CpBattleCommand_DebugRequest.SendData req_data = new CpBattleCommand_DebugRequest.SendData();
		req_data.command_id_ = request_command_;
		req_data.command_data_ = pack_data;
		SendCommand( req_data );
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
		
		// The outer bytes hold both the command ID and the inner payload bytes.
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

	/*! @brief	データクラス */
	public class CommandData {
		/// <summary>
		/// SendRequest overwrites this before packing.
		/// </summary>
		public long user_id_ = 1;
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

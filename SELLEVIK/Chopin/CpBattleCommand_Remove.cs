/*
 * Handles removing a player from the party in both directions. Send packs a player ID and sends it
 * under this command's TypeID. AddCommand unpacks incoming bytes and queues them, and Run later
 * passes the player ID to the party container's AddRemoveMember.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// パーティ削除（サーバー->クライアント専用）
	/// </summary>
	public class CpBattleCommand_Remove : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<SendData> {}

		/*
			送信情報
		*/
		public	class	SendData
		{
			/// <summary>
			/// Defaults to -1 until Send or the unpacked payload sets it.
			/// </summary>
			public	long		player_id_		= -1;			//	[01]	切断プレイヤーユーザID
		}

		private	CpBattleLuaPartyContainer  party_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_Remove( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
		}

		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="command">byte列</param>
		public override void AddCommand( byte[] command )
		{
			SendData data = CpPhotonServerRequest.ClassToUnPack<SendData>( command );

			RecieveData command_data  = new RecieveData();
			command_data.Data = data;
			command_data.SetID( TypeID );
			container_.AddCommand( command_data );

		}

		/// <summary>
		/// パーティ削除要求を出す。
		/// </summary>
		public void	Send(
			long player						//	[01]	プレイヤーユーザID
			)
		{
			SendData request  = new SendData();

			request.player_id_ = player;							//	[01]
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="data">受信データ</param>
		public override void Run( CpBattleCommandContainer.CommandData data )
		{
			RecieveData command_data = data as RecieveData;
			if( command_data == null ) 	{ return; }

			SendData recieve = command_data.Data;

			// The ID is passed on without checking that such a member exists here.
			party_.AddRemoveMember( recieve.player_id_ );
		}
	}
}

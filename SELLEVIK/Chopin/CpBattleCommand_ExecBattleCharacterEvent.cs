/*
 * Relays a server order to run a character event. AddCommand unpacks the user and event IDs and
 * queues them on the container. Run later passes both IDs to the battle system's
 * ExecBattleCharacterEvent.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// キャラ行動（サーバー->クライアント専用）
	/// </summary>
	public class CpBattleCommand_ExecBattleCharacterEvent : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<SendData> {}

		/*
			行動情報
		*/
		public	class	SendData
		{
			public	long            UserId;			//	[01]	戦闘参加キャラID
			public  int             EventId;		//	[02]	イベントID
		}
		/// <summary>
		/// Kept because Run needs the system itself, not only its party container.
		/// </summary>
		private	CpBattleLuaSystem	system_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_ExecBattleCharacterEvent( CpBattleLuaSystem system ) : base( system )
		{
			system_ = system;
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

		public override void Run( CpBattleCommandContainer.CommandData data )
		{
			RecieveData command_data = data as RecieveData;
			// Data of another command type is ignored.
			if( command_data == null ) 	{ return; }

			SendData recieve = command_data.Data;

			system_.ExecBattleCharacterEvent( recieve.UserId, recieve.EventId );

		}
	}
}

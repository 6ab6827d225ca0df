/*
 * Tells the server that a character event has finished. It packs the player ID and event ID into
 * SendData and sends them under this command's TypeID; nothing is received here.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/*
		イベント終了要求
	*/
	public class CpBattleCommand_BattleCharacterEventFinish : CpBattleCommandContainer.CommandBase
	{	
		public CpBattleCommand_BattleCharacterEventFinish( CpBattleLuaSystem system ) : base( system )
		{

		}


		public void Send(
			long player						//	[01]	行動プレイヤー
			, int eventid					//	[02]	イベント
		 )
		{
			SendData request  = new SendData();
			request.UserId = player;							//	[01]
			request.EventId = eventid;							//	[02]
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}

		/*
			送信情報
		*/
		public class	SendData
		{
			public long	UserId;				//	[01]	戦闘参加キャラID
			public int	EventId;			//	[02]	イベントID
		}
	}

}

/*
 * Sends the acting player's ID and a target ID to the server as SendData under this command's
 * TypeID; there is no receive or Run path.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// オートバトルターゲット論理要求（サーバー->クライアント専用）
	/// 
	/// オート設定を行います。
	/// </summary>
	public class CpBattleCommand_AutoBattleTargetRequest : CpBattleCommandContainer.CommandBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// 
		/// 
		public CpBattleCommand_AutoBattleTargetRequest( CpBattleLuaSystem system ) : base( system )
		{
		}

		/// <summary>
		/// 送信
		/// </summary>
		public void	Send(
			long player						//	[01]	行動プレイヤー
			, long target					//	[02]	ターゲット
			)
		{
			SendData request  = new SendData();

			request.UserId = player;								//	[01]
			request.TargetId = target;								//	[02]
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}

		/// <summary>
		/// Plain public fields, filled in Send before packing.
		/// </summary>
		public class	SendData
		{
			public long	UserId;				//	[01]	戦闘参加キャラID
			public long	TargetId;			//	[02]	ターゲット
		}

	}
}

/*
 * Sends an auto-battle setting: the acting player, whether auto is on, and a target, packed into
 * SendData under this command's TypeID. There is no receive or Run path.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// オートバトル要求（クライアント->サーバー専用）
	/// 
	/// オート設定を行います。
	/// </summary>
	public class CpBattleCommand_AutoBattleRequest : CpBattleCommandContainer.CommandBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// 
		/// 
		public CpBattleCommand_AutoBattleRequest( CpBattleLuaSystem system ) : base( system )
		{
		}

		/// <summary>
		/// 送信
		/// </summary>
		public void	Send(
			long player						//	[01]	行動プレイヤー
			, bool enable					//	[02]	オートバトル
			, long target					//	[03]	ターゲット
			)
		{
			SendData request  = new SendData();

			request.UserId = player;								//	[01]
			request.TargetId = target;								//	[02]
			request.Enable = enable;								//	[03]
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}

		/// <summary>
		/// Fields are assigned by name in Send, so the parameter order and the field order need not
		/// match.
		/// </summary>
		public class	SendData
		{
			public long	UserId;				//	[01]	戦闘参加キャラID
			public long	TargetId;			//	[02]	ターゲット
			public bool	Enable;				//	[03]	オートバトル
		}

	}
}

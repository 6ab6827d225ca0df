/*
 * Announces that a player joins a party by sending the player ID, the party number and a seed
 * taken from the current frame count.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// パーティ参加要求（クライアント->サーバー専用）
	/// 
	/// パーティ参加することを通知する。
	/// </summary>
	public class CpBattleCommand_EnterParty : CpBattleCommandContainer.CommandBase
	{
		/*
			送信情報
		*/
		public	class	SendData
		{
			public	long		player_id_		= -1;			//	[01]	プレイヤーユーザID
			public	int			party_id_		= -1;			//	[02]	パーティ番号
			public	int			seed_			= -1;			//	Seed値
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// 
		/// 
		public CpBattleCommand_EnterParty( CpBattleLuaSystem system ) : base( system )
		{
		}

		/// <summary>
		/// 送信
		/// </summary>
		public void	Send(
			long player						//	[01]	プレイヤーユーザID
			, int party						//	[02]	パーティ番号
			)
		{
			SendData request  = new SendData();

			request.player_id_ = player;							//	[01]
			request.party_id_ = party;								//	[02]
			// Time.frameCount counts the frames since the game started, so the seed varies with
			// when Send runs.
			request.seed_ = UnityEngine.Time.frameCount;            //    Seed値
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}
	}
}

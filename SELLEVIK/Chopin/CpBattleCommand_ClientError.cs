/*
 * Reports a client-side failure for one user ID by packing it into SendData and sending it under
 * this command's TypeID.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// キャラ行動要求（クライアント->サーバー専用）
	/// 
	/// クライアント処理に異常が発生したことを通知する。
	/// </summary>
	public class CpBattleCommand_ClientError : CpBattleCommandContainer.CommandBase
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
			/// Defaults to -1; Send always overwrites it with the given user ID.
			/// </summary>
			public	long		UserId				= -1;		//	[01]	プレイヤーユーザID
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// 
		/// 
		public CpBattleCommand_ClientError( CpBattleLuaSystem system ) : base( system )
		{
		}

		/// <summary>
		/// 送信
		/// </summary>
		public void	Send(
			long user_id						//	[01]	プレイヤーユーザID
			)
		{
			SendData request  = new SendData();

			request.UserId = user_id;								//	[01]
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}
	}
}

/*
 * Reports to the server that an action has finished. Send fills SendData with the local player's
 * ID, the acting character's ID, the ability, the action count so far and the slot used. It then
 * sends the data under this command's TypeID.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// キャラ行動終了報告（クライアント->サーバー専用）
	/// 
	/// 行動が終了したので報告をおこないます。
	/// </summary>
	public class CpBattleCommand_FinishAction : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<SendData> {}

		/// <summary>
		/// 送信情報
		/// </summary>
		public	class	SendData
		{
			public	long		player_id_      = -1;       //  [1]     終了プレイヤーユーザID
			public	long		actor_id_		= -1;       //	[2]		アビリティ発動者ID
			public	int			ability_id_     = -1;       //  [3]     指定されたアビリティ
			public	int			action_count_   = -1;       //  [4]     現在までの行動回数
			public	int			slot_index_		= -1;		//  [5]     発動したスロット
		}

		private	CpBattleLuaSystem	system_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// 
		/// 
		public CpBattleCommand_FinishAction( CpBattleLuaSystem system ) : base( system )
		{
			system_ = system;
		}

		/// <summary>
		/// 終了報告を出す。
		/// </summary>
		/// <parma name="actor">アビリティ発動者</param>
		public void	Send( CpBattleCharaAccessor actor, int abilityid, int action_count, int slot_index )
		{
			// A null actor sends nothing.
			if( actor == null ) 		{ return; }

			long self_id = system_.GetSelfID();

			SendData request  = new SendData();

			// The sender is always the local player's ID, which can differ from the actor ID
			// below.
			request.player_id_ = self_id;					//	[01]
			request.actor_id_ = actor.GetID();				//	[2]
			request.ability_id_ = abilityid;				//	[3]
			request.action_count_ = action_count;			//	[4]
			request.slot_index_ = slot_index;				//	[5]

			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}
	}
}

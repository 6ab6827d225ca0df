/*
 * Reports an ailment-add step to the server and passes it on to the targets. Send packs the actor
 * ID, AddAilmentIndex and ActionCount, then pops the pending add-ailment entries. It updates the
 * effect target list for the ChangeEffectStatus category and queues an AddStatus Lua request on
 * each target that is found.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 状態異常付与（サーバー->クライアント専用）
	/// 
	/// 計算結果から、エフェクトやダメージ、状態異常付与や回復などの
	/// 命令を行います。
	/// 命令先がすでに別キャラクターだった場合は無視します。
	/// </summary>
	public class CpBattleCommand_AddStatus : CpBattleCommandContainer.CommandBase
	{
		private	CpBattleLuaPartyContainer  party_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_AddStatus( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
		}

		/// <summary>
		/// 送信
		/// </summary>
		/// <parma name="actor">アビリティ発動者</param>
		public void	Send( CpBattleCharaAccessor actor )
		{
			int new_index = 0;
			CpBattleAbilityResult result = actor.GetAbilityResult();
			CpBattleCommand_AbilityRequest.SendData request  = new CpBattleCommand_AbilityRequest.SendData();
			request.actor_id_ = actor.GetID();
			request.index_ = result.AddAilmentIndex;
			request.action_count_ = result.ActionCount;
			// Sent before the pop below, so the request carries the index as it was before
			// popping.
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<CpBattleCommand_AbilityRequest.SendData>( request ) );

			List<CpBattleCommand_AbilityResult.RecieveAddAilmentInfo> requests = result.PopAddAilmentRequest();
			CpBattleLuaRequest lua = null;
			CpBattleCharaAccessor target = null;
			// Read after the pop, so it reflects whatever index the pop leaves.
			new_index = result.AddAilmentIndex;
			result.UpdateEffectTargetList(
				(int)CpItemEffectControl.CategoryType.ChangeEffectStatus,
				new_index
				);

			for( int i = 0; i < requests.Count; ++i )
			{
				target = party_.GetCharacterByID( requests[i].target_id_, false );
				// Targets that are not found are skipped.
				if( target == null ) 			{ continue; }
				lua = new CpBattleLuaRequest();

				lua.SetSignal( "AddStatus" );
				lua.AddParam( "StatusID", requests[i].group_id_ );
				lua.AddParam( "AilmentID", requests[i].ailment_id_ );
				
				// Tutorials pass the received duration; outside tutorials TM is always -1.
				if(container_.IsTutorial){
					lua.AddParam( "TM", requests[i].time_ );
				}else{
					lua.AddParam( "TM", -1f );
				}
				
				lua.AddParam( "Hit", requests[i].hit_ );
				target.AddRequest( lua );

			}
		}
	}
}

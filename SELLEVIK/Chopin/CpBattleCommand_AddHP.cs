/*
 * Reports an HP change to the server and shows it on the targets. Send packs the actor ID and the
 * result's DamageIndex and ActionCount. It then updates the result's effect target list for the
 * ChangeHp category. When show_ui is true, ShowUI turns each popped damage entry into an AddParam
 * Lua request on its target. The result object is the one CpBattleCommand_AbilityResult filled in.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 体力減少（サーバー->クライアント専用）
	/// 
	/// 計算結果から、エフェクトやダメージ、状態異常付与や回復などの
	/// 命令を行います。
	/// 命令先がすでに別キャラクターだった場合は無視します。
	/// </summary>
	public class CpBattleCommand_AddHP : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<CpBattleCommand_AbilityRequest.SendData> {}


		private	CpBattleLuaPartyContainer  party_;
		private long					self_id_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_AddHP( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
			self_id_ = system.GetSelfID();
		}

		/// <summary>
		/// 送信
		/// </summary>
		/// <parma name="actor">アビリティ発動者</param>
		public void	Send( CpBattleCharaAccessor actor, bool show_ui )
		{
			int new_index = 0;
			CpBattleAbilityResult result = actor.GetAbilityResult();
			CpBattleCommand_AbilityRequest.SendData request  = new CpBattleCommand_AbilityRequest.SendData();
			request.actor_id_ = actor.GetID();
			request.index_ = result.DamageIndex;
			request.action_count_ = result.ActionCount;
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<CpBattleCommand_AbilityRequest.SendData>( request ) );

			new_index = result.DamageIndex;
			result.UpdateEffectTargetList(
				(int)CpItemEffectControl.CategoryType.ChangeHp,
				new_index
				);

			if( show_ui == true )
			{
				//	ダメージ演出はダメージ付与要求を待つ
				ShowUI( result, actor.GetID() );
			}
		}

		private	void ShowUI( CpBattleAbilityResult result, long actor_id )
		{
			List<CpBattleCommand_AbilityResult.DamageInfo> damages = result.PopDamageRequest();
			CpBattleCharaAccessor target = null;
			for( int i = 0; i < damages.Count; ++i )
			{
				CpBattleLuaRequest request  = new CpBattleLuaRequest();
				target = party_.GetCharacterByID( damages[i].target_id_, false );
				// Damage on a character that is not found is skipped.
				if( target == null ) 			{ continue; }

				request.SetSignal( "AddParam" );
				// Tutorials use the type TUTORIAL_HP and also pass the local player ID.
				if(container_.IsTutorial){
					request.AddParam( "Type", "TUTORIAL_HP" );
					request.AddParam( "I", self_id_);
				}else{
					request.AddParam( "Type", "HP" );
				}
				request.AddParam( "D", damages[i].damage_ );
				request.AddParam( "H", damages[i].hit_ );
				request.AddParam( "C", damages[i].critical_ );
				request.AddParam( "E", damages[i].element_ );
				request.AddParam( "FC", damages[i].fixed_color_type_ );
				request.AddParam( "A", actor_id );

				string ability_name = string.Empty;
				// Looked up for each entry, using the result's ability ID and asset category.
				AbilityTable.AbilityData ability = AbilityTablePeer.GetAbilityData( result.AbilityID, result.AssetCategory );
				// SP abilities show the bare name; others get a level prefix, so level 3 and the
				// name Fire give LV3 Fire.
				if( ability.AbilityKind == (int)AbilityManager.AbilityKind.SpAbility )
				{
					ability_name = string.Format( "{0}", ability.Name );
				}else{
					ability_name = string.Format( "LV{0} {1}", result.AbilityLevel, ability.Name );
				}
				request.AddParam( "AbilityName", ability_name );

				target.AddRequest( request );
			}
		}
	}
}

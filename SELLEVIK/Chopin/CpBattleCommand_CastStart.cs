/*
 * Shows that a character has started casting. The incoming command is handled inside AddCommand
 * rather than queued for Run. It finds the character and the cast ability. For an enemy it only
 * sets the ability name on the enemy status UI. For anyone else it sets the name on the player
 * status UI, plays PreAction and registers system effect 0.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 詠唱開始（サーバー->クライアント専用）
	/// </summary>
	public class CpBattleCommand_CastStart : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	SendData
		{
			public	long		UserId;
			public	int			AbilityId;
		}

		private	CpBattleLuaPartyContainer  party_;
		/// <summary>
		/// Filled on first use by GetUI and reused after that.
		/// </summary>
		private CpBattleUI                  ui_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_CastStart( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
		}

		private CpBattleUI GetUI()
		{
			if( ui_ != null )			{ return ui_; }
			ui_ = GameObject.FindObjectOfType<CpBattleUI>();
			return ui_;
		}

		/// <summary>
		/// 受信
		/// </summary>
		/// <param name="command">byte列</param>
		public override void AddCommand( byte[] command )
		{
			SendData data = CpPhotonServerRequest.ClassToUnPack<SendData>( command );
			if( data == null ) 			{ return; }

			CpBattleCharaAccessor chara = null;
			if( party_ == null ) 			{ return; }
			chara = party_.GetCharacterByID( data.UserId, true );

			if( chara == null )         { return; }

			// Null unless the base parameter is an enemy one; that result picks the branch below.
			CpBattleCharaEnemyParameter enemy_parameter = chara.GetParameter().GetBaseParameter() as CpBattleCharaEnemyParameter;

			CpBattleUIEnemyStatusContainer enemy_container = GetUI().GetEnemyStatusContainer();
			CpBattleUIPlayerStatusContainer player_container = GetUI().GetPlayerStatusContainer();

			CpBattleLuaAbilityContainer container = chara.GetAbilityContainer();
			if( container == null )     { return; }

			CpBattleLuaAbilityContainer.BattleLuaAbility ability = container.GetAbility( data.AbilityId );
			// Missing data, party, character, ability container or ability each end the handling
			// quietly.
			if( ability == null )		{ return; } 

			if( enemy_parameter != null )
			{
				if( enemy_container != null )
				{
					enemy_container.SetAbilityName( ability, data.UserId );
				}
				// Enemies get no animation and no system effect.
				return;
			}


			if( player_container != null )
			{
				player_container.SetAbilityName( ability, data.UserId );
			}

			{
				CpBattleCharaModelControl model = chara.GetModelControl();
				if( model != null )
				{
					model.Animate( "PreAction" );
				}
			}
			CpBattleSystemEffect system_effect = chara.SystemEffect;
			if( system_effect != null )
			{
				system_effect.Regist( 0 );
			}
		}
	}
}

/*
 * Cancels a character's pending action on the server's order. AddCommand queues the unpacked user
 * ID. Run later zeroes the character's ATB and cast values, clears its Charge ailment, and closes
 * the command UI and the ability name shown for that user. Only after that, and only if PreAction
 * is playing, does it play Cancel and register system effect 0.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// 事前行動キャンセル（サーバー->クライアント専用）
	/// </summary>
	public class CpBattleCommand_PreActionCancel : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<SendData> {}

		/*
			受信データ
		*/
		public	class	SendData
		{
			public	long        UserId;
		}

		private	CpBattleLuaPartyContainer  party_;
		/// <summary>
		/// Looked up in the constructor; GetUI tries again whenever it is still null.
		/// </summary>
		private CpBattleUI                  battle_ui_;

		public CpBattleCommand_PreActionCancel( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
			battle_ui_ = GameObject.FindObjectOfType<CpBattleUI>();
		}

		private CpBattleUI		GetUI()
		{
			if( battle_ui_ != null )		{ return battle_ui_; }
			battle_ui_ = GameObject.FindObjectOfType<CpBattleUI>();
			return battle_ui_;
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

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="data">受信データ</param>
		public override void Run( CpBattleCommandContainer.CommandData data )
		{
			RecieveData command_data = data as RecieveData;
			if( data == null )							{ return; }
			SendData recieve = command_data.Data;


			CpBattleCharaAccessor chara = party_.GetCharacterByID( recieve.UserId, false );
			// Without a character or a model control, nothing is reset.
			if( chara == null ) 			            { return; }

			CpBattleCharaModelControl control = chara.GetModelControl(); 
			if( control == null ) 						{ return; }

			//	チャージをゼロに戻す
			chara.GetParameter().SetAtbValue( 0 );
			chara.GetParameter().SetCastValue( 0 );
			chara.GetStatus().ClearStatus( (int)CpBattleCharaStatus.AilmentCategory.Charge );
			CommandUICancel( recieve.UserId );
			StatusUICancel( recieve.UserId );
			
			//	キャンセルアニメーションが再生できない時は、何もしない
			if( CheckPreCancel( control ) == false )	{ return; }

			// Values and UI were already cleared above, so the early return only skips the
			// animation and the effect.
			control.Animate( "Cancel" );
			CpBattleSystemEffect system_effect = chara.SystemEffect;
			if( system_effect != null )
			{
				system_effect.Regist( 0 );
			}
		}

		private	bool	CheckPreCancel( CpBattleCharaModelControl control )
		{
			// IsAnime is asked about PreAction with 1 as its second argument; any other answer
			// means no cancel animation.
			if( control.IsAnime( "PreAction", 1 ) == false )    { return false; }
			return true;
		}

		private	void	CommandUICancel( long userid )
		{
			if( GetUI() == null ) 					{ return; }
			CpBattleUICommandControl command_ui = GetUI().GetUI<CpBattleUICommandControl>();
			if( command_ui == null ) 				{ return; }
			// Tells the command UI that this user's action is over.
			command_ui.OnFinishAction( userid );
		}
		
		private	void	StatusUICancel( long userid )
		{
			if( GetUI() == null ) 					{ return; }
			CpBattleUIPlayerStatusContainer player_ui = GetUI().GetPlayerStatusContainer();
			CpBattleUIEnemyStatusContainer enemy_ui = GetUI().GetEnemyStatusContainer();
			// Both status containers are cleared for the ID, since the user may be on either side.
			if( player_ui != null )
			{
				player_ui.FinishAbilityName( userid );
			}
			if( enemy_ui != null )
			{
				enemy_ui.FinishAbilityName( userid );
			}
		}
	}
}

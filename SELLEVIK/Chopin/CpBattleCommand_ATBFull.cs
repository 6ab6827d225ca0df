/*
 * Carries an ATB-full notice for one target ID. Send packs the ID and sends it only while the
 * command UI reports idle. AddCommand unpacks incoming bytes and queues them on the container. Run
 * later looks up that character and hands it to the party updater's OnATBFull.
 */
using SELLEVIK.Chopin;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// キャラ行動（サーバー->クライアント専用）
	/// </summary>
	public class CpBattleCommand_ATBFull : CpBattleCommandContainer.CommandBase
	{
		/*
			受信データ
		*/
		public	class	RecieveData : CpBattleCommandContainer.CommandBase<SendData> {}

		/*
			行動情報
		*/
		public	class	SendData
		{
			public	long            target_user_id_;         //  [01]ターゲットユーザID
		}

		private	CpBattleLuaPartyContainer  party_;
		private CpBattleUICommandControl command_ui_;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CpBattleCommand_ATBFull( CpBattleLuaSystem system ) : base( system )
		{
			party_ = system.PartyContainer;
			// Looked up once here; Send relies on it having been found.
			command_ui_ = GameObject.FindObjectOfType<CpBattleUICommandControl>();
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

		public void	Send( long playerid )
		{
			// Nothing is sent while the command UI is busy.
			if(false == this.command_ui_.IsIdle())
			{
				return;
			}

			SendData request  = new SendData();
			request.target_user_id_ = playerid;
			container_.SendBattleCommand( TypeID, CpPhotonServerRequest.ClassToPack<SendData>( request ) );
		}

		/// <summary>
		/// 実行
		/// </summary>
		/// <param name="data">受信データ</param>
		public override void Run( CpBattleCommandContainer.CommandData data )
		{
			RecieveData command_data = data as RecieveData;
			if( command_data == null ) 	{ return; }

			SendData recieve = command_data.Data;

			CpBattleCharaFrame current = party_.GetCharacterByID( recieve.target_user_id_, false );

			// IDs with no matching character are ignored.
			if( current != null )
			{
				party_.Updater.OnATBFull( current );
			}
		}
	}
}

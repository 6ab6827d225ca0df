/*
 * Adds TP to characters in two steps. Send turns a Lua table of entries with ID and Add keys into
 * a packed SendData and feeds it to AddCommand. AddCommand unpacks it and queues a RecieveData
 * tagged with TypeID in the command container. Run later receives that queued data. For each entry
 * whose target is in the party container, it gives the character an AddParam Lua request with Type
 * TP and the amount under D.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 対象へのTP加算リクエスト
    /// </summary>
    public class CpBattleCommand_AddTP : CpBattleCommandContainer.CommandBase
    {
        /// <summary>
        /// Nested type, separate from SELLEVIK.Chopin.TpInfo; inside this class the simple name
        /// TpInfo refers to this one.
        /// </summary>
        public class TpInfo
        {
            public int tp_ = 0;   // 加算するTP値
            public int target_ = -1;  // 対象のキャラクタID
        }
        // リクエスト送信情報
        public class SendData
        {
            public TpInfo[] tp_list_;
        }

        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }


        private CpBattleLuaPartyContainer party_;


        /// <summary>
        /// 戦闘Luaコンストラクタ
        /// </summary>
        public CpBattleCommand_AddTP( CpBattleLuaSystem system) : base( system )
        {
            // The party container is taken once here, so Run looks characters up in whatever
            // container the system held at construction.
            party_ = system.PartyContainer;
        }

        // 受け取ったリクエスト情報を割り振る
        public override void AddCommand( byte[] command )
        {
            SendData data = CpPhotonServerRequest.ClassToUnPack<SendData>( command );

            RecieveData command_data = new RecieveData();
            command_data.Data        = data;
            command_data.SetID( TypeID );

            container_.AddCommand( command_data );
        }


        public void Send( SELLEVIK.Chopin.Script.CpLuaTable values )
        {
            if( values == null )
            {
                return;
            }

            SendData data = new SendData();
            SELLEVIK.Chopin.Script.CpLuaTable table = null;

            var tp_list = new List<TpInfo>();

            foreach( var key in values.Keys )
            {
                table = ( values[key] as SELLEVIK.Chopin.Script.CpLuaTable );
                if( table == null )
                {
                    continue;
                }

                var target_data = new TpInfo();

                // A missing ID key yields -1, which Run then looks up like any other ID.
                target_data.target_ = GetVal( table, "ID" );

                target_data.tp_ = GetVal( table, "Add" );

                tp_list.Add( target_data );

            }
            data.tp_list_ = tp_list.ToArray();

            AddCommand(
                CpPhotonServerRequest.ClassToPack<SendData>( data ) );
        }

        private int GetVal( SELLEVIK.Chopin.Script.CpLuaTable values, string key )
        {
            if( values.ContainsKey( key ) == false )
            {
                return -1;
            }

            return int.Parse( values[key].ToString() );
        }


        public override void Run( CpBattleCommandContainer.CommandData data )
        {
            RecieveData command_data = (data as RecieveData);
            if( command_data == null )
            {
                return;
            }

            SendData      recieve_data = command_data.Data;
            CpBattleCharaAccessor chara = null;

            foreach( var info in recieve_data.tp_list_ )
            {
                // Entries whose target is not found are skipped without error. Example: entries
                // {ID=5, Add=30} and {ID=9, Add=10} with only character 5 present send one request
                // carrying D=30 to character 5.
                chara = party_.GetCharacterByID( info.target_ );
                if( chara == null )
                {
                    continue;
                }

                var request = new CpBattleLuaRequest();
                request.SetSignal( "AddParam" );
                request.AddParam( "Type", "TP" );
                request.AddParam(  "Extra", 0 );
                request.AddParam( "D", info.tp_ );
                chara.AddRequest( request );
            }
        }
    }
}

/*
 * Builds a request that adds hate values to target characters, taking its input from either a Lua
 * table or an actor with a prepared array. Both Send overloads fill a SendData, pack it with
 * ClassToPack and pass the bytes to AddCommand. AddCommand unpacks them and queues a RecieveData
 * tagged with TypeID in the command container, the same path taken by bytes that arrive from
 * elsewhere.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 対象への敵対心加算リクエスト
    /// </summary>
    public class CpBattleCommand_AddHate : CpBattleCommandContainer.CommandBase
    {
        public class HateInfo
        {
            public int hate_         = 0;   // 加算する敵対心値
            public int target_       = -1;  // 対象のキャラクタID
        }

        // リクエスト送信情報
        public class SendData
        {
            public int request_numbre_;

            public HateInfo[] hate_info_;

            public long   actor_id_   = -1; // 発火対象のキャラクタID
        }

        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        /// <summary>
        /// 戦闘Luaコンストラクタ
        /// </summary>
        public CpBattleCommand_AddHate( CpBattleLuaSystem system ) : base( system )
        {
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

            var hate_list = new List<HateInfo>();

            foreach( var key in values.Keys )
            {
                table = (values[key] as SELLEVIK.Chopin.Script.CpLuaTable);
                if( table == null )
                {
                    continue;
                }

                var target_data = new HateInfo();

                // actor_id_ is overwritten for every entry, so when entries name different From
                // values the last one iterated wins for the whole request.
                data.actor_id_ = GetVal( table, "From" );

                // A missing To or Value key gives -1 through GetVal rather than skipping the
                // entry.
                target_data.target_ = GetVal( table, "To" );

                target_data.hate_ = GetVal( table, "Value" );

                hate_list.Add( target_data );

            }
            data.hate_info_ = hate_list.ToArray();
            if( data.hate_info_ == null )
            {
                return;
            }

            AddCommand(
                CpPhotonServerRequest.ClassToPack<SendData>( data ) );
        }

        public void Send( CpBattleCharaAccessor actor, HateInfo[] infos )
        {
            if( actor == null || infos == null )
            {
                return;
            }

            // An empty array queues nothing, while the Lua overload still queues a request even
            // when no entry was a table.
            if( infos.Length == 0 )
            {
                return;
            }

            SendData data = new SendData();

            data.actor_id_ = actor.GetID();
            data.hate_info_ = infos;

            AddCommand(
                CpPhotonServerRequest.ClassToPack<SendData>( data ) );
        }

        private int GetVal( SELLEVIK.Chopin.Script.CpLuaTable values, string key )
        {
            if( values.ContainsKey( key ) == false )
            {
                return -1;
            }

            // Values go through ToString and int.Parse, so a non-integer such as 2.5 throws a
            // FormatException.
            return int.Parse( values[key].ToString() );
        }
    }
}

/*
 * Revives a character from a queued command. AddCommand unpacks the bytes into SendData and queues
 * it in the container as a RecieveData tagged with TypeID. Run later finds the target in the party
 * container and asks its status to remove DEAD with RemoveType.ALL and a time of 0.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 蘇生処理
    /// </summary>
    public class CpBattleCommand_RevivalRequest : CpBattleCommandContainer.CommandBase
    {
        // リクエスト送信情報
        public class SendData
        {
            public long target_id_ = -1;       // 蘇生対象のID
        }

        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        private CpBattleLuaPartyContainer party_;

        /// <summary>
        /// 戦闘Luaコンストラクタ
        /// </summary>
        public CpBattleCommand_RevivalRequest(CpBattleLuaSystem system) : base( system )
        {
            // Captured at construction, so Run searches the container the system held at that
            // time.
            party_ = system.PartyContainer;
        }


        /// <summary>
        /// リクエスト処理
        /// </summary>
        /// <param name="command"></param>
        public override void AddCommand( byte[] command )
        {
            SendData data = CpPhotonServerRequest.ClassToUnPack<SendData>( command );

            RecieveData command_data = new RecieveData();
            command_data.Data        = data;
            command_data.SetID( TypeID );

            container_.AddCommand( command_data );
        }

        public override void Run( CpBattleCommandContainer.CommandData data )
        {
            RecieveData command_data = ( data as RecieveData );
            if( command_data == null )
            {
                return;
            }

            SendData recieve             = command_data.Data;
            CpBattleCharaAccessor target = null;

            // 蘇生対象を割り出す
            target = party_.GetCharacterByID( recieve.target_id_ );
            // An ID not found in the party container drops the command without retry, leaving the
            // DEAD status in place.
            if( target == null )
            {
                return;
            }

            // 死亡ステータスを外す
            target.GetStatus().AddRemoveRequest( (int)CpBattleCharaStatus.STATUS_ID.DEAD,
                                                 CpBattleCharaStatus.RemoveType.ALL,
                                                 0f );
        }
    }
}

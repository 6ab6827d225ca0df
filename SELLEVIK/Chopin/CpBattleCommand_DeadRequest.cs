/*
 * Applies a character death received as a command. AddCommand unpacks the bytes and queues a
 * RecieveData tagged with TypeID. Run later finds the target by ID. Unless the target already has
 * the FIXED status, Run hands it to the system's AddDeadEnemy and applies FIXED through the battle
 * scene's status executer.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 死亡処理リクエスト
    /// </summary>
    public class CpBattleCommand_DeadRequest : CpBattleCommandContainer.CommandBase
    {
        // リクエスト送信情報
        public class SendData
        {
            public long target_id_ = -1;       // 死亡した対象のID
        }

        public class RecieveData : CpBattleCommandContainer.CommandBase<SendData>
        {
        }

        private CpBattleLuaPartyContainer   party_;
        private CpBattleLuaSystem     system_;
        private CpBattleCharaStatusExecuter executer_;

        /// <summary>
        /// 戦闘Luaコンストラクタ
        /// </summary>
        public CpBattleCommand_DeadRequest(CpBattleLuaSystem system) : base( system )
        {
            system_ = system;
            party_  = system.PartyContainer;

            // The executer is fetched once at construction, so DeadAnimation relies on a
            // CpBattleSceneFsm existing in the scene when this command is created.
            var battle = UnityEngine.Object.FindObjectOfType<CpBattleSceneFsm>();
            if( battle != null )
            {
                executer_ = battle.StatusExecuter;
            }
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

        public override void Run( CpBattleCommandContainer.CommandData data )
        {
            RecieveData command_data = ( data as RecieveData );
            if( command_data == null )
            {
                return;
            }

            SendData recieve = command_data.Data;
            CpBattleCharaAccessor target = null;

            target = party_.GetCharacterByID( recieve.target_id_ );
            // A target not yet in the party container drops the command; it is not retried.
            if( target == null )
            {
                // 間に合っていない？
                return;
            }

            DeadAnimation( target );
        }

        private void DeadAnimation( CpBattleCharaAccessor target )
        {
            var status = target.GetStatus();

            // A repeated death command for an already fixed target returns here, so it is not
            // passed to AddDeadEnemy a second time.
            if( status.IsValid( (int)CpBattleCharaStatus.STATUS_ID.FIXED ) )
            {
                // すでに固定中は適用しない
                return;
            }

            system_.AddDeadEnemy( target );

            // 行動固定状態にする
            CpBattleCharaStatus.BattleStatusRequest request 
                = new CpBattleCharaStatus.BattleStatusRequest();

            request.SetID( (int)CpBattleCharaStatus.STATUS_ID.FIXED );
            request.SetTime( -1.0f );

            executer_.AddStatus( target, request );
        }
    }
}

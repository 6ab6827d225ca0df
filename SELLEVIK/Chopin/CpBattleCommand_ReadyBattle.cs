/*
 * Marks the battle system ready. Send either asks the server through OpReadyBattle with the spawn
 * ID, own ID and wave index, or, in a tutorial, sets ready at once. AddCommand then sets ready
 * only when the response's PlayerId equals this client's ID, which leaves Run with nothing to do.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 戦闘準備のリクエスト
    /// </summary>
    public class CpBattleCommand_ReadyBattle : CpBattleCommandContainer.CommandBase
    {
        private CpBattleLuaSystem system_;

        /// <summary>
        /// 戦闘Luaコンストラクタ
        /// </summary>
        public CpBattleCommand_ReadyBattle( CpBattleLuaSystem system ) : base( system )
        {
            system_ = system;
        }

        // 受け取ったリクエスト情報を割り振る
        public override void AddCommand( byte[] command )
        {
            // Responses carrying another player's ID are unpacked and then ignored.
            CpPhotonServerRequest.CpReadyBattleResponse data = CpPhotonServerRequest.ClassToUnPack<CpPhotonServerRequest.CpReadyBattleResponse>( command );

            // 届いたIDに紐付いている依存を解く
            if (data.PlayerId == system_.GetSelfID())
            {
                system_.SetReady( true );
            }
        }

        // リクエスト送信
        public void Send()
        {
            // 送信リクエスト作成
            if( !container_.IsTutorial )
            {
                CpPhotonServerRequest.OpReadyBattle( system_.GetSpawnID(), system_.GetSelfID(), system_.WaveIndex );

            }
            else
            {
                system_.SetReady( true );
            }
        }

        public override void Run(CpBattleCommandContainer.CommandData data)
        {

        }
    }
}

/*
 * Holds the user ID sent when a tutorial battle command tap starts.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チュートリアル専用バトルコマンドタップ開始
    /// </summary>
    public class CpBattleCommand_TapStart
    {
        public class SendData
        {
            public long UserId;
        }
    }
}

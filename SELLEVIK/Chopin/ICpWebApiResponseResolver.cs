using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// WebApiの状態変化とレスポンスを処理するインターフェース
    /// </summary>
    public interface ICpWebApiResponseResolver
    {
        /// <summary>
        /// Both methods return a bool handled result, and on_clone is optional.
        /// </summary>
        bool OnStateChanged(CpWebApiPeerState state);
        bool OnResponse(CpWebApiCommand command, Action<int> on_clone = null) { return OnResponse(command); }
        /// <summary>
        /// Resolvers implement one of the two forms; each form's default hands on to the other.
        /// </summary>
        bool OnResponse(CpWebApiCommand command) { return OnResponse(command, null); }
    }
}

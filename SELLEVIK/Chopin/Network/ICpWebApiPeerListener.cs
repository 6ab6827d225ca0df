namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// ピアの状態変化リスナー.
	/// </summary>
	/// <remarks>
	/// ネットワークの接続状態の変化やレスポンスを受け取る際に利用するインターフェース。 
	/// </remarks>
	public interface ICpWebApiPeerListener
	{
		/// <summary>
		/// ネットワーク状態を受信時に呼び出されるコールバック.
		/// </summary>
		void OnStateChanged(CpWebApiPeerState state);

		/// <summary>
		/// レスポンスを受信時に呼び出されるコールバック.
		/// </summary>
		void OnWebApiResponse(CpWebApiCommand response);
	}
}

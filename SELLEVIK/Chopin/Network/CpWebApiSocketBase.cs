using UnityEngine;
using System.Net.Sockets;
using UnityEngine.UI;
using System;

namespace SELLEVIK.Chopin.Network
{
/*************************************************************************//**
*	CP Web API Socket Base Class
*
*	Info:	ソケットクラスの基底クラス
*		ソケットの実装を差し替える場合はこのクラスから継承して作って下さい。
*//**************************************************************************/
/**
 * Webソケットの基底クラスです
 */
public abstract class CpWebApiSocketBase
{
	/// <summary>
	/// Peer that receives every state change and reply from this socket through OnDataReceived.
	/// </summary>
	private CpWebApiPeerBase peer_;
	private CpWebApiSocketState state_;

	/*********************************************************************//**
	*	抽象関数郡
	*
	*	Info:	NOTE: 実装上のコンストラクタに渡された値がnullでないことを
	*		ここでは確認していない。継承先のクラスで各々必要に応じて
	*		Null-Checkを行うのが望ましい。
	*/
	/**
	 * 接続要求を行います
	 * @param host_url ホストのURLを指定します
	 * @return 通信の接続に成功した場合はtrue
	 */
	public abstract bool Connect(string host_url);
	/**
	 * 切断要求を行います
	 */
	public abstract void Disconnect();
	/**
	 * バッファを送信します
	 * @param buffer データのバッファ
	 */
	public abstract void Send(byte[] buffer);

	/*********************************************************************//**
	*	基本的なパブリック関数郡
	*/
	/**
	 * コンストラクタ
	 */
	public CpWebApiSocketBase( CpWebApiPeerBase peer )
	{
		if( peer == null ) {
			throw new ArgumentNullException("peer");
		}
		peer_ = peer;
	}

	/**
	 * ソケットの状態が取れます。プロトコルに依存しない一般的なステートが
	 * 取得できるようにしてあります。
	 */
	public CpWebApiSocketState State {
		get {
			return state_;
		}
	}

	/*********************************************************************//**
	*	基本チャンネル関数群
	*
	*	Info:	サブクラスで自由に使える基本的な関数達です。
	*/
	/**
	 * 自身のソケットチャンネルが状態を変更した場合は、必ずこの関数を呼び、通知します。
	 * @param state 遷移した状態名
	 */
	protected void DispatchStateChanged( CpWebApiSocketState state )
	{
		// State is updated before the peer is notified, so CheckSocketConnected sees the new state
		// even before the queued StateChange is dispatched.
		state_ = state;
		peer_.OnDataReceived(new byte[]{ (byte)state }, CpWebApiBufferType.StateChange);
	}

	/**
	 * 自身のソケットチャンネルがリプライを受け取った場合は、
	 * この関数を呼ぶとピア側に受け取ったデータが通知されます。
	 * @param buffer リプライバッファ
	 */
	protected void DispatchDataReceivedEvent( byte[] buffer )
	{
		// Replies are always queued as Message, so the peer handles them through DoMessageBuffer
		// and the protocol's Deserialize.
		peer_.OnDataReceived(buffer, CpWebApiBufferType.Message);
	}
}

}

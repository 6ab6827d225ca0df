/*
 * Sends API commands to the server in the Venus binary TCP format and passes the replies back
 * through the base peer's dispatch. Each generic Request overload registers the expected response
 * type for its command id with the protocol. It then copies the stored key, scope and id list into
 * a CpVrmpApiCommand, serializes it with a new or caller-given sequence id, and queues the bytes
 * in out_buffer_. The base constructor creates socket_ and protocol_ through the CreateSocket and
 * CreateProtocol overrides, so both are set before this class's constructor body runs. Update only
 * dispatches received data, and queued requests are read out through ReadSendMessageFromQueue and
 * DequeueSendMessageQueue.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace SELLEVIK.Chopin.Network
{
/*************************************************************************//**
*	Venus TCP Peer Class
*
*	Info:	Venus TCP通信クラス
*//**************************************************************************/
/**
 * Venusのバイナリプロトコルをサポートした TCP ピアクラスです。
 */
//アプリケーションキーを設定することによりBloom内のデータのキーを取ることができます
public class CpVrmpTcpPeer : CpWebApiPeerBase
{
    private CpVrmpTcpProtocol protocol_;
    private CpVrmpTcpSocket socket_;
    /// <summary>
    /// Stays null until SetKey is called, and is copied into each request at call time, so changing
    /// it affects only requests made afterwards.
    /// </summary>
    private string key_ = null;

    // Venus＆EnigmaへのHTTPリクエストヘッダを編集するためのインタフェイス
    private Dictionary<string,string> apiHeader = new Dictionary<string, string>();

    /// <summary>
    /// Only stored and returned through DisConnectErrorCode; nothing in this class reads it for its
    /// own logic.
    /// </summary>
    private CpWebApiErrorCode error_ = CpWebApiErrorCode.None;

    /// <summary>
    /// API TCP タイムアウト エラーコード
    /// </summary>
    public CpWebApiErrorCode DisConnectErrorCode { get { return error_; } set { error_ = value; } }

    /**
     * コンストラクタ
     */
    public CpVrmpTcpPeer( ICpWebApiPeerListener listener ) : base(listener)
    {

    }

    public override void Update()
    {
        // Does not call base.Update, so SendOutgoingCommand never runs from here; queued request
        // bytes stay in out_buffer_ until DequeueSendMessageQueue removes them.
        DispatchIncomingCommand();
    }

    /// <summary>
    /// アプリケーションがポーズした時に、マネージドスレッドをポーズさせる為のコールバック
    /// </summary>
    /// <param name="pauseStatus"></param>
    public void OnApplicationPause(bool pauseStatus)
    {
        //ソケットが存在していない場合はここで終了する
        if (socket_ == null)
        {
            // Guards calls made before a socket exists, so a pause event is ignored then.
            return;
        }

        if (pauseStatus)
        {
            // A true pauseStatus pauses the socket's thread, and a false one resumes it.
            socket_.ThreadPause();
        }
        else
        {
            socket_.ThreadOpen();
        }
    }


    /**
     * アプリケーションキーを変更することでBloom内でのキーを変更することが出来ます
     * @param key キーに指定する文字列
     */
    public void SetKey(string key) {
        key_ = key;
    }

    /**
     * Response_Tを登録する関数
     * @param id レスポンスを登録するコマンドID
     */
	 public void RegisterResponse<Response_T>( byte id )
    {
        // Registering an id again replaces the earlier type, so the last registration decides how
        // replies for that id are unpacked.
        protocol_.SetResponseType(id, typeof(Response_T));
    }

    /**
     * コマンド送信関数
     * @param id リクエストを送るコマンドID
	 * @param param リクエストに付加するパラメータ
     */
    public uint Request<Response_T>( byte id, object param )
    {
        // Passes a null scope and id list; SerializeCore turns a null id list into an empty list.
        return Request<Response_T>( id, param, null, null );
    }

    /**
     * コマンド送信関数
     * @param id リクエストを送るコマンドID
	 * @param param リクエストに付加するパラメータ
	 * @param appSequenceId 送信するAppSequenceId
     */
    public void Request<Response_T>( byte id, object param, uint appSequenceId )
    {
        Request<Response_T>( id, param, appSequenceId, null, null );
    }

    /**
     * コマンド送信関数
     * @param id リクエストを送るコマンドID
	 * @param param リクエストに付加するパラメータ
	 * @param scope アイテムの保存関係で使用するスコープ
	 * @param id_list idの指定配列
	 * @return 送信したAppSequenceId。呼び出し側で返り値を管理し、Response時に引数に含まれる
	 *         AppSequenceIdを照らし合わせ、自分の送ったAPIの返事かどうかを識別する用途で使用。
     */
    public uint Request<Response_T>( byte id, object param, string scope, uint[] id_list )
    {
        // Registers the type before serializing, so a reply to this command is unpacked as
        // Response_T even if RegisterResponse was never called for this id.
        protocol_.SetResponseType(id, typeof(Response_T));

        CpVrmpApiCommand api_command = new CpVrmpApiCommand();
        api_command.BaseCommand = new CpWebApiCommand();
        api_command.BaseCommand.Id 			= id;
        api_command.BaseCommand.Parameter 	= param;
        api_command.Key						= key_;
		api_command.Scope					= scope;
		api_command.id_list					= id_list;

        try
        {
            // When the socket is not Connected, the exception is caught and reported to the
            // listener as an error command through SetSocketErrorMessage, and the request is still
            // serialized and queued below.
            CheckSocketConnected("Not operation Request");
        }
        catch
        {
            //コネクションを張れていない時にコマンド要求が来るのでその場合はErrorを出力する
            SetSocketErrorMessage( "ソケットが接続済み以外のステートです" );
        }

        byte[] buffer = null;
        // Takes the next value from the protocol's counter, which skips 0, and returns it so the
        // caller can tell its own request apart.
        System.UInt32 appSequenceCounter = protocol_.Serialize(api_command, out buffer);
        out_buffer_.Enqueue(buffer);

		return appSequenceCounter;
    }
    /**
     * コマンド送信関数
     * @param id リクエストを送るコマンドID
	 * @param param リクエストに付加するパラメータ
	 * @param appSequenceId 送信と同時に送るAppSequenceIdを指定。
	 * @param scope アイテムの保存関係で使用するスコープ
	 * @param id_list idの指定配列
     */
    public void Request<Response_T>( byte id, object param, uint appSequenceId, string scope, uint[] id_list )
    {
        protocol_.SetResponseType(id, typeof(Response_T));

        CpVrmpApiCommand api_command = new CpVrmpApiCommand();
        api_command.BaseCommand = new CpWebApiCommand();
        api_command.BaseCommand.Id 			= id;
        api_command.BaseCommand.Parameter 	= param;
        api_command.Key						= key_;
		api_command.Scope					= scope;
		api_command.id_list					= id_list;

        try
        {
            CheckSocketConnected("Not operation Request");
        }
        catch
        {
            //コネクションを張れていない時にコマンド要求が来るのでその場合はErrorを出力する
            SetSocketErrorMessage( "ソケットが接続済み以外のステートです" );
        }

        byte[] buffer = null;
		// Uses the caller's appSequenceId as given and does not advance the protocol's own
		// counter.
		protocol_.Serialize(api_command, appSequenceId, out buffer);
        out_buffer_.Enqueue(buffer);
    }

    /// <summary>
    /// Socketの状態確認用Ping送信のインターバルを設定
    /// </summary>
    public void SetPingInterval(int interval)
    {
        // Negative values are ignored; zero is passed through.
        if( interval < 0 ) { return; }

        socket_.SendPingInterval = interval;
    }
    /// <summary>
    /// 通信ロック待ちタイムアウト回数を設定
    /// </summary>
    public void SetWaitCountThreshold(int count)
    {
        if( count < 0 ) { return; }

        socket_.WaitCountThreshold = count;
    }
    /// <summary>
    /// レスポンスにかかった時間取得
    /// </summary>
    public long GetResponseTime()
    {
        return socket_.ResponseTime;
    }

    /// <summary>
    /// リクエストヘッダ追加または追記
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void SetApiHeader(string key, string value)
    {
        // Adds a new header or replaces the value already stored for the same key.
        apiHeader[key] = value;
    }

    /// <summary>
    /// リクエストヘッダ取得
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> GetApiHeaders()
    {
        // Returns the stored dictionary itself, so any edit the caller makes changes the headers
        // held by this peer.
        return apiHeader;
    }

    //通信データをキューからクリアすることなく確認する
    internal byte[] ReadSendMessageFromQueue()
    {
        byte[] buffer = null;
        // Peek leaves the entry queued, so a following DequeueSendMessageQueue returns the same
        // buffer.
        if ( out_buffer_.Peek(out buffer) )
        {
            //Existしてるからデータを取得
            return buffer;
        }
        return null;   //データがない場合はnullを渡す
    }

    //通信データをキューから1件取得して削除する
    internal byte[] DequeueSendMessageQueue()
    {
        byte[] buffer = null;
        // Removes the oldest queued request, in the same order Request enqueued them.
        if (out_buffer_.Dequeue(out buffer))
        {
            //Existしてるからデータを取得
            return buffer;
        }
        return null;   //データがない場合はnullを渡す
    }
	
	internal void SetSocketErrorMessage( string message )
	{
		// Encodes the text as UTF-8 for DoErrorBuffer, which decodes it and notifies the listener
		// at once instead of going through in_buffer_.
		DoErrorBuffer( System.Text.Encoding.UTF8.GetBytes( message ) );
	}
	
	protected override CpWebApiSocketBase CreateSocket()
	{
		// Called from the base constructor; the new socket is given this peer so it can push
		// received data and state changes back.
		socket_ = new CpVrmpTcpSocket( this );
		return socket_;
	}
	
	protected override ICpWebApiProtocol CreateProtocol()
	{
		protocol_ = new CpVrmpTcpProtocol();
		return protocol_;
	}
}

}

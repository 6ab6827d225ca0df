/*
 * A Unity component that creates and drives a CpVenusClient. It connects, disconnects and
 * reconnects on request, forwards the per-frame Update and application pause to the client, and
 * disconnects in OnDestroy. The host URL is Protocol followed by UserId, so both must be set
 * before ConnectVenus or ReconnectVenus. Optional callbacks run from coroutines that poll the
 * client each frame until the expected state is reached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Network;
using System.Collections;

namespace SELLEVIK.Chopin
{
  public class CpWebApiHandler : MonoBehaviour
  {
    #region Public Property
    public string Protocol
    {
      get { return protocol_; }
      set { protocol_ = value; }
    }

    public string UserId
    {
      get
      {
        return user_id_;
      }
      set
      {
        user_id_ = value;
      }
    }

    public CpVenusClient VenusClient
    {
      get { return venus_client_; }
    }
    #endregion // Public Property
    
    #region Unity Callback
    /// <summary>
    /// GameObject初期化直後に実行されれます。 ※なくてもよい
    /// </summary>
    private void Awake()
    {
    }

    /// <summary>
    /// GameObjectが破棄される前に、呼び出されます。 ※必ず実装すること
    /// </summary>
    private void OnDestroy()
    {
      // Called without a callback, so no coroutine is started on an object being destroyed. The
      // error handler set up by ConnectVenus is released next.
      DisconnectVenus();

      if (error_handler_ != null)
      {
        // COMMAND_PARAM_ERRORのハンドラを外す
        // ハンドラをもっていたらそれに伴いデストラクト処理を行う.
        error_handler_.Destruct();
        error_handler_ = null;
      }
    }

    /// <summary>
    /// 毎フレーム呼び出されます。
    /// </summary>
    private void Update()
    {
      if (venus_client_ != null)
      {
        // This per-frame call is what pumps the peer and advances the client's reconnect and
        // timeout logic.
        venus_client_.Update();
      }
    }

    /// <summary>
    /// 一時停止した時トリガーされます. なくていいです。
    /// </summary>
    /// <param name="pause_state"></param>
    private void OnApplicationPause(bool pause_state)
    {
      if (venus_client_ != null)
      {
        venus_client_.Pause(pause_state);
      }
    }
    #endregion // Unity Callback

    #region Public Method
    public void Initialize()
    {
    }

    /// <summary>
    /// TcpClientの接続を開始するメソッド
    /// </summary>
    public void ConnectVenus(Action callback = null)
    {
      // An already connected client is kept, and the callback runs synchronously.
      if (venus_client_ != null && venus_client_.IsConnected)
      {
        if (callback != null)
        {
          callback();
        }

        return;
      }
      // The client created next replaces any existing one that is not connected. Resolvers
      // registered on the old instance do not carry over.
      string host_url = CreateHostUrl();

      // VenusTCP通信クライアントの作成
      venus_client_ = new CpVenusClient();

      // WebAPIのサーバにVenusTCP通信を利用して接続
      venus_client_.Connect(host_url);

      // COMMAND_PARAM_ERRORのハンドラを登録
      error_handler_ = FindObjectOfType<CpWebApiErrorHandler>();
      // The error handler found in the scene is re-initialized with each newly created client.
      error_handler_.Initialize(venus_client_);

      if (callback != null)
      {
        // 接続したかどうかを監視
        StartCoroutine(this.WaitConnectedVenus(callback));
      }
    }

    /// <summary>
    /// TcpClientの切断リクエストを開始するためのメソッド
    /// </summary>
    public void DisconnectVenus(Action callback = null)
    {
      // A client that is connecting or already disconnected is left alone, but a given callback
      // still waits for the Disconnected state.
      if (venus_client_ != null && venus_client_.IsConnected)
      {
        venus_client_.Disconnect();
      }

      if (callback != null)
      {
        // 切断したかどうかを監視
        StartCoroutine(this.WaitDisconnectedVenus(callback));
      }
    }

    /// <summary>
    /// TcpClientの再接続を開始する。(接続が途切れたタイミング等で実行することをおすすめ)
    /// </summary>
    /// <param name="callback"></param>
    public void ReconnectVenus(Action callback = null)
    {
      string host_url = CreateHostUrl();

      // venus_client_ must already exist from ConnectVenus. The rebuilt URL also replaces the
      // client's stored host.
      venus_client_.Reconnect(host_url);

      if (callback != null)
      {
        // 再接続が完了したかどうかを監視
        StartCoroutine(this.WaitReconnectedVenus(callback));
      }
    }
    #endregion // Public Method

    #region Private Method
    /// <summary>
    /// TcpClientが接続できているかを監視するコルーチン 。  ※接続完了後に何かしらの処理をする場合は使うとよい。
    /// </summary>
    private IEnumerator WaitConnectedVenus(Action callback)
    {
      // Reads the VenusClient property each frame, so it follows venus_client_ if that is
      // replaced. The loop has no time limit.
      while (!VenusClient.IsConnected)
      {
        yield return null;
      }
      // 実行時はcallbackを実行
      callback();
    }

    /// <summary>
    /// TcpClientが切断できているかを監視するコルーチン 。  ※切断処理後に何かしらの処理をする場合は使うとよい。
    /// </summary>
    private IEnumerator WaitDisconnectedVenus(Action callback)
    {
      while (!VenusClient.IsDisconnected)
      {
        yield return null;
      }
      // 実行時はcallbackを実行
      callback();
    }

    /// <summary>
    /// TcpClientが再接続できているかを監視するコルーチン 。  ※再接続完了後に何かしらの処理をする場合は使うとよい。
    /// </summary>
    private IEnumerator WaitReconnectedVenus(Action callback)
    {
      // Waits for Disconnected before Connected, so a reconnect started while connected does not
      // fire the callback before the drop.
      while (!VenusClient.IsDisconnected)
      {
        yield return null;
      }

      while (!VenusClient.IsConnected)
      {
        yield return null;
      }
      // 実行時はcallbackを実行

      callback();
    }

    /// <summary>
    /// APIのURLを生成.
    /// </summary>
    private string CreateHostUrl()
    {
      // Plain concatenation with no separator. With both fields empty the URL is empty, and
      // CpVenusClient.Connect ignores it.
      return this.protocol_+ user_id_;
    }
    #endregion // Private Method

    #region Private Field
    CpVenusClient venus_client_ = null;
    private CpWebApiErrorHandler error_handler_;

    private string protocol_  = string.Empty;
    private string user_id_  = string.Empty;

    #endregion // Private Field
  }
}

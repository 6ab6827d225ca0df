/*
 * Sends a nickname update through the shared CpVenusClient and broadcasts the result to every
 * registered ICpSetNickNameListener. DoRequest registers the resolver, stores and sends the
 * request, then turns connect-error detection on. OnResponse turns detection off when the matching
 * command id arrives and dispatches the response, or null on a nonzero error code. The stored
 * request is resent when the peer reports Connected, and Destruct clears detection and
 * unregisters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  public class CpSetNickNameClient : CpClientBase, ICpWebApiResponseResolver
  {
    public CpSetNickNameClient()
    {
    }

    public void DoRequest(string nickname = null)
    {
      // リクエストするWebAPIに合致するResponseが返却された場合に呼び出すクラスを登録
      // 複数登録可能. （同じクラスが同じIDのAPIのResponseを処理することも可能）
      VenusClient.AddResolver(this);

      // サーバーにリクエスト.
      request_param_ = new SetNickNameRequest();
      request_param_.commandkey       = CpTcpClientUtil.GetCommandKey();
      // The default null nickname is passed through as is.
      request_param_.nickname =       nickname;

      VenusClient.Request<SetNickNameResponse>(SetNickNameRequest.CommandID, request_param_);

      // While this shared flag is true, CpVenusClient.Update reports a connect error once
      // reconnect attempts run out, instead of retrying further.
      VenusClient.IsDetectConnectError = true;
    }

    /// <summary>
    /// 接続を切る前に呼んでください
    /// </summary>
    public void Destruct()
    {
      // The flag lives on the shared client, so clearing it here also affects any other request
      // that set it.
      if ( VenusClient != null )
      {
        VenusClient.IsDetectConnectError = false;
        VenusClient.RemoveResolver(this);
      }
    }

    /// <summary>
    /// 接続状態が変化した時点で実行されます
    /// </summary>
    /// <param name="state">あらかじめ実装された定義</param>
    public bool OnStateChanged(CpWebApiPeerState state)
    {
      switch (state)
      {
      case CpWebApiPeerState.Disconnected:
        break;

      case CpWebApiPeerState.Connecting:
        break;

      case CpWebApiPeerState.Connected:
        VenusClient.Request<SetNickNameResponse>(SetNickNameRequest.CommandID, request_param_);
        break;

      case CpWebApiPeerState.Disconnecting:
        break;
      }
      return false;
    }

    /// <summary>
    /// リクエストを送信した結果を受け取る関数
    /// </summary>
    public bool OnResponse(CpWebApiCommand command)
    {
      if ( command == null )
      {
        return false;
      }

      if (SetNickNameRequest.CommandID == command.Id)
      {
        // Detection is switched off before dispatch on both success and error.
        VenusClient.IsDetectConnectError = false;
        if ( command.ErrorCode != 0 )
        {
          // Listeners must treat a null argument as failure.
          DispatchListenerEvent(null);

          return true;
        }
        var response = (SetNickNameResponse)command.Parameter;

        DispatchListenerEvent(response);

        return true;
      }
      else
      {
        return false;
      }
    }

    #region Listener
    /// <summary>
    /// このクライアントに対するイベントの通知受信の登録
    /// </summary>
    /// <param name="listener">通知の受信を受けるインスタンス</param>
    public void AddListener(ICpSetNickNameListener listener)
    {
      // Duplicates are ignored, so each listener is called at most once per dispatch.
      if (listener_list_.Contains(listener))
      {
        return;
      }
      listener_list_.Add(listener);
    }

    /// <summary>
    /// このクライアントに対するイベントの通知登録の解除
    /// </summary>
    /// <param name="listener">通知の受信を受けるインスタンス</param>
    public void RemoveListener(ICpSetNickNameListener listener)
    {
      listener_list_.Remove(listener);
    }

    /// <summary>
    /// リスナーにWebAPIの結果を通知
    /// </summary>
    private void DispatchListenerEvent(SetNickNameResponse response)
    {
      // The list is copied once, so listeners added during dispatch are not called in this pass.
      var listeners = listener_list_.ToArray();
      var count = listeners.Length;
      for (var i = 0; i < count; ++i)
      {
        // A listener removed by an earlier callback in this loop is still called in this pass,
        // since the array is fixed.
        listeners[i].OnSetNickNameResponse(response);
      }
    }
    #endregion // Listener

    #region Private Field
    private SetNickNameRequest request_param_;

    private List<ICpSetNickNameListener> listener_list_ = new List<ICpSetNickNameListener>();
    #endregion // Private Field
  }
}

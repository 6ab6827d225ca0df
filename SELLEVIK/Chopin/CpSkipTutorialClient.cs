/*
 * Sends a list of tutorial event flags through the shared CpVenusClient and reports the result to
 * every registered ICpSkipTutorialListener. DoRequest enables connect-error detection before
 * registering and sending. OnResponse turns detection off for the matching command id and
 * dispatches the response, or null on a nonzero error code. The stored request is resent whenever
 * the peer reports Connected, and Destruct clears detection and unregisters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
  public class CpSkipTutorialClient : CpClientBase, ICpWebApiResponseResolver
  {
    public CpSkipTutorialClient()
    {
    }

    public void DoRequest(List<SkipTutorialEventFlagInfo> event_flg_list) 
    {
      request_param_ = new SkipTutorialRequest();
      request_param_.commandkey       = CpTcpClientUtil.GetCommandKey();
      // The caller's list is stored by reference, and a null list is passed on unchanged.
      request_param_.list =       event_flg_list;


      // Set before the send here, so detection is already on when the request goes out.
      VenusClient.IsDetectConnectError = true;

      // リクエストするWebAPIに合致するResponseが返却された場合に呼び出すクラスを登録
      // 複数登録可能. （同じクラスが同じIDのAPIのResponseを処理することも可能）
      VenusClient.AddResolver(this);

      VenusClient.Request<SkipTutorialResponse>(SkipTutorialRequest.CommandID, request_param_);
    }

    /// <summary>
    /// 接続を切る前に呼んでください
    /// </summary>
    public void Destruct()
    {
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
        // Sends the stored request_param_ again, with its original command key, each time the peer
        // becomes Connected.
        VenusClient.Request<SkipTutorialResponse>(SkipTutorialRequest.CommandID, request_param_);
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

      if (SkipTutorialRequest.CommandID == command.Id)
      {
        // Turned off before dispatch whether the call succeeded or failed.
        VenusClient.IsDetectConnectError = false;
        if ( command.ErrorCode != 0 )
        {
          // Listeners see a null response for any nonzero error code.
          DispatchListenerEvent(null);

          return true;
        }
        var response = (SkipTutorialResponse)command.Parameter;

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
    public void AddListener(ICpSkipTutorialListener listener)
    {
      // Duplicate registrations are ignored.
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
    public void RemoveListener(ICpSkipTutorialListener listener)
    {
      listener_list_.Remove(listener);
    }

    /// <summary>
    /// リスナーにWebAPIの結果を通知
    /// </summary>
    private void DispatchListenerEvent(SkipTutorialResponse response)
    {
      // The list is copied once, so listeners added during dispatch are not called in this pass.
      var listeners = listener_list_.ToArray();
      var count = listeners.Length;
      for (var i = 0; i < count; ++i)
      {
        // Removal during a callback does not shorten this pass; the snapshot still holds every
        // listener present at the start.
        listeners[i].OnSkipTutorialResponse(response);
      }
    }
    #endregion // Listener

    #region Private Field
    private SkipTutorialRequest request_param_;

    private List<ICpSkipTutorialListener> listener_list_ = new List<ICpSkipTutorialListener>();
    #endregion // Private Field
  }
}

/*
 * Requests stamp card data for a progress id and dungeon id over the shared CpVenusClient and
 * answers a caller-supplied callback once. DoRequest starts a 5-second timeout, registers this
 * resolver and sends. OnResponse stops the timeout on the matching command id and passes the
 * response, or null on an error code. OnTimeout passes null if no answer came. The stored request
 * is resent when the peer reports Connected.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
  public class CpStampCardClient : CpClientBase, ICpWebApiResponseResolver
  {
    public CpStampCardClient()
    {
    }

    /// <summary>
    /// リクエスト
    /// </summary>
    public void DoRequest(int progress_id, int dungeon_id, Action<StampCardResponse> callback)
    {
      callback_ = callback;

      request_obj_ = new StampCardRequest();
      request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();
      request_obj_.pid = progress_id;
      request_obj_.did = dungeon_id;

      // When the peer is not Connected, the callback gets null at once and no timeout is started.
      if (VenusClient.IsReady)
      {
        // Started before sending so that OnTimeout can answer null if the response is late.
        BeginTimeoutCount(5.0f);
        // リクエストするWebAPIに合致するResponseが返却された場合に呼び出すクラスを登録
        // 複数登録可能. （同じクラスが同じIDのAPIのResponseを処理することも可能）
        VenusClient.AddResolver(this);
        VenusClient.Request<StampCardResponse>(command_id_, request_obj_);
      }
      else
      {
        callback_ = null;
        callback(null);
        return;
      }
    }


    protected override void OnTimeout()
    {
      if (callback_ != null)
      {
        callback_(null);
        callback_ = null;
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
          VenusClient.Request<StampCardResponse>(command_id_, request_obj_);
          break;
      }
      return false;
    }

    /// <summary>
    /// リクエストを送信した結果を受け取る関数
    /// </summary>
    public bool OnResponse(CpWebApiCommand command)
    {
      if (command == null)
      {
        return false;
      }

      if (command.Id == command_id_)
      {
        // Stopped before the error check, for errors and successes alike.
        EndTimeoutCount();

        if ( command.ErrorCode != 0 )
        {
          if ( callback_ != null )
          {
            callback_(null);
          }
          callback_ = null;
          return true;
        }


        var response = (StampCardResponse)command.Parameter;

        if ( callback_ != null )
        {
          callback_(response);
        }
        // Clearing the callback makes it one-shot across both the response and the timeout.
        callback_ = null;
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// 接続を切る前に呼んでください
    /// </summary>
    public void Destruct()
    {
      callback_ = null;
      base.Destruct(this);
    }

    private Action<StampCardResponse> callback_;
    private StampCardRequest request_obj_;
    private byte command_id_ = StampCardRequest.CommandID;
  }
}

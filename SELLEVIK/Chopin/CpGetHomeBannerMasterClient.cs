/*
 * Requests the home banner master over the shared CpVenusClient and answers a caller-supplied
 * callback once. DoRequest stores the callback and request, registers this object as a resolver
 * and sends. OnResponse claims the matching command id, passes the response or null, and clears
 * the callback. OnStateChanged sends the stored request again when the peer reports Connected.
 */
using UnityEngine;
using System;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
  public class CpGetHomeBannerMasterClient : CpClientBase, ICpWebApiResponseResolver
  {
    public CpGetHomeBannerMasterClient()
    {
    }

    /// <summary>
    /// リクエスト
    /// </summary>
    public void DoRequest(Action<GetHomeBannerMasterResponse> callback)
    {
      callback_ = callback;

      request_obj_ = new GetHomeBannerMasterRequest();
      request_obj_.commandkey = CpTcpClientUtil.GetCommandKey();

      // IsReady means the peer state is Connected. Otherwise the callback gets null at once, and
      // nothing is registered or sent.
      if (VenusClient.IsReady)
      {
        // リクエストするWebAPIに合致するResponseが返却された場合に呼び出すクラスを登録
        // 複数登録可能. （同じクラスが同じIDのAPIのResponseを処理することも可能）
        VenusClient.AddResolver(this);
        VenusClient.Request<GetHomeBannerMasterResponse>(command_id_, request_obj_);
      }
      else
      {
        // Cleared before the call so that OnTimeout finds no pending callback afterwards.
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
          // Resends request_obj_, with its original command key, each time the connection comes up
          // while this resolver is registered.
          VenusClient.Request<GetHomeBannerMasterResponse>(command_id_, request_obj_);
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

      // Returning true stops CpVenusClient from offering this command to resolvers registered
      // later.
      if (command.Id == command_id_)
      {

        if ( command.ErrorCode != 0 )
        {
          // This error branch answers the callback with null if one is pending.
          if ( callback_ != null )
          {
            callback_(null);
          }
          callback_ = null;
          return true;
        }


        var response = (GetHomeBannerMasterResponse)command.Parameter;

        if ( callback_ != null )
        {
          callback_(response);
        }
        // Cleared after the call so each DoRequest is answered at most once. The resolver itself
        // stays registered until Destruct.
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

    private Action<GetHomeBannerMasterResponse> callback_;
    private GetHomeBannerMasterRequest request_obj_;
    private byte command_id_ = GetHomeBannerMasterRequest.CommandID;
  }
}

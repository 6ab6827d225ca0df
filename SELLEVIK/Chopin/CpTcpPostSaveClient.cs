/*
 * Posts a save data byte array over the shared CpVenusClient and reports success or failure to
 * ICpTcpPostSaveClientListener instances. Setup registers the resolver and creates the listener
 * list, and must come before any listener call or callback. Dispose unregisters without clearing
 * listeners. Request turns on connect-error detection and sends. OnResponse turns it off for the
 * matching command id before calling each listener. State changes are relayed to listeners from a
 * snapshot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
  public class CpTcpPostSaveClient : CpClientBase, ICpWebApiResponseResolver
  {
    public CpTcpPostSaveClient()
    {
    }

    public void Setup()
    {
      VenusClient.AddResolver(this);

      if (list_listener_ == null)
      {
        list_listener_ = new List<ICpTcpPostSaveClientListener>();
      }
    }

    public void Dispose()
    {
      VenusClient.RemoveResolver(this);
    }

    public void AddListener(ICpTcpPostSaveClientListener listener)
    {
      if (!list_listener_.Contains(listener))
      {
        list_listener_.Add(listener);
      }
    }

    public void RemoveListener(ICpTcpPostSaveClientListener listener)
    {
      if (list_listener_.Contains(listener))
      {
        list_listener_.Remove(listener);
      }
    }

    public void Request(byte[] save_data)
    {
      var req = new PostSaveDataTCPRequest();
      // The buffer is handed to the request as is. The request is not kept, so nothing is resent
      // after a reconnect.
      req.data = save_data;
      VenusClient.IsDetectConnectError = true;
      VenusClient.Request<PostSaveDataTCPResponse>(GetRequestCommandId(), req);
    }

    protected byte GetRequestCommandId()
    {
      return PostSaveDataTCPRequest.CommandID;
    }

    public bool OnStateChanged(CpWebApiPeerState state)
    {
      foreach(ICpTcpPostSaveClientListener l in list_listener_.ToArray())
      {
        l.OnStateChanged(state);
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

      if ( GetRequestCommandId() == command.Id )
      {
        VenusClient.IsDetectConnectError = false;
        var list_listener_size = list_listener_.Count;

        PostSaveDataTCPResponse response = null;
        if ( command.ErrorCode == 0 )
        {
          // A Parameter of another type arrives as null through the success call.
          response = command.Parameter as PostSaveDataTCPResponse;
          for (int i = 0; i < list_listener_size; ++i)
          {
            list_listener_[i].OnSucceeded_TcpPostSave( response);
          }
        }
        else
        {
          // Failures carry no detail; listeners get no error code.
          for (int i = 0; i < list_listener_size; ++i)
          {
            list_listener_[i].OnFailed_TcpPostSave();
          }
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    protected List<ICpTcpPostSaveClientListener> list_listener_;
  }
}

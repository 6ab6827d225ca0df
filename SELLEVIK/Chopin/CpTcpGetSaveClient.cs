/*
 * Fetches save data over the shared CpVenusClient and fans the results out to
 * ICpTcpGetSaveClientListener instances. Setup registers the resolver and creates the listener
 * list, so it must run before AddListener, RemoveListener or any callback; Dispose only
 * unregisters. Request enables connect-error detection and sends. OnResponse clears detection for
 * the matching command id and calls each listener's success or failure method. State changes are
 * forwarded to listeners from a snapshot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
  public class CpTcpGetSaveClient : CpClientBase, ICpWebApiResponseResolver
  {
    public CpTcpGetSaveClient()
    {
    }

    public void Setup()
    {
      VenusClient.AddResolver(this);

      // Calling Setup again keeps the existing list and its listeners.
      if (list_listener_ == null)
      {
        list_listener_ = new List<ICpTcpGetSaveClientListener>();
      }
    }

    public void Dispose()
    {
      VenusClient.RemoveResolver(this);
    }

    public void AddListener(ICpTcpGetSaveClientListener listener)
    {
      if (!list_listener_.Contains(listener))
      {
        list_listener_.Add(listener);
      }
    }

    public void RemoveListener(ICpTcpGetSaveClientListener listener)
    {
      if (list_listener_.Contains(listener))
      {
        list_listener_.Remove(listener);
      }
    }

    public void Request()
    {
      var req = new GetSaveDataTCPRequest();
      // Each call takes a new command key, and nothing is stored for a resend on reconnect.
      req.commandkey = CpTcpClientUtil.GetCommandKey();
      VenusClient.IsDetectConnectError = true;
      VenusClient.Request<GetSaveDataTCPResponse>( GetRequestCommandId(), req);
    }

    protected byte GetRequestCommandId()
    {
      return GetSaveDataTCPRequest.CommandID;
    }

    public bool OnStateChanged( CpWebApiPeerState state)
    {
      foreach(ICpTcpGetSaveClientListener l in list_listener_.ToArray())
      {
        l.OnStateChanged( state);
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
        // The listener count is read once, before either loop runs.
        var list_listener_size = list_listener_.Count;

        GetSaveDataTCPResponse response = null;
        if ( command.ErrorCode == 0 )
        {
          // The as cast yields null when Parameter is not a GetSaveDataTCPResponse, and listeners
          // still get the success call.
          response = command.Parameter as GetSaveDataTCPResponse;
          for(int i=0; i<list_listener_size; ++i)
          {
            list_listener_[i].OnSucceeded_TcpGetSave( response);
          }
        }
        else
        {
          for(int i=0; i<list_listener_size; ++i)
          {
            list_listener_[i].OnFailed_TcpGetSave();
          }
        }

        return true;
      }
      else
      {
        return false;
      }
    }

    protected List<ICpTcpGetSaveClientListener> list_listener_;
  }
}

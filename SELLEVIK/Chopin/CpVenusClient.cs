/*
 * Owns one CpVrmpTcpPeer and adds connection upkeep, request timeout tracking and response routing
 * on top of it. The peer reports back through the ICpWebApiPeerListener methods. These fan out to
 * resolvers in registration order, and a response stops at the first resolver that claims it.
 * Update must run each frame. It pumps the peer and reconnects after a 5-second wait, or at once
 * on request. It reports a connect error when attempts run out while detection is on, and raises a
 * timeout after 10 silent seconds. Both errors travel as synthetic commands through the response
 * path.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin
{
  public class CpVenusClient : ICpWebApiPeerListener
  {
    #region Public Property
    public bool IsConnectError
    {
      get { return is_connect_error_; }
    }

    public bool IsTimeoutError
    {
      get { return is_timeout_error_; }
    }
    
    /// <summary>
    /// Set by request clients around their calls. When true, running out of reconnect attempts
    /// produces a connect error instead of further retries.
    /// </summary>
    public bool IsDetectConnectError
    {
      get { return is_detect_connect_error_; }
      set { is_detect_connect_error_ = value; }
    }

    /// <summary>
    /// IsReady and IsConnected test the same state.
    /// </summary>
    public bool IsReady
    {
      get { return peer_.State == CpWebApiPeerState.Connected; }
    }

    public bool IsConnected
    {
      get { return peer_.State == CpWebApiPeerState.Connected; }
    }

    public bool IsDisconnected
    {
      get { return peer_.State == CpWebApiPeerState.Disconnected; }
    }
    #endregion // Public Property

    #region Public Method
    /// <summary>
    /// CpVenusClientクラスを初期化します.
    /// </summary>
    public CpVenusClient()
    {
      host_url_ = string.Empty;

      reconnect_wait_seconds_ = 5.0f;

      // Responses for these command ids neither start nor stop the request timer, so they cannot
      // trigger or cancel a timeout.
      var ignore_id_list = new List<byte>();
      ignore_id_list.Add( ChatReceiveMessageRequest.CommandID);
      ignore_id_list.Add( GetServerTimeRequest.CommandID);
      timeout_ignore_command_id_list_ = ignore_id_list;
      timeout_seconds_ = 10.0f;
      peer_ = new CpVrmpTcpPeer(this);

      resolver_list_ = new List<ICpWebApiResponseResolver>(kResolverListSize);
    }

    /// <summary>
    /// Tcpのコマンド結果を受け取るクラスを追加
    /// 解放時には、必ずResolverを取り除いてください
    /// </summary>
    public void AddResolver(ICpWebApiResponseResolver resolver)
    {
      if (resolver == null)
      {
        // A null resolver throws, and a resolver already present is ignored, so each one is called
        // at most once per notification.
        throw new System.ArgumentException("resolver");
      }

      if (resolver_list_.Contains(resolver))
      {
        return;
      }

      resolver_list_.Add(resolver);
    }

    /// <summary>
    ///  AddResolverで追加したクラスを取り除く
    /// </summary>
    public void RemoveResolver(ICpWebApiResponseResolver resolver)
    {
      resolver_list_.Remove(resolver);
    }

    /// <summary>
    /// WebApiに使用する公開鍵のセットを行います.
    /// </summary>
    /// <param name="key">サーバから提供された公開鍵を指定して下さい.</param>
    public void SetKey(string key)
    {
      peer_.SetKey(key);
    }

    /// <summary>
    /// WebApiで使用する追加的なヘッダを指定します.
    /// </summary>
    /// <param name="key">ヘッダのキーを指定して下さい.</param>
    /// <param name="value">ヘッダの値を指定して下さい.</param>
    public void SetApiHeader(string key, string value)
    {
      peer_.SetApiHeader(key, value);
    }

    /// <summary>
    /// このWebAPIクライアントで使用するコマンドとそのレスポンスを登録します.
    /// <para>登録は任意の数だけ行うことが出来ます.</para>
    /// <para>WebAPI呼出前に登録して下さい.</para>
    /// </summary>
    public void RegisterResponse<T>(byte id)
    {
      peer_.RegisterResponse<T>(id);
    }

    /// <summary>
    /// 指定したWebAPIのコマンドパケットを構成しサーバへリクエストを送信します.
    /// </summary>
    public void Request<T>(byte id, object parameter, string scope = null, uint[] id_list = null)
    {
      peer_.Request<T>(id, parameter, scope, id_list);

      // Only one timestamp is kept, so each tracked request restarts the timer. For example, a
      // request at 3.0 s followed by another at 8.0 s times out at 18.0 s if neither is answered.
      if ( !GetIsTimeoutIgnoreCommandId( id))
      {
        request_time_ = Time.time;
      }
    }

    /// <summary>
    /// 指定したWebAPIのコマンドパケットを構成しサーバへリクエストを送信します.
    /// </summary>
    public void Request<Response_T>(byte id, object param, uint appSequenceId, string scope = null, uint[] id_list = null)
    {
      peer_.Request<Response_T>(id, param, appSequenceId, scope, id_list);

      if ( !GetIsTimeoutIgnoreCommandId( id))
      {
        request_time_ = Time.time;
      }
    }
		
    /// <summary>
    /// 指定されたURLに接続を行います.
    /// </summary>
    public void Connect(string host_url)
    {
      if (host_url == string.Empty)
      {
        return;
      }

      host_url_ = host_url;
      // Clearing these re-enables automatic reconnection and lets a new connect or timeout error
      // be reported once more.
      is_requested_disconnect_ = false;
      is_connect_error_ = false;
      is_timeout_error_ = false;

      // In any other state only the stored host changes. Update's reconnect path uses it the next
      // time the peer is Disconnected.
      if (peer_.State == CpWebApiPeerState.Disconnected)
      {
        peer_.Connect(host_url);
      }
    }

    /// <summary>
    /// WebAPIとの通信接続を切断します.<para/>
    /// 切断の呼出は同時に複数の箇所から呼んでも一箇所以外扱いません.
    /// </summary>
    public void Disconnect()
    {
      // Only a Connected peer is disconnected. While Connecting, the call does nothing and
      // automatic reconnection stays active.
      if (peer_.State != CpWebApiPeerState.Connected)
      {
        return;
      }

      // Set before disconnecting so Update does not treat the resulting Disconnected state as a
      // drop to reconnect from.
      is_requested_disconnect_ = true;

      peer_.Disconnect();
    }

    /// <summary>
    /// WebAPIとの通信接続を再接続します.<para/>
    /// url引数で再接続先を別のURLに変更することが出来ます.
    /// </summary>
    public void Reconnect(string host_url = "")
    {
      // An empty URL keeps the stored host, so the reconnect goes to the same host.
      if (host_url != string.Empty)
      {
        host_url_ = host_url;
      }
      is_requested_disconnect_ = false;
      // The flag makes the next Update that sees Disconnected call Connect at once, skipping the
      // reconnect wait. Resetting the count gives the connection a full set of attempts.
      is_requested_reconnect_ = true;
      reconnect_count_ = 0;

      //接続中なら切断から次のUpdateで自動的に再接続する
      if (peer_.State == CpWebApiPeerState.Connected)
      {
        peer_.Disconnect();
      }
    }

    public void Update()
    {
      // The peer is pumped first so the state checks below see any transition made during this
      // frame.
      peer_.Update();

      if ( !is_requested_disconnect_ )
      {
        if (peer_.State == CpWebApiPeerState.Disconnected)
        {
          if ( is_requested_reconnect_ )
          {
            is_requested_reconnect_ = false;
            Connect( host_url_);
          }
          else if ( reconnect_count_ >= reconnect_count_max_ && is_detect_connect_error_ )
          {
            // Reached when the attempt count hits reconnect_count_max_ with detection on. No retry
            // is made while this holds, and DispatchConnectError reports only once until Connect
            // resets is_connect_error_.
            DispatchConnectError();
          }
          else
          {
            // Zero marks that no wait is in progress, so the first Disconnected frame records the
            // start time. Example: a drop seen at 20.0 s gets a Connect on the first Update at or
            // after 25.0 s.
            if (reconnect_wait_start_time_ <= 0.0f)
            {
              reconnect_wait_start_time_ = Time.time;
            }

            if (Time.time - reconnect_wait_start_time_ >= reconnect_wait_seconds_)
            {
              reconnect_wait_start_time_ = 0.0f;
              Connect( host_url_);
              ++reconnect_count_;
            }
          }
        }
        else
        {
          // Any state other than Disconnected, including Connecting, resets the attempt count.
          // Only attempts that leave the peer Disconnected accumulate.
          reconnect_count_ = 0;
        }
      }

      // A zero request_time_ means nothing is being timed. The check is also skipped while a
      // timeout error is already flagged.
      if ( request_time_ > 0.0f && !is_timeout_error_ )
      {
        if ( Time.time - request_time_ >= timeout_seconds_ )
        {
          request_time_ = 0.0f;
          DispatchTimeOutError();
        }
      }
    }

    public void Pause( bool pause_state)
    {
      peer_.OnApplicationPause ( pause_state);
    }

    #endregion // Public Method

    #region Private Method
    private void DispatchConnectError()
    {
      if (is_connect_error_)
      {
        return;
      }
      is_connect_error_ = true;

      var error_response = new CpWebApiCommand();

      error_response.ErrorCode = (int)peer_.DisConnectErrorCode;
      error_response.ErrorMessage = string.Format( "[ WebApiError : Tcp connect failed ] Tried to reconnect, but failed. ( ErrorCode : {0} )", (int)peer_.DisConnectErrorCode);
      // IsSystem false keeps this synthetic error from being dropped by the early return in
      // OnWebApiResponse.
      error_response.IsSystem = false;

      OnWebApiResponse(error_response);
    }

    private void DispatchTimeOutError()
    {
      if (is_timeout_error_)
      {
        return;
      }
      is_timeout_error_ = true;

      var error_response = new CpWebApiCommand();

      error_response.ErrorCode = (int)CpWebApiErrorCode.InternalTimeout;
      error_response.ErrorMessage = string.Format( "[ WebApiError : Api time-out ] Timed out because no response for {0} seconds. ( ErrorCode : {1} )", timeout_seconds_, (int)CpWebApiErrorCode.InternalTimeout);
      error_response.IsSystem = false;

      OnWebApiResponse(error_response);
    }

    private bool GetIsTimeoutIgnoreCommandId( byte id)
    {
      return timeout_ignore_command_id_list_.Contains( id);
    }
    #endregion // Private Method

    #region Private Field
    private static readonly int kResolverListSize = 32;
    private CpVrmpTcpPeer peer_;                          // WebAPIの送受信を行うpeer
    private List<ICpWebApiResponseResolver> resolver_list_;

    private string host_url_;
    private bool is_requested_disconnect_;
    private bool is_requested_reconnect_;
    private float reconnect_wait_seconds_;      //再接続操作に入るまでの秒数
    private float reconnect_wait_start_time_;   //再接続操作のために待機を開始した時間
    private int reconnect_count_max_;           //再接続を試みる上限回数
    private int reconnect_count_;               //再接続を試みた回数
    private bool is_connect_error_;
    private bool is_detect_connect_error_;

    private List<byte> timeout_ignore_command_id_list_;
    private float timeout_seconds_;
    private float request_time_;
    private bool is_timeout_error_;
    #endregion // Private Field

    #region ICpWebApiPeerListener Method
    /// <summary>
    /// peerのstateが遷移した際の通知
    /// </summary>
    /// <param name="status_code">未接続、接続中、接続済の3つのstate</param>
    public void OnStateChanged(CpWebApiPeerState status_code)
    {
      for (int i = 0; i < resolver_list_.Count; ++i)
      {
        resolver_list_[i].OnStateChanged(status_code);
      }
    }

    /// <summary>
    /// APIが返答した際の結果
    /// </summary>
    public void OnWebApiResponse(CpWebApiCommand response)
    {

			// システムからの通知は別途対応 SetSystemMessage
			if (response.IsSystem )
			{
				return;
			}


      // Any tracked response clears the timer, even one for a different request than the last one
      // sent.
      if ( !GetIsTimeoutIgnoreCommandId( response.Id))
      {
        request_time_ = 0.0f;
      }

      // 登録順にコールバック処理をさせる
      // 要素ごとに処理が完了したか判定が必要
      for (var i = 0; i < resolver_list_.Count; ++i )
      {
        // The first resolver returning true ends the loop. When two registered resolvers handle
        // the same command id, only the earlier one receives it.
        if ( resolver_list_[i].OnResponse( response) )
        {
          break;
        }
      }
    }
    #endregion // ICpWebApiPeerListener Method
  }
}

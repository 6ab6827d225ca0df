/*
 * Picks the Photon server for this session. After reading the start parameter it fetches the
 * server list into the login info, then sends the server with the fewest connections. On success
 * it records that server in the user info and points PhotonNetwork's settings at it. A failed
 * request moves to ApiError, which shows a network error popup and, after OK, re-enters the step
 * that failed. Complete pops the scene when it is on top and runs the caller's callback.
 */
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
  public class CpStartupPhotonServerSettingScene : CpSceneBaseWithTitlePanelFsm
  {
    /// <summary>
    /// Tells ApiError which step to retry; None matches neither case in OnClick_PopupOkBtn, so no
    /// event is sent for it.
    /// </summary>
    public enum ApiErrorType
    {
      None,
      GetDataError,
      SetDataError,
    }

    public class SceneStartParameter
    {
      public SceneStartParameter()
      {
        CompleteCallback = () => { };
      }

      public Action CompleteCallback { get; set; }
    }

    public SceneStartParameter SceneStartParam { get; set; }

    private enum StateEvent
    {
      Complete,
      GetData,
      SetData,
      ApiError,
    }

    protected override void InitStateTableImpl_()
    {
      // Initialize runs once; GetData and SetData can each be entered again from ApiError, which
      // is how retries happen.
      AddTransition<Initialize, GetData>((int)StateEvent.GetData);
      AddTransition<GetData, SetData>((int)StateEvent.SetData);
      AddTransition<GetData, ApiError>((int)StateEvent.ApiError);
      AddTransition<SetData, Complete>((int)StateEvent.Complete);
      AddTransition<SetData, ApiError>((int)StateEvent.ApiError);
      AddTransition<ApiError, GetData>((int)StateEvent.GetData);
      AddTransition<ApiError, SetData>((int)StateEvent.SetData);
      AddAnyTransition<DestroyState>((int)CpGameMain.StateEvent.Destroy);
      SetStartState<Initialize>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private class Initialize : StateBase
    {
      public override void Enter()
      {
        CpStartupPhotonServerSettingScene fsm = Owner as CpStartupPhotonServerSettingScene;
        fsm.SceneStartParam = fsm.StartParameter as SceneStartParameter ?? new SceneStartParameter();
        Fsm.SendEvent((int)StateEvent.GetData);
      }
    }

    /// <summary>
    /// Photonサーバーリストの取得
    /// </summary>
    private class GetData : StateBase
    {
      CpStartupPhotonServerSettingScene fsm_;
      CpGameMain game_main_;

      public override void Enter()
      {
        fsm_ = Owner as CpStartupPhotonServerSettingScene;
        game_main_ = fsm_.GetGameMain();

        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Communicating);

        // The request sets no fields, asking for the whole list.
        GenericClient<GetPhotonServerDataRequest, GetPhotonServerDataResponse>.DoRequest(
          (GetPhotonServerDataRequest request) =>
          {
          },
          OnGetPhotonServerDataResponse,
          true);
      }

      public override void Exit()
      {
      }

      /// <summary>
      /// Photonサーバーリスト取得のレスポンス処理
      /// </summary>
      /// <param name="response"></param>
      public void OnGetPhotonServerDataResponse(GetPhotonServerDataResponse response)
      {
        fsm_.GetCommonLoading().Hide();

        // A null response and a nonzero result both count as a fetch error.
        if (response == null || response.result != 0)
        {
          Fsm.SendEvent((int)StateEvent.ApiError, ApiErrorType.GetDataError);
          return;
        }

        if (response.photon_server != null && response.photon_server.Count > 0)
        {
          // The list is replaced rather than appended to, so a retried fetch starts from the
          // server's fresh answer.
          game_main_.GameLoginInfo.PhotonServerList = new List<PhotonServerData>();
          for (int i = 0, size = response.photon_server.Count; i < size; i++)
          {
            PhotonServerData new_photon_server_data = new PhotonServerData();
            new_photon_server_data.no = response.photon_server[i].no;
            new_photon_server_data.name = response.photon_server[i].name;
            new_photon_server_data.server_id = response.photon_server[i].server_id;
            new_photon_server_data.connection_number = response.photon_server[i].connection_number;
            // The integer from the response is cast straight to ServerSettings.HostingOption.
            new_photon_server_data.hosting_option = (ServerSettings.HostingOption)response.photon_server[i].hosting_option;
            game_main_.GameLoginInfo.PhotonServerList.Add(new_photon_server_data);
          }
          Fsm.SendEvent((int)StateEvent.SetData);
        }
        else
        {
          // An empty or missing list is also a fetch error, so SetData is only entered with a
          // non-empty list.
          Fsm.SendEvent((int)StateEvent.ApiError, ApiErrorType.GetDataError);
        }
      }
    }

    /// <summary>
    /// 接続するPhotonサーバーを送る
    /// </summary>
    private class SetData : StateBase
    {
      CpStartupPhotonServerSettingScene fsm_;
      CpGameMain game_main_;
      PhotonServerData photon_server_data_;
      public override void Enter()
      {
        fsm_ = Owner as CpStartupPhotonServerSettingScene;
        game_main_ = fsm_.GetGameMain();
        fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Opaque, CpCommonLoading.CpStateTextType.Communicating);

        // A retry from ApiError re-runs this choice on the same stored list.
        photon_server_data_ = GetMinConnectionNumberData(game_main_.GameLoginInfo.PhotonServerList);

        GenericClient<SetPhotonServerRequest, SetPhotonServerResponse>.DoRequest(
          (SetPhotonServerRequest request) =>
          {
            request.server_id = photon_server_data_.server_id;
          },
          OnSetPhotonServerResponse,
          true);
      }

      public override void Exit()
      {
      }

      /// <summary>
      /// Photonサーバー設定のレスポンス処理
      /// </summary>
      /// <param name="response"></param>
      public void OnSetPhotonServerResponse(SetPhotonServerResponse response)
      {
        fsm_.GetCommonLoading().Hide();

        if (response == null || response.result != 0)
        {
          // On failure the user info and Photon settings are left unchanged.
          Fsm.SendEvent((int)StateEvent.ApiError, ApiErrorType.SetDataError);
          return;
        }

        CpUserInfo user_info = game_main_.UserInfo;
        user_info.PhotonServerNo = photon_server_data_.no;
        user_info.PhotonServerId = photon_server_data_.server_id;
        user_info.PhotonServerName = photon_server_data_.name;
        PhotonNetwork.PhotonServerSettings.HostType = photon_server_data_.hosting_option;
        // server_id is used differently per host type: as the server address when self-hosted and
        // as the application id on Photon Cloud; for any other hosting option only HostType
        // changes.
        if(PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted)
        {
          PhotonNetwork.PhotonServerSettings.ServerAddress = user_info.PhotonServerId;
        }
        else if(PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud)
        {
          PhotonNetwork.PhotonServerSettings.AppID = user_info.PhotonServerId;
        }
        Fsm.SendEvent((int)StateEvent.Complete);
      }

      /// <summary>
      ///  接続数が最小のサーバーを取得
      /// </summary>
      private PhotonServerData GetMinConnectionNumberData(List<PhotonServerData> photon_server_list)
      {
        // Strict greater-than keeps the earliest server on ties: connection counts 30, 12, 12 pick
        // the second entry. An empty list returns null.
        PhotonServerData photon_server_data = null;
        for (int i = 0, size = photon_server_list.Count; i < size; i++)
        {
          PhotonServerData new_photon_server_data = photon_server_list[i];
          if (photon_server_data == null)
          {
            photon_server_data = new_photon_server_data;
            continue;
          }

          if (photon_server_data.connection_number > new_photon_server_data.connection_number)
          {
            photon_server_data = new_photon_server_data;
          }
        }
        return photon_server_data;
      }
    }

    /// <summary>
    /// エラー表示
    /// </summary>
    private class ApiError : StateBase
    {
      CpStartupPhotonServerSettingScene fsm_;
      CpCommonPopS1Btn popup_;
      ApiErrorType api_error_type_;

      public override void Enter()
      {
        fsm_ = Owner as CpStartupPhotonServerSettingScene;
        // Direct unboxing cast; both SendEvent calls into this state pass an ApiErrorType.
        api_error_type_ = (ApiErrorType)fsm_.state_machine_.TransitionParameter;

        // The popup is created on the first entry and reused for later errors handled by this
        // state instance.
        if (popup_ == null)
        {
          popup_ = GameObject.Instantiate(fsm_.GetCommonPopS1Btn());
          fsm_.AddForeGroundCanvas(popup_);
        }
        // The same network error text is shown for both error types.
        popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");
        // Subscribed on Enter and removed on Exit, so repeated errors do not stack handlers on the
        // reused popup.
        popup_.OnClickOkEvent += OnClick_PopupOkBtn;
        popup_.Open();
      }

      public override void Exit()
      {
        popup_.OnClickOkEvent -= OnClick_PopupOkBtn;
      }

      private void OnClick_PopupOkBtn()
      {
        fsm_.PlaySE(CpSoundEnum.kOkSoundId);
        // The retry event is sent only from the popup's close callback.
        popup_.Close(() =>
        {
          switch (api_error_type_)
          {
            case ApiErrorType.GetDataError:
              Fsm.SendEvent((int)StateEvent.GetData);
              break;
            case ApiErrorType.SetDataError:
              Fsm.SendEvent((int)StateEvent.SetData);
              break;
          }
        });
      }
    }

    /// <summary>
    /// 完了
    /// </summary>
    private class Complete : StateBase
    {
      public override void Enter()
      {
        CpStartupPhotonServerSettingScene fsm = Owner as CpStartupPhotonServerSettingScene;
        ICpScene top_scene = fsm.GetGameMain().TopScene;
        // The scene is popped only when the top scene is a CpStartupPhotonServerSettingScene.
        if (top_scene as CpStartupPhotonServerSettingScene != null)
        {
          fsm.PopScene();
        }
        fsm.SceneStartParam.CompleteCallback();
      }
    }

    private class DestroyState : StateBase
    {
      /// <summary>
      /// Destroy from any state lands here and does nothing.
      /// </summary>
      public override void Enter()
      {
      }
    }
  }
}

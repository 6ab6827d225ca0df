/*
 * Runs the options screen as a state machine. Initialize takes the closing callback from the start
 * parameter, and Popup creates or reuses one CpOptionPopup, seeds it from user info, local
 * configuration and PlayerPrefs, then waits for OK or close. OK leads through SaveData, which
 * stores local settings, then SavePushNotification and SavePhotonServer, each of which sends a
 * server request only when the chosen values differ from the user info. A failed server change
 * goes to ApiError, whose OK retries it. Close or back goes straight from Popup to End, which
 * saves nothing, closes the popup and calls the callback once.
 */
using System;
using System.Linq;
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;

namespace SELLEVIK
{
namespace Chopin
{
	public class CpOptionSceneFsm : CpSceneBaseWithTitlePanelFsm
	{
		/// <summary>
		/// ステートイベント
		/// </summary>
		enum StateEvent
		{
			/// <summary>
			/// These values are cast to int and used as event ids in both AddTransition and
			/// SendEvent, so each one must stay distinct.
			/// </summary>
			End = 0,
			Init,
			Popup,
			SaveData,
			SavePushNotification,
            SavePhotonServer,
            ApiError,
		}

		#region プロパティ
		/// <summary>
		/// 設定画面を閉じた際のコールバック
		/// </summary>
		public System.Action ClosedCallback { get { return this.closed_callback_; } set { this.closed_callback_ = value; } }

		/// <summary>
		/// Stored by Initialize, then invoked and cleared by End.
		/// </summary>
		private System.Action closed_callback_;

		/// <summary>
		/// オプションポップアップベース
		/// </summary>
		public CpOptionPopup OptionPopupBase { get { return this.option_popup_base_; } }
		/// <summary>
		/// Template only; Popup instantiates it into option_popup_ the first time it is entered.
		/// </summary>
		[SerializeField] private CpOptionPopup option_popup_base_;

		/// <summary>
		/// オプションポップアップ
		/// </summary>
		public CpOptionPopup OptionPopup { get { return this.option_popup_; } set { this.option_popup_ = value; } }
		/// <summary>
		/// The instance created on the first Popup entry. It stays on the FSM so that SaveData,
		/// SavePushNotification and SavePhotonServer can read the user's choices after Popup has
		/// been left.
		/// </summary>
		private CpOptionPopup option_popup_;
		#endregion

		#region Fsmイベントハンドラ
		/// <summary>
		/// Each event id has a transition only from the source state registered with it. Push
		/// settings are always handled before the server change. ApiError's only registered route
		/// leads back to SavePhotonServer, so from there the user can only retry.
		/// </summary>
		protected override void InitStateTableImpl_()
		{
			state_machine_.AddTransition<Initialize, Popup>((int)StateEvent.Popup);
			state_machine_.AddTransition<Popup, SaveData>((int)StateEvent.SaveData);
			state_machine_.AddTransition<Popup, End>((int)StateEvent.End);
			state_machine_.AddTransition<SaveData, SavePushNotification>((int)StateEvent.SavePushNotification);
            state_machine_.AddTransition<SavePushNotification, SavePhotonServer>((int)StateEvent.SavePhotonServer);
            state_machine_.AddTransition<SavePhotonServer, ApiError>((int)StateEvent.ApiError);
            state_machine_.AddTransition<SavePhotonServer, End>((int)StateEvent.End);
            state_machine_.AddTransition<ApiError, SavePhotonServer>((int)StateEvent.SavePhotonServer);
            state_machine_.SetStartState<Initialize>();
        }
		#endregion


        protected override float GetCanvasDepth()
        {
            return 5.0f;
        }


        #region 各ステート
        /// <summary>
        /// 初期化
        /// </summary>
        protected class Initialize : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpOptionSceneFsm;
				// StartParameter must be an Action or null, because the cast throws
				// InvalidCastException for any other type. A null parameter leaves any earlier
				// ClosedCallback in place.
				var closed_callback = (System.Action)Owner.StartParameter;
				if (closed_callback != null)
				{
					fsm.ClosedCallback = closed_callback;
					closed_callback = null;
				}
				// Initialize does no waiting and moves straight on to Popup.
				Fsm.SendEvent((int)StateEvent.Popup);
			}
		}

		/// <summary>
		/// 設定画面表示
		/// </summary>
		protected class Popup : StateBase
		{
			private CpOptionSceneFsm fsm_;
			private CpGameMain game_main_;
			private SELLEVIK.Chopin.Audio.CpAudioManager audio_manager_;
			/// <summary>
			/// Must match the literal key that SaveData writes under, or the saved graphic level
			/// would not be read back when the popup opens.
			/// </summary>
			private readonly string kGraphicLevelPlayerPrefsKey = "GraphicLevel";

			public override void Enter()
			{
				fsm_ = Owner as CpOptionSceneFsm;
				game_main_ = fsm_.GetGameMain();
				audio_manager_ = fsm_.GetAudioManager();

				var user_info = game_main_.UserInfo;

				// ポップアップベースを生成
				if (fsm_.OptionPopup == null)
				{
					// Created only on the first entry and kept hidden until Open, so re-entering
					// Popup reuses the same instance.
					fsm_.OptionPopup = UnityEngine.Object.Instantiate<CpOptionPopup>(fsm_.OptionPopupBase);
					fsm_.OptionPopup.gameObject.SetActive(false);
					fsm_.AddForeGroundCanvas(fsm_.OptionPopup);
				}

				// 初期化
				var setup_argument = new CpOptionPopup.SetUpArgument();
				// Push notice shows as on only with a non-empty device token and a non-zero
				// permission. A non-zero permission without a token still shows as off.
				setup_argument.PushNoticeOn = (!string.IsNullOrEmpty(user_info.DeviceToken) && user_info.IsPermitPushNotification != 0)
					? true: false;
				// Any non-zero stored value shows as on for each friend-only setting.
				setup_argument.FriendOnlyTerepoOn = (user_info.FriendOnlyTerepo.Value != 0) ? true: false;
				setup_argument.FriendOnlyDirectChatOn = (user_info.FriendOnlyChat.Value != 0) ? true : false;				
				setup_argument.FriendOnlyInviteGuild = (user_info.FriendOnlyInviteGuild.Value != 0) ? true : false;
				setup_argument.FriendOnlyInviteParty = (user_info.FriendOnlyInviteParty.Value != 0) ? true : false;
				// PlayerPrefs.GetInt returns 0 when the key has never been written.
				var graphic_level = UnityEngine.PlayerPrefs.GetInt(kGraphicLevelPlayerPrefsKey);

				// These handlers only give feedback, either a volume change or a sound. The chosen
				// values are read from the popup later, in SaveData and the states after it.
				fsm_.OptionPopup.OnSeVolumeChangedEvent += OnSeVolumeChanged;
				fsm_.OptionPopup.OnBgmVolumeChangedEvent += OnBgmVolumeChanged;
				fsm_.OptionPopup.OnGraphicLevelChangedEvent += OnGraphicLevelChanged;
				fsm_.OptionPopup.OnGraphicEffectChangedEvent += OnGraphicEffectChanged;
				fsm_.OptionPopup.OnGlowEffectChangedEvent += OnGlowEffectChanged;
				fsm_.OptionPopup.OnBattleUiChangedEvent += OnBattleUiChanged;
				fsm_.OptionPopup.OnPushNotificationChangedEvent += OnPushNotificationChanged;
				fsm_.OptionPopup.OnWorldChangedEvent += OnWorldChanged;
				fsm_.OptionPopup.OnFriendOnlyTerepoEvent += OnFriendOnlyTerepo;
				fsm_.OptionPopup.OnFriendOnlyDirectChatEvent += OnFriendOnlyDirectChat;				
				fsm_.OptionPopup.OnFriendOnlyInviteGuildEvent += OnFriendOnlyInviteGuild;
				fsm_.OptionPopup.OnFriendOnlyInvitePartyEvent += OnFriendOnlyInviteParty;
				
				fsm_.OptionPopup.OnOkEvent += OnOk;
				fsm_.OptionPopup.OnClosedEvent += OnClosed;
				fsm_.OptionPopup.SetUp(
					game_main_.LocalData.GameConfigration,
					graphic_level,
					setup_argument,
					game_main_.GameLoginInfo.PhotonServerList,
					user_info.PhotonServerNo
					);
				fsm_.OptionPopup.Open();
				// The back key goes to OnClosed and so acts like the close button until OnOk or
				// OnClosed clears the callback.
				fsm_.SetOnPressBackKeyCallback(OnClosed);
			}
			public override void Exit()
			{
				// The popup outlives this state, so the handlers listed here are detached when
				// Popup is left.
				fsm_.OptionPopup.OnSeVolumeChangedEvent -= OnSeVolumeChanged;
				fsm_.OptionPopup.OnBgmVolumeChangedEvent -= OnBgmVolumeChanged;
				fsm_.OptionPopup.OnGraphicLevelChangedEvent -= OnGraphicLevelChanged;
				fsm_.OptionPopup.OnGraphicEffectChangedEvent -= OnGraphicEffectChanged;
				fsm_.OptionPopup.OnGlowEffectChangedEvent -= OnGlowEffectChanged;
				fsm_.OptionPopup.OnBattleUiChangedEvent -= OnBattleUiChanged;
				fsm_.OptionPopup.OnPushNotificationChangedEvent -= OnPushNotificationChanged;
				fsm_.OptionPopup.OnWorldChangedEvent -= OnWorldChanged;
				fsm_.OptionPopup.OnFriendOnlyTerepoEvent -= OnFriendOnlyTerepo;
				fsm_.OptionPopup.OnFriendOnlyDirectChatEvent -= OnFriendOnlyDirectChat;
				fsm_.OptionPopup.OnOkEvent -= OnOk;
				fsm_.OptionPopup.OnClosedEvent -= OnClosed;
			}

			// 音量調節
			private void OnBgmVolumeChanged(float value)
			{
				// Volume is applied to the audio manager at once as a preview. It reaches the
				// saved configuration only through SaveData after OK.
				audio_manager_.SetVolume(value, 0x80000000u);
			}
			private void OnSeVolumeChanged(float value)
			{
				audio_manager_.SetVolume(value, 0x40000000u);
			}
			private void OnGraphicLevelChanged(int graphic_level)
			{
				// Changes other than volume only play a confirmation sound in this state.
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnGraphicEffectChanged(bool is_on)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnGlowEffectChanged(bool is_on)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnBattleUiChanged(int battle_ui_type)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnPushNotificationChanged(bool is_on)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnWorldChanged(int server_no)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnFriendOnlyTerepo(bool state)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnFriendOnlyDirectChat(bool state)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnFriendOnlyInviteGuild(bool state)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}
			private void OnFriendOnlyInviteParty(bool state)
			{
				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
			}

			// OK
			private void OnOk()
			{
				// Input is ignored unless the popup reports that it is open.
				if(fsm_.OptionPopup.IsOpened == false) return;

				fsm_.PlaySE(CpSoundEnum.kOkSoundId);
				// Clearing the back-key callback stops the back key from sending End while the
				// save states run.
				fsm_.SetOnPressBackKeyCallback(null);
				Fsm.SendEvent((int)StateEvent.SaveData);
			}

			// 閉じる
			private void OnClosed()
			{
				if(fsm_.OptionPopup.IsOpened == false) return;

				// The cancel path goes straight to End, so none of the choices are saved. This
				// path also does not restore volumes already sent to the audio manager.
				fsm_.PlaySE(CpSoundEnum.kCancelSoundId);
				fsm_.SetOnPressBackKeyCallback(null);
				Fsm.SendEvent((int)StateEvent.End);
			}
		}

		/// <summary>
		/// データ保存
		/// </summary>
		protected class SaveData : StateBase
		{
			private CpOptionSceneFsm fsm_;
			private CpGameMain game_main_;

			public override void Enter()
			{
				fsm_ = Owner as CpOptionSceneFsm;
				game_main_ = fsm_.GetGameMain();

				// Copies the popup's values into the local configuration and saves it. The graphic
				// level is stored separately in PlayerPrefs, under the key Popup reads.
				var game_config = game_main_.LocalData.GameConfigration;
				game_config.BgmVolume = fsm_.OptionPopup.BgmVolume;
				game_config.SeVolume = fsm_.OptionPopup.SeVolume;
				game_config.BattleUiType = (CpGameConfiguration.BATTLE_UI_TYPE)fsm_.OptionPopup.BattleUiType;
				game_config.IsEffectOn = fsm_.OptionPopup.IsEffectOn;
				game_config.IsGlowEffectOn = fsm_.OptionPopup.IsGlowEffectOn;
				game_main_.SaveLocalData();
				UnityEngine.PlayerPrefs.SetInt("GraphicLevel", fsm_.OptionPopup.GraphicLevel);

                Fsm.SendEvent((int)StateEvent.SavePushNotification);
            }
		}

		/// <summary>
		/// プッシュ通知変更
		/// </summary>
		protected class SavePushNotification : StateBase
		{
			private CpOptionSceneFsm fsm_;
			private CpUserInfo user_info_;

			/// <summary>
			/// Holds the popup's choices as 0 or 1 between Enter and the response callback, so the
			/// request and the user info update use the same snapshot.
			/// </summary>
			private OptionAnalyze analyzer_ = new OptionAnalyze();

			public override void Enter()
			{
				fsm_ = Owner as CpOptionSceneFsm;
				user_info_ = fsm_.GetGameMain().UserInfo;

				// フレンド承諾項目の値が違うかチェックする。
				analyzer_.Analyze(fsm_.OptionPopup);
				// A request is sent only when some value differs; otherwise the state moves on at
				// once.
				if (analyzer_.CheckUpdate(user_info_))
				{
					// The loading overlay stays up until OnPushNotificationSettingResponse hides
					// it.
					fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<PushNotificationSettingRequest, PushNotificationSettingResponse>.DoRequest(
						request =>
						{
							request.deviceToken = user_info_.DeviceToken;
							analyzer_.UpdateRequest(request);
						},
						OnPushNotificationSettingResponse);
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.SavePhotonServer);
				}
			}
			private void OnPushNotificationSettingResponse(PushNotificationSettingResponse response)
			{
				fsm_.GetCommonLoading().Hide();
				// User info takes the new values only on result 0. On failure or a null response
				// it keeps the old values, and the flow still continues to the server change
				// without a retry.
				if(response != null && response.result == 0)
				{
					analyzer_.UpdateUserInfo(user_info_);
				}

				Fsm.SendEvent((int)StateEvent.SavePhotonServer);
			}

			private class OptionAnalyze
			{
				private int push_on_;
				private int fo_terepo_on_;
				private int fo_dc_on_;               
				private int fo_ig_on_;
				private int fo_ip_on_;
				public void Analyze(CpOptionPopup pop)
				{
					push_on_ = (pop.IsPushNotification) ? 1 : 0;
					fo_terepo_on_ = (pop.IsFriendOnlyTerepo) ? 1 : 0;
					fo_dc_on_ = (pop.IsFriendOnlyDirectChat) ? 1 : 0;					
					fo_ig_on_ = (pop.IsFriendOnlyInviteGuild) ? 1 : 0;
					fo_ip_on_ = (pop.IsFriendOnlyInviteParty) ? 1 : 0;
				}

				public bool CheckUpdate(CpUserInfo user)
				{
					bool is_return = false;

					// A push difference counts only when the device has a token. For example, with
					// a stored permission of 0, the popup on and an empty token, this check adds
					// no update.
					if (user.IsPermitPushNotification != push_on_ && !string.IsNullOrEmpty(user.DeviceToken))
					{
						is_return = true;
					}

					// A difference in any friend-only setting counts whether or not there is a
					// token.
					if (user.FriendOnlyTerepo.Value != fo_terepo_on_) is_return = true;
					if (user.FriendOnlyChat.Value != fo_dc_on_) is_return = true;
					if (user.FriendOnlyInviteGuild.Value != fo_ig_on_) is_return = true;
					if (user.FriendOnlyInviteParty.Value != fo_ip_on_) is_return = true;

					return is_return;
				}

				/// <summary>
				/// The request carries all five values, not only the ones that changed.
				/// </summary>
				public void UpdateRequest(PushNotificationSettingRequest request)
				{
					request.pushNotice = push_on_;
					request.friendOnlyTerepo = fo_terepo_on_;
					request.friendOnlyDirectChat = fo_dc_on_;					
					request.friendOnlyInviteGuild = fo_ig_on_;
					request.friendOnlyInviteParty = fo_ip_on_;
				}

				public void UpdateUserInfo(CpUserInfo user)
				{
					user.IsPermitPushNotification = push_on_;
					user.FriendOnlyTerepo.Value = fo_terepo_on_;
					user.FriendOnlyChat.Value = fo_dc_on_;					
					user.FriendOnlyInviteGuild.Value = fo_ig_on_;
					user.FriendOnlyInviteParty.Value = fo_ip_on_;
				}
			}
		}

		/// <summary>
		/// PhotonServer変更
		/// </summary>
		protected class SavePhotonServer : StateBase
		{
			private CpOptionSceneFsm fsm_;
			private CpGameMain game_main_;
			private CpUserInfo user_info_;
			private PhotonServerData photon_server_data_;

			public override void Enter()
			{
				fsm_ = Owner as CpOptionSceneFsm;
				game_main_ = fsm_.GetGameMain();
				user_info_ = game_main_.UserInfo;
				// Looks up the server the user chose in the popup, matched by number.
				photon_server_data_ = GetPhotonServerData(fsm_.OptionPopup.PhotonServerNo);

				// A request is sent only when the chosen server's number differs from the user's
				// current one.
				if (photon_server_data_.no != user_info_.PhotonServerNo)
				{
					fsm_.GetCommonLoading().Show(CpCommonLoading.CpBaseType.Transparent, CpCommonLoading.CpStateTextType.Communicating);
					GenericClient<SetPhotonServerRequest, SetPhotonServerResponse>.DoRequest(
						(request) =>
						{
							request.server_id = photon_server_data_.server_id;
						},
						OnSetPhotonServerResponse);
				}
				else
				{
					Fsm.SendEvent((int)StateEvent.End);
				}
			}

			public override void Exit()
			{
			}

			public void OnSetPhotonServerResponse(SetPhotonServerResponse response)
			{
				fsm_.GetCommonLoading().Hide();
				// A null response or a non-zero result goes to ApiError and leaves both the user
				// info and the network settings unchanged.
				if (response == null || response.result != 0)
				{
					Fsm.SendEvent((int)StateEvent.ApiError);
				}
				else
				{
                    user_info_.PhotonServerNo = photon_server_data_.no;
					user_info_.PhotonServerName = photon_server_data_.name;
					user_info_.PhotonServerId = photon_server_data_.server_id;
					// The host type comes from the server data. The stored id then fills the
					// server address for self-hosting or the app id for cloud hosting, and any
					// other host type only changes the host type.
					PhotonNetwork.PhotonServerSettings.HostType = photon_server_data_.hosting_option;
					if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.SelfHosted)
					{
						PhotonNetwork.PhotonServerSettings.ServerAddress = user_info_.PhotonServerId;
					}
					else if (PhotonNetwork.PhotonServerSettings.HostType == ServerSettings.HostingOption.PhotonCloud)
					{
						PhotonNetwork.PhotonServerSettings.AppID = user_info_.PhotonServerId;
					}

					Fsm.SendEvent((int)StateEvent.End);
				}
			}

			private PhotonServerData GetPhotonServerData(int server_num)
			{
				// Returns the first server whose no matches server_num, or null when none does.
				var query = game_main_.GameLoginInfo.PhotonServerList.Where((n) => { return n.no == server_num; });
				if (query.Count() < 1) return null;

				return query.First();
			}

		}

		/// <summary>
		/// APIエラー
		/// </summary>
		private class ApiError : StateBase
		{
			private CpOptionSceneFsm fsm_ = null;
			/// <summary>
			/// Created on the first error and reused for later errors while this state instance
			/// exists.
			/// </summary>
			private CpCommonPopS1Btn popup_ = null;

			public override void Enter()
			{
				fsm_ = Owner as CpOptionSceneFsm;

				// ポップアップベースを生成
				if(popup_ == null)
				{
					popup_ = UnityEngine.Object.Instantiate<CpCommonPopS1Btn>(fsm_.GetCommonPopS1Btn());
					fsm_.AddForeGroundCanvas(popup_);
				}
				popup_.SetUp(fsm_.GetNetworkErrMsg(), "ＯＫ");
				// Subscribed on each entry and removed in Exit, so repeated errors do not stack
				// handlers on the reused popup.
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
				// The retry is sent only after the popup has finished closing. SavePhotonServer
				// then looks up the chosen server again and repeats the request.
				popup_.Close(() =>{
					Fsm.SendEvent((int)StateEvent.SavePhotonServer); 
				});


			}
		}



		/// <summary>
		/// 終了
		/// </summary>
		protected class End : StateBase
		{
			public override void Enter()
			{
				var fsm = Owner as CpOptionSceneFsm;
				// The callback runs after the close finishes and is then cleared, so the callback
				// stored by Initialize fires at most once.
				fsm.OptionPopup.Close(() =>
				{
					if (fsm.ClosedCallback != null)
					{
						fsm.ClosedCallback();
						fsm.ClosedCallback = null;
					}
				});
			}
		}
		#endregion
	}
}
}

/*
 * Builds and sends the game-start request through GenericClient. It fills the request with the
 * caller's session id, start type and tracking choice, adds device details read from
 * CpChopinGameUtility, and hands the decoded response to the caller's callback.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpGameStartClient
	{
        public enum GameStartType
        {
            Login = 1,
            Newly = 2,
        }

        public CpGameStartClient()
		{
		}

        public void DoRequest(GameStartType game_start_type, string native_session_id, string adId, bool traking_enable_flg, System.Action<GameStartResponse> response_callback)
		{
			GenericClient<GameStartRequest, GameStartResponse>.DoRequest(( GameStartRequest request) =>
				{
                    request.nativeSessionId = native_session_id;
                    request.gameStartStatus = (int)game_start_type;
				    request.osType = (int)CpChopinGameUtility.GetPlatForm();
				    request.osVersion = CpChopinGameUtility.GetOSVersion();
					// An empty build version is sent as the literal "Unknown", so this field never
					// goes out blank.
					request.appVersion       = (CpChopinGameUtility.GetAppBuildVersion() == string.Empty)
                        ? "Unknown"
                        : CpChopinGameUtility.GetAppBuildVersion();
					request.modelName        = CpChopinGameUtility.GetDeviceModel();
					request.appId            = CpChopinGameUtility.GetAdvertisingId();
					request.countryCode      = CpChopinGameUtility.GetLocale();
                    request.isTrackingEnabled = (traking_enable_flg) ? 1 : 0;
					// A null or empty adId falls back to the id read from the device.
					request.advertisingId    = (string.IsNullOrEmpty(adId)) ? CpChopinGameUtility.GetAdvertisingId() : adId;
				}
			, ( GameStartResponse response ) =>
				{
					// The callback is invoked without a null check, so callers must pass one.
					response_callback( response );
				}
            ,true);
		}
	}
}

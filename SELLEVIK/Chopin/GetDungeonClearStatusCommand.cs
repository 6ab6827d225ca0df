/*
 * Fetches the user's dungeon clear status as one step of the save data sync chain. It sends a
 * request with no fields set and reports the reply through complete_callback.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;


namespace SELLEVIK.Chopin
{
    public class GetDungeonClearStatusCommand : ISaveDataSyncCommand
    {
        /// <summary>
        /// Leaves the request as constructed.
        /// </summary>
        System.Action<GetUserDungeonClearStatusRequest> CreateRequest = (GetUserDungeonClearStatusRequest request) =>
        {

        };

        public GetDungeonClearStatusCommand()
        {
        }

        public void Execute(System.Action<bool /* is_succeede */, string /* message */, object /* response */> complete_callback)
        {
            GenericClient<GetUserDungeonClearStatusRequest, GetUserDungeonClearStatusResponse>.DoRequest(CreateRequest, (GetUserDungeonClearStatusResponse response) =>
            {
                if (response.result != (int)ApiResult.SUCCESS)
                {
                    // On failure the server's detail text is passed on with an empty Status object
                    // instead of the response. SaveDataSyncRequest does not import anything on
                    // failure.
                    complete_callback(false, response.detail, new Status { });
                }
                else
                {
                    // On success the raw response is passed on; its public fields are copied by
                    // name into SaveDataSyncResponse.
                    complete_callback(true, string.Empty, response);
                }
            }, true);
        }
    }
}

/*
 * Fetches the main save data as the first step queued by SaveDataSyncRequest.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class GetSaveDataCommand : ISaveDataSyncCommand
    {
        System.Action<GetSaveDataRequest> CreateRequest = (GetSaveDataRequest request) =>
        {

        };

        public GetSaveDataCommand()
        {
        }

        public void Execute(System.Action<bool /* is_succeede */, string /* message */, object /* response */> complete_callback)
        {
            // The request goes out with no fields set. A non-success result yields false with the
            // detail text, and success passes the response object on for its public fields to be
            // merged by name.
            GenericClient<GetSaveDataRequest, GetSaveDataResponse>.DoRequest(CreateRequest, (GetSaveDataResponse response) =>
            {
                if (response.result != (int)ApiResult.SUCCESS)
                {
                    complete_callback(false, response.detail, new Status { });
                }
                else
                {
                    complete_callback(true, string.Empty, response);
                }
            }, true);
        }
    }
}

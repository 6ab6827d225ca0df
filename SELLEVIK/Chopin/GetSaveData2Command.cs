/*
 * Fetches the second block of save data as one step of the sync chain. It sends a request with no
 * fields set.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;


namespace SELLEVIK.Chopin
{
	public class GetSaveData2Command : ISaveDataSyncCommand
	{
		System.Action<GetSaveData2Request> CreateRequest = (GetSaveData2Request request) =>
		{

		};

		public GetSaveData2Command()
		{
		}

		public void Execute(System.Action<bool /* is_succeede */, string /* message */, object /* response */> complete_callback)
		{
			// A non-success result reports the server's detail text with an empty Status. Success
			// hands the whole response on for field-by-name import.
			GenericClient<GetSaveData2Request, GetSaveData2Response>.DoRequest(CreateRequest, (GetSaveData2Response response) =>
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

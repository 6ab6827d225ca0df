/*
 * Sends a CheckGiftRequest through GenericClient with targetUserId set, then hands the response to
 * callback if one was given.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpCheckGiftClient
	{
		public void DoRequest(long target_user_id, Action<CheckGiftResponse> callback)
		{
			GenericClient<CheckGiftRequest, CheckGiftResponse>.DoRequest(delegate(CheckGiftRequest request)
			{
				request.targetUserId = target_user_id;
			}, delegate(CheckGiftResponse response)
			{
				if (callback != null)
				{
					callback(response);
				}
			}, true);
		}
	}
}

/*
 * Sends a SendGiftRequest through GenericClient with targetUserId set, then hands the response to
 * callback if one was given.
 */
using System;

namespace SELLEVIK.Chopin
{
	public class CpSendGiftClient
	{
		public void DoRequest(long target_user_id, Action<SendGiftResponse> callback)
		{
			GenericClient<SendGiftRequest, SendGiftResponse>.DoRequest(delegate(SendGiftRequest request)
			{
				request.targetUserId = target_user_id;
			}, delegate(SendGiftResponse response)
			{
				if (callback != null)
				{
					callback(response);
				}
			}, true);
		}
	}
}

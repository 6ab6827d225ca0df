using System;
using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// The mini user detail's gift button: asks the server whether a gift can go to the user,
	/// then sends it; the callback gets true only when the gift was sent.
	/// </summary>
	public static class GiftConfirmation
	{
		public static void Popup(MonoBehaviour scene, GameObject parent, FollowerInfo target, long server_time, Action<bool> callback)
		{
			long target_user_id = target.UserId;
			new CpCheckGiftClient().DoRequest(target_user_id, (check) =>
			{
				if (check == null || check.result != (int)CpClientError.ClientErrorType.Success)
				{
					callback(false);
					return;
				}
				new CpSendGiftClient().DoRequest(target_user_id, (sent) =>
				{
					callback(sent != null && sent.result == (int)CpClientError.ClientErrorType.Success);
				});
			});
		}
	}
}

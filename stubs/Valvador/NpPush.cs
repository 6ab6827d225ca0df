// Stand-in for the maker's push notification plug-in (NpPush). There is no push service here:
// asking for a device token reports an error, and local notifications are not shown.
using UnityEngine;

namespace Valvador.Push
{
	public class NpPush
	{
		public interface INpPushListener
		{
			void OnGetDeviceToken(string device_token);
			void OnPushError(string error_message);
		}

		readonly INpPushListener listener_;

		public NpPush(GameObject receiver, INpPushListener listener)
		{
			listener_ = listener;
		}

		public void GetDeviceToken(string senderId)
		{
			listener_.OnPushError("push notifications are not available");
		}

		public static void LocalPushSendRequestCode(string message, int badge, int delaySeconds, int requestCode) {}
	}
}

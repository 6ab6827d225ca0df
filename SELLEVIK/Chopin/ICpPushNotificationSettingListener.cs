
/*
 * Declares one callback that receives a PushNotificationSettingResponse object when invoked.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpPushNotificationSettingListener 
    {
       void OnPushNotificationSettingResponse(PushNotificationSettingResponse response);
    }
}

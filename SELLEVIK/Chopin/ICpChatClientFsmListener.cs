/*
 * Notified when a chat room, identified by room ID, updates, and when a user's detail info
 * arrives.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チャットの更新通知を受け取るインターフェース
    /// </summary>
    public interface ICpChatClientFsmListener
    {
        void OnChatUpdate(string room_id);
        void OnUpdateUserDetailInfo(CpSimpleUserInfoLiteFsm.UserInfoLite uil);
    }
}

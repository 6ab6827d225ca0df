/*
 * Event numbers for the guild detail screen, from 0 for selecting a user to 7 for closing.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ギルド詳細画面のイベントID
    /// </summary>
    public enum GuildDetailEventId
    {
        Select_User = 0,
        Update_Guild = 1,
        Guild_Management = 2,
        Request_Join = 3,
        Revoke_Join = 4,
        Refuse_Join = 5,
        Guild_Secede = 6,
        Close = 7,
    }
}

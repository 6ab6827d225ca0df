/*
 * Receives a UserInfoLite when simple user info arrives, or a failure notice with no parameters.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 簡易ユーザー情報の受信結果を受け取るインターフェース
    /// </summary>
    public interface ICpSimpleUserInfoLiteListener
    {
        void OnSuccessedReceiveSimpleUserInfoLite(CpSimpleUserInfoLiteFsm.UserInfoLite info);
        void OnFailedReceiveSimpleUserInfoLite();
    }
}

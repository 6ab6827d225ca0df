/*
 * Declares a success callback carrying FollowerInfo and a failure callback carrying nothing.
 */
namespace SELLEVIK.Chopin
{
	//簡易ユーザー情報受信の成功・失敗コールバック
	public interface ICpSimpleUserInfoListener {
		void OnSuccessedReceiveSimpleUserInfo(FollowerInfo info);
		void OnFailedReceiveSimpleUserInfo();
	}
}

/*
 * Fetches relationship lists from the server. The chosen PARAM_TYPE is sent as its integer value,
 * for example FOLLOWER as 3, and the response is forwarded to the callback when one is given.
 */
namespace SELLEVIK.Chopin
{
	public class CpGetFollowerOrBlackUser
	{
		public enum PARAM_TYPE {
			FOLLOW		= 1,
			BLACKLIST	= 2,
			FOLLOWER	= 3,
			FRIEND		= 4
		}
		public enum VIEW_TYPE {
			FRIEND		= 1,
			FOLLOWER	= 2
		}

		public CpGetFollowerOrBlackUser()
		{
		}
		
		/// <summary>フォロー情報取得 </summary>
		public void DoRequest (PARAM_TYPE param,System.Action < GetFollowerOrBlackUserResponse > callback) {
			GenericClient<GetFollowerOrBlackUserRequest, GetFollowerOrBlackUserResponse>.DoRequest (( GetFollowerOrBlackUserRequest request ) => {
				//リクエストのapiにパラメータセットする。
				request.relationshipType = (int)param;
			},( GetFollowerOrBlackUserResponse response ) => {
				//サーバーから呼ばれた場合の処理
				if (callback != null)
					callback(response);
				}
            ,true);
		}

		public void Destruct ()
		{
		}
	}
}

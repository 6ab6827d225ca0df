/*
 * Requests the joined-user list without setting any request fields and hands the decoded response
 * to the callback, if one was passed.
 */
namespace SELLEVIK.Chopin
{
	public class CpJoinedUserListClient
	{
		public CpJoinedUserListClient()
		{
		}

		/// <summary>ランダムな参加者リスト取得 </summary>
		public void DoRequest (System.Action < JoinedUserListResponse > callback) {
			GenericClient<JoinedUserListRequest, JoinedUserListResponse>.DoRequest (( JoinedUserListRequest request ) => {
		},( JoinedUserListResponse response ) => {
				//サーバーから呼ばれた場合の処理
			if (callback != null) { callback (response); }
				}
            ,true);
		}

		public void Destruct ()
		{
		}
	}
}

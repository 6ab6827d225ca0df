/*
 * Requests the recommended-user list with an empty request body and passes the decoded response to
 * the callback when one exists.
 */
namespace SELLEVIK.Chopin
{
	public class CpReccomendedUserListClient
	{
		public CpReccomendedUserListClient()
		{
		}

		/// <summary>おすすめリスト取得 </summary>
		public void DoRequest (System.Action < ReccomendedUserListResponse > callback) {
			GenericClient<ReccomendedUserListRequest, ReccomendedUserListResponse>.DoRequest (( ReccomendedUserListRequest request ) => {
		},( ReccomendedUserListResponse response ) => {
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

/*
 * Sends a request with no parameters through GenericClient and forwards the decoded response to
 * the callback, skipping a null callback.
 */
namespace SELLEVIK.Chopin
{
	public class CpGetForumUserIdClient
	{
		public CpGetForumUserIdClient ()
		{
		}

		/// <summary>取得 </summary>
		public void DoRequest (System.Action < GetForumUserIdResponse > callback) {
			GenericClient<GetForumUserIdRequest, GetForumUserIdResponse>.DoRequest (( GetForumUserIdRequest request ) => {
			},( GetForumUserIdResponse response ) => {
				//サーバーから呼ばれた場合の処理
				if (callback != null)
					callback(response);
				}
				,true);
		}
	}
}

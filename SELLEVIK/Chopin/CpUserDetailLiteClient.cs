/*
 * Requests lighter user details for a single id, wrapped in a one-element list, and forwards the
 * response to the callback. It passes false as the final GenericClient argument where most clients
 * here pass true.
 */
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpUserDetailLiteClient
	{
		public CpUserDetailLiteClient()
		{
		}
		
		public void DoRequest (long user_id ,System.Action < UserDetailLiteResponse > callback) {
			GenericClient<UserDetailLiteRequest, UserDetailLiteResponse>.DoRequest (( UserDetailLiteRequest request ) => {
				//リクエストのapiにパラメータセットする。
				request.userIdList = new List<long>{ user_id };
			},( UserDetailLiteResponse response ) => {
				//サーバーから呼ばれた場合の処理
				if (callback != null) { callback (response); }
				}
            ,false);
		}

		public void Destruct ()
		{
		}
	}
}

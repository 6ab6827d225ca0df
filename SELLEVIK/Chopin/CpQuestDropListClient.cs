/*
 * Requests a quest drop list, copying qsid and getType straight into the request, and forwards the
 * decoded response to the callback when it is not null.
 */
namespace SELLEVIK.Chopin
{
	public class CpQuestDropListClient
	{
		public CpQuestDropListClient()
		{
		}

		/// <summary>取得 </summary>
		public void DoRequest ( int qsid ,int getType, System.Action < QuestDropListResponse > callback) {
			GenericClient<QuestDropListRequest, QuestDropListResponse>.DoRequest (( QuestDropListRequest request ) => {
				//リクエストのapiにパラメータセットする。
						request.qsid = qsid;
						request.getType = getType;
			},( QuestDropListResponse response ) => {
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

/*
 * Requests the report list with no parameters set and passes the decoded response to the callback
 * if one was supplied.
 */
namespace SELLEVIK.Chopin
{
	public class CpGetReportMasterClient
	{
		public CpGetReportMasterClient()
		{
		}

		/// <summary>報告リスト取得 </summary>
		public void DoRequest (System.Action < GetReportMasterResponse > callback) {
			GenericClient<GetReportMasterRequest, GetReportMasterResponse>.DoRequest (( GetReportMasterRequest request ) => {
			},( GetReportMasterResponse response ) => {
				//サーバーから呼ばれた場合の処理
				if (callback != null) { callback (response); }
				}
            , true);
		}

		public void Destruct ()
		{
		}
	}
}

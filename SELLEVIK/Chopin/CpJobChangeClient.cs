/*
 * Sends a job change with the main job id as mj and the sub job id as sj, then forwards the
 * server's response to the callback when one is set.
 */
namespace SELLEVIK.Chopin
{
	public class CpJobChangeClient
	{
		public CpJobChangeClient()
		{
		}
		
		/// <summary>転職する </summary>
		public void DoRequest (int main_job_id,int sub_job_id,System.Action < JobChangeResponse > callback) {
			GenericClient<JobChangeRequest, JobChangeResponse>.DoRequest (( JobChangeRequest request ) => {
				//リクエストのapiにパラメータセットする。
				request.mj = main_job_id;
				request.sj = sub_job_id;
			},( JobChangeResponse response ) => {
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

/*
 * Sends a report of a given kind, optionally naming the reported user and a message, and passes
 * the response to the callback. The class holds no fields, so Destruct has nothing to release.
 */
using System;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 報告要求実行クラス
    /// </summary>
    public class CpExecReportClient
    {
        /// <summary>
        /// 要求を行う
        /// </summary>
        /// <param name="target_userid">通報対象ユーザーID(任意)</param>
        /// <param name="report_kind_id">報告区分ID(必須)</param>
        /// <param name="report_detail">報告内容(任意)</param>
        /// <param name="callback">応答を受け取るコールバック</param>
        public void DoRequest( long target_userid, int report_kind_id, string report_detail, Action<ExecReportResponse> callback )
        {
   			// Unlike every other client in these files, this one passes false as GenericClient's
   			// third argument.
   			GenericClient<ExecReportRequest, ExecReportResponse>.DoRequest(( request ) => {
				request.reportedUserId		= target_userid;
				request.reportKindId		= report_kind_id;
				request.reportMessage		= report_detail;
			}, ( response ) => {
                if (callback != null) callback(response);
			}, false );
        }

        /// <summary>
        /// 後始末
        /// </summary>
        public void Destruct()
        {
        }
    }
}

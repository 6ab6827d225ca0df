/*
 * Reads the current time from a fixed external HTTPS time service. DoRequest posts an empty form
 * through the scene's CpWWWLoader. OnResponse parses the JSON body, takes its st field as a Unix
 * timestamp and hands the converted DateTime to listeners. Every failure path still delivers
 * DateTime.Now from the device clock, so listeners must check the result type before trusting the
 * value.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SELLEVIK.Chopin {

    public class CpTimeReaderClient {
        private CpWWWLoader www_loader_ = null;

        private List<ICpTimeReaderClientListener> listener_list_ = new List<ICpTimeReaderClientListener>();

        /// <summary>
        /// DoRequest fills in only the host and path.
        /// </summary>
        private readonly string kApiUrl = "https://{0}";

        private readonly string kInvalidReseponseData = "不正なレスポンスデータです";

        /// <summary>
        /// 必要なパラメータを設定してリクエスト送信.
        /// </summary>
        public void DoRequest() {
            if (www_loader_ == null) {
                www_loader_ = GameObject.FindObjectOfType<CpWWWLoader>();
            }
            string api_url = string.Format( kApiUrl, "ntp-a1.nict.go.jp/cgi-bin/json" );
            // An empty dictionary selects the form POST overload, so the request carries no
            // fields.
            www_loader_.POST(api_url, new Dictionary<string, object>(), OnResponse);
        }

        private void OnResponse(CpWWWResponse response) {
            Dictionary<string, object> response_dictionary = new Dictionary<string, object>();
            if (CpWWWResponse.RESULT_TYPE.SUCCESS == response.ResultType) {
                if (response.ResponseData.bytes.Length > 0) {
                    response_dictionary = Json.Deserialize(Encoding.UTF8.GetString(response.ResponseData.bytes)) as Dictionary<string, object>;
                    long unix_time = 0;
                    // Succeeds only when st is present and non-null and its text parses as a whole
                    // number; otherwise the body is treated as unreadable.
                    if( response_dictionary != null && response_dictionary.ContainsKey("st") && response_dictionary["st"] != null && long.TryParse(response_dictionary["st"].ToString(), out unix_time) ){
                        var network_date_time = CpGlobalTime.convertJSTDateTimeFromUnixtimeStamp( unix_time );
                        DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.SUCCESS, network_date_time);
                    }else {
                        // 時間の所得の解析に失敗した場合
                        DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.ERROR, DateTime.Now);
                    }
                }
                else {
                    // コンテンツのバイト数がそもそも0だった場合
                    DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.ERROR, DateTime.Now);
                }
            }
            else if (CpWWWResponse.RESULT_TYPE.TIME_OUT == response.ResultType) {
                DispatchListenerEvent(response.ResultType, DateTime.Now);
            }
            else if (CpWWWResponse.RESULT_TYPE.ERROR == response.ResultType) {
                DispatchListenerEvent(response.ResultType, DateTime.Now);
            }
        }

        private void DispatchListenerEvent(CpWWWResponse.RESULT_TYPE result_type, DateTime response) {
            // Listeners are called from a copy of the list, so they can unregister during their
            // callback.
            var listeners = listener_list_.ToArray();
            var n = listeners.Length;
            for (int i = 0; i < n; ++i) {
                listeners[i].OnTimeReaderResponse(result_type, response);
            }
        }

        public void AddListener(ICpTimeReaderClientListener listener) {
            // A listener already in the list is not added twice.
            if (listener_list_.Contains(listener)) {
                return;
            }
            listener_list_.Add(listener);
        }

        public void RemoveListener(ICpTimeReaderClientListener listener) {
            listener_list_.Remove(listener);
        }

    }

}

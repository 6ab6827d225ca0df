/*
 * Exchanges a UUID, the platform number and a temporary token for a nativeSessionId and a
 * sharedSecurityKey. DoReqest posts the parameters as BOM-less UTF-8 JSON through the scene's
 * CpWWWLoader. OnResponse gunzips the body when it starts with a gzip header, parses the JSON and
 * passes the two strings to every registered listener. Failures reach listeners as ERROR or
 * TIME_OUT with null data.
 */
using SELLEVIK.Chopin;
using Ionic.Zlib;
using MiniJSON;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace SELLEVIK.Chopin {

    /// <summary>
    /// DaltalorBrideからSessionIDとSharedSecurityKeyを取得.
    /// </summary>
    public class CpDaltalorBridgeClient {

        /// <summary>
        /// Looked up in the scene on the first request and reused afterwards, so a CpWWWLoader must
        /// exist by then.
        /// </summary>
        private CpWWWLoader www_loader_ = null;
        /// <summary>
        /// Chunk size for copying decompressed bytes, not a limit on the body size.
        /// </summary>
        private readonly int kBufferSize = 1024;

        private List<ICpDaltalorBridgeClientListener> listener_list_ = new List<ICpDaltalorBridgeClientListener>();

        /// <summary>
        /// 必要なパラメータを設定してリクエスト送信.
        /// </summary>
        public void DoReqest(string daltalor_bridge_url, string Uuid, string temporary_token) {
            if (www_loader_ == null) {
                www_loader_ = GameObject.FindObjectOfType<CpWWWLoader>();
            }

            Dictionary<string, object> request_params = new Dictionary<string, object>{
                {"UUID", Uuid},
                {"deviceType", (int)CpChopinGameUtility.GetPlatForm()},
                {"nativeToken", temporary_token},
            };
            string json_params = Json.Serialize(request_params);
            byte[] post = new UTF8Encoding(false).GetBytes(json_params);
            www_loader_.POST(daltalor_bridge_url, post, OnResponse);
        }

        private void OnResponse(CpWWWResponse response) {
            if (CpWWWResponse.RESULT_TYPE.SUCCESS == response.ResultType) {
                // A successful but empty body is reported as ERROR.
                if (response.ResponseData.bytes.Length > 0) {
                    string raw_data = response.ResponseData.text;

                    // ここはJSONのgzip圧縮返ってくる。
                    // ただ、ローカルなどは圧縮されて返ってこないので判定して解凍しない
                    byte[] raw_bytes = response.ResponseData.bytes;
                    // Compares the first three bytes with the gzip signature and deflate method
                    // byte. Plain JSON, such as from a local server, is used as already read.
                    if (raw_bytes.Length >= 3 && raw_bytes[0] == 31 && raw_bytes[1] == 139 && raw_bytes[2] == 8) {
                        byte[] unziped_bytes = DecompressGzip(raw_bytes);
                        raw_data = new UTF8Encoding(false).GetString(unziped_bytes);
                    }
                    Dictionary<string, object> response_dictionary = Json.Deserialize(raw_data) as Dictionary<string, object>;

					// 正常
					// nativeSessionId と sharedSecurityKey だけ返してくる
					DaltalorBridgeResponse response_data = new DaltalorBridgeResponse();
					// Both keys must be present in the parsed object, and each value is turned
					// into text with ToString.
					response_data.nativeSessionId = response_dictionary["nativeSessionId"].ToString();
					response_data.sharedSecurityKey = response_dictionary["sharedSecurityKey"].ToString();
					DispatchListenerEvent(response.ResultType, response_data);
				}
                else {
					DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.ERROR, null);
				}
            }
            else if (CpWWWResponse.RESULT_TYPE.TIME_OUT == response.ResultType) {
				DispatchListenerEvent(response.ResultType, null);
			}
            else if (CpWWWResponse.RESULT_TYPE.ERROR == response.ResultType) {
				DispatchListenerEvent(response.ResultType, null);
            }
        }

		public void AddListener(ICpDaltalorBridgeClientListener listener) {
		    if (listener_list_.Contains(listener)) {
		        return;
		    }
		    listener_list_.Add(listener);
		}

		public void RemoveListener(ICpDaltalorBridgeClientListener listener) {
		    listener_list_.Remove(listener);
		}

		private void DispatchListenerEvent(CpWWWResponse.RESULT_TYPE result_type, DaltalorBridgeResponse response) {
		    // Dispatch walks a copy of the list, so a listener can add or remove listeners during
		    // its callback without disturbing this loop.
		    var listeners = listener_list_.ToArray();
		    var n = listeners.Length;
		    for (int i = 0; i < n; ++i) {
		        listeners[i].OnDaltalorBridgeResponse(result_type, response);
			}
		}

		private byte[] DecompressGzip(byte[] input_bytes) {
			byte[] buffer = new byte[kBufferSize];
			int decompress_count = 0;
			MemoryStream output_stream = new MemoryStream();
			using (MemoryStream input_stream = new MemoryStream(input_bytes)) {
				using (GZipStream gzip_stream = new GZipStream(input_stream, CompressionMode.Decompress)) {
					// Read returns 0 only at the end of the stream, so this copies the whole
					// payload in pieces of up to 1024 bytes.
					while ((decompress_count = gzip_stream.Read(buffer, 0, buffer.Length)) > 0) {
						output_stream.Write(buffer, 0, decompress_count);
					}
				}
			}
			byte[] result = output_stream.ToArray();
			output_stream.Flush();
			return result;
		}
	}

}

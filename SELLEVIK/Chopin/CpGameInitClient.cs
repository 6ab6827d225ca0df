/*
 * Performs the game-start handshake with the game server and checks the signature on its reply.
 * DoRequest builds a form of app and user parameters and adds a key: the MD5 of those parameters
 * plus CpDefine.HttpSecretKey. It posts the form through the scene's CpWWWLoader. OnResponse
 * decodes the body with CpRabbitPack, rebuilds the same kind of key from the response detail by
 * reflection, and reports SUCCESS only when the server error code is 0 and the keys match. Every
 * other outcome is reported with a GameInitResponse carrying an error message or code.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SELLEVIK.Chopin {

    /// <summary>
    /// ゲーム起動時の初期化通信クライアント.
    /// </summary>
    public class CpGameInitClient {

        private CpWWWLoader www_loader_ = null;

        /// <summary>
        /// Built once per instance from CpDefine.GameServerDomain.
        /// </summary>
        private readonly string kApiUrl = "https://" + CpDefine.GameServerDomain + "/ctrldispatcher";

        private readonly string kAppdataCtrl = "appdata_ctrl";
        private readonly string kKey = "key";
        private readonly string kOsTypeParamName = "os_type";

        private readonly string kUserId = "userId";
        private readonly string kAppVersion = "version";
        private readonly string kAppId = "appId";

        private readonly string kInvalidReseponseData = "不正なレスポンスデータです";


        private List<ICpGameInitClientListener> listener_list_ = new List<ICpGameInitClientListener>();

        /// <summary>
        /// 必要なパラメータを設定してリクエスト送信.
        /// </summary>
        public void DoRequest(string user_id, string guid) {
            if (www_loader_ == null) {
                www_loader_ = GameObject.FindObjectOfType<CpWWWLoader>();
            }

            Dictionary<string, object> params_dic = new Dictionary<string, object>();
            params_dic.Add(kAppdataCtrl, 1);
            params_dic.Add(kUserId, user_id);
            params_dic.Add(kOsTypeParamName, (int)CpChopinGameUtility.GetPlatForm());
            params_dic.Add(kAppVersion, CpChopinGameUtility.GetAppBuildVersion());
            params_dic.Add(kAppId, guid);
            // The key must be added last, because it covers only the five entries above and is not
            // part of its own input. In ordinal order the hashed text reads
            // appId=…appdata_ctrl=1os_type=…userId=…version=… followed by the secret, with no
            // separators between pairs.
            params_dic.Add(kKey, CreateHash(params_dic));

            // The dictionary overload sends each value as text in a form body.
            www_loader_.POST(
                kApiUrl,
                params_dic,
                OnResponse
            );
        }

        private void OnResponse(CpWWWResponse response) {
            GameInitResponse init_response = new GameInitResponse();
            // Starts at -1 so that timeouts and transport errors never look like server success.
            init_response.errorCode = -1;
            if (CpWWWResponse.RESULT_TYPE.SUCCESS == response.ResultType) {
                if (response.ResponseData.bytes.Length > 0) {
                    // サーバー側のエラーでサーバー側からレスポンスでエラーメッセージなど
                    // リクエストエラーを返した際にここに入ってくる
                    init_response = SELLEVIK.Chopin.Core.CpRabbitPack.Deserialize<GameInitResponse>(response.ResponseData.bytes);
                    if (init_response.errorCode == 0) {
                        // keyのチェック
                        GameInitResponseDetail detail = init_response.response;
                        // Only the detail object is hashed, not the whole response, and the result
                        // is compared with the key the server sent alongside it.
                        string hash = CreateHash(ConvertToStringDictionary(detail));
                        var response_key = init_response.key;
                        if (hash == response_key) {
                            DispatchListenerEvent(response.ResultType, init_response);
                        }
                        else {
                            init_response.errorMsg = kInvalidReseponseData;
                            DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.ERROR, init_response);
                        }
                    }
                    else {
						// A nonzero server code is forwarded as ERROR with the decoded fields
						// unchanged.
						DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.ERROR, init_response);
                    }
                }
                else {
                    // A successful but empty body is treated as invalid data.
                    init_response.errorMsg = kInvalidReseponseData;
                    DispatchListenerEvent(CpWWWResponse.RESULT_TYPE.ERROR, init_response);
                }
            }
            else if (CpWWWResponse.RESULT_TYPE.TIME_OUT == response.ResultType) {
                init_response.errorMsg = CpDefine.NetworkErrMsg;
                DispatchListenerEvent(response.ResultType, init_response);
            }
            else if (CpWWWResponse.RESULT_TYPE.ERROR == response.ResultType) {
                // Uses the WWW error text as the message.
                init_response.errorMsg = response.ResponseData.error;
                DispatchListenerEvent(response.ResultType, init_response);
            }
        }

        public void AddListener(ICpGameInitClientListener listener) {
            if (listener_list_.Contains(listener)) {
                return;
            }
            listener_list_.Add(listener);
        }

        public void RemoveListener(ICpGameInitClientListener listener) {
            listener_list_.Remove(listener);
        }

        private void DispatchListenerEvent(CpWWWResponse.RESULT_TYPE result_type, GameInitResponse response) {
            // Listeners are called from a copy of the list, so they can unregister during their
            // callback.
            var listeners = listener_list_.ToArray();
            var n = listeners.Length;
            for (int i = 0; i < n; ++i) {
                listeners[i].OnGameInitResponse(result_type, response);
            }
        }

        /// <summary>
        /// レスポンスのハッシュチェック用に、辞書に変換.
        /// </summary>
        private Dictionary<string, object> ConvertToStringDictionary(object data) {
            Dictionary<string, object> response_dictionary = new Dictionary<string, object>();
            // Only public instance fields are read and properties are ignored, so response types
            // must expose their data as fields to be covered by the hash.
            FieldInfo[] fields = data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            foreach (FieldInfo field_info in fields) {

                object value = field_info.GetValue(data);

                if (value == null) {// nullは無視
                    continue;
                }
                if (!(value is ValueType) && !(value is string)) {
                    if (value is System.Collections.ICollection) {
                        // 配列展開
                        Dictionary<string, object> array_dic = new Dictionary<string, object>();
                        System.Collections.ICollection collection = ((System.Collections.ICollection)value);
                        int count = 0;
                        foreach (object collection_value in collection) {
                            // Elements become entries keyed "0", "1", … in collection order, each
                            // converted by this same method.
                            array_dic.Add(count.ToString(), ConvertToStringDictionary(collection_value));
                            ++count;
                        }
                        value = array_dic;
                    }
                    else {
                        // クラスや不明なデータ構造ならもう一回Dictionary化して掘っていく
                        value = ConvertToStringDictionary(value);
                    }
                }
                response_dictionary.Add(field_info.Name, value);
            }
            return response_dictionary;
        }

        /// <summary>
        /// ハッシュを作る.
        /// </summary>
        private string CreateHash(Dictionary<string, object> key_params) {
            return CalculateMD5(CreateKeyString(key_params) + CpDefine.HttpSecretKey);
        }

        /// <summary>
        /// キーの文字列を作る.
        /// </summary>
        private string CreateKeyString(Dictionary<string, object> key_params) {
            List<KeyValuePair<string, object>> param_list =
                new List<KeyValuePair<string, object>>(key_params);
            // Ordinal comparison makes the order independent of culture; "appId" sorts before
            // "appdata_ctrl" because 'I' has a lower code than 'd'.
            param_list.Sort((KeyValuePair<string, object> a, KeyValuePair<string, object> b) => {
                return string.CompareOrdinal(a.Key, b.Key);
            });
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in param_list) {
                string param_value = string.Empty;
                if (pair.Value is Dictionary<string, object>) {
                    // Nested dictionaries are flattened inline as key=value pairs, so a field
                    // named items that holds two objects yields items=0=…1=….
                    param_value = CreateKeyString((Dictionary<string, object>)pair.Value);
                }
                else {
                    param_value = pair.Value.ToString();
                }
                sb.Append(pair.Key).Append("=").Append(param_value);
            }
            return sb.ToString();
        }

        /// <summary>
        /// MD5ハッシュ文字列を作成する.
        /// </summary>
        /// <param name="target"></param>
        private String CalculateMD5(string target) {
            MD5 md5 = MD5.Create();
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(target));
            md5.Clear();

            StringBuilder sb = new StringBuilder();
            foreach (byte b in data) {
                // Each byte becomes two lowercase hex digits, so the result is always 32
                // characters.
                sb.Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }

    }

}

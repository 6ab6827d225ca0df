using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpWWWLoader : MonoBehaviour
    {
        /// <summary>
        /// Measured from the last progress change, not from the start of the request.
        /// </summary>
        [SerializeField]
        private float time_out_seconds_ = 10.0f;        // タイムアウトの秒数

        /// <summary>
        /// The total number of attempts allowed before TIME_OUT is reported.
        /// </summary>
        [SerializeField]
        private int retry_count_max_ = 3;               // タイムアウト時の実行回数

        public float TimeOutSeconds            { get { return time_out_seconds_; } set { time_out_seconds_ = value; } }
        public int RetryCountMax              { get { return retry_count_max_; } set { retry_count_max_ = value; } }


        #region private


        /// <summary>
        /// One counter is shared by every request on this loader, and any progress or completion
        /// resets it to 0.
        /// </summary>
        private int retry_count_;                                                       // タイムアウト時のretry用カウンタ

        // Wait処理内にTimeOut検出用のフラグを設置
        private bool is_time_out_ = false;

        // タイムアウトを検出したリクエスト
        private HashSet<WWW> time_out_www_ = new HashSet<WWW>();

        /// <summary>
        /// Holds enough to rebuild a request: the WWW supplies the url, RequestBytes the body, and
        /// a null RequestBytes marks a GET.
        /// </summary>
        private class CpRequestInfo
        {
            // リクエスト情報
            public WWW RequestWWW;

            // リクエストのバイト列
            public byte[] RequestBytes;

            public System.Action <CpWWWResponse> ResponseCallback = null;           // コールバック
        }

        /// <summary>
        /// Keyed by WWW instance; a retry is a new WWW and gets its own entry.
        /// </summary>
        private Dictionary<WWW, CpRequestInfo> request_info_dic_ = new Dictionary<WWW, CpRequestInfo>();

        #endregion

        public void GET(string url, Action <CpWWWResponse> callback)
        {
            // WWWセット
            WWW www  = new WWW(url);

            // レスポンス情報を用意
            CpRequestInfo request_info = new CpRequestInfo();
            request_info.RequestWWW = www;
            request_info.ResponseCallback = callback;
            request_info_dic_.Add(www, request_info);
            
            // レスポンスチェック
            StartCoroutine(WaitForRequest(www));
        }

        public void POST(string url, byte[] post, Action <CpWWWResponse> callback)
        {
            // WWWセット

            WWW www  = new WWW(url,post);

            // レスポンス情報を用意
            CpRequestInfo request_info = new CpRequestInfo();
            request_info.RequestWWW = www;
            request_info.RequestBytes = post;
            request_info.ResponseCallback = callback;
            request_info_dic_.Add(www, request_info);
            
            // レスポンスチェック
            StartCoroutine(WaitForRequest(www));
        }

        public void POST(string url, Dictionary <string, object> post, Action <CpWWWResponse> callback)
        {
            // formValuesはWWWFormのAddFieldでIntなどの値が飛ばない(暗黙し処理か知らんが弾かれる)ので文字にします。
            WWWForm formValues  = new WWWForm();
            foreach (KeyValuePair<string, object> pair in post)
            {
                formValues.AddField(pair.Key,pair.Value.ToString());
            }

            // WWWセット
            WWW www = new WWW(url, formValues);

            // レスポンス情報を用意
            CpRequestInfo request_info = new CpRequestInfo();
            request_info.RequestWWW = www;
            // Because the encoded form bytes are stored here, a retried form request is resent
            // through the byte-array POST.
            request_info.RequestBytes = formValues.data;
            request_info.ResponseCallback = callback;
            request_info_dic_.Add(www, request_info);
            
            // レスポンスチェック
            StartCoroutine(WaitForRequest(www));
        }

        private IEnumerator WaitForRequest(WWW www)
        {
            yield return StartCoroutine(ResponceCheckForTimeOut(www,time_out_seconds_));
            // タイムアウトの場合はリトライ
            if (time_out_www_.Remove(www))
            {
                // Trace with the default 3: the first and second stalls give counts 1 and 2, both
                // below 3, so they resend; the third gives 3 and falls through to TIME_OUT.
                if (++retry_count_ < retry_count_max_)
                {
                    // タイムアウトフラグを落とす
                    is_time_out_ = false;

                    // バイト配列か否か
                    var request_info = request_info_dic_[www];
                    if (request_info.RequestBytes != null)
                    {
                        // The resend registers its own entry and coroutine and carries the
                        // original callback, so the caller sees only the final outcome.
                        POST(request_info.RequestWWW.url, request_info.RequestBytes, request_info.ResponseCallback);

                    }
                    else
                    {
                        GET(request_info.RequestWWW.url, request_info.ResponseCallback);
                    }

                    // The stalled entry is dropped only after the new one exists.
                    request_info_dic_.Remove(www);
                }
                // リトライ回数上限オーバー
                else
                {
                    // リトライ回数を初期化
                    retry_count_ = 0;

                    // タイムアウトフラグを落とす
                    is_time_out_ = false;

                    CpWWWResponse response = new CpWWWResponse();
                    // The stalled WWW is returned as it is, so its data may be incomplete.
                    response.ResponseData = www;
                    response.ResultType = CpWWWResponse.RESULT_TYPE.TIME_OUT;
                    
                    // レスポンスが所得できた時は呼び出し
                    request_info_dic_[www].ResponseCallback(response);
                    request_info_dic_.Remove(www);
                }
            }
            // リスエスト成功
            else
            {
                // リトライ回数を初期化
                retry_count_ = 0;

                CpWWWResponse response = new CpWWWResponse();
                response.ResponseData = www;
                
                // A request that finished without error text counts as SUCCESS.
                if (www.error == null)
                {
                    response.ResultType = CpWWWResponse.RESULT_TYPE.SUCCESS;
                }
                else
                {
                    response.ResultType = CpWWWResponse.RESULT_TYPE.ERROR;
                }
                
                // レスポンスが所得できた時は呼び出し
                request_info_dic_[www].ResponseCallback(response);
                request_info_dic_.Remove(www);
            }
            
        }

        // サーバーレスポンスの監視
        private IEnumerator ResponceCheckForTimeOut(WWW www, float timeout)
        {
            // 開始時間を取得
            float requestTime = Time.time;

            float progress = 0;
            
            // WWWの処理完了までループ文で監視
            while (!www.isDone)
            {
                // Progress at 1 also keeps resetting the timer, so a request that reports full
                // progress but is not yet done never times out.
                if (progress != www.progress || www.progress >= 1.0f)
                {
                    progress = www.progress;
                    
                    // リクエスト時間を更新
                    requestTime = Time.time;
                    
                    // リトライ回数を初期化
                    retry_count_ = 0;
                    
                    // プログレスバーが変化したら実行となる
                    yield return null;
                }
                // 経過時間を検証
                else if (Time.time - requestTime < timeout)
                {
                    // プログレスバーが変わらない場合、時間の検証だけのループとなる
                    yield return null;
                }
                else
                {
                    // タイムアウトを検出
                    time_out_www_.Add(www);
                    
                    // ループを抜け出す
                    break;
                }
            }
            // One extra frame is yielded after the loop ends, whether the request finished or
            // timed out.
            yield return null;
        }
    }


    public class CpWWWResponse
    {
        public UnityEngine.WWW ResponseData;               // レスポンスのデータを格納
        public RESULT_TYPE ResultType;             // レスポンスの種類を格納
        public enum RESULT_TYPE
        {
            SUCCESS ,    // 通信のリクエストが成功
            ERROR ,      // 通信エラー
            TIME_OUT    // 通信のリクエストがタイムアウト
        }
    }
}

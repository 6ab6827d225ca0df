/*
 * Reports URL-scheme launches held by NpUrlScheme to subscribers. At Start, and again each time
 * the app resumes from pause, DispatchUpdateEvent checks NpUrlScheme.IsUrlSchemeAction and raises
 * OnUpdate with this component as sender only when that check is true. Handlers then read Scheme,
 * Host, Path and QueryParam, which each query NpUrlScheme afresh, and may call Clear, which
 * forwards to NpUrlScheme.Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using Valvador.UrlScheme;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// URLスキームをキャッチする
    /// </summary>
    public class CpUrlSchemeCatcher : MonoBehaviour
    {
        public delegate void UpdateUrlSchemeEvent(object sender);
        public event UpdateUrlSchemeEvent OnUpdate;

        public bool IsUrlSchemeAction
        {
            get { return NpUrlScheme.IsUrlSchemeAction(); }
        }

        public string Scheme
        {
            get { return NpUrlScheme.GetScheme(); }
        }

        public string Host
        {
            get { return NpUrlScheme.GetHost(); }
        }

        public string Path
        {
            get { return NpUrlScheme.GetPath(); }
        }

        public Dictionary<string, object> QueryParam
        {
            get { return NpUrlScheme.GetQueryParam(); }
        }

        void Start() 
        {
            DispatchUpdateEvent();
        }

        void OnApplicationPause(bool pause_status)
        {
            // Unity passes false when the app returns to the foreground, so only resuming
            // dispatches and pausing itself does nothing.
            if (pause_status == false) 
            {
                DispatchUpdateEvent();
            }
        }

        void DispatchUpdateEvent()
        {
            if (NpUrlScheme.IsUrlSchemeAction() == false) 
            {
                return;
            }

            if (OnUpdate != null) 
            {
                OnUpdate(this);
            }
        }

        /// <summary>
        /// キャッシュクリア
        /// </summary>
        public void Clear()
        {
            //キャッシュクリア
            NpUrlScheme.Clear();
        }
    }
}

/**
@file CpBaseItemThumbnailInfo.cs
@brief サムネイル要求情報
*/
using System;
using UnityEngine;

namespace SELLEVIK
{
    namespace Chopin
    {
        /// <summary>
        /// サムネイル情報
        /// アイテムセルにて、サムネイルの取得要求に利用する。
        /// </summary>
        public class CpBaseItemThumbnailInfo
        {
            /// <summary>
            /// Stored as given and may be null; this class only holds it for whoever handles the
            /// request.
            /// </summary>
            protected Action<Sprite, System.Object> callback_delegater_;
            protected System.String resource_uri_ = System.String.Empty;
            protected System.Object user_data_;

            /// <summary>
            /// Private, so every instance is created with a resource URI.
            /// </summary>
            private CpBaseItemThumbnailInfo()
            {}

            /// <summary>
            /// The callback and user data default to null; the URI is stored as passed, even if
            /// null.
            /// </summary>
            public CpBaseItemThumbnailInfo(String resource_uri, Action<Sprite, System.Object> callback = null, System.Object user_data = null)
            {
                this.resource_uri_ = resource_uri;
                this.callback_delegater_ = callback;
                this.user_data_ = user_data;
            }

            public System.String ResourceURI
            {
                get { return this.resource_uri_; }
            }
            public Action<Sprite, System.Object> CallbackDelegater
            {
                get { return this.callback_delegater_; }
            }
            public System.Object UserData
            {
                get { return this.user_data_; }
            }

        }
    }
}

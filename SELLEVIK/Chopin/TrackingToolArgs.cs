using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /** Tracking Tool 에 대한 전달 인수 타입
     */
    public class TrackingToolArgs<Key> : Dictionary<Key, string>
    {
        public TrackingToolArgs() : base() { }

        /// <summary>
        /// An existing key is overwritten instead of throwing, so the last value wins. This holds
        /// only when Add is called through this type.
        /// </summary>
        public void Add( Key key, string value )
        {
            if( base.ContainsKey( key ) == false )
            {
                base.Add( key, string.Empty );
            }

            base[ key ] = value;
        }
    }

    // Setting 시 사용할 Args
    public class TrackingToolSettingArgs : TrackingToolArgs<TrackingToolDefine.SettingParam> {}
    // Send 시에 사용할 Args
    public class TrackingToolSendArgs    : TrackingToolArgs<TrackingToolDefine.RequestParam> {}
}

/*
 * A static facade holds one ITrackingTool and forwards every static call to it. The tool starts as
 * a no-op DefaultTrackingTool, so calls made before Initialize do nothing and raise no errors.
 * Initialize replaces the tool with whatever the given generator builds. A subclass of
 * TrackingToolGenerator overrides Generate to supply an SDK-specific tool.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /** Tracking Tool interface 객체를 생성합니다.
     */
    public class TrackingTool
    {
        public class TrackingToolGenerator
        {
            public TrackingToolGenerator( TrackingToolSettingArgs args )
            {
                init_args_ = args;
            }

            virtual public ITrackingTool Generate()
            {
                // The base generator returns the no-op tool. The args are still passed to it, but
                // it ignores them.
                ITrackingTool result = new DefaultTrackingTool();
                result.SettingUpdate( init_args_ );

                return result;
            }

            /// <summary>
            /// This is protected so a derived generator can hand the same args to the tool it
            /// builds.
            /// </summary>
            protected TrackingToolSettingArgs init_args_;
        }

        /// <summary>
        /// Every member does nothing, and the UID is always empty.
        /// </summary>
        public class DefaultTrackingTool : ITrackingTool
        {
            public DefaultTrackingTool() { }

            public void SettingUpdate( TrackingToolSettingArgs args ) { }

            public void SendTrackingRequest( TrackingToolDefine.RequestEvent event_code, TrackingToolSendArgs args ) { }

            public string GetAdvertiseTrackingUID()
            {
                return string.Empty;
            }
        }

        public interface ITrackingTool
        {
            void SettingUpdate( TrackingToolSettingArgs args );
            void SendTrackingRequest( TrackingToolDefine.RequestEvent event_code, TrackingToolSendArgs args );
            string GetAdvertiseTrackingUID();
        }

        public static void Initialize( TrackingToolGenerator generator )
        {
            // A null generator leaves the current tool in place.
            if( generator == null )
            {
                return;
            }

            // A second Initialize throws away the previous tool and its settings. The new tool
            // only gets the new generator's args.
            tracking_tool_ = generator.Generate();
        }

        public static void SettingUpdate( TrackingToolSettingArgs args )
        {
            tracking_tool_.SettingUpdate( args );
        }

        public static void SendTrackingRequest( TrackingToolDefine.RequestEvent event_code, TrackingToolSendArgs args )
        {
            tracking_tool_.SendTrackingRequest( event_code, args );
        }

        public static string GetAdvertiseTrackingUID()
        {
            return tracking_tool_.GetAdvertiseTrackingUID();
        }

        /// <summary>
        /// Because of this initializer, the forwarding methods have a tool to call even before
        /// Initialize runs.
        /// </summary>
        private static ITrackingTool tracking_tool_ = new DefaultTrackingTool();
    }
}

/*
 * Connects the generic tracking interface to the AppsFlyer SDK. The generator builds a
 * TrackingTool_AppsFlyer and pushes its init arguments through SettingUpdate, which sends each
 * SettingParam to the matching SDK setter. SendTrackingRequest turns the event enum and each
 * RequestParam into AppsFlyer string codes, drops anything without a mapping, and sends the rest
 * as one rich event. GetAdvertiseTrackingUID passes back the SDK's own id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELLEVIK.Chopin
{
    /** AppsFlyer Tracking 을 생성을 위한 클래스 입니다.
     */
    public class AppsFlyerTrackingGenerator: TrackingTool.TrackingToolGenerator
    {
        public AppsFlyerTrackingGenerator( TrackingToolSettingArgs args ) : base( args ) {}

        public override TrackingTool.ITrackingTool Generate()
        {
            TrackingTool.ITrackingTool result = new TrackingTool_AppsFlyer();
            // Settings are applied before the tool is returned, so the key, app id and debug flag
            // reach the SDK before any event can be sent through it.
            result.SettingUpdate( init_args_ );

            StartSetting();

            return result;
        }
        private void StartSetting()
        {
            // 실행중에 계속 호출해 줄 필요가 없는 사항이나, 생성 이후 한번은 세팅해 줘야 하는 정보들을 여기서 처리합니다.
        }
    }

    public class TrackingTool_AppsFlyer : TrackingTool.ITrackingTool
    {
        public TrackingTool_AppsFlyer()
        {

        }

        // 셋팅
        public void SettingUpdate( TrackingToolSettingArgs args )
        {
            // Each key is handled on its own. The order follows the dictionary's enumeration, and
            // any param that Setting does not recognise is ignored.
            foreach (var key in args.Keys)
            {
                Setting( key, args[ key ] );
            }
        }

        // 로그 기록 요청
        public void SendTrackingRequest( TrackingToolDefine.RequestEvent event_code, TrackingToolSendArgs args )
        {
            // An event with no mapping comes back as an empty code, and the request is dropped
            // without calling the SDK.
            string realEventCode = GenerateRequestCode( event_code );
            if( string.IsNullOrEmpty( realEventCode ) )
            {
                return;
            }

            Dictionary<string, string> eventValues = new Dictionary<string, string>();
            string realKeyCode = string.Empty;
            // For example, {PRICE:"1.99", CURRENCY:"USD"} becomes {"af_price":"1.99",
            // "af_currency":"USD"}. Params with no mapping return an empty code and are skipped.
            foreach (var key in args.Keys)
            {
                realKeyCode = GenerateParamCode( key );
                if( string.IsNullOrEmpty( realKeyCode ) )
                {
                    continue;
                }

                // Only the first value for a code is kept. This guard also keeps Dictionary.Add
                // from throwing if two params ever map to the same code.
                if( eventValues.ContainsKey( realKeyCode ) )
                {
                    continue;
                }

                eventValues.Add( realKeyCode, args[ key ] );
            }

            // The event is still sent when no parameters survive, for example a LOGIN with empty
            // args.
            AppsFlyer.trackRichEvent( realEventCode, eventValues );
        }

        // 마케팅 UID 보내기.
        public string GetAdvertiseTrackingUID()
        {
            return AppsFlyer.getAppsFlyerId();
        }

        // 셋팅 패러미터를 각 SDK 의 규격에 맞게 바꿔서 셋팅 시킵니다.
        private void Setting( TrackingToolDefine.SettingParam param, string value )
        {
            // Each branch returns after its setter, so a param reaches at most one SDK call.
            // Unknown params fall through and do nothing.
            if( param == TrackingToolDefine.SettingParam.DEVELOPER_KEY )
            {
                AppsFlyer.setAppsFlyerKey( value );
                return;
            }

            if( param == TrackingToolDefine.SettingParam.APP_ID )
            {
                AppsFlyer.setAppID( value );
                return;
            }

            if( param == TrackingToolDefine.SettingParam.IS_DEBUG )
            {
                // The comparison ignores case: "true" and "True" enable debug. Any other text,
                // including "1", disables it.
                bool is_debug = value.ToUpper() == "TRUE";
                AppsFlyer.setIsDebug( is_debug );
                return;
            }

            if( param == TrackingToolDefine.SettingParam.USER_ID )
            {
                AppsFlyer.setCustomerUserID( value );
                return;
            }
        }

        // 이벤트 코드를 얻습니다.
        private string GenerateRequestCode( TrackingToolDefine.RequestEvent event_code )
        {
            // Only LOGIN and PURCHASE are mapped. Any other enum value returns empty, and
            // SendTrackingRequest then drops it.
            if( event_code == TrackingToolDefine.RequestEvent.LOGIN )
            {
                return "af_login";
            }

            if( event_code == TrackingToolDefine.RequestEvent.PURCHASE )
            {
                return "af_purchase";
            }

            return string.Empty;
        }

        // 패러미터 코드를 얻습니다.
        private string GenerateParamCode( TrackingToolDefine.RequestParam param_code )
        {
            // Each of the seven RequestParam values maps to its own "af_" key, so no two params
            // collide.
            if( param_code == TrackingToolDefine.RequestParam.CONTENT_ID )
            {
                return "af_content_id";
            }

            if( param_code == TrackingToolDefine.RequestParam.CONTENT_TYPE )
            {
                return "af_content_type";
            }

            if( param_code == TrackingToolDefine.RequestParam.CURRENCY )
            {
                return "af_currency";
            }

            if( param_code == TrackingToolDefine.RequestParam.ORDER_ID )
            {
                return "af_order_id";
            }

            if( param_code == TrackingToolDefine.RequestParam.PRICE )
            {
                return "af_price";
            }

            if( param_code == TrackingToolDefine.RequestParam.QUANTITY )
            {
                return "af_quantity";
            }

            if( param_code == TrackingToolDefine.RequestParam.REVENUE )
            {
                return "af_revenue";
            }

            return string.Empty;
        }
    }
}

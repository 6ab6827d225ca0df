using UnityEngine;

namespace SELLEVIK.Chopin
{
    /** 이 파일에는 Tracking Tool 에 사용하는 Enumerator 가 정의되어 있습니다.
     */
    public class TrackingToolDefine
    {
        // 세팅요청 파라미터
        public enum SettingParam
        {
            /// <summary>
            /// Each value is turned into an SDK call in TrackingTool_AppsFlyer.Setting; a value
            /// with no branch there is ignored.
            /// </summary>
            DEVELOPER_KEY,            // 개발자 API KEY
            APP_ID,                   // 앱 ID
            IS_DEBUG,                 // 디버그 모드 여부
            USER_ID,                  // 플레이어 식별자
        }

        // 이벤트 코드.
        public enum RequestEvent
        {
            /// <summary>
            /// Only these two events are mapped; any new value gets an empty code and its request
            /// is dropped.
            /// </summary>
            LOGIN,          // 로그인.
            PURCHASE,       // 아이템 구매.
        }

        // 이벤트 파라미터.
        public enum RequestParam
        {
            /// <summary>
            /// Values are matched by name, not number, so reordering is harmless. A value with no
            /// branch in GenerateParamCode is left out of the event.
            /// </summary>
            REVENUE,       // 구매가격 (가변)
            CONTENT_TYPE,  // 구매 상품의 타입 (현금 or 재화구입)
            CONTENT_ID,    // 구매 상품의 식별자
            PRICE,         // 구매 상품의 가격 (고정)
            QUANTITY,      // 구매 수량
            CURRENCY,      // 구매 상품 가격의 화폐 단위 (USD, WON, YEN 등)
            ORDER_ID,      // 주문 ID
        }
    }
}

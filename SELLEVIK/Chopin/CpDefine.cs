namespace SELLEVIK.Chopin
{
    public class CpDefine
    {
        /// <summary>A request kept in PlayerPrefs: Do when it is to be carried out.</summary>
        public enum CpComplete { Do = 1 }
        /// <summary>Result codes of the forum password API: empty is success, err7 a character outside half-width alphanumerics, err8 a length outside 8 to 12.</summary>
        public enum Error { empty = 0, buzinsyo_err7 = 7, buzinsyo_err8 = 8 }
        /// <summary>A result code of the web API that asks the client to drop what it holds (value a guess: no file gives it).</summary>
        public enum ApiResultCode { CACHE_INVALIDATION = 900 }

        public static string AppStoreUrl
        {
            get
            {
                if (string.IsNullOrEmpty(app_store_url_))
                {
                    app_store_url_ = "market://details?id="+ CpAndroidUtility.GetAppPackageName();
                }
                return app_store_url_;
            }
        }
        private static string app_store_url_= string.Empty;

        public static string ReviewUrl
        {
            get
            {
            string url = string.Empty;
#if UNITY_IOS
                url = IOSAppAppleId;
#else
                url = string.Format("https://play.google.com/store/apps/details?id={0}&hl=ja", CpAndroidUtility.GetAppPackageName());
#endif
                return url;
            }
        }

        public static readonly string ios_url_sceheme = "com.example-studio.game";
        public static readonly string ios_url_sceheme_identifier = "com.example_studio.game";

        public static readonly string HttpSecretKey = "YOUR_HTTP_SECRET_KEY";
        public static readonly string GCMSenderID = "YOUR_GCM_SENDER_ID";
        public static readonly string IOSAppAppleId = "YOUR_IOS_APP_APPLE_ID";
        public static readonly string GameServerDomain = "gameserver.example";
        public static readonly string PostDomain = string.Empty;
        public static readonly string DaltalorBridgeFfgmUrl = "http://bridge.example/?utm_source=FF_GRANDMASTERS&utm_medium=app";
        //ffportal
        private static string ffportal_url_scheme_ = string.Empty;
        public static string FfportalUrlScheme
        {
            get
            {
                if (string.IsNullOrEmpty(ffportal_url_scheme_))
                {
                    ffportal_url_scheme_ = "com.example-studio.ffportal.googleplay://";
                }
                return ffportal_url_scheme_;
            }
        }
        public static readonly string FfportalBundleIdentifier = "com.example_studio.ffportal.googleplay";
        public static readonly string FfportalIOSAppAppleId = "YOUR_FFPORTAL_IOS_APP_APPLE_ID";

        public static readonly string NetworkErrMsg = "通信エラーです\n通信環境の良い所で再接続してください";
        public static readonly string AutSelectErrMsg = "おまかせ選択の条件に合うものがありません\nおまかせ選択の設定を変更してください";
        public static readonly string AutSelectNoGilErrMsg = "おまかせ選択をしましたが\nギル不足のため選択できませんでした";
        public static readonly string CapacityShortageErrMsg = "端末の空き容量が不足しています\n空き容量を確保して再度お試しください";
        public static readonly string IsInClosetErrMsg = "セットに設定されている武具が含まれていますがよろしいですか";

        //tracking
        public static readonly string TrackingDeveloperKey = "YOUR_TRACKING_DEVELOPER_KEY";
        public static readonly string TrackingAppID = "com.example_studio.android_googleplay.ffgm";
        public static readonly string TrackingDebugMode = "false";
        public static readonly int PartyTrackAppId = -1; //未設定（負の値は送信しない）
        public static readonly int PartyTrackLoginEventId = 0;
        public static readonly string NotSettingString = "-";

        public static readonly int UserCharacterMaxCount = 1; //ユーザーキャラの最大数
        public static readonly int CharacterMaxCount = 5; //自キャラの最大数

        public static readonly string PhotonGameServerVersion = "1.0.0"; //とりあえずフィルター用

        public static readonly string MaxString = "最大";

        /// <summary>通貨名</summary>
        public static readonly string GemName = "ジェム";
        public static readonly string GilName = "ギル";

        /// <summary>マスクタイプ能力</summary>
        public static readonly string CommandAbilityMaskName = "ability_c_bg";
        /// <summary>マスクタイプパッシブアビリティ</summary>
        public static readonly string AssetMaskName = "ability_p_bg";
        /// <summary>マスクタイプ為人</summary>
        public static readonly string FaithMaskName = "faith_bg";

        /// <summary>長押し挙動させる閾値秒</summary>
        public static readonly float LongTapThreshold = 1.0f;
        /// <summary>iPhoneXのScreenの高さ</summary>
        public static readonly int iPhoneX_Screen_Height = 2436;
        /// <summary>iPhoneXのScreenの幅</summary>
        public static readonly int iPhoneX_Screen_Width = 1125;

        public static readonly int INVALID_USER_GROUP = -1;
        public static readonly int BEGINNER_USER_GROUP = 0;
    }
}

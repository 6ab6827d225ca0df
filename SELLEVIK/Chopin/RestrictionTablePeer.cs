/*
 * Holds per-feature restriction flags from a RestrictionTable and answers whether a feature is
 * currently restricted on the running platform. Initialize must run before IsActive can report any
 * restriction. It copies every row of the table into a static dictionary keyed by FunctionKey and
 * then empties the table's own list, so the dictionary becomes the only copy. IsActive looks a key
 * up in that dictionary and treats unknown keys, and rows aimed at another platform, as
 * unrestricted. FUNCTION_KEY holds named key strings in the form IsActive expects.
 */
using System.Collections.Generic;
using UnityEngine;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 機能制限情報
    /// </summary>
    public static class RestrictionTablePeer
    {
        /// <summary>機能別の機能制限情報キャッシュ（機能キー→機能制限情報）</summary>
        private static readonly Dictionary<string, RestrictionTable.RestrictionData> restriction_data_cache_ = new Dictionary<string, RestrictionTable.RestrictionData>();

        /// <summary>機能別制限フラグのキー。</summary>
        public struct FUNCTION_KEY
        {
            /// <summary>ぐるリンク</summary>
            public static readonly string FAMITSU_SITE = "FAMITSU_SITE";

            /// <summary>掲示板</summary>
            public static readonly string FORUM = "FORUM";

            /// <summary>サポート</summary>
            public static readonly string SUPPORT = "SUPPORT";

            /// <summary>データバックアップ</summary>
            public static readonly string DATA_BACKUP = "DATA_BACKUP";

            /// <summary>PVタイトル</summary>
            public static readonly string TITLE_FF_PORTAL = "TITLE_FF_PORTAL";

            /// <summary>製品タイトル</summary>
            public static readonly string TITLE_DALTALOR_BRIDGE = "TITLE_DALTALOR_BRIDGE";

            /// <summary>データ引き継ぎ</summary>
            public static readonly string TAKE_OVER_DATA = "TAKE_OVER_DATA";

            /// <summary>アカウント連携</summary>
            public static readonly string LINE_ACCOUNT = "LINE_ACCOUNT";

            /// <summary>ホームのキュレーション</summary>
            public static readonly string HOME_BANNER = "HOME_BANNER";

            /// <summary>クレジット</summary>
            public static readonly string CREDIT = "CREDIT";

            /// <summary>法規違反</summary>
            public static readonly string GM_POLICY = "GM_POLICY";

            /// <summary>ショップチケット</summary>
            public static readonly string SHOP_TICKET = "SHOP_TICKET";

            /// <summary>フレンドスカウト</summary>
            public static readonly string FRIEND_SCOUT = "FRIEND_SCOUT";

            /// <summary>アイテム交換</summary>
            public static readonly string S_EXCHANGE = "S_EXCHANGE";

            /// <summary>お仲間の勧誘</summary>
            public static readonly string MEMBER_RECRUIT = "MEMBER_RECRUIT";

            /// <summary>キャッシュクリア</summary>
            public static readonly string CACHE_CLEAR = "CACHE_CLEAR";

            /// <summary>お知らせ（アイテム交換）表示切替</summary>
            public static readonly string ITEM_EXCHANGE_NOTICE = "ITEM_EXCHANGE_NOTICE";

            /// <summary>お仲間の勧誘：残り人数表示切替</summary>
            public static readonly string RECRUIT_NUMBER_DISPLAY = "RECRUIT_NUMBER_DISPLAY";

            /// <summary>ポストエフェクト（グロー）表示切替</summary>
            public static readonly string POST_GLOW = "POST_GLOW";

            /// <summary>Android（OS7以下）キャッシュ表面切替</summary>
            public static readonly string TITLE_ANDROID_CACHE = "TITLE_ANDROID_CACHE";

            /// <summary>探索HIGH切替</summary>
            public static readonly string FIELD_CHARAMODEL_HIGH = "FIELD_CHARAMODEL_HIGH";

            /// <summary>盟約制限機能</summary>
            public static readonly string GUILD = "GUILD";

            /// <summary>探索タイマーが切れた場合も探索を見れるようにする</summary>
            public static readonly string FIELD_AUTOMODE_TIME_OUT = "FIELD_AUTOMODE_TIME_OUT";

            /// <summary>PhotonLogの有効状態</summary>
            public static readonly string DEBUG_PHOTON_LOG = "DEBUG_PHOTON_LOG";

            /// <summary>カードカタログウィンドウ</summary>
            public static readonly string FAITH_COLLECTION = "FAITH_COLLECTION";
        }

        /// <summary>
        /// 初期化。 
        /// </summary>
        public static void Initialize(RestrictionTable table)
        {
            // A null table returns before the clear, so any data cached by an earlier call stays
            // in effect.
            if (table == null)
            {
                return;
            }

            // Clearing first lets Initialize be called again with a new table without keeping keys
            // from the previous one.
            restriction_data_cache_.Clear();

            // キャッシュへのデータ登録
            table.AllData.ForEach(data =>
            {
                // Dictionary.Add throws ArgumentException if two rows share a FunctionKey, which
                // stops loading partway with only the earlier rows cached and the table's list not
                // yet emptied.
                restriction_data_cache_.Add(data.FunctionKey, data);
            });

            // マスターはキャッシュに登録済みなので、作成時に生成したリストは空リストにする
            table.AllData.Clear();
            table = null;
        }

        /// <summary>
        /// 機能制限が掛かっているか
        /// </summary>
        /// <param name="function_key">機能キー</param>
        /// <returns>機能制限中はtrue、機能制限がない場合or機能キーが見つからない場合はfalseを返却。</returns>
        public static bool IsActive(string function_key)
        {
            RestrictionTable.RestrictionData data;
            // TryGetValue throws ArgumentNullException for a null key, so the key must be
            // non-null; before Initialize has loaded data every key is missing and the result is
            // false.
            if (!restriction_data_cache_.TryGetValue(function_key, out data))
            { // 取得できない場合はfalse
                // A missing key means no restriction is defined for that feature, so it is
                // reported as unrestricted.
                return false;
            }

            // プラットフォームチェック
            if (data.OsType != (int)CpChopinGameUtility.GetPlatForm() && data.OsType != 0)
            {
                // OsType 0 marks a row that applies on every platform; any other value must equal
                // the integer value of the current platform. For example, a row with OsType 0 and
                // Active true reports true everywhere, while a row for another platform reports
                // false here whatever its Active flag says.
                return false;
            }

            // 機能制限フラグを返却
            return data.Active;
        }

    }
}

using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    /// <summary>ミッションユーザー情報</summary>
    public class MissionUserData
    {
        /** ユーザーミッションID */
        public int user_mission_id;
        /** ミッションID */
        public int mission_id;
        /** ミッション日付 */
        public string mission_date;
        /** ユーザーのミッション中の進捗数 */
        public int user_mission_number;
        /** クリアフラグ */
        public int end_status;
        /** 開始日時 */
        public string start_date_time;
        /** 終了日時 */
        public string end_date_time;
    }

    /// <summary>ミッション報酬情報</summary>
    public class MissionReward
    {
        /** ミッションID */
        public int mission_id;
        /** アセットカテゴリ */
        public int asset_category_id;
        /** アセットカテゴリIDに対応するアイテムの固有ID */
        public int asset_id;
        /** 報酬数 */
        public int asset_number;
        /** ElementID */
        public int element_id;
    }

    /// <summary>ミッション情報</summary>
    public class MissionInfo
    {
        /** ミッションID */
        public int mission_id;
        /** タイトル */
        public string title;
        /** 説明文 */
        public string description;
        /** 報酬種別 */
        public int reward_type;
        /** 報酬の説明文 */
        public string reward_text;
        /** mission_group of the daily missions */
        public const int MISSION_GROUP_DAY = 1;
        /** mission_group of the extra missions */
        public const int MISSION_GROUP_EXTRA = 2;
        /** userData.end_status (the clear flag) of a cleared mission */
        public const int MISSION_END = 1;
        /** ミッショングループ */
        public int mission_group;
        /** ミッション種別 */
        public int mission_type;
        /** ターゲットID ※(ex)　ジョブIDなど　*/
        public int target_id;
        /** 達成絶対値 */
        public int mission_number;
        /** 表示順 */
        public int display_order;
        /** ミッションサムネイル画像パス */
        public string mission_thumb_path;
        /** ミッションページ分類ナンバー */
        public int mission_set;
        /** ページ内での順 */
        public int mission_set_order;
        /** 開催期間（有効日） */
        public string open_date_time;
        /** 閉鎖期間（終了日） */
        public string close_date_time;
        /** 報酬数 */
        public int numberOfrewardList;
        /** ユーザー情報 */
        public MissionUserData userData = new MissionUserData();
        /** 報酬情報 */
        public List<MissionReward> rewardList = new List<MissionReward>();
    }
}

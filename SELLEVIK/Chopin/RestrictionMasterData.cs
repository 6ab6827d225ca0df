namespace SELLEVIK.Chopin
{
    /// <summary>アプリ機能開放制限情報</summary>
    public class RestrictionMasterData
    {
        /** 開放制限ID */
        public int restriction_id;
        /** 機能キー */
        public string function_key;
        /** OS種別 */
        public int os_type;
        /** Appバージョン */
        public string apl_version;
        /** アクティブ */
        public int active;
        /** 作成日時 */
        public long create_time;
        /** 作成ユーザーID */
        public string create_user_id;
        /** 更新日時 */
        public long update_time;
        /** 更新ユーザーID */
        public string update_user_id;
        /** 削除日時 */
        public long delete_time;
        /** 削除ユーザーID */
        public string delete_user_id;
        /** 削除フラグ */
        public int delete_flg;
    }
}

namespace SELLEVIK.Chopin
{
    /// <summary>ホームバナー情報</summary>
    public class HomeBannerData
    {
        /** ホームバナーID */
        public int banner_id;
        /** ホームバナー名 */
        public string name;
        /** OS種別 */
        public int os_type;
        /** 開始日時 */
        public long open_date_time;
        /** 終了日時 */
        public long close_date_time;
        /** 表示順 */
        public int display_order;
        /** アクション種別 */
        public int action_type;
        /** アクションID */
        public int action_id;
        /** シーン名 */
        public string scene_name;
        /** シーンパラメータ1 */
        public string scene_param1;
        /** 画像パス */
        public string img_path;
    }
}

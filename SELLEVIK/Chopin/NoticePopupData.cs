namespace SELLEVIK.Chopin
{
    /// <summary>お知らせ</summary>
    public class NoticePopupData
    {
        /** タイプ */
        public int action_type;
        /** 対象情報ID */
        public int action_id;
    }
}

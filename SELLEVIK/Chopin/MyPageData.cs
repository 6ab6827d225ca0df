namespace SELLEVIK.Chopin
{
    /// <summary>マイページ幸運ガチャボーナス一覧情報</summary>
    public class HappyPowerListData
    {
        /** 幸運ガチャボーナス名称 */
        public string name;
        /** ボーナス種別 */
        public int bonus_type;
        /** 倍率 */
        public float magnification;
        /** Sprite名 */
        public string sprite_name;
    }

    /// <summary>報告区分マスタ情報</summary>
    public class ReportKindMasterData
    {
        /** 報告区分ID */
        public int report_kind_id;
        /** 報告区分名 */
        public string name;
    }
}

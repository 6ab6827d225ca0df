/*
 * Plain data record for one battle resource to load: its asset category, resource kind and path,
 * plus an ability ID for status changes and how many resources to take.
 */
namespace SELLEVIK.Chopin
{
    // リソースのパスを格納する
    public class CpBattleResourcePath
    {


        public enum ResourceType
        {
            EFFECT,
            AUDIO,
            ANIMATIONCLIP,
            CAMERA
        }

        public EnumDefine.ASSET_CATEGORY asset_category_; // アセット分類
        public ResourceType resource_type_; // リソースタイプ
        public string path_ = string.Empty; // パス
        public int ability_id_ = -1; // アビリティID(ステータス変化のみ)
        public int resource_count_ = 1; // リソース取得数(0=全部、1以降は指定の数のみ)
    }
}

/*
 * Runs a gacha from its gacha info and its action info.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// ガチャ実行のインターフェース
    /// </summary>
    public interface IGachaExecuter
    {
        void Exec(GachaInfo ginf, GachaActionInfo ainf);
    }
}

/*
 * Reports with a single bool whether purchase initialization succeeded.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 課金初期化の結果を受け取るインターフェース
    /// </summary>
    public interface ICpPurchaseInitListener
    {
        void OnInitFinish(bool isInit);
    }
}

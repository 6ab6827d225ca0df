/*
 * A cell reports whether it is in the display area and lays itself out.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// テーブルビューのセルのインターフェース
    /// </summary>
    public interface ICpTableViewCell
    {
        bool IsInDisplayArea();
        void Layout();
    }
}

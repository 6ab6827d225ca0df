/*
 * Per-row hooks: before a row is displayed, after it leaves the display, and the row's size.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// テーブルビューのデリゲートのインターフェース
    /// </summary>
    public interface ICpTableViewDelegate
    {
        void WillDisplayCellForRowAtIndexPath(int index);
        void DidEndDisplayingCellForRowAtIndexPath(int index);
        float CellSizeForRowAtIndexPath(int index);
    }
}

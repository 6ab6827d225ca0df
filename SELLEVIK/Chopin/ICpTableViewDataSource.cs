/*
 * Supplies the row count and the cell for a given row index.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// テーブルビューのデータソースのインターフェース
    /// </summary>
    public interface ICpTableViewDataSource
    {
        int NumberOfRowsInSection();
        ICpTableViewCell CellForRowAtIndexPath(int index);
    }
}

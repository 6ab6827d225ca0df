/*
 * Extends a gacha row with thumbnail text and notes, both initially null.
 */
namespace SELLEVIK.Chopin
{
	public class GachaDataExt : GachaTable.GachaData
	{
		public string thumb_text_;
		public string notes_; // 備考

		public string ThumbText { get { return thumb_text_; } }
		public string Notes { get { return notes_; } }
	}
}

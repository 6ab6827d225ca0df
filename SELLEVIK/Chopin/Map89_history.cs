/*
 * Plain record of an ei, a gacha theme id and name, and a long time.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map89_history
	{
		public int ei;
		public int gachaThemeId;
		public string gachaThemeName;
		public long time;
	}
}

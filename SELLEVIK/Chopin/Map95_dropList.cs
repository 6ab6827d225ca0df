/*
 * One drop entry that embeds an equipment record created with it, plus type, acid, num, aid and an
 * int is_new.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map95_dropList
	{
		public Map95_equipment equipment = new Map95_equipment();

		public int type;
		public int acid;
		public int num;
		public int aid;
		public int is_new;
	}
}

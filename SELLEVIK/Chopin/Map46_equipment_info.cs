/*
 * Groups six slot records, Map46_rw through Map51_be. Each is created with the object, and
 * FollowUsersList embeds this class.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map46_equipment_info
	{
		public Map46_rw rw = new Map46_rw();
		public Map47_lw lw = new Map47_lw();
		public Map48_he he = new Map48_he();
		public Map49_ae ae = new Map49_ae();
		public Map50_ge ge = new Map50_ge();
		public Map51_be be = new Map51_be();
	}
}

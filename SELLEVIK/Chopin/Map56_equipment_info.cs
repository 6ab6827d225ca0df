/*
 * Groups six slot records, Map56_rw through Map61_be. Each is created with the object, and
 * Map56_userList embeds this class.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map56_equipment_info
	{
		public Map56_rw rw = new Map56_rw();
		public Map57_lw lw = new Map57_lw();
		public Map58_he he = new Map58_he();
		public Map59_ae ae = new Map59_ae();
		public Map60_ge ge = new Map60_ge();
		public Map61_be be = new Map61_be();
	}
}

/*
 * Groups six slot records, Map64_rw through Map69_be. Each is created with the object, and
 * Map64_userList embeds this class.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map64_equipment_info
	{
		public Map64_rw rw = new Map64_rw();
		public Map65_lw lw = new Map65_lw();
		public Map66_he he = new Map66_he();
		public Map67_ae ae = new Map67_ae();
		public Map68_ge ge = new Map68_ge();
		public Map69_be be = new Map69_be();
	}
}

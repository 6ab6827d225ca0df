/*
 * Groups ten slot records, Map16_rw through Map25_s4, each with ci and ei. All ten are created
 * with the object, so none starts out null.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map16_battle_equipment_info
	{
		public Map16_rw rw = new Map16_rw();
		public Map17_lw lw = new Map17_lw();
		public Map18_he he = new Map18_he();
		public Map19_ae ae = new Map19_ae();
		public Map20_ge ge = new Map20_ge();
		public Map21_be be = new Map21_be();
		public Map22_s1 s1 = new Map22_s1();
		public Map23_s2 s2 = new Map23_s2();
		public Map24_s3 s3 = new Map24_s3();
		public Map25_s4 s4 = new Map25_s4();
	}
}

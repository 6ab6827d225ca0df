/*
 * Holds three public int fields: get_route, a required rarity id and a required count.
 */
namespace SELLEVIK.Chopin
{
	public class Map116_require_list
	{
		public int get_route;

		public int require_equipment_rarity_id;

		public int require_number;
	}
}

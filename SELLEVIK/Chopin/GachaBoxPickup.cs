/*
 * Plain record pairing an equipment_id with number and remainNumber counts, with no logic.
 */
namespace SELLEVIK.Chopin
{
	public class GachaBoxPickup
	{
		public int equipment_id;

		public int number;

		public int remainNumber;
	}
}

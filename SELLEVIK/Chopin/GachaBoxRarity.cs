/*
 * Plain record keyed by rarity_id, holding extra_flag, number and remainNumber counts.
 */
namespace SELLEVIK.Chopin
{
	public class GachaBoxRarity
	{
		public int rarity_id;

		public int extra_flag;

		public int number;

		public int remainNumber;
	}
}

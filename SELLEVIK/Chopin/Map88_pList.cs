/*
 * Pairs a rarity_id with a float probability; nothing here checks any total.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map88_pList
	{
		public int rarity_id;
		public float probability;
	}
}

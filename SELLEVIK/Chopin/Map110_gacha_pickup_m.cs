/*
 * Public-field record linking a gacha_id to an equipment_id, plus grant_type and a1 through a5.
 */
namespace SELLEVIK.Chopin
{
	public class Map110_gacha_pickup_m
	{
		public int gacha_id;

		public int equipment_id;

		public int grant_type;

		public int a1;

		public int a2;

		public int a3;

		public int a4;

		public int a5;
	}
}

/*
 * Plain record of spawn point, spawn type, timing, rarity and user_special_spawn_id ints.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	//plmユーザー抽出リスト
	public class Map86_spawnList
	{
		public int spawn_point;
		public int spawn_type;
		public int open_timing;
		public int rarity;
		public int user_special_spawn_id;
	}
}

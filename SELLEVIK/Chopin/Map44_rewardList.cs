/*
 * Plain record of acid, aid and num ints, the same trio as Map99_reward.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map44_rewardList
	{
		public int acid;
		public int aid;
		public int num;
	}
}

/*
 * Plain record of acid, num and aid ints, the same trio as Map44_rewardList.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map99_reward
	{
		public int acid;
		public int num;
		public int aid;
	}
}

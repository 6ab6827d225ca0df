/*
 * One stamp entry with stamp_no, achieve_times and a pressed int, plus a list of Map99_reward
 * entries that starts empty rather than null.
 */
using System.Collections.Generic;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map99_stamp_detail
	{
		public List<Map99_reward> reward = new List<Map99_reward>();

		public int stamp_no;
		public int achieve_times;
		public int pressed;
	}
}
